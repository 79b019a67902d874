/*
 * Shared constants: strings to compare with Unity GameObject tags, and integer layer masks to pass
 * to Physics raycasts. In the shown code only the masks are used by name, layerMaskIgnorePlEnDebr
 * in Weapon and layerMaskItems in WeaponSwitching. Tags such as "Player", "HUD" and "Weapon"
 * appear there as literals with the same values.
 */
namespace Pathfinding
{
  public static class Tags
  {
    public const string player = "Player";
    public const string enemyHitbox = "EnemyHitbox";
    public const string enemy = "Enemy";
    public const string weapon = "Weapon";
    public const string enemyFireball = "EnemyFireball";
    public const string itemAbility = "ItemAbility";
    public const string itemUpgrade = "ItemUpgrade";
    public const string resource = "Resource";
    public const string onlyWithPlayer = "OnlyWithPlayer";
    public const string hazard = "Hazard";
    public const string tar = "Tar";
    public const string vendingMachine = "VendingMachine";
    public const string fireball = "Fireball";
    public const string destructable = "Destructable";
    public const string hud = "HUD";
    public const string special = "Special";
    public const string gameManager = "GameManager";
    public const string chest = "Chest";
    public const string enemySpawn = "EnemySpawn";
    public const string playerProjectile = "PlayerProjectile";
    public const string pathfinding = "DynamicAIGrid";
    public const string map = "Map";
    public const string levelGenaration = "LevelGeneration";
    public const string geometry = "Geometry";
    public const string secretButton = "SecretButton";
    public const string decor = "Decor";
    public const string slotMachine = "SlotMachine";
    public const string exploder = "Exploder";
    public const string ignoreExploder = "IgnoreExploder";
    /// <summary>
    /// As Unity layer masks, a set bit n lets a query hit layer n, and each value is the bitwise OR
    /// of the layers it admits.
    /// </summary>
    public const int layerMaskItems = 2048;
    public const int layerMaskIgnorePlEnDebr = -17931265;
    public const int layerMaskIgnoreDebris = -32769;
    public const int layerMaskObstacles = 38535680;
    public const int layerMaskObstaclesAndPlayer = 38536704;
    public const int layerMaskIgnorePlEnGeom = 38166528;
  }
}
