using UnityEngine;
using System.Collections;
using Holoville.HOTween;

/// <summary>
/// Simple pistol shoots with traces from raycast.
/// </summary>
public class Pistol: Weapon {

	/// <summary>
	/// if true, consecutive hits on enemies are counted towards a coin
	/// </summary>
	public bool vampire;

	/// <summary>
	/// The hits used to fill the progress bar when counting hits in a row
	/// </summary>
	public int hitsToHeal = 12;

	/// <summary>
	/// if true - after cracking spawns enemies from it
	/// </summary>
	public bool crackegg;
	
	/// <summary>
	/// if true shoot has chance to set hit enemy on fire
	/// </summary>
	public bool chanceSetOnFire;
	/// <summary>
	/// The hits to coin. how many enemies hits needs to be to get a coin
	/// </summary>
	public int hitsToCoin = 12;

	/// <summary>
	/// The mine push force - how forcefully mines are pushed away form shot
	/// </summary>
	public float minePushForce = 30;
	/// <summary>
	/// if true first shot af after reload does 2 x damage
	/// </summary>
	public bool reloadDoubleDamage;

	/// <summary>
	/// if true - shots that missed enemies strike with lightning at the hit point
	/// </summary>
	public bool lightning;
	/// <summary>
	/// if true after hit player moves faster to make strafe moves
	/// </summary>
	public bool moveFaster;
	/// <summary>
	/// The speed up period - for how many seconds speed is higher
	/// </summary>
	public float speedUpPeriod = 3;
	/// <summary>
	/// The speed mod - speed multiplier when moving faster
	/// </summary>
	public float speedMod = 1.5f;
	
	/// <summary>
	/// if true shot items are pulled near
	/// </summary>
	public bool pickUp;
	/// <summary>
	/// if true critical hits adds extra mana to player
	/// </summary>
	public bool critsToMana;
	/// <summary>
	/// if true not critical hits add extra mana
	/// </summary>
	public bool nonCritsToMana;

	/// <summary>
	/// The mod mana amount How much mana is given for hit when extra options enabled
	/// </summary>
	public float modManaAmount = 0.03f;
	
	/// <summary>
	/// if true last x bullets in cylinder do double damage
	/// </summary>
	public bool lastBulletsDoubleDamage;
	/// <summary>
	/// The last bullets double damage amount - amount of last bullets that do double damage
	/// </summary>
	public int lastBulletsDoubleDamageAmount = 2;

	private int hits;

	/// <summary>
	/// if true bullet that strikes into enemy returns bullet to mag
	/// </summary>
	public bool hitsReload;

	/// <summary>
	/// The reload single - sound effect that plays when each bullet loads when single bullet reloading is enabled
	/// </summary>
	public AudioClip reloadSingle;
	/// <summary>
	/// The reload normal - normal reloading sound
	/// </summary>
	public AudioClip reloadNormal;
	public GameObject lightningPrefab;

