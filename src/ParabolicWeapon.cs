/*
 * Lobs a missile at the player every attackCoolDown seconds. Update keeps spawn yawed toward the
 * player, picks a random flight time, computes the launch velocity for it and fires the missile
 * along the tilted spawn direction.
 */
using UnityEngine;

public class ParabolicWeapon : MonoBehaviour {
    public GameObject missile;
    public float attackCoolDown = 5;
    public AudioClip shotSound;

    public Transform target;
    public Transform spawn;
    // Use this for initialization
    void Start () {
        audioSource = gameObject.AddComponent<AudioSource>();

        GameObject go = GameObject.FindGameObjectWithTag("Player");
        target = go.transform;
        if (!spawn) {
            spawn = transform;
        }
	}

    void CalculateBasedOnTime(float time) {
        Vector3 targetPos = this.targetPos;
        Vector3 spawnPos = spawn.position;
 
        float x0 = 0;
        float z0 = 0;
        float g = Physics.gravity.y;
        float xi = (new Vector3(targetPos.x,spawnPos.y,targetPos.z)-spawnPos).magnitude;
        float yi = spawnPos.y - targetPos.y;
 
        // Horizontal speed covers the level distance in time, and vertical speed lands the shot yi
        // below spawn after time, the same as GhostAI's CalculateBasedOnTime.
        force.x = ((xi - x0) / time);
        force.y = -((yi + .5f * g * (time * time) - z0) / time);
    }

    public float minTimerToReachTarget = 1;
    public float maxTimerToReachTarget = 2;
    private Vector3 targetPos;

    private AudioSource audioSource;
    private Vector3 force;
    float lastAttack;
	// Update is called once per frame
	void Update () {
        targetPos = target.position;
        Quaternion look = Quaternion.LookRotation(targetPos - spawn.position, spawn.up);
        // Zeroing x and z of the quaternion leaves only its yaw part.
        look.z = 0;
        look.x = 0;
        spawn.rotation = look;
        if (lastAttack + attackCoolDown < Time.timeSinceLevelLoad) {
            float shootTimer = Random.Range(minTimerToReachTarget, maxTimerToReachTarget);
            audioSource.pitch = Random.Range(0.9f,1.1f);
            audioSource.PlayOneShot(shotSound,AudioListener.volume);

            lastAttack = Time.timeSinceLevelLoad;

            CalculateBasedOnTime(shootTimer);
            // The pitch comes from the velocity: force (5, 5) gives 45 - 90 = -45, a rotation
            // about local x that tilts forward 45 degrees up.
            float angle = (Mathf.Atan2(force.x, force.y) * Mathf.Rad2Deg) - 90;
            spawn.Rotate(angle, 0, 0);

            GameObject mirv = Instantiate(missile, spawn.position, spawn.rotation) as GameObject;
            // ForceMode.Impulse changes velocity by impulse over mass, so the launch speed equals
            // force.magnitude only for a mass of 1.
            mirv.rigidbody.AddForce(spawn.forward * force.magnitude, ForceMode.Impulse);
        }
    }
}
