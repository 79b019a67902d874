/*
 * Drives the cheat keyboard codes and the screenshot key through a started run, typing or pressing
 * on the host and then checking the player components, the floor, the scene and the text shown on
 * screen. Each step in the cheat test builds on the state the one before it left, so the steps
 * cannot be reordered freely. The screenshot test puts a file in the data folder before the run
 * starts so that the numbering must skip it.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class CheatTests : Game
{
    [Fact]
    public void TheCheatCodesDoNothingUntilNeedstestingIsTypedThenEachDoesWhatItSays()
    {
        StartRun();
        GameObject player = Player;
        PlayerPocket pocket = player.GetComponent<PlayerPocket>();
        // Typed before the unlock code, this must leave the pocket untouched. That is the proof
        // that codes are ignored while cheat mode is off.
        Host.Type("manniethemoocher");
        Assert.Equal(0, pocket.coins);
        Host.Type("needstesting");
        Assert.Contains("Cheat mode", GUI.texts);
        Host.Type("manniethemoocher");
        Assert.Equal(42, pocket.coins);
        Assert.Equal(6, pocket.keys);
        Host.Type("sunday");
        Assert.True(player.GetComponent<PlayerHealth>().godMode);
        Host.Type("birdsbirds");
        Assert.All(All<Map>().Single().RoomsArray, r => Assert.True(r.discovered));
        Host.Type("hand");
        Assert.Equal(1, player.GetComponent<Memory>().secretsFound);
        Assert.Equal(0f, Manager.secretTeleporter.transform.position.y);
        Host.Type("monocle");
        Assert.NotNull(player.GetComponent<AbilitiesSlots>().first);

        // Each of the next three codes should add exactly one collectable. The counts are taken
        // against this starting total, so they also catch a code that spawns more than one.
        int collectables = All<Collectable>().Length;
        Host.Type("present");
        Assert.Equal(collectables + 1, All<Collectable>().Length);
        Host.Type("pin");
        Assert.Equal(collectables + 2, All<Collectable>().Length);
        Host.Type("6");
        Assert.Equal(collectables + 3, All<Collectable>().Length);

        // This code opens a menu that takes the player out of the game. The button label is built
        // from the first pistol upgrade's name and cost, for example "Pistol: Name (3)", and
        // "hide" returns to play.
        Host.Type("bones");
        Assert.False(InputHandler.inGame);
        Weapon.WeaponUpgrade upgrade = player.GetComponent<WeaponSwitching>().pistol.upgrades[0];
        Host.Click("Pistol: " + upgrade.upgradeName + " (" + upgrade.cost + ")");
        Assert.True(upgrade.unlocked);
        Host.Click("hide");
        Assert.True(InputHandler.inGame);
        Host.Type("fish");
        Host.Click("MaxHp");
        Host.Click("hide");
        Assert.Single(All<ItemUpgrade>(), i => i.upgrade == ItemUpgrade.UpgradeTypes.MaxHp);
        Host.Type("mind");
        Host.Click("Shotgun");
        Host.Click("hide");
        Assert.Contains(All<ItemWeapon>(), w => w.type == ItemWeapon.Type.Shotgun);
        Host.Type("7");
        Assert.Contains(GUI.texts, t => t.StartsWith(" diff: "));

        // This comes last because it loads another level, which ends the run the earlier asserts
        // depend on.
        Host.Type("skipit");
        Assert.Equal("Floor 01", Application.loadedLevelName);
    }

    [Fact]
    public void TheScreenshotKeyWritesNumberedPicturesIntoTheDataFolderWithoutOverwritingOne()
    {
        // A file is already at number 1 here. The key must therefore write 2 and then 3, and leave
        // the earlier file's text unchanged.
        Directory.CreateDirectory(Application.dataPath);
        string earlier = Path.Combine(Application.dataPath, "screenshot_1.png");
        File.WriteAllText(earlier, "earlier");
        StartRun();
        Host.Press(KeyCode.H);
        Assert.True(File.Exists(Path.Combine(Application.dataPath, "screenshot_2.png")));
        Host.Press(KeyCode.H);
        Assert.True(File.Exists(Path.Combine(Application.dataPath, "screenshot_3.png")));
        Assert.Equal("earlier", File.ReadAllText(earlier));
    }
}
