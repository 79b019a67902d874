using UnityEngine;
/// <summary>
/// Player's projectile - player can have more that one type of projectiles
/// </summary>
public class PlayerProjectile : Destructable {
	private Vector3 direction;
	private Ray ray;
	private RaycastHit rayHit;
	private int layerMask;

	/// <summary>
	/// The speed of projectile
	/// </summary>
	public float speed=1;

	/// <summary>
	/// How much damage it does
	/// </summary>
	public float damage=1;

	/// <summary>
	/// The homing distance - how near it needs to get to enemies to target them
	/// </summary>
	public float homingDistance=1;

	/// <summary>
	/// The explosion prefab - applies when explode
	/// </summary>
	public GameObject effect;
	/// <summary>
	/// The expl damage - Max explosion damage
	/// </summary>
	public float explDamage;
	/// <summary>
	/// The expl radus - radus of explosion when explodes (if applicable)
	/// </summary>
	[HideInInspector]
	public float explRadus=6;
	/// <summary>
	/// The min damage - minimal damage explosion can do
	/// </summary>
	public float minDamage=1;
	/// <summary>
	/// if true projectile is able to pass by trough enemies
	/// </summary>
	public bool penetrate;
	/// <summary>
	/// if true - projectile will try to find nearest enemy to hunt
	/// </summary>
	public bool homing;
	/// <summary>
	/// if true - projectile will follow player's crosshair direction
	/// </summary>
	public bool followCrosshair;
	/// <summary>
	/// Starts at 0, so the first homing frame searches for enemies at once.
	/// </summary>
	private float lastCheckEnemiesClose;
	private Collider nearest;
	public bool ignoreTriggers = true;
	private string tmpTarget;

	/// <summary>
	/// The object to rotate - if some model should be rotated when progectile spinning, for example
	/// </summary>
	public Transform toRotate;

	/// <summary>
	/// The particles that are attached to the projectile - comes apart from it upon destroy
	/// </summary>
	public ParticleSystem particles;

	/// <summary>
	/// The crit effect - when projectile lands critical damage
	/// </summary>
	public GameObject critEffect;

	/// <summary>
	/// The lifetime - how long projectile lives in seconds
	/// </summary>
	public float lifetime;

	/// <summary>
	/// Set by hits on an enemy hitbox or missile; a projectile with a lifetime that is destroyed
	/// without it ends the no-misses record.
	/// </summary>
	bool hitSomething;
	void Start() {
		if(lifetime>0) {
			Destroy(gameObject, lifetime);
		}
	}
	
	void OnDestroy() {
		if(lifetime>0 && !hitSomething) {
			GameManager.Instance.memory.noMisses = false;
		}
	}
	
