/*
 * Drives whole runs through Host and checks the generated floor, the map, floor changes, victory,
 * death, pause and the challenges saved. Each test begins with StartRun from the base class, which
 * leaves the player grounded in the start room. The player is then moved either by setting its
 * transform and stepping (Stand) or by holding a key until a condition holds (Walk). Results are
 * read back from scene objects, from the GUI.texts list the map draws into, from the loaded level
 * name, and from a fresh SaveMachine, whose data the tests expect to match what the run saved.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : Game
{
    /// <summary>
    /// Returns the first room of the type; the tests rely on start, treasure, exit and secret each
    /// occurring once, which the first test asserts.
    /// </summary>
    static RoomPrefab RoomOf(Room.RoomType type)
    {
        return All<RoomPrefab>().First(r => r.type == type);
    }

    /// <summary>
    /// Uses the axis-aligned world bounds of the room collider, so any point inside that box
    /// counts, even one above the walls.
    /// </summary>
    static bool Inside(RoomPrefab room)
    {
        return room.collider.bounds.Contains(Player.transform.position);
    }

    static int RoomsOnMap
    {
        // Counts entries equal to either room-image marker, one per room drawn on the map
        // whichever of the two images it uses.
        get { return GUI.texts.Count(t => t == "(roomImage)" || t == "(roomImageGray)"); }
    }

    // Puts the player at a point of a room, facing the given way, as if it had walked there.
    static void Stand(RoomPrefab room, Vector3 offset, float yaw)
    {
        Player.transform.position = room.transform.position + offset;
        Player.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
        // Steps two frames so the moved player is in effect in the engine before the caller reads
        // state or presses keys.
        Host.Step(2);
    }

    static void Walk(KeyCode key, System.Func<bool> until)
    {
        // Holds the key for up to 300 frames; StepUntil asserts the condition, so a walk that
        // never arrives fails the test.
        Input.SetKey(key, true);
        StepUntil(until, 300);
        Input.SetKey(key, false);
    }

    [Fact]
    public void ANormalRunLaysOutTheFloorAndTheMapShowsTheRoomsFound()
    {
        StartRun();
        Assert.Contains("Generation started", log);
        RoomPrefab[] rooms = All<RoomPrefab>();
        // The scene is expected to hold exactly one RoomPrefab more than the generator's room
        // list.
        Assert.Equal(All<LevelGeneration>().Single().RoomsArray.Count + 1, rooms.Length);
        // Each of the four special types appears once, and the next check requires every remaining
        // room to be an arena: with 12 prefabs, 12 - 4 = 8 arenas.
        foreach (Room.RoomType type in new[] { Room.RoomType.Start, Room.RoomType.Treasure, Room.RoomType.Exit, Room.RoomType.Secret })
        {
            Assert.Single(rooms, r => r.type == type);
        }
        Assert.Equal(rooms.Length - 4, rooms.Count(r => r.type == Room.RoomType.Arena));
        // Exactly one teleporter pair exists, and each end names the other's transform as its
        // destination.
        Teleporter[] teleporters = All<Teleporter>();
        Assert.Equal(2, teleporters.Length);
        Assert.Same(teleporters[1].transform, teleporters[0].destination);
        Assert.Same(teleporters[0].transform, teleporters[1].destination);
        // Nothing tagged Special or Decor remains after generation, yet at least one decoration
        // was cloned, matched by Unity's "(Clone)" name suffix.
        Assert.Empty(GameObject.FindGameObjectsWithTag("Special"));
        Assert.Empty(GameObject.FindGameObjectsWithTag("Decor"));
        Assert.True(All<Destructable>().Length >= 5);
        Assert.True(All<Chest>().Length >= 3);
        Assert.NotEmpty(All<VendingMachine>());
        Assert.Contains(Engine.SceneObjects(), g => All<LevelGeneration>().Single().decorations.Any(d => g.name == d.name + "(Clone)"));
        Assert.True(Inside(RoomOf(Room.RoomType.Start)));

        // Tab opens the map; before any reveal the start and player markers are drawn but the exit
        // is not.
        Host.Press(KeyCode.Tab);
        Assert.Contains("(startImage)", GUI.texts);
        Assert.Contains("(playerImage)", GUI.texts);
        Assert.DoesNotContain("(exitImage)", GUI.texts);
        // The rooms shown by exploring alone are counted first, so the typed input can be shown to
        // add rooms. Afterwards every prefab but one is drawn, e.g. 12 prefabs give 11 map rooms.
        int found = RoomsOnMap;
        Host.Type("needstesting birdsbirds");
        Assert.True(RoomsOnMap > found);
        Assert.Equal(rooms.Length - 1, RoomsOnMap);
        Assert.Contains("(exitImage)", GUI.texts);
        Assert.Contains("(treasureImage)", GUI.texts);
        // Escape closes the map, so the player marker is gone from the drawn texts.
        Host.Press(KeyCode.Escape);
        Assert.DoesNotContain("(playerImage)", GUI.texts);
    }

    [Fact]
    public void TheHoundsCompassShowsEveryRoomAndWhatIsInThemFromTheStart()
    {
        // The save already holds FewSecretsFound before the menu loads, and the test relies on
        // this to make the Hound run selectable. That run must then draw every room of RoomsArray,
        // plus the exit and shop markers, without any exploring.
        new SaveMachine().ChallengeComplete(SaveData.Challenge.FewSecretsFound);
        StartRun("Hound");
        Host.Press(KeyCode.Tab);
        Assert.Equal(All<LevelGeneration>().Single().RoomsArray.Count, RoomsOnMap);
        Assert.Contains("(exitImage)", GUI.texts);
        Assert.Contains("(shopImage)", GUI.texts);
    }

    [Fact]
    public void WalkingIntoTheExitLoadsTheNextFloorWithTheSamePlayer()
    {
        StartRun();
        GameObject player = Player;
        // The health, coins and shotgun set here must still hold on the next floor, which together
        // with the same-object check shows the player is carried across the scene load.
        player.GetComponent<PlayerHealth>().hp = 7;
        player.GetComponent<PlayerPocket>().coins = 5;
        WeaponSwitching weapons = player.GetComponent<WeaponSwitching>();
        weapons.ObtainWeapon(weapons.shotgun);

        RoomPrefab exit = RoomOf(Room.RoomType.Exit);
        // Stands 8 units along z from the exit room's center, turned by 180 degrees so that W
        // walks back toward the center.
        Stand(exit, new Vector3(0f, 1f, 8f), 180f);
        Assert.True(exit.exit.activeSelf);
        Walk(KeyCode.W, () => Application.loadedLevelName == "Floor 01");
        // Waits for a second "Generation finished" line, because the first came from Floor 00 and
        // the log keeps every line for the whole test.
        StepUntil(() => log.Count(l => l == "Generation finished") == 2 && Inside(RoomOf(Room.RoomType.Start)));
        Assert.Same(player, Player);
        Assert.Equal(7, player.GetComponent<PlayerHealth>().hp);
        Assert.Equal(5, player.GetComponent<PlayerPocket>().coins);
        Assert.True(weapons.shotgun.obtained);
        // currentLevel counts from 0, so one floor change gives 1; on the new map only the room
        // the player stands in is visited.
        Assert.Equal(1, player.GetComponent<Memory>().currentLevel);
        Assert.Single(All<Map>().Single().RoomsArray, r => r.visited);
    }

    [Fact]
    public void AfterTheLastFloorTheVictoryScreenCountsTheWinAndLeadsToTheMainMenu()
    {
        StartRun();
        Host.Type("needstesting");
        // Starting from index 1, each typed skip must load Scenes.Levels[floor] with no win saved
        // yet. With four levels that is three skips in the loop and a fourth that loads Victory,
        // where no player exists and wins becomes 1.
        for (int floor = 1; floor < Scenes.Levels.Length; floor++)
        {
            Host.Type("skipit");
            Assert.Equal(Scenes.Levels[floor], Application.loadedLevelName);
            Assert.Equal(0, new SaveMachine().data.wins);
        }
        Host.Type("skipit");
        Assert.Equal("Victory", Application.loadedLevelName);
        Assert.Null(Player);
        Assert.Equal(1, new SaveMachine().data.wins);
        Host.Click("Main menu");
        Assert.Equal("Main Menu", Application.loadedLevelName);
    }

    [Fact]
    public void AShotSecretButtonRaisesTheTeleporterToTheSecretRoomAndBack()
    {
        StartRun();
        GameObject button = GameObject.FindGameObjectWithTag("SecretButton");
        // The button's room is the one whose transform the button is nested under.
        RoomPrefab room = All<RoomPrefab>().First(r => button.transform.IsChildOf(r.transform));
        // From (10, 1.1, 10) in that room, facing yaw 90, one click must hide the button and count
        // one secret.
        Stand(room, new Vector3(10f, 1.1f, 10f), 90f);
        Host.Press(KeyCode.Mouse0);
        Assert.False(button.activeSelf);
        Assert.Equal(1, Player.GetComponent<Memory>().secretsFound);

        RoomPrefab start = RoomOf(Room.RoomType.Start);
        Stand(start, new Vector3(0f, 1f, 6f), 180f);
        // Walking forward from the start room must reach the secret room. The second walk goes on
        // until no Teleporter collider lies within 2 units, so that the return trip with S starts
        // from outside the teleporter.
        Walk(KeyCode.W, () => Inside(RoomOf(Room.RoomType.Secret)));
        Walk(KeyCode.W, () => !Physics.OverlapSphere(Player.transform.position, 2f).Any(c => c.GetComponent<Teleporter>()));
        Walk(KeyCode.S, () => Inside(start));
    }

    [Fact]
    public void AtZeroHealthTheDeathMenuCountsTheDeathAndRestartsOrLeaves()
    {
        StartRun();
        GameObject first = Player;
        // Ten damage from the starting 10 hp kills the player, and the death is saved at once,
        // before the defeat menu appears.
        first.GetComponent<PlayerHealth>().Damage(10);
        Assert.Equal(1, new SaveMachine().data.deaths);
        StepUntil(() => GUI.texts.Contains("Defeated"), 200);
        Assert.Contains("[Restart]", GUI.texts);
        // Restart reloads Floor 00, marked by the second "Generation finished" line, with a new
        // player object at full health and time running at 1.
        Host.Click("Restart");
        StepUntil(() => log.Count(l => l == "Generation finished") == 2);
        Assert.Equal("Floor 00", Application.loadedLevelName);
        Assert.NotSame(first, Player);
        Assert.Equal(10, Player.GetComponent<PlayerHealth>().hp);
        Assert.Equal(1f, Time.timeScale);

        // A second death offers Menu, which returns to the main menu with two deaths saved.
        Player.GetComponent<PlayerHealth>().Damage(10);
        StepUntil(() => GUI.texts.Contains("[Menu]"), 200);
        Host.Click("Menu");
        Assert.Equal("Main Menu", Application.loadedLevelName);
        Assert.Equal(2, new SaveMachine().data.deaths);
    }

    [Fact]
    public void EscapeStopsTimeAndTheNextEscapeLetsThePlayerMoveAgain()
    {
        StartRun();
        Host.Press(KeyCode.Escape);
        // Time stops at 0, so 30 frames with W held leave the position unchanged. After the second
        // Escape the same held key must move the player more than one unit along z.
        Assert.Equal(0f, Time.timeScale);
        Vector3 before = Player.transform.position;
        Input.SetKey(KeyCode.W, true);
        Host.Step(30);
        Assert.Equal(before, Player.transform.position);
        Host.Press(KeyCode.Escape);
        Assert.Equal(1f, Time.timeScale);
        Host.Step(30);
        Assert.True(Player.transform.position.z > before.z + 1f);
    }

    [Fact]
    public void ReachingTheFourthFloorCompletesTheChallengesTheRunMetAndOpensTheirRuns()
    {
        StartRun();
        // Three skips from Floor 00 reach Floor 03. Nothing was picked up, spent or taken as
        // damage, so the save must hold exactly Main, NoItems, NoCoinsSpent and NoDamage, in that
        // order.
        Host.Type("needstesting skipit skipit skipit");
        Assert.Equal("Floor 03", Application.loadedLevelName);
        Assert.Equal(new[] { SaveData.Challenge.Main, SaveData.Challenge.NoItems, SaveData.Challenge.NoCoinsSpent, SaveData.Challenge.NoDamage },
            new SaveMachine().data.challenges);

        // Reloading the menu reads the save: Alchemist and Random Eye must be open from those
        // challenges, while Thief stays closed.
        Host.Start();
        Assert.True(Label("Alchemist").transform.parent.GetComponent<UIButton>().isEnabled);
        Assert.True(Label("Random Eye").transform.parent.GetComponent<UIButton>().isEnabled);
        Assert.False(Label("Thief").transform.parent.GetComponent<UIButton>().isEnabled);
    }

    [Fact]
    public void TheChallengeCheckRecordsOnlyWhatTheRunDidBeforeTheFourthFloor()
    {
        StartRun();
        Memory memory = Player.GetComponent<Memory>();
        Host.Type("needstesting hand hand");
        // The run gains coins, spends one, takes one damage and sets the item flag, so none of the
        // no-item, no-spend or no-damage challenges may be recorded.
        Player.GetComponent<PlayerPocket>().addCoins(36);
        Player.GetComponent<PlayerPocket>().removeCoins(1);
        Player.GetComponent<PlayerHealth>().Damage(1);
        memory.itemPickedUp = true;
        Host.Type("skipit skipit");
        // After two skips only Main may be saved. The third skip, reaching the fourth floor,
        // records CollectedCoins and FewSecretsFound.
        Assert.DoesNotContain(new SaveMachine().data.challenges, c => c != SaveData.Challenge.Main);
        Host.Type("skipit");
        Assert.Equal(new[] { SaveData.Challenge.Main, SaveData.Challenge.CollectedCoins, SaveData.Challenge.FewSecretsFound },
            new SaveMachine().data.challenges);
    }

    [Fact]
    public void TheTreasureRoomIsAmongTheFiveDeepestAndTheExitIsTheDeepestRoomLeft()
    {
        StartRun();
        System.Collections.Generic.List<Room> rooms = All<LevelGeneration>().Single().RoomsArray;
        Room treasure = rooms.Single(r => r.type == Room.RoomType.Treasure);
        Room exit = rooms.Single(r => r.type == Room.RoomType.Exit);
        Assert.Equal(Room.RoomType.Start, rooms[0].type);
        // Fewer than five rooms may have a larger n than the treasure room, and the exit's n must
        // equal the largest n among all rooms except the treasure.
        Assert.True(rooms.Count(r => r.n > treasure.n) < 5);
        Assert.Equal(rooms.Where(r => r != treasure).Max(r => r.n), exit.n);
        // Every room after index 0 that is neither treasure nor exit must be an arena.
        Assert.All(rooms.Skip(1).Where(r => r != treasure && r != exit), r => Assert.Equal(Room.RoomType.Arena, r.type));
    }
}
