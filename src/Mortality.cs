/*
 * Handles an enemy's death when EnemyHealth raises OnDeath. It plays an optional delayed sound,
 * then either swaps in a physics corpse, shatters the meshes with the scene's ExploderObject, or
 * simply destroys the object. Die unsubscribes itself after running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[AddComponentMenu("Scripts/Mortality")]
public class Mortality : MonoBehaviour {
	

    public AudioClip deathSound;

    public float deathSoundDelay = 0.1f;

    private ExploderObject exploder;

    public int shards = 15;

    public GameObject corpse;
    public bool useCorpse;

    public Transform bones;

	// Use this for initialization
	void OnEnable () {
        exploder = FindObjectOfType(typeof(ExploderObject)) as ExploderObject;
        GetComponent<EnemyHealth>().OnDeath += Die;
	}

    /// <summary>
    /// Waits one physics step, then marks each mesh object without an EnemyShield as explodable. It
    /// fires the exploder sized to the shield radius and centered on the enemy, and destroys the
    /// object 0.2 s later whether or not OnExplode has run.
    /// </summary>
    IEnumerator Effect(Vector3 position) {

        yield return new WaitForFixedUpdate();
        List<GameObject> objList = new List<GameObject>();
        
        IEnumerable<GameObject> gos = from i in GetComponentsInChildren<MeshFilter>() select i.gameObject;
        IEnumerable<GameObject> smrs = from i in GetComponentsInChildren<SkinnedMeshRenderer>() select i.gameObject;
        
        if (gos.Count() != 0) {
            objList.AddRange(gos);
        }
        
        if (smrs.Count() != 0) {
            objList.AddRange(smrs);
        }
        foreach (GameObject destroyableObject in objList) {
            EnemyShield shield = destroyableObject.GetComponent<EnemyShield>();
            if (shield == null) {
                
                destroyableObject.tag = "Exploder";
                ExploderOption option = destroyableObject.AddComponent<ExploderOption>();
                option.CrossSectionUV = new Vector4(0, 0, 0.002f, 0.002f);

            }
        }
        
        exploder.Radius = GetComponent<EnemyHealth>().shieldRadius;
        exploder.TargetFragments = shards;
        exploder.transform.position = GetComponent<EnemyHealth>().GetCenter();
        exploder.Force = 7;
        exploder.Explode(OnExplode);
        
        yield return new WaitForSeconds(0.2f);
        Destroy(this.gameObject);
    }
    private void OnExplode(float timeMS, ExploderObject.ExplosionState state) {
        // Unity's overloaded != treats a destroyed object as null, so the callback does nothing if
        // the delayed Destroy in Effect has already run.
        if (this != null) {
            Destroy(this.gameObject);
        }
    }

    void PlayDeathSound() {
        GameObject go = new GameObject();
        go.transform.position = GetComponent<EnemyHealth>().GetCenter();
        DelayedSound sound = go.AddComponent<DelayedSound>();
        sound.sound = deathSound;
        sound.delay = deathSoundDelay;
        // The temporary object lives for the clip length plus the delay; a 1.5 s clip with a 0.1 s
        // delay is removed after 1.6 s.
        Destroy(go, deathSound.length + sound.delay);
    }
    void Die( GameObject g, Vector3 position) {
        if (deathSound) {
            PlayDeathSound();
        }
        
        if (corpse != null && useCorpse) {
            // The enemy is removed after 0.1 s. Each rigidbody in the corpse gets a random impulse
            // of 2 and a random spin impulse of 15, so the parts scatter.
            Destroy(this.gameObject, 0.1f);
            GameObject go = Instantiate(corpse, transform.position, transform.rotation) as GameObject;
            foreach (Rigidbody rb in go.GetComponentsInChildren<Rigidbody>()) {
                rb.AddForce(Random.onUnitSphere * 2, ForceMode.Impulse);
                rb.AddTorque(Random.onUnitSphere * 15, ForceMode.Impulse);
            }
        } else {
            if (exploder) {
                StartCoroutine(Effect(position));
            } else {
                // With no exploder in the scene, removal is immediate.
                Destroy(this.gameObject);
            }
        }

        GetComponent<EnemyHealth>().OnDeath -= Die;

        
    }
}
