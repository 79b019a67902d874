/*
 * A projectile weapon built on Weapon. Init registers its upgrades, some as methods that take a
 * remove flag and undo their own change, others by the name of a bool field. ShootProjectile aims
 * the spawn point at whatever is under the screen centre and fires each pellet with a spread that
 * grows with rapid fire and decays between shots. It subscribes OnHit to every projectile, so
 * OnHit places a decal and runs the hit effects of whichever upgrade flags are set.
 */
using UnityEngine;
using System;

public class SMG : Weapon
{	
	//Sink
	float lastShotScatter;

	//Var
	public float scatterDuration = 0.5f;
	public bool moneyMaker = false;

	public bool setOnFire = false;

	public bool randomCrits = false;

	public bool vampire = false;
	public bool sticky = false;

	public bool lightning = false;
	
	public bool xray = false;

	public bool homing = false;
	public float homingDistance = 5;
	public bool lastBulletsDoubleDamage = false;
	public int lastBulletsDoubleDamageAmount = 7;

	/// <summary>
	/// Consecutive enemy hits, shared by the moneyMaker and vampire counters in OnHit and cleared
	/// in OnEnable.
	/// </summary>
	int hitCount = 0;
	/// <summary>
	/// Counts every hit, enemy or not, for the every-third-bullet fire upgrade.
	/// </summary>
	int hitFireCount = 0;
	public GameObject stickyBombBrefab;
	public float stickyTimer = 1.5f;
	
	public GameObject lightningPrefab;
		
	//Helper
	float tempScatter = 0;
	int jumpCount = 0;
	/// <summary>
	/// Damage saved by Sticky before it zeroes damage, so removal can restore it.
	/// </summary>
	float initDamage;
	
	public int hitsForCoin = 12;
	public int hitsForHeal = 12;

    public override void Init()
    {
        base.Init();

		// Starting one scatterDuration in the past makes the first shot's decay check fail, so
		// spread begins at zero.
		lastShotScatter = -scatterDuration;
		//Upgrades
		upgrades.Add(new WeaponUpgrade("bigger clip and carry more ammo",tier1Price,ClipSize,this,""));
		upgrades.Add(new WeaponUpgrade("homing bullets",tier2Price,"homing",this,""));
		upgrades.Add(new WeaponUpgrade("no bullet spread",tier2Price,NoSpread,this,""));

		upgrades.Add(new WeaponUpgrade("jumps regenerate ammo",tier3Price,JumpForAmmo,this,""));
		upgrades.Add(new WeaponUpgrade(""+hitsForHeal+" enemy hits in a row heal",tier2Price,HitsHeal,this,""));
		upgrades.Add(new WeaponUpgrade("every 3rd bullet sets on fire",tier2Price,"setOnFire",this,""));
		upgrades.Add(new WeaponUpgrade("chance of dealing double damage",tier2Price,"randomCrits",this,""));



		upgrades.Add(new WeaponUpgrade("faster bullets",tier1Price,FasterBullets,this,""));
		upgrades.Add(new WeaponUpgrade("no reloading",tier2Price,NoReload,this,""));
		upgrades.Add(new WeaponUpgrade("sticky bombs",tier3Price,Sticky,this,""));
		
		upgrades.Add(new WeaponUpgrade("chance of lightning",tier2Price,"lightning",this,""));



		upgrades.Add(new WeaponUpgrade("last "+lastBulletsDoubleDamageAmount+" bullets in a magazine do double damage",tier2Price,"lastBulletsDoubleDamage",this,""));
		

		decals = GetComponent<PlaceDecals>();
    }


	void OnEnable()
	{		
		base.OnEnable();
		hitCount = 0;
	}	

	//Upgrades
	void Sticky(bool remove = false)
	{
		// Adding stores the current damage and sets it to zero, so projectiles carry no damage of
		// their own; removing restores the stored value, which only holds after an earlier add.
		if(remove)
		{
			sticky = false;
			damage = initDamage;
		} else{

			sticky = true;

				initDamage = damage;
				damage = 0;	
		}
	}
	
	void NoReload(bool remove = false)
	{
		// Both branches refill the magazine to magSize; only the reload flag differs.
		if(remove)
		{
			isReloadable = true;
			ammoInMag = magSize;
		} else {
			isReloadable = false;
			ammoInMag = magSize;
		}
	}

	void FasterBullets(bool remove = false)
	{
		if(remove)
		{
			// Dividing by the same 2.5 factor used on add returns speed to its start value, e.g.
			// 40 to 100 and back to 40.
			speed = speed / 2.5f;
		} else {

			speed = speed * 2.5f;
		}

		
	}

