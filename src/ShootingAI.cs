/*
 * Turret or enemy gun that fires projectiles in bursts. Awake fixes the target and a saved aim
 * rotation. Between bursts, Update refreshes that aim every fifth frame and turns toward it at
 * trackSpeed degrees per second. Once it has reloaded, can see the target and is within one degree
 * of the aim, it fires one projectile per cooldown until the magazine is spent, spreading the
 * shots across pelletsArc. CalculateAim and CalculateForceBasedOnTime supply the aim and, for
 * parabolic shots, the launch velocity. Turrets without a target instead rotate their aim by
 * turnAngle after each magazine.
 */
using Holoville.HOTween;
using UnityEngine;

public class ShootingAI : MonoBehaviour {


	public bool parabolic = false;

	public float pelletsArc = 0;
	/// <summary>
	/// Blend factor toward a random unit direction: 0 fires straight along the pellet heading and 1
	/// fires in a fully random direction.
	/// </summary>
	[Range(0f, 1f)] public float scatter = 0;
	public bool correctAimDuringBurst = false;
	public bool horizontalPellets = true;
	public bool targetPlayer = true;
	public bool checkVisibility = true;
	public EnemyMissile projectile;
	public float reloadingTime = 1f;
	public float projectileSpeed = 20;
    public int burstShotsMin = 1;
    public int burstShotsMax = 1;
	public float offset = 0f;
	public float cooldown = 1f;
	public float trackSpeed = 200f;
	public AudioClip shotSound;
	public AudioClip burstSound;
	
	//Upper and lower time bound used for parabolic trajectory
	[Range(0.1f, 10f)] public float minTimerToReachTarget = 1.5f;
	[Range(0.1f, 10f)] public float maxTimerToReachTarget = 1.5f;
	public float turnAngle = 0; 
	//-Time to reach target. Correlates to force applied to the projectile when fired.
	//time can't be less than or equal to 0 - in that case it would shoot to infinity
    //-Used for parabolic path planning
	float timeToReachTarget = 1.5f;
	public float projScaleUpTime = 0.3f;
	public Vector3 spawnPoint = new Vector3();


	Transform target;
	float lastShotTime;
	float lastEmptyClipTime;

	//Save the interval vars, so we can randomize them at the start of a "burst"
	private Quaternion savedRotation = new Quaternion();
	Vector2 force = new Vector2();
	Transform transform;
	AudioSource shotAudio;
	AudioSource burstAudio;
	int burstShotsFired = 0;
	int magazineSize;

	bool canSeeTarget;
	Vector3 savedRotationEuler = new Vector3();
	float angle;
	bool shooting = false;

	void Awake() {
		shotAudio = gameObject.AddComponent<AudioSource>();
		burstAudio = gameObject.AddComponent<AudioSource>();
		shotAudio.clip = shotSound;
		burstAudio.clip = burstSound;
		shotAudio.minDistance = 10;
		burstAudio.minDistance = 10;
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
		// The int overload of Random.Range excludes burstShotsMax, so a min of 1 and a max of 3
		// yield 1 or 2 shots; equal bounds yield that value.
		magazineSize = Random.Range(burstShotsMin, burstShotsMax);
		}
		
