/*
 * Checks which runs the main menu opens from the save, which run a click selects, and that
 * SaveMachine writes are read back by a new instance. Open reads the enabled state of the UIButton
 * on the run label's parent, and Host.Start loads the menu, so a save written before it is what
 * the menu sees.
 */
using UnityEngine;
using Xunit;

public class MainMenuTests : Game
{
    static bool Open(string run)
    {
        return Label(run).transform.parent.GetComponent<UIButton>().isEnabled;
    }

    [Fact]
    public void OnlyNormalIsOpenAndItStartsTheFirstLevelWithItsRun()
    {
        Host.Start();
        Assert.True(Open("Normal"));
        Assert.False(Open("Alchemist"));
        Assert.False(Open("Hound"));

        // Clicking a closed run must leave the Main Menu loaded one frame later.
        Host.Click(Label("Alchemist").text);
        Host.Step(1);
        Assert.Equal("Main Menu", Application.loadedLevelName);

        Host.Click("Normal");
        Host.Step(1);
        Assert.Equal("Floor 00", Application.loadedLevelName);
        RunSettings settings = GameObject.Find("RunSettings").GetComponent<RunSettings>();
        // Normal is expected as runs[0]; the next test expects Random Eye as runs[4].
        Assert.Same(settings.runs[0], settings.selectedRun);
    }

    [Fact]
    public void AChallengeInTheSaveOpensItsRunOnTheNextStart()
    {
        // NoDamage alone must open Random Eye but not Alchemist.
        new SaveMachine().ChallengeComplete(SaveData.Challenge.NoDamage);
        Host.Start();
        Assert.False(Open("Alchemist"));

        Host.Click("Random Eye");
        Host.Step(1);
        Assert.Equal("Floor 00", Application.loadedLevelName);
        RunSettings settings = GameObject.Find("RunSettings").GetComponent<RunSettings>();
        Assert.Same(settings.runs[4], settings.selectedRun);
        Assert.True(settings.selectedRun.randomEye);
    }

    [Fact]
    public void DeathsWinsAndChallengesAreKeptForTheNextSaveMachine()
    {
        // Two CountDeath calls on one machine return the running total, 2. Completing NoItems
        // twice stores it only once, and a new SaveMachine reads the same values back.
        SaveMachine save = new SaveMachine();
        save.CountDeath();
        Assert.Equal(2, save.CountDeath());
        save.CountVictory();
        save.ChallengeComplete(SaveData.Challenge.NoItems);
        save.ChallengeComplete(SaveData.Challenge.NoItems);

        SaveData kept = new SaveMachine().data;
        Assert.Equal(2, kept.deaths);
        Assert.Equal(1, kept.wins);
        Assert.Equal(new[] { SaveData.Challenge.NoItems }, kept.challenges);
    }
}