	void MoneyMaker(bool remove = false)
	{
		if(remove)
		{
			moneyMaker = false;
			showProgressBar = false;
		} else{

			moneyMaker = true;
			showProgressBar = true;
		}
	}

	void HitsHeal(bool remove = false)
	{
		if(remove)
		{
			vampire = false;
			showProgressBar = false;
		} else {

		barName = "Hits";
		vampire = true;
		showProgressBar = true;
		}
	}

	void ClipSize(bool remove = false)
	{
		if(remove)
		{
			// Dividing by the factors used on add reverses it: a magazine of 10 becomes 30 and
			// back to 10, and maxAmmo 100 becomes 200 and back.
			magSize = magSize / 3;
			maxAmmo = maxAmmo / 2;
		} else {
			magSize = magSize *3;
			maxAmmo = maxAmmo * 2;
		}
	}

	void JumpForAmmo(bool remove = false)
	{
		if(remove)
		{
			player.GetComponent<SimpleControls>().OnJump-=OnJump;
		} else {
			player.GetComponent<SimpleControls>().OnJump += OnJump;
		}
	}

	void OnJump()
	{
		// jumpCount keeps counting across toggles; each even count, that is every second jump,
		// adds one round.
		jumpCount++;
		if(jumpCount%2 == 0)
		AddAmmo(1);
	}

	void NoSpread(bool remove = false)
	{
		if(remove)
		{
		} else {
			scatter = 0;
		}
	}
	
	
	//Delegates
	void OnHit(PlayerProjectile sender,GameObject hitObject)
	{	
		// A hit on something that is neither an enemy hitbox nor an enemy missile counts as a miss
		// and clears the player's noMisses flag.
		EnemyHitbox hb = hitObject.GetComponent<EnemyHitbox>();	
		EnemyMissile enemyMissile = hitObject.GetComponent<EnemyMissile>();
		if(hb == null && enemyMissile == null)
			player.GetComponent<Memory>().noMisses = false;

		//Decal
		Vector3 facingDirection = -sender.transform.forward;
		// The ray starts two units ahead of the projectile along its travel direction and points
		// back toward it.
		Vector3 positionOffset = sender.transform.position-facingDirection*2;
		Ray rC = new Ray(positionOffset, facingDirection*10);
		RaycastHit hit;
		// Layer 14 is added to the weapon mask for this decal ray only. If nothing is hit, the
		// effects below start at the projectile.
		if(Physics.Raycast(rC, out hit,Mathf.Infinity, layerMask+(1<<14)))
		{
				// Decal errors are swallowed so the hit effects below still run.
				try
					{decals.Project( hit,facingDirection, sender.transform.up); }
				catch {}
		}
		else
		{
			hit.point = sender.transform.position;
			hit.normal = -facingDirection;
		}

		//Upgrades
		if(xray)
		{
			EnemySpawnerEgg e = hitObject.GetComponent<EnemySpawnerEgg>();
			if(e != null)
			e.SeeTrough();
		}
		
		if(sticky)
		{
			// The bomb is parented under a new empty object tagged IgnoreExploder, itself a child
			// of the hit object, so the bomb moves with what it stuck to.
			GameObject st = Instantiate(stickyBombBrefab, sender.transform.position, sender.transform.rotation) as GameObject;
			
			GameObject parent = new GameObject();
			parent.tag = "IgnoreExploder";
			parent.transform.parent = hitObject.transform;
			
			st.transform.parent = parent.transform;
		}
		
		if(hb)
		{		
			if(hb.critSpot && critEffect!=null && damage>0)
			Instantiate(critEffect,sender.transform.position,Quaternion.identity);		

			// sender.damage exceeds damage when the shot was fired with a damageMultiplier above
			// 1, so crit and last-bullet shots show the double damage effect.
			if(playerStats.damageModifier>1 || sender.damage > damage)
			Instantiate(doubleDamageEffect,hit.point,Quaternion.identity);		
		}
		if(moneyMaker)
		{
			// Enemy hits advance the counter, hitting anything other than an enemy missile resets
			// it, and missile hits leave it unchanged.
			if(hb!=null)
			{
				hitCount++;
					if(hitCount>=hitsForCoin)
					{
						player.GetComponent<PlayerPocket>().addCoins(1);
						hitCount = 0;
					}
			} else if(enemyMissile == false){ 
				hitCount = 0;
			}

				charge = (float)hitCount/(float)hitsForCoin;
		}
		if(vampire)
		{
			if(hb!=null)
			{
				hitCount++;
				if(hitCount>=hitsForHeal)
				{
					player.GetComponent<PlayerHealth>().Heal(1);		
					hitCount = 0;
				}
			} else if(enemyMissile == false){ 
				hitCount = 0;
			}
				// charge is the fraction toward the next heal: with hitsForHeal 12, six hits give
				// 0.5, and the twelfth heals one and resets to zero.
				charge = (float)hitCount/(float)hitsForHeal;
		}
		if(setOnFire)
		{
			// The counter advances on every hit, so a third hit on something without a hitbox uses
			// up its turn without igniting anything.
			hitFireCount++;
			if(hitFireCount>=3)
			{
				hitFireCount = 0;
				if(hb!=null)
				{
					hb.health.SetOnFire(2,2);
					hb.AttachEffect(fire,2);
				}
			}


		}

	
		if(lightning)
		{
			// A uniform roll above 0.6 gives about a 40% chance per hit.
			if(UnityEngine.Random.Range(0f,1f) > 0.6f)
			{
				// Placed 0.1 units off the surface along its normal; when the decal ray found
				// nothing, hit was filled in from the projectile above.
				GameObject lightningObj  = Instantiate(lightningPrefab,hit.point+hit.normal*0.1f,Quaternion.LookRotation(hit.normal) ) as GameObject;
				Lightning l = lightningObj.GetComponent<Lightning>();
				l.maxTargets = 1;
				l.effectTime = 0.3f;
				l.range = 10;
				if(hb!=null)
				{
					l.addStartHitbox(hb);
					
					
				}
			}
		}


	}