	void Update () {
		//если задано - поворачивать швыряемый предмет влево вокруг своей оси
		if(toRotate!=null) {
			toRotate.Rotate(Vector3.forward, -Time.deltaTime*15);
		}
		
		transform.position+=transform.forward*speed*Time.deltaTime;
		if(homing) {
			// Searches for targets at most once per second of real time; between searches the last
			// target is kept.
			if(lastCheckEnemiesClose+1<Time.realtimeSinceStartup) {
				Collider[] closeenemies = Physics.OverlapSphere(transform.position,homingDistance);
				if(closeenemies.Length>0) {
					// Starting at homingDistance means only enemies inside the sphere can be
					// chosen.
					float distance = homingDistance;
					foreach(Collider c in closeenemies) {
						EnemyHitbox hitbox = c.GetComponent<EnemyHitbox>();
						if(hitbox!=null && c.gameObject!=this.gameObject) {
							float dist = Vector3.Distance(c.transform.position, this.transform.position);
							if(dist<distance) {
								nearest = c;
								distance = dist;
							}
						}
					}
				}
			}
			if(nearest!=null) {
				// Turns halfway toward the target every frame, so turning speed depends on frame
				// rate.
				transform.rotation = Quaternion.Slerp(this.transform.rotation, Quaternion.LookRotation(nearest.transform.position - transform.position), 0.5f);
				if(rigidbody)
					rigidbody.AddForce(transform.forward*Time.deltaTime*speed);
			}
		}
		if(followCrosshair) {
			int mask = 42869248;
			Ray ray = Camera.main.ViewportPointToRay (new Vector3(0.5f,0.5f,0f));
			RaycastHit hit;

			Vector3 lookHere;
			if(Physics.Raycast (ray, out hit, Mathf.Infinity,mask)) {
				lookHere = hit.point - this.transform.position;
				if(tmpTarget!=hit.transform.name) {
					tmpTarget = hit.transform.name;
				}
			}
			else {
				// With nothing under the crosshair, it aims at a point 120 units along the view
				// ray.
				lookHere = ray.GetPoint(120) - this.transform.position;
			}

			transform.rotation = Quaternion.LookRotation(lookHere);
		}
	}
	/// <summary>
	/// Raises the hit event. If projectile is implemented weapon such as weak spot detector for example,
	/// it can plugin to this event and see what projectile has hit.
	/// </summary>
	public event HitEvent OnHit;
	public delegate void HitEvent (PlayerProjectile sender, GameObject hitObject);
	
	void Explode() {
		if(effect) {
			GameObject expl = Instantiate(effect, transform.position, transform.rotation) as GameObject;
			Destroy(expl, 2);
			PlayerRocketExplosion rock = expl.GetComponent<PlayerRocketExplosion>();
			if(rock!=null) {
				rock.minDamage = explDamage;
				rock.damage = explDamage;
				rock.radius = explRadus;
			}
			
		}
		// Destroy takes effect at the end of the frame, so the particles below are detached first
		// and survive it.
		Destroy(gameObject);
		if(particles!=null) {
			// Detached and stopped so emitted particles fade out over a second instead of
			// vanishing with the projectile.
			particles.transform.parent = null;
			particles.enableEmission = false;
			Destroy (particles.gameObject,1);
		}
	}
	
	void OnCollisionEnter(Collision other) {
		// Uses only the first contact to orient the projectile before it explodes.
		ContactPoint contact = other.contacts[0]; 
		
		Quaternion rotation = Quaternion.LookRotation(contact.normal); 
		this.transform.rotation = rotation;
		
		if(OnHit!=null) {
			OnHit(this,other.gameObject);
		}
		
		Damagable monster = other.gameObject.GetComponent<Damagable>();
		if(monster!=null) {
			monster.Damage(damage);
		}
		EnemyHitbox hitbox = other.gameObject.GetComponent<EnemyHitbox>();
		EnemyMissile missile = other.gameObject.GetComponent<EnemyMissile>();
		if(hitbox!=null || missile!=null) {
			hitSomething = true;
		}
		Explode ();
	}
	
	void OnTriggerEnter(Collider other) {
		if(!ignoreTriggers && OnHit!=null) {
			OnHit(this, other.gameObject);
		}
		Damagable monster = other.gameObject.GetComponent<Damagable>();
		if(monster!=null) {
			// A trigger with a Damagable can raise OnHit twice when ignoreTriggers is false.
			if(OnHit!=null) {
				OnHit(this, other.gameObject);
			}
			monster.Damage(damage);
			Explode();
		}
		EnemyHitbox hitbox = other.gameObject.GetComponent<EnemyHitbox>();
		EnemyMissile missile = other.gameObject.GetComponent<EnemyMissile>();
		if(hitbox!=null || missile!=null) {
			hitSomething = true;
		}
	}
	/// <summary>
	/// Projectile explodes if damaged
	/// </summary>
	/// <param name="damage">Damage.</param>
	public override void Damage(float damage) {
		// The damage amount is ignored; any damage explodes it.
		Explode();
	}

	void OnEnable() {
		layerMask = 1<<10;
		layerMask = ~layerMask;
	}
}
