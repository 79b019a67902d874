/*
 * Tests the eye abilities: picking them up from the floor and swapping them, the eyes each
 * character starts with, and what each eye does when cast. The tests cover mana cost, duration,
 * refusal when mana is short, and Polymorph on pickups, chests and arena eggs. Ability finds an
 * eye by name under the "Abilities" object. Cast waits for that eye to go idle, resets the player
 * to a fixed pose with full mana, equips the eye and right-clicks. Because of that wait, one test
 * can cast eyes back to back.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EyeTests : Game
{
    static PlayerAbility Ability(string name)
    {
        // First throws when no child ability has this aName, so a misspelt eye name fails at once.
        return GameObject.Find("Abilities").GetComponentsInChildren<PlayerAbility>().First(a => a.aName == name);
    }

    // Holds the eye and casts it with full mana, facing forward from the middle of the first room,
    // once its last cast has run its course.
    static PlayerAbility Cast(string name)
    {
        PlayerAbility ability = Ability(name);
        // This waits up to 400 steps for any earlier cast of the same eye to finish, since a cast
        // while it is still active could be refused.
        StepUntil(() => !ability.isActive, 400);
        Player.transform.position = Start.transform.position + Vector3.up * 1.1f;
        Player.transform.rotation = Quaternion.identity;
        Player.GetComponent<AbilitiesSlots>().first = ability;
        Player.GetComponent<PlayerMana>().mana = Player.GetComponent<PlayerMana>().maxMana;
        // Two steps let the new position and mana settle before the right click.
        Host.Step(2);
        Host.Press(KeyCode.Mouse1);
        return ability;
    }

    [Fact]
    public void UseTakesAnEyeTheRunLacksAndLeavesTheHeldOneInItsPlace()
    {
        StartRun();
        AbilitiesSlots slots = Player.GetComponent<AbilitiesSlots>();
        // The eye spawns in front of the player at the Start room. After pickup, mana equals the
        // eye's cost, which shows that picking up an eye resets mana to that amount.
        SkillContainer eye = Place(Manager.rewardItems.First(i => i.GetComponent<SkillContainer>()), new Vector3(0f, 1.9f, 3f)).GetComponent<SkillContainer>();
        PlayerAbility first = eye.ability;
        Host.Step(2);
        Host.Press(KeyCode.F);
        Assert.Same(first, slots.first);
        Assert.Contains(first.aName + " - right click to use", GUI.texts);
        Assert.Equal(first.manaCost, Player.GetComponent<PlayerMana>().mana);
        Assert.True(Player.GetComponent<Memory>().itemPickedUp);

        SkillContainer second = Place(Manager.rewardItems.First(i => i.GetComponent<SkillContainer>()), new Vector3(0f, 1.9f, 3f)).GetComponent<SkillContainer>();
        Assert.NotSame(first, second.ability);
        // Thirty steps pass before the second pickup. After the swap, forty more steps let the
        // dropped first eye appear within 0.1 of where the second one lay.
        Host.Step(30);
        Host.Press(KeyCode.F);
        Assert.Same(second.ability, slots.first);
        Host.Step(40);
        SkillContainer left = All<SkillContainer>().Single();
        Assert.Same(first, left.ability);
        Assert.True((left.transform.position - (Start.transform.position + new Vector3(0f, 1.9f, 3f))).magnitude < 0.1f);
    }

    [Fact]
    public void TheAlchemistThiefAndRandomEyeRunsStartWithTheirEyes()
    {
        // All three challenges are recorded in the save before the characters that need them are
        // started.
        SaveMachine save = new SaveMachine();
        save.ChallengeComplete(SaveData.Challenge.NoItems);
        save.ChallengeComplete(SaveData.Challenge.CollectedCoins);
        save.ChallengeComplete(SaveData.Challenge.NoDamage);
        StartRun("Alchemist");
        Assert.Equal("Polymorph", Player.GetComponent<AbilitiesSlots>().first.aName);
        StartRun("Thief");
        Assert.Equal("Thievery", Player.GetComponent<AbilitiesSlots>().first.aName);
        Assert.Equal(1f, Player.GetComponent<PlayerMana>().maxMana);
        StartRun("Random Eye");
        Assert.NotNull(Player.GetComponent<AbilitiesSlots>().first);
    }

    [Fact]
    public void CastingSpendsManaRunsForItsDurationThenStopsAndIsRefusedWhenManaIsShort()
    {
        StartRun();
        SimpleControls controls = Player.GetComponent<SimpleControls>();
        PlayerMana mana = Player.GetComponent<PlayerMana>();
        PlayerAbility haste = Cast("Haste");
        Assert.True(haste.isActive);
        // After one Haste cast, mana reads 19, speed is ×1.2 and weapon cooldown is ×0.33.
        Assert.Equal(19f, mana.mana);
        Assert.Equal(1.2f, controls.speedModifier);
        Assert.Equal(0.33f, Player.GetComponent<PlayerStats>().weaponCooldownModifier);
        // The eye is still active at 540 steps and gone by 610. Both modifiers must then return to
        // 1.
        Host.Step(540);
        Assert.True(haste.isActive);
        Host.Step(70);
        Assert.False(haste.isActive);
        Assert.Equal(1f, controls.speedModifier);
        Assert.Equal(1f, Player.GetComponent<PlayerStats>().weaponCooldownModifier);

        // With 0.5 mana the cast is refused. Mana stays 0.5 and the screen shows the refusal text.
        mana.mana = 0.5f;
        Host.Press(KeyCode.Mouse1);
        Assert.False(haste.isActive);
        Assert.Equal(0.5f, mana.mana);
        Assert.Contains("Not enough Mana", GUI.texts);
    }

    [Fact]
    public void EveryEyeDoesWhatItsCodeSays()
    {
        StartRun();
        GameObject player = Player;
        // God mode keeps the player alive through the blasts and enemy fire that follow.
        player.GetComponent<PlayerHealth>().godMode = true;

        EnemyHealth walker = Enemy("Brute", new Vector3(0f, 0f, 5f)).GetComponent<EnemyHealth>();
        Host.Step(1);
        Cast("Explosion");
        Assert.True(walker.hp < walker.maxHp);
        // Each target is destroyed after its check, so later casts cannot hit it.
        Object.Destroy(walker.gameObject);
        EnemyHealth turret = Enemy("Big Turret", new Vector3(0f, 0f, 8f)).GetComponent<EnemyHealth>();
        Cast("Fireball");
        StepUntil(() => turret.hp < 10f, 60);
        Object.Destroy(turret.gameObject);
        turret = Enemy("Big Turret", new Vector3(0f, 0f, 8f)).GetComponent<EnemyHealth>();
        Cast("Lightning");
        Assert.True(turret.hp <= 7f);
        Object.Destroy(turret.gameObject);

        Cast("Freeze Time");
        // 0.2 × 5 = 1, so the player's time scale cancels the world slowdown. The loop then waits
        // for time to return to normal before the next cast.
        Assert.Equal(0.2f, Time.timeScale);
        Assert.Equal(5f, player.GetComponent<SimpleControls>().playerTimeScale);
        StepUntil(() => Time.timeScale == 1f, 400);
        player.GetComponent<PlayerHealth>().hp = 5;
        Cast("Healing");
        Assert.Equal(6, player.GetComponent<PlayerHealth>().hp);
        Cast("Jetpack");
        Assert.True(player.GetComponent<SimpleControls>().jetPack);
        Weapon shotgun = player.GetComponent<WeaponSwitching>().shotgun;
        int shells = shotgun.ammo;
        Cast("Make Ammo");
        // Half of maxAmmo uses integer division. For example, a maxAmmo of 9 adds 4 shells.
        Assert.Equal(shells + shotgun.maxAmmo / 2, shotgun.ammo);
        Weapon pistol = player.GetComponent<WeaponSwitching>().pistol;
        pistol.upgrades.ForEach(u => u.unlocked = true);
        Cast("Random Mod");
        // With every pistol upgrade already unlocked, the cast ends with full mana, so it was
        // refunded. With none unlocked, exactly one gets unlocked.
        Assert.Equal(player.GetComponent<PlayerMana>().maxMana, player.GetComponent<PlayerMana>().mana);
        pistol.upgrades.ForEach(u => u.unlocked = false);
        Cast("Random Mod");
        Assert.Single(pistol.upgrades, u => u.unlocked);
        // Player projectiles are left out of the count because the player's own shots are also
        // Destructable. The wait is 60 steps plus 3 per box.
        int boxes = All<Destructable>().Count(d => !(d is PlayerProjectile));
        Cast("Grab");
        Host.Step(60 + boxes * 3);
        Assert.DoesNotContain(All<Destructable>(), d => !(d is PlayerProjectile));

        VendingMachine machine = Place(Manager.machinePrefab, new Vector3(0f, 0f, 3f)).GetComponent<VendingMachine>();
        Host.Step(1);
        int coins = player.GetComponent<PlayerPocket>().coins;
        Cast("Thievery");
        // The first rob gives 1 or 2 coins. A second cast on the same machine is refused with a
        // message.
        Assert.InRange(player.GetComponent<PlayerPocket>().coins, coins + 1, coins + 2);
        Cast("Thievery");
        Assert.Contains("Already robbed", GUI.texts);
        Object.Destroy(machine.gameObject);

        turret = Enemy("Turret", new Vector3(6f, 0f, 6f)).GetComponent<EnemyHealth>();
        // A negative Mouse Y tilts the view down, so the sentry and the fire wall go onto the
        // floor ahead. The turret counts as handled when it is destroyed or below 4 hp.
        Input.SetAxis("Mouse Y", -10f);
        Cast("Sentry Gun");
        StepUntil(() => !turret || turret.hp < 4f, 300);
        Cast("Fire Wall");
        Assert.Equal(player.GetComponent<PlayerMana>().maxMana - 1f, player.GetComponent<PlayerMana>().mana);

        Cast("Smash");
        Host.Step(10);
        // Smash launches the player above y 3 within 10 steps. Controls come back once it lands,
        // and the landing leaves the blast object in the scene.
        Assert.True(player.transform.position.y > 3f);
        StepUntil(() => player.GetComponent<SimpleControls>().enabled, 200);
        Assert.Contains(Engine.SceneObjects(), g => g.name == "Smash Blast(Clone)");
    }

    [Fact]
    public void PolymorphTurnsAPickupAChestAndAnEggIntoAnotherOfTheirKind()
    {
        StartRun();
        GameObject coin = Place(Manager.resourceItems.First(r => r.resourceType == Resource.Type.Coin).gameObject, new Vector3(0f, 1.9f, 4f));
        Cast("Polymorph");
        Host.Step(40);
        Assert.False(coin);
        // Single requires that the coin was replaced by exactly one collectable, and that
        // collectable must not be a coin.
        Collectable swapped = All<Collectable>().Single();
        Assert.False(swapped is Resource && ((Resource)swapped).resourceType == Resource.Type.Coin);
        Object.Destroy(swapped.gameObject);

        GameObject chest = Place(Manager.chestPrefab, new Vector3(0f, 0f, 3f));
        Input.SetAxis("Mouse Y", -10f);
        int chests = All<Chest>().Length;
        Cast("Polymorph");
        Host.Step(40);
        Assert.False(chest);
        Assert.Equal(chests - 1, All<Chest>().Length);
        // The replacement must be a vending or slot machine standing within 0.1 of where the chest
        // stood.
        Assert.Contains(Engine.SceneObjects(), g => (g.CompareTag("VendingMachine") || g.CompareTag("SlotMachine")) && (g.transform.position - (Start.transform.position + Vector3.forward * 3f)).magnitude < 0.1f);

        RoomPrefab arena = All<RoomPrefab>().First(r => r.type == Room.RoomType.Arena);
        // The player enters the arena at the corner used by the fight tests, clear of the eggs.
        // Mana is set to 1, so only one cast is possible.
        Player.transform.position = arena.transform.position + new Vector3(10f, 1.1f, -10f);
        Input.SetAxis("Mouse Y", 10f);
        Host.Step(3);
        Player.GetComponent<AbilitiesSlots>().first = Ability("Polymorph");
        StepUntil(() => !Ability("Polymorph").isActive, 400);
        Player.GetComponent<PlayerMana>().mana = 1f;
        // An egg of the room by a corner clear of the others, and the player off its pad looking down at it.
        Transform egg = arena.eggs[0];
        egg.position = arena.transform.position + new Vector3(-10f, 0f, 4.5f);
        Player.transform.position = arena.transform.position + new Vector3(-10f, 1.1f, 10f);
        Player.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        // Facing 180° from 5.5 units away, this tilt aims the cast at the moved egg.
        Input.SetAxis("Mouse Y", -5.6f);
        Host.Step(2);
        Host.Press(KeyCode.Mouse1);
        Host.Step(40);
        Assert.False(egg);
        // The destroyed egg must be replaced inside the room's egg list, with no dead entries left
        // and every egg still holding an enemy.
        Assert.DoesNotContain(arena.eggs, e => !e);
        Assert.All(arena.eggs, e => Assert.NotNull(e.GetComponent<EnemySpawnerEgg>().contains));
    }
}
