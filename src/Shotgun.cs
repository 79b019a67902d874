/*
 * A hitscan weapon built on Weapon: each shot casts one camera ray per pellet, places a decal,
 * spawns a trail or lightning effect and damages any Damagable it strikes. Init registers
 * upgrades, either as methods that reverse themselves when called with remove or by bool field
 * name. Update runs every frame before base.Update, keeping the move speed modifier, blink input
 * and full-health reload lock current. OnDisable resets the speed modifier to 1 and OnEnable
 * recomputes it.
 */
using UnityEngine;
using System;

public class Shotgun : Weapon
{	

	//Var
	public bool lightning = false;

	public GameObject lightningPrefab;
	public GameObject lightningTrailPrefab;

	public bool healthForDamage = false;

	public bool backwardsAmmo = false;
	/// <summary>
	/// Seconds spent walking backwards, accumulated toward the next free round.
	/// </summary>
	private float stepsTime = 0;

	public bool lessAmmoFaster = false;
	/// <summary>
	/// Largest speed bonus, reached with an empty magazine.
	/// </summary>
	public float speedModMag = 0.6f;

	public PlayerAbility blink;
	public bool blinking = false;

	public bool randomDoubleDamage = false;

	private PlayerHealth ph;

	public bool oneHeartBuff = false;
	private bool oneHeartBuffIsActive = false;

	public bool jumpBuff = false;
	public float jumpSpeed = 5;

    public override void Init()
    {
        base.Init();
		
		//Upgrades
		upgrades.Add(new WeaponUpgrade("more pellets",tier2Price,DoublePellets,this,""));
		upgrades.Add(new WeaponUpgrade("more damage",tier2Price,DamageUpgrade,this,""));
		upgrades.Add(new WeaponUpgrade("reload faster",tier1Price,Faster,this,""));
		upgrades.Add(new WeaponUpgrade("reload with clips",tier1Price,ClipReloading,this,""));
        upgrades.Add(new WeaponUpgrade("no reloading when not on full health",tier1Price,"oneHeartBuff",this,""));
		
        upgrades.Add(new WeaponUpgrade("double damage if on one heart",tier1Price,"healthForDamage",this,""));
		
		upgrades.Add(new WeaponUpgrade("lightning",tier2Price,"lightning",this,"chance to make a lightning on hit"));
		
		upgrades.Add(new WeaponUpgrade("bigger magazine",tier1Price,BiggerMag,this,""));
		upgrades.Add(new WeaponUpgrade("less spread",tier1Price,LessSpread,this,""));
		
		upgrades.Add(new WeaponUpgrade("less ammo in magazine makes you faster",tier2Price,"lessAmmoFaster",this,""));

		upgrades.Add(new WeaponUpgrade("shoot faster",tier2Price,ShootFaster,this,""));

		upgrades.Add(new WeaponUpgrade("some pellets do double damage",tier2Price,"randomDoubleDamage",this,""));
		upgrades.Add(new WeaponUpgrade("walk backwards to regenerate ammo",tier2Price,BackwardsAmmo,this,""));	
		upgrades.Add(new WeaponUpgrade("shoot to airjump",tier1Price,"jumpBuff",this,""));	
		
		decals = GetComponent<PlaceDecals>();
	}

	void OnEnable()
	{		
		base.OnEnable();
		CalculateSpeed();
	}
	
	public override void Awake()
	{
		base.Awake();

		// Cached once because Update reads health every frame and ShootHitscan reads it for each
		// pellet.
		ph = player.GetComponent<PlayerHealth>();
	}

	//Upgrades
	void ShootFaster(bool remove = false)
	{
		if(remove)
		{
			// Dividing by the same factor reverses the add: a cooldown of 1 becomes 0.3 and back
			// to 1.
			coolDown/=0.3f;
		} else {	
			coolDown*=0.3f;
		}
	}

	void BiggerMag(bool remove = false)
	{
		if(remove)
		{
			magSize = magSize/2;
		} else {	
			magSize = magSize*2;
		}
	}
	
	void LessSpread(bool remove = false)
	{
		if(remove)
		{
			scatter = scatter/0.5f;
		} else {	
			scatter = scatter*0.5f;
		}
	}
	
