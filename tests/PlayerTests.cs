/*
 * Checks the player's movement, health, pickups, upgrades and guns inside a started run. The
 * helpers hold a key for a fixed number of frames, set both mouse axes for one step, and search
 * the HUD texts by substring. Most gun tests turn on godMode and place a turret a few units ahead
 * of the start room with Enemy. They then reset the player to the room's center facing +z and fire
 * until the enemy's hp drops, so the shots aim along z at the enemy.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests : Game
{
    /// <summary>
    /// Holds for a fixed frame count rather than until a condition, so how far the player moves
    /// depends on that count.
    /// </summary>
    static void Hold(KeyCode key, int frames)
    {
        Input.SetKey(key, true);
        Host.Step(frames);
        Input.SetKey(key, false);
    }

    /// <summary>
    /// Sets both axes and then steps once, so one call turns the player by that frame's input.
    /// </summary>
    static void Mouse(float x, float y)
    {
        Input.SetAxis("Mouse X", x);
        Input.SetAxis("Mouse Y", y);
        Host.Step(1);
    }

    static bool Hud(string text)
    {
        // Matches by substring, so "HP 9/10" is found inside a longer HUD line.
        return GUI.texts.Any(t => t.Contains(text));
    }

    [Fact]
    public void TheBindingsWalkJumpAndTurnAsTheSettingsSayAndTarSlowsTheWalk()
    {
        // Sensitivity 2 doubles mouse input: 10 units of Mouse X turn the player to yaw 20, and
        // with inverted Y, 10 units of Mouse Y tilt the camera to an x angle of 20.
        PlayerPrefs.SetFloat("sensitivity", 2f);
        PlayerPrefs.SetString("inversey", "True");
        PlayerPrefs.Save();
        StartRun();
        Transform player = Player.transform;
        SimpleControls controls = Player.GetComponent<SimpleControls>();
        Vector3 start = player.position;
        Hold(KeyCode.W, 30);
        float walked = player.position.z - start.z;
        Assert.True(walked > 2f);
        // Within ten frames Space must lift the player more than one unit; the wait for grounded
        // keeps the mouse checks from running mid-air.
        Host.Press(KeyCode.Space);
        Host.Step(10);
        Assert.True(player.position.y > start.y + 1f);
        StepUntil(() => controls.grounded, 200);
        Mouse(10f, 0f);
        Assert.Equal(20f, player.eulerAngles.y, 1);
        Mouse(0f, 10f);
        Assert.Equal(20f, Camera.main.transform.localEulerAngles.x, 1);

        // Standing 0.6 above the Tar object sets speedModifier to 0.3, so the same 30-frame walk
        // must cover less than half the earlier distance.
        player.position = GameObject.FindWithTag("Tar").transform.position + Vector3.up * 0.6f;
        Host.Step(3);
        Assert.Equal(0.3f, controls.speedModifier);
        start = player.position;
        Hold(KeyCode.W, 30);
        Assert.True((player.position - start).magnitude < walked / 2f);
    }

    [Fact]
    public void AMissileHurtsThePlayerAndThePickupsHealPayAndGiveKeys()
    {
        StartRun();
        // A turret placed 10 units ahead must hit from the front within 300 frames, taking one hp
        // of ten and moving the camera off its rest position of (0, 0.8, 0).
        GameObject turret = Enemy("Turret", new Vector3(0f, 0f, 10f));
        StepUntil(() => Hud("Hit from front"), 300);
        Assert.True(Hud("HP 9/10"));
        Assert.NotEqual(new Vector3(0f, 0.8f, 0f), Camera.main.transform.localPosition);
        Object.Destroy(turret);

        // Health, coin and key pickups lie 3, 5 and 7 units ahead, so a single 60-frame walk
        // collects all three and heals back to 10/10.
        Place(Manager.resourceItems.First(r => r.resourceType == Resource.Type.Health).gameObject, new Vector3(0f, 1f, 3f));
        Place(Manager.resourceItems.First(r => r.resourceType == Resource.Type.Coin).gameObject, new Vector3(0f, 1f, 5f));
        Place(Manager.resourceItems.First(r => r.resourceType == Resource.Type.Key).gameObject, new Vector3(0f, 1f, 7f));
        PlayerMana mana = Player.GetComponent<PlayerMana>();
        // Mana is set to 10 with boosted regeneration, so it must exceed 10.5 after the walk.
        mana.mana = 10f;
        mana.BoostManaRegen(10f, 10f);
        Hold(KeyCode.W, 60);
        Assert.True(mana.mana > 10.5f);
        Assert.True(Hud("HP 10/10"));
        Assert.True(Hud("Coins 1  Keys 1"));
        Assert.True(Hud("+ health"));
        Assert.True(Hud("+ coin"));
        Assert.True(Hud("+ key"));
    }

    [Fact]
    public void AHitMakesThePlayerInvulnerableForASecondAndAShieldStopsHits()
    {
        StartRun();
        PlayerHealth health = Player.GetComponent<PlayerHealth>();
        health.Damage(2);
        // The second hit falls in the invulnerability window and is ignored, leaving 8. After 65
        // frames a hit counts again. With the shield on, a hit does nothing, and Heal(5) from 7
        // stops at the maximum of 10.
        health.Damage(2);
        Assert.Equal(8, health.hp);
        Host.Step(65);
        health.Damage(1);
        Assert.Equal(7, health.hp);
        health.SetShield(true);
        Host.Step(65);
        health.Damage(1);
        Assert.Equal(7, health.hp);
        health.Heal(5);
        Assert.Equal(10, health.hp);
    }

    [Fact]
    public void TheHitUpgradesPayCoinsDropAPickupAndSaveFromDeathOnce()
    {
        StartRun();
        PlayerStats stats = Player.GetComponent<PlayerStats>();
        PlayerHealth health = Player.GetComponent<PlayerHealth>();
        foreach (ItemUpgrade.UpgradeTypes type in new[] { ItemUpgrade.UpgradeTypes.CoinsForHp, ItemUpgrade.UpgradeTypes.DamageDiceRoll, ItemUpgrade.UpgradeTypes.DeathSave })
        {
            // Unity's bool check on the ItemUpgrade skips reward items that lack that component.
            stats.ApplyUpgradeItem(Manager.rewardItems.Select(i => i.GetComponent<ItemUpgrade>()).First(i => i && i.upgrade == type));
        }
        EnemyHealth turret = Enemy("Big Turret", new Vector3(8f, 0f, 8f)).GetComponent<EnemyHealth>();
        int pickups = All<Resource>().Length;
        // Twelve damage would kill from 10 hp. Instead the player must be back at full hp with the
        // death save used up, hold 3 or 4 coins, and see one more pickup, while the turret is
        // expected at -89 hp.
        health.Damage(12);
        Assert.Equal(health.maxHp, health.hp);
        Assert.InRange(Player.GetComponent<PlayerPocket>().coins, 3, 4);
        Assert.Equal(pickups + 1, All<Resource>().Length);
        Assert.Equal(-89f, turret.hp);
        Assert.False(stats.haveUpgrade(ItemUpgrade.UpgradeTypes.DeathSave));
        // After the invulnerability frames, ten damage kills for real and one death is saved.
        Host.Step(65);
        health.Damage(10);
        Assert.Equal(0, health.hp);
        Assert.Equal(1, new SaveMachine().data.deaths);
    }

    [Fact]
    public void EveryUpgradeKindChangesWhatItsCaseSays()
    {
        StartRun();
        GameObject player = Player;
        PlayerStats stats = player.GetComponent<PlayerStats>();
        SimpleControls controls = player.GetComponent<SimpleControls>();
        PlayerPocket pocket = player.GetComponent<PlayerPocket>();
        EnemyHealth turret = Enemy("Big Turret", new Vector3(0f, 0f, 6f)).GetComponent<EnemyHealth>();
        // Applies every ItemUpgrade among the reward items once to a fresh player; the asserts
        // then check each kind's effect.
        foreach (ItemUpgrade item in Manager.rewardItems.Select(i => i.GetComponent<ItemUpgrade>()).Where(i => i))
        {
            stats.ApplyUpgradeItem(item);
        }
        Assert.Equal(11, stats.maxHp);
        Assert.Equal(21f, stats.maxMana);
        Assert.Equal(0.11f, stats.manaRegenSpeed, 3);
        Assert.Equal(21f, controls.jumpHeight);
        Assert.Equal(14f, controls.WalkSpeed, 3);
        Assert.Equal(1, controls.airJumps);
        Assert.True(controls.jetPack);
        Assert.Equal(12, pocket.coins);
        Assert.Equal(5, pocket.keys);
        Assert.Equal(0.66f, stats.weaponCooldownModifier);
        Assert.All(All<Map>().Single().RoomsArray, r => Assert.True(r.discovered));
        Assert.NotNull(player.GetComponent<PlayerFireballPulsing>());
        StepUntil(() => turret.hp < turret.maxHp, 200);
        // GreedRoll is random, so one true result among up to 40 calls is enough.
        Assert.Contains(Enumerable.Range(0, 40), i => stats.GreedRoll());
        Assert.True(stats.haveUpgrade(ItemUpgrade.UpgradeTypes.AlwaysLoot));
    }

    [Fact]
    public void WalkingOverPickupsTakesThemUseOpensAChestWithAKeyAndAShotBreaksABox()
    {
        StartRun();
        // The key at 2 units and the Speed item at 4 units lie on the same 60-frame walk.
        Place(Manager.resourceItems.First(r => r.resourceType == Resource.Type.Key).gameObject, new Vector3(0f, 1f, 2f));
        Place(Manager.rewardItems.First(i => i.name == "Speed"), new Vector3(0f, 1f, 4f));
        Hold(KeyCode.W, 60);
        Assert.Equal(1, Player.GetComponent<PlayerPocket>().keys);
        Assert.True(Player.GetComponent<PlayerStats>().haveUpgrade(ItemUpgrade.UpgradeTypes.Speed));
        Assert.True(Hud("Speed - run faster"));

        // The player stands at -6 on x facing yaw 90, toward the chest placed at -3, and the mouse
        // tilts the view before use. Opening the chest spends the one key and adds collectables.
        Player.transform.position = Start.transform.position + new Vector3(-6f, 1.1f, 0f);
        Player.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        Mouse(0f, -10f);
        Chest chest = Place(Manager.chestPrefab, new Vector3(-3f, 0f, 0f)).GetComponent<Chest>();
        Host.Step(2);
        int collectables = All<Collectable>().Length;
        Host.Press(KeyCode.F);
        Assert.True(chest.opened);
        Assert.Equal(0, Player.GetComponent<PlayerPocket>().keys);
        Assert.True(All<Collectable>().Length > collectables);

        // Yaw 270 faces the box at -9. After one shot, Unity's bool check reports the destroyed
        // box as false, and exactly one collectable is added.
        Player.transform.rotation = Quaternion.Euler(0f, 270f, 0f);
        GameObject box = Place(Manager.boxPrefab, new Vector3(-9f, 0f, 0f));
        Host.Step(2);
        collectables = All<Collectable>().Length;
        Host.Press(KeyCode.Mouse0);
        Host.Step(2);
        Assert.False(box);
        Assert.Equal(collectables + 1, All<Collectable>().Length);
    }

    [Fact]
    public void UseTakesAGunDroppingTheOneInItsSlotAndTheKeysAndWheelSwitchGuns()
    {
        StartRun();
        WeaponSwitching guns = Player.GetComponent<WeaponSwitching>();
        // The shotgun placed 3 units ahead is taken with use into slot1, and its pickup object is
        // destroyed.
        GameObject shotgun = Place(Manager.weaponItems.First(w => w.name == "Shotgun"), new Vector3(0f, 1.9f, 3f));
        Host.Step(2);
        Host.Press(KeyCode.F);
        Host.Step(30);
        Assert.False(shotgun);
        Assert.Same(guns.shotgun, guns.currentWeapon);
        Assert.Same(guns.shotgun, guns.slot1);

        // Taking the machine gun must replace the shotgun, which loses obtained and lies in the
        // scene again as an ItemWeapon.
        Place(Manager.weaponItems.First(w => w.name == "MachineGun"), new Vector3(0f, 1.9f, 3f));
        Host.Step(2);
        Host.Press(KeyCode.F);
        Host.Step(30);
        Assert.Same(guns.SMG, guns.currentWeapon);
        Assert.False(guns.shotgun.obtained);
        Assert.Contains(All<ItemWeapon>(), w => w.type == ItemWeapon.Type.Shotgun);

        // Alpha1 disables the SMG at once, and the pistol is current after 30 frames; Q, a
        // negative scroll and Alpha2 each switch between the two guns.
        Host.Press(KeyCode.Alpha1);
        Assert.False(guns.SMG.enabled);
        Host.Step(30);
        Assert.Same(guns.pistol, guns.currentWeapon);
        Host.Press(KeyCode.Q);
        Host.Step(30);
        Assert.Same(guns.SMG, guns.currentWeapon);
        Input.SetAxis("Mouse ScrollWheel", -1f);
        Host.Step(30);
        Assert.Same(guns.pistol, guns.currentWeapon);
        Host.Press(KeyCode.Alpha2);
        Host.Step(30);
        Assert.Same(guns.SMG, guns.currentWeapon);
        Assert.True(guns.SMG.enabled);
    }

    [Fact]
    public void EveryGunHurtsAnEnemyAndReloadsFromItsAmmo()
    {
        StartRun();
        Player.GetComponent<PlayerHealth>().godMode = true;
        WeaponSwitching guns = Player.GetComponent<WeaponSwitching>();
        // ToList copies the weapons before the loop. Each gun is obtained, selected and fired at a
        // fresh Big Turret until its hp is below 10, and must have used ammo unless its ammo is
        // infinite.
        foreach (Weapon gun in guns.weapons.ToList())
        {
            guns.ObtainWeapon(gun);
            guns.SwitchTo(gun);
            Host.Step(30);
            Assert.True(gun.enabled);
            EnemyHealth enemy = Enemy("Big Turret", new Vector3(0f, 0f, 8f)).GetComponent<EnemyHealth>();
            Player.transform.position = Start.transform.position + Vector3.up * 1.1f;
            Player.transform.rotation = Quaternion.identity;
            Host.Step(2);
            int total = gun.totalAmmo;
            Input.SetKey(KeyCode.Mouse0, true);
            StepUntil(() => enemy.hp < 10f, 300);
            Input.SetKey(KeyCode.Mouse0, false);
            Host.Step(2);
            Assert.True(gun.totalAmmo < total || gun.infiniteAmmo);
            // A reloadable gun with a partly empty magazine is reloaded with R until the magazine
            // is full.
            if (gun.isReloadable && gun.ammoInMag < gun.magSize)
            {
                Host.Press(KeyCode.R);
                StepUntil(() => gun.ammoInMag == gun.magSize, 300);
            }
            Object.Destroy(enemy.gameObject);
        }
    }

    [Fact]
    public void ACannonballOnAnEnemyIsNoMissAndAnImpactGrenadeOnAnEnemyExplodesOnce()
    {
        StartRun();
        Player.GetComponent<PlayerHealth>().godMode = true;
        WeaponSwitching guns = Player.GetComponent<WeaponSwitching>();
        Memory memory = Player.GetComponent<Memory>();
        EnemyHealth enemy = Enemy("Big Turret", new Vector3(0f, 0f, 8f)).GetComponent<EnemyHealth>();
        guns.ObtainWeapon(guns.cannon);
        guns.SwitchTo(guns.cannon);
        Host.Step(30);
        // noMisses is set just before the cannon shot, so it stays true only if the cannonball on
        // the turret counts as a hit.
        memory.noMisses = true;
        Host.Press(KeyCode.Mouse0);
        StepUntil(() => enemy.hp < 10f, 120);
        Host.Step(2);
        Assert.True(memory.noMisses);

        GrenadeLauncher launcher = (GrenadeLauncher)guns.grenadeLauncher;
        // With both impact flags on, a grenade fired at a turret 3 units ahead must leave exactly
        // one PlayerRocketExplosion once no Grenade remains.
        launcher.impactExplosion = true;
        launcher.enemyContactDetonation = true;
        guns.ObtainWeapon(launcher);
        guns.SwitchTo(launcher);
        Host.Step(150);
        Object.Destroy(enemy.gameObject);
        Enemy("Big Turret", new Vector3(0f, 0f, 3f));
        Host.Step(2);
        Host.Press(KeyCode.Mouse0);
        StepUntil(() => All<Grenade>().Length == 0, 120);
        Host.Step(1);
        Assert.Single(All<PlayerRocketExplosion>());
    }

    [Fact]
    public void AReloadTakesTheMagazineFromTheAmmoAndAnEmptyGunGoesBackToThePistol()
    {
        StartRun();
        WeaponSwitching guns = Player.GetComponent<WeaponSwitching>();
        Weapon smg = guns.SMG;
        guns.ObtainWeapon(smg);
        guns.SwitchTo(smg);
        Host.Step(30);
        // At yaw 90 the SMG fires sideways for 20 frames.
        Player.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        Hold(KeyCode.Mouse0, 20);
        int fired = smg.magSize - smg.ammoInMag;
        Assert.True(fired > 0);
        // The reload must refill the magazine and take the rounds fired from the reserve, which
        // the test expects at 60 here: 6 fired leaves 54.
        Host.Press(KeyCode.R);
        StepUntil(() => !smg.reloading, 300);
        Assert.Equal(smg.magSize, smg.ammoInMag);
        Assert.Equal(60 - fired, smg.ammo);

        // With both ammo counts at zero, the gun must switch to the pistol on its own within 120
        // frames.
        smg.ammo = 0;
        smg.ammoInMag = 0;
        StepUntil(() => guns.currentWeapon == guns.pistol, 120);
    }

    [Fact]
    public void ATappedGrenadeFliesWithThatPressesChargeAfterALongWait()
    {
        StartRun();
        WeaponSwitching guns = Player.GetComponent<WeaponSwitching>();
        GrenadeLauncher launcher = (GrenadeLauncher)guns.grenadeLauncher;
        guns.ObtainWeapon(launcher);
        guns.SwitchTo(launcher);
        // After a 300-frame wait, a single tap fires one grenade whose radius stays under 110% of
        // the launcher's base, so the wait alone builds no charge.
        Host.Step(300);
        Host.Press(KeyCode.Mouse0);
        Grenade grenade = All<Grenade>().Single();
        Assert.True(grenade.explRadus < launcher.explosionRadius * 1.1f);
    }

    [Fact]
    public void TheLasersOddCoinsUpgradeIsSetAndRemoved()
    {
        StartRun();
        Laser laser = (Laser)Player.GetComponent<WeaponSwitching>().laser;
        // Aquire and Remove must set and clear the field named by the upgrade's parameter string.
        Weapon.WeaponUpgrade upgrade = laser.upgrades.Single(u => u.parameter == "oddCoinsDamage");
        upgrade.Aquire();
        Assert.True(laser.oddCoinsDamage);
        upgrade.Remove();
        Assert.False(laser.oddCoinsDamage);
    }

    [Fact]
    public void ThePistolsBiggerCylinderIsFilledByAReload()
    {
        StartRun();
        Weapon pistol = Player.GetComponent<WeaponSwitching>().pistol;
        // After the bigger cylinder upgrade, an empty pistol reloads without a key press to 12
        // rounds.
        pistol.upgrades.Single(u => u.upgradeName == "bigger cylinder").Aquire();
        pistol.ammoInMag = 0;
        Host.Step(2);
        StepUntil(() => !pistol.reloading, 300);
        Assert.Equal(12, pistol.ammoInMag);
    }

    [Fact]
    public void EveryUpgradeOfEveryGunChangesItAndItStillShoots()
    {
        StartRun();
        Player.GetComponent<PlayerHealth>().godMode = true;
        WeaponSwitching guns = Player.GetComponent<WeaponSwitching>();
        // Every upgrade of every gun is acquired before any of these guns is obtained; one changed
        // value is then checked per gun, e.g. the pistol ends up not reloadable with a magazine of
        // 1 and 12 damage.
        foreach (Weapon gun in guns.weapons)
        {
            foreach (Weapon.WeaponUpgrade upgrade in gun.upgrades)
            {
                upgrade.Aquire();
            }
        }
        Assert.False(guns.pistol.isReloadable);
        Assert.Equal(1, guns.pistol.magSize);
        Assert.Equal(12f, guns.pistol.damage);
        Assert.Equal(12, guns.shotgun.pellets);
        Assert.Equal(0f, guns.SMG.damage);
        Assert.Equal(16f, ((Cannon)guns.cannon).explosionRadius);
        Assert.Equal(4, guns.grenadeLauncher.pellets);
        Assert.Equal(2f, ((FlameThrower)guns.flameThrower).lifetime);
        Assert.True(((Laser)guns.laser).detector);

        // Each upgraded gun is then held firing for 150 frames at a Turret. The wait passes once
        // the enemy is destroyed or below 4 hp.
        foreach (Weapon gun in guns.weapons.ToList())
        {
            guns.ObtainWeapon(gun);
            guns.SwitchTo(gun);
            Host.Step(30);
            EnemyHealth enemy = Enemy("Turret", new Vector3(0f, 0f, 8f)).GetComponent<EnemyHealth>();
            Player.transform.position = Start.transform.position + Vector3.up * 1.1f;
            Player.transform.rotation = Quaternion.identity;
            Hold(KeyCode.Mouse0, 150);
            StepUntil(() => !enemy || enemy.hp < 4f, 200);
            Object.Destroy(enemy.gameObject);
        }
    }
}