	public override void ShootProjectile ()
	{
		//Raycast for rotation
		
		Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f,0.5f, 0));
		RaycastHit hit;

		Vector3 direction;
		// Aim at what lies under the screen centre, or at a point 120 units along the view ray
		// when nothing is there; the spawn is turned toward that point before pellets are fired.
		if(Physics.Raycast(ray, out hit,Mathf.Infinity, layerMask))
		{
			direction = (hit.point-spawn.position);
			spawn.transform.LookAt(hit.point);
		} else {
			direction = (ray.GetPoint(120) - spawn.position);	
			spawn.transform.LookAt(ray.GetPoint(120));
		}
		
		direction = direction.normalized;
		
		
		for(int i = 0; i < pellets; i++)
		{
			//Scattering
			
			if(lastShotScatter + scatterDuration > Time.realtimeSinceStartup)
			{
				// Linear decay of leftover spread: with tempScatter 0.2 and the last pellet 0.1 s
				// ago, 0.2 - (0.1/0.5)*0.2 = 0.16. After scatterDuration it drops straight to
				// zero.
				tempScatter = tempScatter-((Time.realtimeSinceStartup-lastShotScatter)/scatterDuration)*tempScatter;
			} else {
				tempScatter = 0;
			}
			
			lastShotScatter = Time.realtimeSinceStartup;
			
			Vector3 pelletDirection = Vector3.Slerp(direction,UnityEngine.Random.onUnitSphere,tempScatter);
			
			
			// Each pellet adds a quarter of scatter for the next one, capped at scatter: with
			// scatter 0.4 and no time between pellets, four reach the cap.
			tempScatter += scatter/4f;
			tempScatter = Mathf.Clamp(tempScatter,0,scatter);
			spawn.transform.rotation = Quaternion.LookRotation(pelletDirection);
			
			Transform p = Instantiate(projectile,spawn.position, spawn.rotation) as Transform;
			p.GetComponent<PlayerProjectile>().homing = homing;
			p.GetComponent<PlayerProjectile>().homingDistance = homingDistance;
			// Each projectile reports back through OnHit, which is how every on-hit upgrade runs.
			p.GetComponent<PlayerProjectile>().OnHit += OnHit;
				p.GetComponent<PlayerProjectile>().speed = speed;

			// A roll above 0.66 gives roughly a one-in-three chance.
			if(randomCrits && UnityEngine.Random.Range(0f,1f)>0.66f)
				damageMultiplier = 2;			

			// Checks the magazine as it stands when firing: with lastBulletsDoubleDamageAmount 7,
			// any shot with 7 or fewer rounds loaded doubles.
			if(lastBulletsDoubleDamage && ammoInMag<=lastBulletsDoubleDamageAmount )
				damageMultiplier = 2;			
				
				p.GetComponent<PlayerProjectile>().damage = damage*damageMultiplier;
		}
	}
}