	void Update() {
		//Linecast to check if we can see the player
		if (Time.frameCount % 5 == 0) {
			// Aim and visibility freeze while a burst is in progress, so a burst keeps its heading
			// unless correctAimDuringBurst is set.
			if (!shooting) {
				if (targetPlayer) {
					// Any collider on the listed layers between the turret and the player blocks
					// sight.
					canSeeTarget = !Physics.Linecast(transform.position, target.position, (1 << 9) | (1 << 18) | (1 << 19) | (1 << 22) | (1 << 25));
					}
				if (targetPlayer) {
					CalculateAim();
				}
			}
		}
		//Turn towards target at trackSpeed
		transform.rotation = Quaternion.RotateTowards(transform.rotation, savedRotation, Time.deltaTime*trackSpeed);
		
		//Shoot if the reload timer run out, we can see the player and our cooldown between shots has passed
		if (lastEmptyClipTime+reloadingTime < Time.timeSinceLevelLoad ) { 
			if (((checkVisibility && canSeeTarget) || !checkVisibility)) {
				// Firing starts only after the turn toward savedRotation is within one degree.
				if (Mathf.Abs(Quaternion.Angle(savedRotation, transform.rotation)) <= 1) {
					if (burstSound != null && !shooting){
						burstAudio.pitch = Random.Range(0.9f, 1.1f);
						burstAudio.Play();
						}
					// Set after the sound check, so the burst sound plays once per burst, and aim
					// updates stop until the magazine is spent.
					shooting = true;
					if (lastShotTime+cooldown < Time.timeSinceLevelLoad && burstShotsFired < magazineSize) {
						if (shotSound != null) {
							shotAudio.pitch = Random.Range(0.9f, 1.1f);
							shotAudio.Play();
							}
						lastShotTime = Time.timeSinceLevelLoad;
						Vector3 direction;
						// Centres the fan: with pelletsArc 30 and magazineSize 3 the interval is
						// 10, giving offsets of -10, 0 and +10 degrees for shots 0 to 2.
						float pelletsInterval = pelletsArc/magazineSize;
						GameObject proj = Instantiate(projectile.gameObject, transform.position + spawnPoint, transform.rotation) as GameObject;
						// Grows the projectile from scale 0.1 to its spawned scale over
						// projScaleUpTime, and the tween is handed to the missile.
						Tweener t = HOTween.From(proj.transform, projScaleUpTime, new TweenParms().Prop("localScale", new Vector3(0.1f,0.1f,0.1f)));
						proj.GetComponent<EnemyMissile>().tweener = t;
						if (correctAimDuringBurst && targetPlayer)
							CalculateAim();
						if (proj.rigidbody != null) {
							if(horizontalPellets) {
								savedRotationEuler.y = savedRotation.eulerAngles.y + burstShotsFired*pelletsInterval - pelletsArc/2+ pelletsInterval/2;
							} else {
								savedRotationEuler.x = savedRotation.eulerAngles.x + burstShotsFired*pelletsInterval - pelletsArc/2+ pelletsInterval/2;
							}
							
							Quaternion rot = Quaternion.Euler(savedRotationEuler);
							// The transform is briefly turned to the pellet heading to read its
							// forward vector, then snapped back to savedRotation.
							transform.rotation = rot;
							direction = Vector3.Slerp(transform.forward, Random.onUnitSphere, scatter);
							transform.rotation = savedRotation;
							if (parabolic) {
								proj.rigidbody.useGravity = true;
								//If shooting at target, calculate force based on the time we want the projectile to reach target
								if (targetPlayer) {
									// Parabolic shots at a target use the speed from
									// CalculateForceBasedOnTime, along the heading whose pitch
									// CalculateAim set from that same vector.
									proj.rigidbody.AddForce(direction*force.magnitude, ForceMode.Impulse);
								} else {
									proj.rigidbody.AddForce(direction*projectileSpeed, ForceMode.Impulse);
								}
							} else {
								proj.rigidbody.useGravity = false;
								proj.rigidbody.AddForce(direction*projectileSpeed, ForceMode.Impulse);
							}

						}
						burstShotsFired++;
					} else if(burstShotsFired >= magazineSize) {
						// The magazine is spent, so its size is rerolled and the reload starts
						// from now.
						magazineSize = Random.Range(burstShotsMin, burstShotsMax);
						lastEmptyClipTime = Time.timeSinceLevelLoad;
						burstShotsFired = 0;
						shooting = false;
		 				// Turrets without a target step their aim by turnAngle for the next burst.
		 				if(!targetPlayer) {
							savedRotationEuler = savedRotation.eulerAngles;
							savedRotationEuler.y = savedRotation.eulerAngles.y+turnAngle;
							savedRotation = Quaternion.Euler(savedRotationEuler);
			   		    }
					}
				}
			}
		} 
	}
	#region Calculation methods
	void CalculateAim() {
		if (parabolic) {
			Quaternion rotation = Quaternion.LookRotation(target.position-transform.position, transform.up);
			// Keeps only the yaw part of the look rotation; the pitch is set below from the launch
			// velocity.
			rotation.z = 0;
			rotation.x = 0;
			savedRotation = rotation;
			timeToReachTarget = Random.Range(minTimerToReachTarget, maxTimerToReachTarget);
			force = CalculateForceBasedOnTime(timeToReachTarget, target.position);
			// Converts the velocity to a pitch: force (10, 10) gives atan2 of 45 degrees minus 90,
			// an Euler x of -45, which tilts the aim 45 degrees up.
			angle = Mathf.Atan2(force.x, force.y)*(180/Mathf.PI) - 90;
			savedRotationEuler = savedRotation.eulerAngles;
			savedRotationEuler.x = angle; 
			savedRotation = Quaternion.Euler(savedRotationEuler);
		} else {
			savedRotation = Quaternion.LookRotation(target.position-transform.position);
			savedRotationEuler = savedRotation.eulerAngles;
		} 
	}  

	void OnDrawGizmos() {
		Transform point = GetComponent<Transform>();
		for (int i = 0; i < burstShotsMax; i++) {
			Gizmos.color = Color.cyan;
			if (horizontalPellets) {
				Gizmos.DrawLine(point.position + spawnPoint, point.position+spawnPoint+ Quaternion.AngleAxis(pelletsArc/burstShotsMax*i - pelletsArc/2+ pelletsArc/burstShotsMax/2, Vector3.up)* point.forward*offset);
			} else {
				Gizmos.DrawLine(point.position + spawnPoint, point.position+spawnPoint+ Quaternion.AngleAxis(pelletsArc/burstShotsMax*i - pelletsArc/2+ pelletsArc/burstShotsMax/2, Vector3.forward)* point.forward*offset);
			}
		}
	}

	Vector2 CalculateForceBasedOnTime(float time, Vector3 targetPosition)
	{
		var target = targetPosition;
		var origin = transform.position;
		float startHeight = 0;
		float startDistance = 0;
		float gravity = Physics.gravity.y;
		//Compare target/origin in 2d space
		var originXZ = new Vector3(target.x, origin.y, target.z);
		var distance = (originXZ - origin).magnitude;
		//Calculate height difference
		var heightDiff = origin.y - target.y;
		Vector2 force;
	    force.x = (distance - startDistance) / time;
		// Solves target height = origin height + vy*t + g*t*t/2 for vy; at equal heights with
		// distance 15, time 1.5 and gravity -9.81 it gives (10, about 7.36).
		force.y = -(heightDiff + 0.5f*gravity*time*time - startHeight)/time;
		return force;
	}
	#endregion
}
