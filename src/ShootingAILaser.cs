/*
 * Continuous laser beam enemy. For warmUpTime after Awake it only draws a charging beam. After
 * that, when targeting the player, it records the player's position each time a linecast on every
 * fifth frame is unobstructed, and slerps toward that last seen position. Each frame it raycasts
 * forward, stretches the LineRenderer to the hit point, moves the separately instantiated hit
 * effect there and damages any Player-tagged collider it hits.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class ShootingAILaser : MonoBehaviour {
	public bool targetPlayer = false;
	public bool canSeeThroughWalls = false;
	public bool vericalTrackingOnly = false;
	public float pause = 3;
	public float shootingPeriod = 5;
	public float warmUpTime = 1;
	public int damage = 1;
	public float offset = 0f;
	public AudioClip shotSound;
	public Vector3 spawnPoint = new Vector3();
	public float turnAngle = 0;
	public float trackSpeed = 20f;
	public GameObject wallhitEffect;


	Transform target;
	float lastShotTime;
	Transform transform;
	AudioSource audio;
	bool canSeeTarget;
	LineRenderer line;
	Quaternion savedRotation = new Quaternion();
	Vector3 savedRotationEuler = new Vector3();
	float angle;
	bool shooting = false;
	LayerMask layerMask;
	Vector3 lastSeenPos = new Vector3();
	Transform hitEffect;
	float initTime = 0;


	void Awake() {
		initTime = Time.timeSinceLevelLoad;
		hitEffect = ((GameObject)Instantiate(wallhitEffect)).transform;
		// Unlike the sight linecast in Update, this beam mask also includes layer 10.
		layerMask= (1 << 9) | (1 << 10) | (1 << 18) | (1 << 19) | (1 << 22) | (1 << 25);
		audio = gameObject.AddComponent<AudioSource>();
		audio.clip = shotSound;
		line = GetComponent<LineRenderer>();
		audio.minDistance = 10;
		if (targetPlayer) {
				target = GameObject.FindGameObjectWithTag ("Player").transform;
				}
		lastShotTime = Time.timeSinceLevelLoad;
		transform = gameObject.transform;
		savedRotation = transform.rotation;
		if(!targetPlayer) {
			savedRotationEuler = savedRotation.eulerAngles;
			savedRotationEuler.y = savedRotation.eulerAngles.y+turnAngle;
			savedRotation = Quaternion.Euler(savedRotationEuler);
        } 
	}

	void Update() {
		if (initTime + warmUpTime < Time.timeSinceLevelLoad) {
            //Linecast to check if we can see the player
			if (Time.frameCount % 5 == 0) {
				if (!shooting) {
					if (targetPlayer) {
                        if (!Physics.Linecast(transform.position, target.position, (1 << 9) | (1 << 18) | (1 << 19) | (1 << 22) | (1 << 25))) {
							lastSeenPos = target.position;
                        }
                    }
                }
			}
			if (targetPlayer) { 
                    Vector3 finalVector3 = new Vector3();
                    finalVector3.z = lastSeenPos.z;
					finalVector3.x = lastSeenPos.x;
					// With vericalTrackingOnly, the aim point is held at the turret's own height,
					// so the beam turns only around the vertical axis.
					if (vericalTrackingOnly) {
						finalVector3.y = transform.position.y;
					} else {
						finalVector3.y = lastSeenPos.y;
					}
                    savedRotation = Quaternion.LookRotation(finalVector3 - transform.position);
					savedRotationEuler = savedRotation.eulerAngles;
					// Slerp by deltaTime*trackSpeed eases toward the aim; a factor of 1 or more in
					// a single frame snaps straight to it.
					transform.rotation = Quaternion.Slerp(transform.rotation, savedRotation, Time.deltaTime*trackSpeed);
				}
		
			RaycastHit hit;
			// If the ray hits nothing, the line and the hit effect keep their previous positions.
			if (Physics.Raycast(transform.position+spawnPoint, transform.forward, out hit, Mathf.Infinity, layerMask)) {
				line.SetPosition(0, transform.position+spawnPoint);
				line.SetPosition(1, hit.point);
				// Once the beam is live, its width flickers between 0.2 and 0.3 each frame.
				float laserWidth = Random.Range(0.2f, 0.3f);
				line.SetWidth(laserWidth, laserWidth);
				hitEffect.position = hit.point;
				hitEffect.rotation = Quaternion.LookRotation(hit.normal);
				// Damage is applied on every frame the beam rests on a Player-tagged collider.
				if (hit.collider.CompareTag("Player"))
					hit.collider.GetComponent<PlayerHealth>().Damage(damage, transform.position);
			}
		} else { //Charging the beam
			RaycastHit hit;
			if (initTime+warmUpTime > Time.timeSinceLevelLoad && Physics.Raycast(transform.position+spawnPoint, transform.forward, out hit, Mathf.Infinity, layerMask)) {
				line.SetPosition(0, transform.position+spawnPoint);
				line.SetPosition(1, hit.point);
				// The width grows linearly up to 0.3: with warmUpTime 1 and 0.5 s elapsed, the
				// fraction is 0.5 and the width is 0.15.
				float percentCharged = (Time.timeSinceLevelLoad - initTime)/warmUpTime;
				float laserWidth = percentCharged * 0.3f;
				line.SetWidth(laserWidth, laserWidth);
				hitEffect.position = hit.point;
				hitEffect.rotation = Quaternion.LookRotation(hit.normal);
			}
		}

	}

	void OnDestroy() {
		// The hit effect is a separate scene object, so it is destroyed along with the laser.
		if (hitEffect) {
			Destroy(hitEffect.gameObject);
		}
	}

	void OnDrawGizmos() {
		Transform point = GetComponent<Transform>();
		Gizmos.color = Color.cyan;
		Gizmos.DrawLine(point.position + spawnPoint, point.position+spawnPoint+point.forward*offset);
	}
}
