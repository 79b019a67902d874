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
        StepUntil(() => Hatched.Count() == arena.eggs.Count, 300);
    }

    static void Kill(EnemyHealth enemy)
    {
        enemy.GetComponentInChildren<EnemyHitbox>().Damage(100f);
    }

    [Fact]
    public void EnteringAnArenaStartsTheFightAndClearingItGivesTheRewardAndCrowns()
    {
        StartRun();
        EnterArena();
        Assert.False(arena.doorsOpen);
        Assert.All(arena.eggs, e => Assert.NotNull(e.GetComponent<EnemySpawnerEgg>().contains));
        Music music = All<Music>().Single();
        StartFight();
        Assert.Equal(Music.Mode.Battle, music.mode);
        Memory memory = Player.GetComponent<Memory>();
        int rewards = All<Collectable>().Length;

        foreach (EnemyHealth enemy in Hatched.ToList())
        {
            Kill(enemy);
        }
        Host.Step(2);
        Assert.True(arena.doorsOpen);
        Assert.Equal(Music.Mode.Nothing, music.mode);
        Assert.Equal(2, memory.performances.Count);
        Assert.Contains("Crown: No Damage Taken", GUI.texts);
        Assert.Contains("Crown: Accurate", GUI.texts);
        Assert.Contains("Crown: Quick", GUI.texts);
        StepUntil(() => All<Collectable>().Length > rewards, 120);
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
        Assert.Equal(types.OrderBy(t => t == EnemyHealth.EnemyType.Static), types);
    }

    [Fact]
    public void AHurtPlayerWhoMissedOnlyGetsTheQuickCrown()
    {
        StartRun();
        EnterArena();
        StartFight();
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
        Assert.Equal(7f, turret.hp);
        Assert.False(Player.GetComponent<Memory>().critsOnly);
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
        Assert.Equal(hp, shielded.hp);
        Host.Step(1);
        Assert.False(shield.isActive);
        Assert.False(shield.collider.enabled);
        body.Damage(1f);
        Assert.Equal(hp - 1f, shielded.hp);
        StepUntil(() => shield.isActive, 200);
        Assert.True(shield.collider.enabled);
    }
}
