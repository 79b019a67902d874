/*
 * Adds cannon-specific behaviour to the Weapon base: shooting, ammo regeneration, hit handling and
 * a set of purchasable upgrades. Init registers each upgrade either by a field name to toggle or
 * by a method that takes a remove flag, and each such method undoes itself when called with remove
 * set to true. ShootProjectile aims from the screen centre, spawns one projectile per pellet,
 * copies the cannon's current upgrade state onto each one and subscribes OnHit to it. Update tops
 * up ammo over time only once the regenerateAmmo upgrade is active.
 */
using UnityEngine;

public class Cannon : Weapon
{
	/// <summary>
	/// Doubled or halved by BiggerExplosion, for example 8 becomes 16, and copied to each
	/// projectile when it is fired.
	/// </summary>
	public float explosionRadius = 8;
	public float homingDistancef = 10;
	public float explosiveDamage = 7;
	public bool extraDamageToChests;
	
	public bool regenerateAmmo;
	public bool homing;
	public bool kickback;
	public bool followCrosshair;
	
	public float kickBackPower = 15;
	
	public float ammoRegenRate = 5;
	/// <summary>
	/// Real-time stamp of the last regenerated round, compared against Time.realtimeSinceStartup in
	/// Update.
	/// </summary>
	public float lastAmmoRegen;
	public override void Init()
	{
		base.Init();
		
		
		// Upgrades built with a method change numeric stats, while those built with a field name
		// flip one of the bools declared above.
		upgrades.Add(new WeaponUpgrade("cannonballs go faster",tier1Price, new WeaponUpgrade.UpgradeFunction(Speed), this));
		upgrades.Add(new WeaponUpgrade("follow crosshair",tier2Price,"followCrosshair", this));
		upgrades.Add(new WeaponUpgrade("add kickback",tier1Price,"kickback",this));
		upgrades.Add(new WeaponUpgrade("homing",tier2Price,"homing",this));
		upgrades.Add(new WeaponUpgrade("shoot faster",tier1Price, new WeaponUpgrade.UpgradeFunction(Faster), this));
		upgrades.Add(new WeaponUpgrade("bigger explosion radius",tier2Price, new WeaponUpgrade.UpgradeFunction(BiggerExplosion), this));
		upgrades.Add(new WeaponUpgrade("regenerate ammo",tier2Price,"regenerateAmmo",this));
		
		upgrades.Add(new WeaponUpgrade("bigger magazine",tier1Price, new WeaponUpgrade.UpgradeFunction(MagUpgrade), this));
		upgrades.Add(new WeaponUpgrade("reload faster",tier1Price, new WeaponUpgrade.UpgradeFunction(ReloadUpgrade), this));
		upgrades.Add(new WeaponUpgrade("no reloading",tier1Price, new WeaponUpgrade.UpgradeFunction(NoReloading), this));
		upgrades.Add(new WeaponUpgrade("extra damage to chests",tier1Price,"extraDamageToChests", this));
		
		

	}
	
	/// <summary>
	/// Toggles the inherited isReloadable flag, and remove restores reloading.
	/// </summary>
	void NoReloading(bool remove = false)
	{
		if (remove) {
			isReloadable = true;
		} else {
			isReloadable = false;
		}
	}
	

	
	/// <summary>
	/// Adds three rounds to the magazine, and remove subtracts the same three, so applying and then
	/// removing leaves magSize unchanged.
	/// </summary>
	void MagUpgrade(bool remove = false)
	{
		if (remove) {
			magSize -= 3;
		} else {
			magSize += 3;
		}
	}
	/// <summary>
	/// Halves reloadTime, and remove divides by 0.5, for example 2 becomes 1 and then 2 again.
	/// </summary>
	void ReloadUpgrade(bool remove = false)
	{
		if (remove) {
			reloadTime /= 0.5f;
		} else {
			reloadTime *= 0.5f;
		}
	}
	
	void BiggerExplosion(bool remove = false)
	{
		if (remove) {
			explosionRadius /= 2;
		} else {
			explosionRadius *= 2;
		}
	}
	
	
	/// <summary>
	/// Halves the cooldown between shots, and remove reverses it by dividing by the same factor.
	/// </summary>
	void Faster(bool remove = false)
	{
		if (remove) {
			coolDown /= 0.5f;
		} else {
			coolDown *= 0.5f;
		}
	}
	/// <summary>
	/// Doubles launch speed, which is used either as an impulse or as the projectile's own speed in
	/// ShootProjectile.
	/// </summary>
	void Speed(bool remove = false)
	{
		if (remove) {
			speed /= 2;
		} else {
			speed *= 2;
		}
	}
	