	void DamageUpgrade(bool remove = false)
	{
		if(remove)
		{
			damage = damage/1.3f;
		} else {	
			damage = damage*1.3f;	
		}
	}
	
	void DoublePellets(bool remove = false)
	{
		if(remove)
		{
			// Pellets and spread are scaled together so the extra pellets cover a wider cone;
			// removal reverses both.
			pellets = pellets/2;
			scatter = scatter/1.2f;
		} else {	
			pellets = pellets*2;
			scatter = scatter*1.2f;
		}
	}

	void Faster(bool remove = false)
	{
		if(remove)
		{
			reloadTime = reloadTime/0.5f;
		} else {	
			reloadTime = reloadTime*0.5f;
		}
	}
	
	void ClipReloading(bool remove = false)
	{
		if(remove)
		{
			pumpAction = true;
		} else {	
			pumpAction = false;
		}
	}

	void BackwardsAmmo(bool remove = false)
	{
		if(remove)
		{
			player.gameObject.GetComponent<SimpleControls>().Walk -= WalkBackwardsGiveAmmo;
		} else {	
			player.gameObject.GetComponent<SimpleControls>().Walk += WalkBackwardsGiveAmmo;
		}
	}

	void WalkBackwardsGiveAmmo(Vector3 direction)
	{
		// Only movement with z below -1 counts, and the total is kept through forward walking, so
		// six seconds of backward walking in any number of stretches yield one round.
		if(direction.z<-1)
		stepsTime+=Time.deltaTime;
		
		if(stepsTime>6)
		{
			AddAmmo(1);
			stepsTime = 0;
		}
		
	}

	
	void OnDisable()
	{
		playerStats.movingSpeedModifier=1;
	}
	
	void CalculateSpeed()
	{
		if(lessAmmoFaster)
		{
			
			// Scales linearly with how empty the magazine is: with speedModMag 0.6, a full
			// magazine gives 1, half gives 1.3 and empty gives 1.6.
			float modifier = 1+speedModMag-((float)ammoInMag/(float)magSize)*speedModMag;

			playerStats.movingSpeedModifier = modifier;
		}
	}

