/*
 * Pulls a rigidbody toward the player once the player is within range, with pull strength and
 * range growing over time. Start grows the object from 0.1 to full scale over one second and finds
 * the player. FixedUpdate advances the growth and, while pulling, applies force and torque, shakes
 * the mesh and plays a sound.
 */
using UnityEngine;
using Holoville.HOTween;

public class Magnetic : MonoBehaviour {
    public float range = 15;
    public float speed = 40;
    public float maxSpeed = 50;
    public float maxRange = 50;
    public float maxScale = 2;
    public float growthSpeed = 0.1f;
    Transform _target;
    float startSpeed;
    float startRange;
    float timer;
    public AudioClip activeSound;
    AudioSource myAudio;
    public Transform mesh;
    public bool canSeeThroughWalls;
	// Use this for initialization
	void Start () {
        startRange = range;
        startSpeed = speed;
        myAudio = gameObject.AddComponent<AudioSource>();
        myAudio.clip = activeSound;
        GameObject go = GameObject.FindGameObjectWithTag("Player");
        _target = go.transform;
        transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        HOTween.To(transform, 1, new TweenParms().Prop("localScale",new Vector3(1f,1f,1f)));
	}

	// Update is called once per frame
	void FixedUpdate () {
        if (timer < 1) {
            // timer reaches 1 after 1 / growthSpeed seconds, which is 10 s at 0.1. Mathf.Lerp
            // clamps its input, so any overshoot past 1 stays at the maximum.
            timer += Time.fixedDeltaTime * growthSpeed;
        }
        
        Vector3 maxScaleVector = new Vector3(maxScale, maxScale, maxScale);
        Vector3 otherScale = new Vector3(1f, 1f, 1f);
        speed = Mathf.Lerp(startSpeed, maxSpeed, timer);
        // With the defaults, range goes from 15 toward 50; at timer 0.5 it is 32.5.
        range = Mathf.Lerp(startRange, maxRange, timer);

        int mask = Pathfinding.Tags.layerMaskObstacles;
        RaycastHit hit;
        Vector3 targetPos = new Vector3(_target.position.x, _target.position.y + 1, _target.position.z);
        Vector3 diff = targetPos - transform.position;
        // The distance is compared squared against a point 1 unit above the player's pivot, while
        // the line-of-sight test uses the pivot itself.
        if (Vector3.SqrMagnitude(diff) < (range * range)) {
            if (!Physics.Linecast( transform.position, _target.position, out hit, mask)) {
                if( mesh != null)
                        mesh.transform.localPosition = Random.insideUnitSphere * 0.1f;
                rigidbody.AddTorque(diff.normalized * speed);
                rigidbody.AddForce(diff.normalized * speed);
                if (!myAudio.isPlaying) {
                    myAudio.Play();
                }
            } else {
                // With canSeeThroughWalls set, a blocked line of sight still pulls.
                if (canSeeThroughWalls) {
                    if (mesh != null)
                        mesh.transform.localPosition = Random.insideUnitSphere * 0.1f;
                    rigidbody.AddTorque(diff.normalized * speed);
                    rigidbody.AddForce(diff.normalized * speed);
                    if (!myAudio.isPlaying) {
                        myAudio.Play();
                    }
                }
            }
        }
        
	}

    void OnDrawGizmosSelected() {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, range);
    }
 

}