	public override void Init() {
		base.Init ();
		// Each upgrade gets either a toggle method taking a remove flag or the name of a bool
		// field on this pistol; the names here must match the fields exactly.
		upgrades.Add(new WeaponUpgrade("no reloading",tier2Price, NoReload,this));
		upgrades.Add(new WeaponUpgrade("accurate hits return bullets in cylinder", tier1Price, 
		                               "hitsReload",this));
		upgrades.Add(new WeaponUpgrade("shoot faster", tier2Price, Faster,this));
		upgrades.Add(new WeaponUpgrade("reload faster", tier1Price, ReloadFaster, this));
		upgrades.Add(new WeaponUpgrade(hitsToCoin+" hits on enemies in a row give coin", tier2Price, HitsCoin, this));
		upgrades.Add(new WeaponUpgrade("crack egg, start spawn", tier1Price, "crackegg", this));
		upgrades.Add(new WeaponUpgrade("bigger cylinder", tier2Price, Cylinder,this));
		upgrades.Add(new WeaponUpgrade("reloading one by one", tier1Price, InterruptableReloading,this));
		upgrades.Add(new WeaponUpgrade("chance to set on fire",tier2Price,"chanceSetOnFire",this));
		upgrades.Add(new WeaponUpgrade("first shot after reload does double damage",tier2Price,"reloadDoubleDamage",this));
		upgrades.Add(new WeaponUpgrade("jump to add single bullet to cylinder",tier1Price,JumpReload,this));
		upgrades.Add(new WeaponUpgrade("missed shot strikes with lightning",tier2Price,"lightning",this));
		upgrades.Add(new WeaponUpgrade("move faster after shot",tier1Price,"moveFaster",this));
		upgrades.Add(new WeaponUpgrade("shoot items to pull them close",tier1Price,"pickUp",this));
		upgrades.Add(new WeaponUpgrade("critical hits add mana",tier1Price,"critsToMana",this));
		upgrades.Add(new WeaponUpgrade("non critical hits add mana",tier1Price,"nonCritsToMana",this));
		upgrades.Add(new WeaponUpgrade("last "+lastBulletsDoubleDamageAmount+" bullets in a cylinder do double damage",tier2Price,"lastBulletsDoubleDamage",this));
		// The description reads magSize now, so it reflects any cylinder size set before Init
		// runs.
		upgrades.Add(new WeaponUpgrade("cylinder holds 1 bullet that does as much damage as "+magSize,tier2Price,OneBullet,this));


		decals = GetComponent<PlaceDecals>();

	}
	
	void OnEnable() {
		base.OnEnable ();
		// Hit streak restarts whenever the pistol is enabled again.
		hits = 0;
		// Keeps the current reload sound so InterruptableReloading can put it back when removed,
		// unless that upgrade has already replaced it.
		if(!pumpAction) reloadNormal = reloadSound;
	}
	
	void OnDisable() {
		// Ends any SpeedUp still running, since disabling stops its coroutine before the modifier
		// is reset.
		playerStats.movingSpeedModifier = 1f;
	}
	
	/// <summary>
	/// Damage becomes the old cylinder size, e.g. a 6 bullet cylinder gives one shot of damage 6,
	/// and cooldown becomes two thirds of the reload time.
	/// </summary>
	void OneBullet(bool remove=false) {
		if(remove) {
			damage = oldDamage;
			magSize = oldMagSize;
			coolDown = oldCooldown;
		}
		else {
			oldDamage = damage;
			damage = magSize;
			oldMagSize = magSize;
			magSize = 1;
			ammoInMag = 1;
			oldCooldown = coolDown;
			coolDown = reloadTime*0.66f;
		}
	}
	
	int oldMagSize;
	float oldCooldown;
	float oldDamage;
	/// <summary>
	/// Subscribe and unsubscribe must stay paired, or one jump would add more than one bullet.
	/// </summary>
	void JumpReload(bool remove=false) {
		if(remove) {
			player.GetComponent<SimpleControls>().OnJump -= OnJump;
		}
		else {
			player.GetComponent<SimpleControls>().OnJump += OnJump;
		}
		
	}
	
	void OnJump () {
		// Never fills past the cylinder size.
		if(ammoInMag<magSize) {
			ammoInMag += 1;
		}
	}
	
	void ReloadFaster(bool remove=false) {
		if(remove) {
			// Dividing by the same factor undoes the halving exactly, so apply and remove must
			// stay in step.
			reloadTime/=0.5f;
		}
		else {
			reloadTime*=0.5f;
		}
	}
	
	void InterruptableReloading(bool remove=false) {
		if(remove) {
			pumpAction = false; 
			// Removal multiplies by 3 to reverse the division below.
			reloadTime = reloadTime*3; 
			reloadSound = reloadNormal;
		}
		else {
			pumpAction = true; 
			reloadTime = reloadTime/3;
			reloadSound = reloadSingle;
		}
	}
	
	void Cylinder(bool remove=false) {
		if(remove) {
			// Integer halving: an odd size grown elsewhere would not return to its old value.
			magSize/=2;
		}
		else {
			magSize*=2;
		}
		
	}
	