	public override void ShootHitscan()
	{			
		// Airborne shots give an upward leap of jumpSpeed.
		if(jumpBuff && !player.GetComponent<SimpleControls>().grounded)
			player.GetComponent<SimpleControls>().Leap(Vector3.up*jumpSpeed);		
		
		// Set if any pellet hits an enemy hitbox or missile; the miss flag at the end is cleared
		// only when none did.
		bool hitEnemy = false;
		Vector3 facingDirection = Camera.main.transform.forward;
		//Pellets
		for(int i = 0; i < pellets; i++)
		{
		
		// scatter is the Slerp blend toward a random direction, so 0 fires straight and 1 fully
		// random.
		Vector3 direction = Vector3.Slerp(facingDirection,UnityEngine.Random.onUnitSphere,scatter);
		Ray r = new Ray(Camera.main.transform.position, direction);
		RaycastHit hit;
		
		if(Physics.Raycast(r, out hit,Mathf.Infinity, layerMask))
		{
			//Decal
			try
			{
				Vector3 n = -hit.normal;
				
				Vector3 uv = Vector3.one;
				// Uses whichever cross product is longer, the axis less parallel to the normal, so
				// the decal's up vector never nears zero: on a floor n points straight down, the
				// cross with up vanishes and the cross with forward is used.
				Vector3 a = Vector3.Cross(n,Vector3.forward);
				Vector3 b = Vector3.Cross(n,Vector3.up);
				
				if(a.magnitude>b.magnitude)
				{
				uv = a;
				} else {
				uv = b;
				}
				
				
				decals.Project( hit,-hit.normal, uv); }
			catch {}
			
			//Effects
			EnemyHitbox enemyHitbox = hit.collider.gameObject.GetComponent<EnemyHitbox>();
			

			// With lightning, the electric trail replaces the particle and line effects.
			if(lightning)
			{
				if(lightningTrailPrefab!=null)
				{
					GameObject trail = Instantiate(lightningTrailPrefab) as GameObject;
					trail.GetComponent<LightningEffect>().CreateEffect(spawn.position, hit.point, 0.5f);
					
					
					Destroy(trail.gameObject,0.5f);
				}
			} else {
				if(effect!=null)	
				{
					Transform particle = Instantiate(effect,hit.point, Quaternion.LookRotation(hit.normal)) as Transform;
					iTween.ScaleTo(particle.gameObject,iTween.Hash("scale",new Vector3(0.2f,0.2f,0.2f),"time",UnityEngine.Random.Range(0.01f,0.2f)));
						
				}
				if(lineTrail!=null)	
				{
					Transform trail = Instantiate(lineTrail) as Transform;
					
					float e =0;
					// e is 0, so the line runs from the spawn to the hit point.
					trail.GetComponent<LineRenderer>().SetPosition(0, Vector3.Lerp(spawn.position,hit.point,e));
					trail.GetComponent<LineRenderer>().SetPosition(1, Vector3.Lerp(spawn.position,hit.point,1));
					
					iTween.ColorTo(trail.gameObject,iTween.Hash("a",0,"namedcolorvalue","_TintColor","time",0.5f,"easetype",iTween.EaseType.easeInOutSine));
					
					Destroy(trail.gameObject,0.5f);
				}
			}
			if(lightning)
			{
				// Roughly 20% of enemy hits spawn lightning, while every pellet hitting a surface
				// without a hitbox spawns one.
				if(UnityEngine.Random.Range(0f,1f) > 0.8f|| enemyHitbox == null)
				{
					GameObject lightningObj  = Instantiate(lightningPrefab,hit.point+hit.normal*0.1f,Quaternion.LookRotation(hit.normal) ) as GameObject;
					Lightning l = lightningObj.GetComponent<Lightning>();
					l.maxTargets = 1;
					l.effectTime = 0.3f;
					l.range = 10;
                    l.damage = 1;
					if(enemyHitbox!=null)
					{
						l.addStartHitbox(enemyHitbox);
						
						
					}
				}
			}
			if(healthForDamage)
			{
				// At exactly one hp the multiplier becomes 2 for this and later pellets.
				if(ph.hp == 1)
				damageMultiplier = 2;
				
			}
			
			float tempMultiplier = damageMultiplier;
			// Each pellet has about a one-in-three chance of double damage; otherwise the
			// multiplier keeps the value it had before the roll.
			if(randomDoubleDamage && UnityEngine.Random.Range(0f,1f) <0.33f)
			damageMultiplier = 2;
			else 
			damageMultiplier = tempMultiplier;
			
			Damagable d = hit.collider.gameObject.GetComponent<Damagable>();
            // EnemyMissile is read through its Damagable type; here it only marks the shot as a
            // hit, damage having gone through d.
            Damagable enemyMissile = hit.collider.gameObject.GetComponent<EnemyMissile>();
			if(d!=null)
			{

				d.Damage(damage*damageMultiplier);
			}
            if (enemyMissile != null)
            {

                hitEnemy = true;
            }
            if (enemyHitbox != null)
            {
                hitEnemy = true;
                if (enemyHitbox.critSpot)
                    Instantiate(critEffect, hit.point, Quaternion.identity);



                if (playerStats.damageModifier > 1 || damageMultiplier > 1)
                    Instantiate(doubleDamageEffect, hit.point, Quaternion.identity);
            }
        }
		
		} 
		if (hitEnemy == false)
		    player.GetComponent<Memory>().noMisses = false;
	}
	
	//Update
	public override void Update()
	{

		if(lessAmmoFaster)
		CalculateSpeed();

		// Blink triggers on the jump button only while blinking is set.
		if(InputHandler.GetButtonDownInGame("Jump") && blinking)
		player.GetComponent<SimpleControls>().Blink();

		// Reloading is locked whenever hp is below maxHp and unlocked at full health.
		if(oneHeartBuff)
		{
			if(ph.hp<ph.maxHp)
				isReloadable = false;
			else
				isReloadable = true;
		}
			
		// Runs last so the base weapon logic sees this frame's reload flag.
		base.Update();
	}
}
