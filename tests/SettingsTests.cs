/*
 * Drives the settings screen through Host and checks that the values take effect at once and are
 * read again on the next Host.Start. ForwardKey reads the primary label of the binding button
 * whose keyIndex is 2, which these tests treat as the forward key.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SettingsTests : Game
{
    static string ForwardKey
    {
        get { return Engine.SceneObjects().SelectMany(g => g.GetComponents<KeybindingButton>()).First(k => k.keyIndex == 2).primaryLabel.text; }
    }

    [Fact]
    public void ChangedSettingsAreAppliedSavedByBackAndReadOnTheNextStart()
    {
        Host.Start();
        Host.Click("Settings");
        // A slider at 0.5 gives a field of view of 90, also shown in the FOV label, and 0.25 sets
        // the volume directly; resolution, anti-aliasing and vsync change only on Apply.
        Host.Slide("FOV Slider", 0.5f);
        Assert.Equal(90f, Camera.main.fieldOfView);
        Assert.Equal("90", Find<UILabel>("FOV").text);
        Host.Slide("Sound Slider", 0.25f);
        Assert.Equal(0.25f, AudioListener.volume);
        Host.Pick("1024x768");
        Host.Pick("4x");
        Host.Toggle("Vsync");
        Host.Click("Apply");
        Assert.Equal(1024, Screen.width);
        Assert.Equal(4, QualitySettings.antiAliasing);
        Assert.Equal(1, QualitySettings.vSyncCount);
        Host.Click("Back");

        // Screen size and volume are reset by hand, so the restart shows that the values come back
        // from the saved settings.
        Screen.SetResolution(800, 600, false);
        AudioListener.volume = 1f;
        Host.Start();
        Assert.Equal(1024, Screen.width);
        Assert.Equal(90f, Camera.main.fieldOfView);
        Assert.Equal(0.25f, AudioListener.volume);
        Assert.True(Find<UIToggle>("Vsync").value);
        Assert.Equal("4x", Find<UIPopupList>("Anti-aliasing").value);
    }

    [Fact]
    public void AKeyBindingTakesTheNextKeyPressedAndResetPutsTheDefaultBack()
    {
        Host.Start();
        Host.Click("Settings");
        // Clicking the W binding waits for a key: UpArrow held for one frame rebinds forward, the
        // binding survives a restart, and Reset keys puts W back.
        Host.Click("W");
        Input.SetKey(KeyCode.UpArrow, true);
        Host.Step(1);
        Assert.Equal("UpArrow", ForwardKey);

        Host.Start();
        Host.Click("Settings");
        Assert.Equal("UpArrow", ForwardKey);
        Host.Click("Reset keys");
        Assert.Equal("W", ForwardKey);
    }
}