	void NoReload(bool remove=false) {
		if(remove) {
			isReloadable = true;
			ammoInMag = magSize;
		}
		else {
			isReloadable = false;
			ammoInMag = magSize;
		}
	}
	
	void HitsCoin(bool remove=false) {
		if(remove) {
			// Only the display and counting stop; the hit count stays until the next OnEnable.
			showProgressBar = false;
			vampire = false;
		}
		else {
			barName = "Hits";
			showProgressBar = true;
			vampire = true;
		}
	}
	
	void DoubleDamage(bool remove=false) {
		if(remove) {
			damage/=2;
		}
		else {
			damage*=2;
		}
	}
	
	void Faster(bool remove=false) {
		if(remove) {
			// Same 0.66 factor as when applied, so the cooldown returns to its earlier value.
			coolDown/=0.66f;
		}
		else {
			coolDown*=0.66f;
		}
	}
	
	IEnumerator SpeedUp() {
		playerStats.movingSpeedModifier = speedMod;
		// Each shot restarts the coroutine, so the period counts from the last shot.
		yield return new WaitForSeconds (speedUpPeriod);
		playerStats.movingSpeedModifier = 1;
	}
	
	public override void ShootHitscan() {
		if(moveFaster) {
			StopCoroutine("SpeedUp");
			StartCoroutine("SpeedUp");
		}
		// With 2 bullets set, shots fired while 2 or 1 bullets remain are doubled.
		if(lastBulletsDoubleDamage && ammoInMag <= lastBulletsDoubleDamageAmount) {
			damageMultiplier = 2;
		}
		else if(lastBulletsDoubleDamage) {
			damageMultiplier = 1;
		}
		// Checked after the last-bullets rule, so when both upgrades are on this one decides the
		// multiplier.
		if(reloadDoubleDamage && reloaded) {
			damageMultiplier = 2;
		}
		else if(reloadDoubleDamage) {
			damageMultiplier = 1;
		}
		
		Vector3 look = Camera.main.transform.forward;
		Ray ray;
		Vector3 direction;
		RaycastHit hit;
		for(int i=0; i < pellets; i ++) {
			// scatter 0 fires straight along the camera, 1 in a fully random direction.
			direction = Vector3.Slerp(look, Random.onUnitSphere, scatter);
			ray = new Ray(Camera.main.transform.position,direction);
			if (Physics.Raycast (ray, out hit, Mathf.Infinity, layerMask)) {
				// Decal placement may throw on some surfaces; errors are ignored so the rest of
				// the hit still applies.
				try {
					Vector3 normal = -hit.normal;
					Vector3 rotationAxis;
					Vector3 depth = Vector3.Cross(normal, Vector3.forward);
					Vector3 up = Vector3.Cross(normal, Vector3.up);
					// Picks the cross product that is larger, so the axis does not collapse when
					// the normal lines up with forward or up.
					if (depth.magnitude > up.magnitude) {
						rotationAxis = depth;			
					} else {
						rotationAxis = up;
					}
					decals.Project(hit, -hit.normal, rotationAxis);
				}
				catch {
					
				}
				if(effect!=null) {
					Transform impact = Instantiate(effect,hit.point,Quaternion.LookRotation(hit.normal)) as Transform; 
					iTween.ScaleTo(impact.gameObject,iTween.Hash("scale",new Vector3(0.2f,0.2f,0.2f),"time",Random.Range(0.01f,0.2f)));
				}
				if(lineTrail!=null) {
					Transform trail = Instantiate(lineTrail) as Transform;
					float step = 0;
					trail.GetComponent<LineRenderer>().SetPosition(0,Vector3.Lerp(spawn.position, hit.point, step));
					trail.GetComponent<LineRenderer>().SetPosition(1,Vector3.Lerp(spawn.position, hit.point, 1));

					iTween.ColorTo(trail.gameObject, iTween.Hash("a",0, "namedcolorvalue","_TintColor", "time", 0.3f, "easetype", iTween.EaseType.easeInOutSine));
					
					Destroy(trail.gameObject,0.5f);
				}
				
				Magnetic mag = hit.collider.gameObject.GetComponent<Magnetic>();
				if(mag) {
					mag.rigidbody.velocity = new Vector3(0,0,0);
					mag.rigidbody.AddTorque((hit.point - spawn.transform.position).normalized * minePushForce);
					mag.rigidbody.AddForce((mag.transform.position - hit.point).normalized * minePushForce, ForceMode.Impulse);
				}

				Damagable hitDamagable = hit.collider.gameObject.GetComponent<Damagable>();
				if(hitDamagable!=null) {
					// Any damagable target returns a bullet, not only enemies, capped at the
					// cylinder size.
					if(hitsReload) {
						if(ammoInMag<magSize) {
							ammoInMag+=1;
						}
					}
					// Objects with Magnetic take half damage.
					if(mag == null)
						hitDamagable.Damage(damage*damageMultiplier);
					else
						hitDamagable.Damage(damage*damageMultiplier/2);
				}
				
				EnemyHitbox hitbox = hit.collider.gameObject.GetComponent<EnemyHitbox>();
				EnemyMissile missile = hit.collider.gameObject.GetComponent<EnemyMissile>();
				EnemyShield shield = hit.collider.gameObject.GetComponent<EnemyShield>();
				// Anything that is not an enemy hitbox, missile or shield counts as a miss.
				if (hitbox == null && missile == null && shield == null) {
					player.GetComponent<Memory>().noMisses = false;
					if(lightning) {
						GameObject strike = Instantiate(lightningPrefab, hit.point+(hit.normal*0.1f), Quaternion.LookRotation(hit.normal)) as GameObject;
						Lightning script = strike.GetComponent<Lightning>();
						script.maxTargets = 1;
						script.effectTime = 0.3f;
						script.range = 13;
						script.damage = damage;
					}
				}
				
				if(hitbox!=null) {
					if(hitbox.critSpot) {
						Instantiate(critEffect, hit.point, Quaternion.identity);
						if(critsToMana) {
							player.GetComponent<PlayerMana>().AddMana (modManaAmount, false);
						}
					}
					else if (nonCritsToMana) {
						player.GetComponent<PlayerMana>().AddMana (modManaAmount, false);
					}
					// Extra effect shows when either the player bonus or this shot's multiplier
					// boosts damage.
					if(playerStats.damageModifier>1 || damageMultiplier > 1)
						Instantiate(doubleDamageEffect, hit.point, Quaternion.identity);
				}
				if(chanceSetOnFire && hitbox!=null) {
					// Roughly a one in two chance.
					if(Random.Range(0f,1f) > 0.5f) {
						hitbox.health.SetOnFire(2,2);
						hitbox.AttachEffect(fire,2);
					}
				}
				// Hitting an enemy missile keeps the streak; any other non-enemy hit resets it.
				if(vampire) {
					if(hitbox!=null) {
						hits+=1;
						if(hits>=hitsToCoin) {
							player.GetComponent<PlayerPocket>().addCoins(1);
							hits=0;
						}
					} else if(missile == null){
						hits=0;
					}
					// Progress uses hitsToHeal while the coin uses hitsToCoin, so the bar is only
					// full at the coin when both are equal.
					charge = (float)hits/(float)hitsToHeal;
				}
				if(crackegg) {
					EnemySpawnerEgg spawnerEgg = hit.collider.gameObject.GetComponent<EnemySpawnerEgg>();
					if(spawnerEgg!=null) {
					  spawnerEgg.Crack();
					}
				}
			}
			
			if(pickUp) {
                // Second raycast only against layer 11, so items behind other geometry can still
                // be pulled.
                int mask = 1 << 11;
				if (Physics.Raycast (ray, out hit, Mathf.Infinity, mask)) {
					// Items are pulled to a point 1.7 units in front of the camera.
					Vector3 to = Camera.main.transform.position + Camera.main.transform.forward*1.7f;					
					HOTween.To(hit.collider.gameObject.transform,0.35f,
					           new TweenParms().Prop("position",to).Ease(EaseType.EaseInOutCirc));
				}
			}
		}
	}

}
