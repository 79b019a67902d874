/*
 * Roll shakes the sphere with iTween for rollTime seconds while the roll sound plays, then
 * GetResult runs. GetResult draws a number that picks a big reward, a ring of coins, a small
 * reward or nothing, each with its sound. The rolling flag ignores Roll calls until the result is
 * in. moves starts between 5 and 9 and drops by one per roll.
 */
using UnityEngine;

public class SlotMachine : MonoBehaviour {
    public Transform spawn;
    public Transform spawnMultipleCenter;
    public GameObject sphere;
    GameManager gm;
    public float radius = 3;
    public bool rolling = false;
    public float rollTime = 3;
    public AudioClip rollSound;
    public AudioClip winSound;
    public AudioClip looseSound;
    public int moves = 10;
    AudioSource audioSource;
	// Use this for initialization
	void Start () {
        moves = Random.Range(5, 10);
        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.clip = rollSound;
        audioSource.dopplerLevel = 0;
        gm = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
	}
	
    public void Roll() {
        if (!rolling) {
            moves--;
            audioSource.Play();
            rolling = true;
            iTween.ShakePosition(sphere, iTween.Hash("amount", new Vector3(0.3f, 0.3f, 0.3f), "time", rollTime, "easetype", "easeOutSine"));
            iTween.ShakeRotation(sphere, iTween.Hash("amount", new Vector3(15f, 15f, 15f), "time", rollTime, "easetype", "easeOutSine"));
            Invoke("GetResult", rollTime);
        }
    }

    void GetResult() {
        audioSource.Stop();
        rolling = false;
        // Outcome bands: above 0.97 (about 3%) gives the big reward, 0.85 to 0.97 (12%) coins,
        // 0.75 to 0.85 (10%) the small reward, and the other 75% a loss.
        float roll = Random.Range(0.0f, 1.0f);
        if (roll > 0.97f) {
            audioSource.PlayOneShot(winSound);
            gm.RollForBigReward(spawn.position, true, true, 0);
        } else if (roll > 0.85f) {
            audioSource.PlayOneShot(winSound);
            // Two or three coins, since the integer upper bound is excluded.
            int amount = Random.Range(2, 4);
            for (int i = 0; i < amount; i++) {
                // put a coin somewhere on the edge of a circle
                float angle = i / (float)amount * Mathf.PI * 2;
                Debug.Log(transform.localRotation.eulerAngles.y);
                Vector3 shift = new Vector3(Mathf.Cos(angle) * radius, 0, Mathf.Sin(angle) * radius);
                gm.SpawnCoin(spawnMultipleCenter.position + shift);
            }
        } else if (roll > 0.75f) {
            audioSource.PlayOneShot(winSound);
            gm.RollForSmallReward(spawn.position, true, true, 0f);
        } else {
            audioSource.PlayOneShot(looseSound);
        }
    }
}
