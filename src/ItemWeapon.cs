using UnityEngine;

/// <summary>
/// A weapon lying in the world; WeaponSwitching gives the player the gun of its type on Use.
/// </summary>
public class ItemWeapon : Collectable {
	public enum Type {Shotgun, MachineGun, RocketLauncher, GrenadeLauncher, Laser, FlameThrower}

	public Type type;
}
