/*
 * Tests arena fights and single enemies. The arena field is set by EnterArena and read by
 * StartFight and the asserts, so EnterArena must run first in each arena test. Hatched treats
 * every EnemyHealth whose name ends in "(Clone)" as hatched, and Kill deals 100 damage through the
 * enemy's first hitbox. The remaining tests spawn one enemy and step the host until a state, a hit
 * or an object appears, each within a fixed step limit.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class FightTests : Game
{
    RoomPrefab arena;

    static IEnumerable<EnemyHealth> Hatched
    {
        get { return All<EnemyHealth>().Where(e => e.name.EndsWith("(Clone)")); }
    }

    // Steps into an arena at a corner clear of its eggs.
    void EnterArena()
    {
        arena = All<RoomPrefab>().First(r => r.type == Room.RoomType.Arena);
        Player.transform.position = arena.transform.position + new Vector3(10f, 1.1f, -10f);
        Host.Step(3);
    }

    // Steps onto the trigger in the arena's middle and waits for the eggs to hatch.
    void StartFight()
    {
        Player.transform.position = arena.transform.position + Vector3.up * 1.1f;
        // Waits up to 300 steps until the hatched count equals the number of eggs.
        StepUntil(() => Hatched.Count() == arena.eggs.Count, 300);
    }

    static void Kill(EnemyHealth enemy)
    {
        // 100 damage is meant to exceed any enemy's hp here, so a single call kills it.
        enemy.GetComponentInChildren<EnemyHitbox>().Damage(100f);
    }

    [Fact]
    public void EnteringAnArenaStartsTheFightAndClearingItGivesTheRewardAndCrowns()
    {
        StartRun();
        EnterArena();
        // The doors are already shut on entry, before the fight starts, and every egg already
        // holds its enemy.
        Assert.False(arena.doorsOpen);
        Assert.All(arena.eggs, e => Assert.NotNull(e.GetComponent<EnemySpawnerEgg>().contains));
        Music music = All<Music>().Single();
        StartFight();
        Assert.Equal(Music.Mode.Battle, music.mode);
        Memory memory = Player.GetComponent<Memory>();
        int rewards = All<Collectable>().Length;

        // ToList takes a snapshot first, because killing enemies changes what Hatched returns
        // while the loop runs.
        foreach (EnemyHealth enemy in Hatched.ToList())
        {
            Kill(enemy);
        }
        Host.Step(2);
        Assert.True(arena.doorsOpen);
        Assert.Equal(Music.Mode.Nothing, music.mode);
        // A flawless, fast clear records two performances and shows all three crown texts.
        Assert.Equal(2, memory.performances.Count);
        Assert.Contains("Crown: No Damage Taken", GUI.texts);
        Assert.Contains("Crown: Accurate", GUI.texts);
        Assert.Contains("Crown: Quick", GUI.texts);
        StepUntil(() => All<Collectable>().Length > rewards, 120);
        // Any hatched enemy still alive after the clear must be a "Tiny Head".
        Assert.DoesNotContain(Hatched, e => !e.name.StartsWith("Tiny Head"));
    }

    [Fact]
    public void EggsHatchMovingEnemiesFirstAndStaticOnesAfter()
    {
        StartRun();
        EnterArena();
        EnemyHealth.EnemyType[] types = arena.eggs.Select(e => e.GetComponent<EnemySpawnerEgg>().contains.GetComponent<EnemyHealth>().myType).ToArray();
        Assert.True(types.Length >= 3);
        Assert.Equal(EnemyHealth.EnemyType.Moving, types.First());
        Assert.Equal(EnemyHealth.EnemyType.Static, types.Last());
        // OrderBy with a bool key is stable and puts false before true, so this only holds when
        // the eggs are already grouped. For example, [Moving, Moving, Static] is unchanged, but
        // [Moving, Static, Moving] becomes [Moving, Moving, Static] and fails.
        Assert.Equal(types.OrderBy(t => t == EnemyHealth.EnemyType.Static), types);
    }

    [Fact]
    public void AHurtPlayerWhoMissedOnlyGetsTheQuickCrown()
    {
        StartRun();
        EnterArena();
        StartFight();
        // The player takes one point of damage and fires once at the floor. That loses the No
        // Damage and Accurate crowns and leaves only Quick, so the crown count is 1.
        Player.GetComponent<PlayerHealth>().Damage(1, Player.transform.position);
        Input.SetAxis("Mouse Y", -30f);
        Host.Step(1);
        Host.Press(KeyCode.Mouse0);
        foreach (EnemyHealth enemy in Hatched.ToList())
        {
            Kill(enemy);
        }
        Host.Step(2);
        Assert.Contains("Crown: Quick", GUI.texts);
        Assert.DoesNotContain("Crown: No Damage Taken", GUI.texts);
        Assert.DoesNotContain("Crown: Accurate", GUI.texts);
        Assert.Equal(1, Player.GetComponent<Memory>().crowns);
    }

    [Fact]
    public void AnEnemyThatReachesThePlayerHurtsItAndThePistolKillsIt()
    {
        StartRun();
        GameObject chaser = Enemy("Chaser", new Vector3(0f, 0f, 8f));
        StepUntil(() => GUI.texts.Any(t => t.StartsWith("Hit from front")), 300);
        Assert.True(Player.GetComponent<PlayerHealth>().hp < 10);
        // The trigger is held down, not pressed once, until the chaser is destroyed. The chaser
        // must then leave a corpse object.
        Input.SetKey(KeyCode.Mouse0, true);
        StepUntil(() => !chaser, 120);
        Assert.Contains(Engine.SceneObjects(), g => g.name == "Chaser Corpse(Clone)");
    }

    [Fact]
    public void HitsOnTheHeadAreCriticalAndFireBurnsAPointASecond()
    {
        StartRun();
        EnemyHealth turret = Enemy("Big Turret", new Vector3(-8f, 0f, 8f)).GetComponent<EnemyHealth>();
        Host.Step(1);
        turret.transform.Find("Body").GetComponent<EnemyHitbox>().Damage(1f);
        Assert.Equal(9f, turret.hp);
        turret.transform.Find("Head").GetComponent<EnemyHitbox>().Damage(1f);
        // A 1-point body hit gives 10 → 9, and a 1-point head hit gives 9 → 7, so the head counts
        // double.
        Assert.Equal(7f, turret.hp);
        Assert.False(Player.GetComponent<Memory>().critsOnly);
        // Fire removes one point in each of the first two 70-step windows, 7 → 6 → 5, and nothing
        // in the third.
        turret.SetOnFire(2f, 2f);
        Host.Step(70);
        Assert.Equal(6f, turret.hp);
        Host.Step(70);
        Assert.Equal(5f, turret.hp);
        Host.Step(70);
        Assert.Equal(5f, turret.hp);
    }

    [Fact]
    public void TheCrawlerShieldsAnEnemyWhoseShieldTakesTheHitsUntilItIsDownAWhile()
    {
        StartRun();
        Enemy("Crawler", new Vector3(-8f, 0f, 8f));
        StepUntil(() => All<EnemyHealth>().Any(e => e.shielded), 400);
        Host.Step(1);
        EnemyHealth shielded = All<EnemyHealth>().Single(e => e.shielded);
        EnemyShield shield = shielded.shield;
        Assert.Same(shielded.transform, shield.transform.parent);
        EnemyHitbox body = shielded.transform.Find("Body").GetComponent<EnemyHitbox>();
        float hp = shielded.hp;
        body.Damage(1f);
        // The first hit is fully absorbed. One step later the shield is down with its collider
        // off, so the next hit costs 1 hp. The shield comes back within 200 steps.
        Assert.Equal(hp, shielded.hp);
        Host.Step(1);
        Assert.False(shield.isActive);
        Assert.False(shield.collider.enabled);
        body.Damage(1f);
        Assert.Equal(hp - 1f, shielded.hp);
        StepUntil(() => shield.isActive, 200);
        Assert.True(shield.collider.enabled);
    }

    [Fact]
    public void TheChaserIgnoresAPlayerBeyondNoticeRangeAndGivesUpWhenItsTrailRunsOut()
    {
        StartRun();
        EnemyMovementChase chase = Enemy("Chaser", new Vector3(0f, 0f, 8f)).GetComponent<EnemyMovementChase>();
        // With a notice range of 5 and the player 8 away, the chaser must stay Idle and not move
        // for 30 steps.
        chase.noticeRange = 5f;
        Vector3 start = chase.transform.position;
        Host.Step(30);
        Assert.Equal(EnemyMovementChase.State.Idle, chase.state);
        Assert.Equal(start, chase.transform.position);

        chase.noticeRange = 30f;
        StepUntil(() => chase.state == EnemyMovementChase.State.Chase, 10);
        // New eyes placed 5 units under the player's feet should lose sight of it. The chase then
        // continues blind, and after a small step back it gives up to Idle.
        chase.eyes = new GameObject("Eyes Under The Floor").transform;
        chase.eyes.position = Player.transform.position + Vector3.down * 5f;
        StepUntil(() => chase.state == EnemyMovementChase.State.BlindChase, 10);
        Player.transform.position += Vector3.back * 0.4f;
        StepUntil(() => chase.state == EnemyMovementChase.State.Idle, 300);
    }

    [Fact]
    public void TheRunnerComesWithinItsAttackRange()
    {
        StartRun();
        EnemyWalkAINavMesh runner = Enemy("Runner", new Vector3(0f, 0f, 8f)).GetComponent<EnemyWalkAINavMesh>();
        StepUntil(() => runner.state == EnemyWalkAINavMesh.State.Attack, 200);
    }

    [Fact]
    public void AFlyerTurnedAwayStillFliesTowardsThePlayer()
    {
        StartRun();
        GameObject flyer = Enemy("Flyer", new Vector3(0f, 0f, 8f));
        flyer.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        FlyingAbout fly = flyer.GetComponent<FlyingAbout>();
        // Zeroing both values lets the flyer head straight in. It must end within 3 units
        // horizontally even though it starts facing away.
        fly.hangingRange = 0f;
        fly.twitchTime = 0f;
        Host.Step(60);
        Vector3 apart = flyer.transform.position - Player.transform.position;
        Assert.True(new Vector2(apart.x, apart.z).magnitude < 3f);
    }

    [Fact]
    public void ATurretWithoutATargetShootsAndAWandererBoxedInStillThrowsItsBall()
    {
        StartRun();
        ShootingAI gun = EnemyPrefab("Turret").GetComponentInChildren<ShootingAI>();
        // These settings are changed on the prefab's gun before Enemy places a turret, so the
        // placed copy uses them. Success is any missile appearing within 300 steps.
        gun.targetPlayer = false;
        gun.checkVisibility = false;
        gun.correctAimDuringBurst = true;
        Enemy("Turret", new Vector3(0f, 0f, 10f));
        StepUntil(() => Engine.SceneObjects().Any(g => g.name == "Missile(Clone)"), 300);

        GameObject wanderer = Enemy("Wanderer", new Vector3(-8f, 0f, 8f));
        foreach (Vector3 side in new[] { Vector3.forward, Vector3.back, Vector3.left, Vector3.right, Vector3.up })
        {
            GameObject wall = new GameObject("Box Wall");
            wall.layer = Scenes.GeometryLayer;
            // Each wall is 6×6 and 1 thick along its own axis, centred 2.5 units out. For the
            // forward side, Scale(side, side) is (0, 0, 1), which gives a size of (6, 6, 1). The
            // five walls box the wanderer in on every side except below.
            wall.AddComponent<BoxCollider>().size = Vector3.one * 6f - Vector3.Scale(side, side) * 5f;
            wall.transform.position = wanderer.transform.position + side * 2.5f;
        }
        Host.Step(2);
        Assert.NotEqual(Vector3.zero, wanderer.GetComponent<WanderingAI>().ball.rigidbody.velocity);
    }

    [Fact]
    public void AFarBlastShakesTheCameraLessThanANearOne()
    {
        StartRun();
        Transform blast = EnemyPrefab("Turret").GetComponentInChildren<ShootingAI>().projectile.explosionPrefab;
        Transform camera = Camera.main.transform;
        Vector3 rest = camera.localPosition;
        Place(blast.gameObject, new Vector3(0f, 1f, 14f));
        // Camera offset is read 6 steps after each blast. The 30 steps in between let the first
        // shake die down. The blast at 60 units must shake less than half as much as the one at
        // 14.
        Host.Step(6);
        float near = (camera.localPosition - rest).magnitude;
        Host.Step(30);
        Place(blast.gameObject, new Vector3(0f, 1f, 60f));
        Host.Step(6);
        float far = (camera.localPosition - rest).magnitude;
        Assert.True(far < near / 2f, far + " " + near);
    }
}