	public override void Update()
	{
		base.Update();
		// Adds one round when ammo is below maxAmmo and more than ammoRegenRate real seconds have
		// passed, for example with a rate of 5 and a last regen at 10 the next round comes just
		// after 15. Real time is used, so time scale does not slow regeneration.
		if (regenerateAmmo && ammo < maxAmmo && lastAmmoRegen + ammoRegenRate < Time.realtimeSinceStartup) {
			AddAmmo(1);
			lastAmmoRegen = Time.realtimeSinceStartup;
		}
	}
	
	
	public override void ShootProjectile() {
		
		// Ray through the centre of the viewport, which is where the crosshair sits.
		Ray viewRay = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
		
		if (kickback) {
			// Pushes the player opposite to where the camera faces, scaled by kickBackPower.
			player.GetComponent<SimpleControls>().Leap(-Camera.main.transform.forward * kickBackPower);
		}
		
		RaycastHit hit;
		Vector3 dir;
		// Aims the spawn at whatever the centre ray hits, and otherwise at a point 120 units along
		// the ray, so the shot still converges on the crosshair when nothing is hit.
		if (Physics.Raycast(viewRay, out hit, Mathf.Infinity, layerMask)) {
			dir = hit.point - spawn.position;
			spawn.transform.LookAt(hit.point);
		} else {
			dir = viewRay.GetPoint(120) - spawn.position;
			spawn.transform.LookAt(viewRay.GetPoint(120));
		}
		dir = dir.normalized;
		
		for(int pellet = 0; pellet<pellets; pellet++)
		{
			// Blends the aim direction toward a random direction by scatter, where 0 keeps pellets
			// on the aim line and 1 gives fully random directions.
			Vector3 direction = Vector3.Slerp(dir, UnityEngine.Random.onUnitSphere, scatter);

			// Rotating the spawn per pellet is what gives each clone its own direction, because
			// Instantiate takes spawn.rotation.
			spawn.transform.rotation = Quaternion.LookRotation(direction);
			
			Transform clone = Instantiate(projectile, spawn.position, spawn.rotation) as Transform;
			clone.GetComponent<PlayerProjectile>().followCrosshair = followCrosshair;
			
			clone.GetComponent<PlayerProjectile>().homing = homing;
			clone.GetComponent<PlayerProjectile>().homingDistance = homingDistancef;
			
			clone.GetComponent<PlayerProjectile>().damage = damage;
			clone.GetComponent<PlayerProjectile>().explDamage = explosiveDamage;
			// minDamage receives the same value as explDamage.
			clone.GetComponent<PlayerProjectile>().minDamage = explosiveDamage;
			clone.GetComponent<PlayerProjectile>().explRadus = explosionRadius;
			// Every clone reports back to this cannon's OnHit, which is how misses and chest bonus
			// damage are tracked.
			clone.GetComponent<PlayerProjectile>().OnHit += OnHit;
			
			
			
			// With addForce the projectile is launched physically, and otherwise it is handed the
			// speed to move itself.
			if (addForce) {
				clone.rigidbody.AddForce(spawn.forward * speed, ForceMode.Impulse);
				if (addTorque) {
					// Torque uses the weapon's own transform, not the spawn's.
					clone.rigidbody.AddTorque(transform.TransformDirection(torqueAxis)  * speed * 3);
				}
			} else
			{
				clone.GetComponent<PlayerProjectile>().speed = speed;
			}

		}
	}
	
	void OnHit(PlayerProjectile sender, GameObject hitObject)
	{
		Chest chest = hitObject.GetComponent<Chest>();
		
		EnemyHitbox hitbox = hitObject.GetComponent<EnemyHitbox>();
		EnemyMissile missile = hitObject.GetComponent<EnemyMissile>();
		
		EnemyShield shield = hitObject.GetComponent<EnemyShield>();
		// A hit on anything that is not an enemy hitbox, missile or shield counts as a miss and
		// clears the player's noMisses record.
		if (hitbox == null && missile == null && shield == null) {
			player.GetComponent<Memory>().noMisses = false;
		}
		if (chest != null && extraDamageToChests) {
			// Adds half of the chest's base health as extra damage on each hit while the upgrade
			// is active.
			chest.Damage(chest.baseHealth/2);
		}
	}
}
