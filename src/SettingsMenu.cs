/*
 * Options panel built on NGUI widgets. Awake loads stored settings, fills the resolution and AA
 * pop-up lists, connects each widget's change event to a handler and sets the widgets to the
 * loaded values. Handlers copy widget values into fields: FOV and volumes take effect at once,
 * while resolution, AA and vsync wait for ApplyVideoSettings. BackClick saves everything to
 * PlayerPrefs and fades the panel out; ShowSettings fades it in and builds the keybinding rows on
 * first use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Scripts/SettingsMenu")]
public class SettingsMenu : MonoBehaviour {

    public UIPopupList resolutionsList;

    public UIPopupList aaList;

    public UILabel FOVLabel;

    public UILabel mouseLabel;

    public UISlider FOVSlider;

    public UISlider soundSlider;

    public UISlider musicSlider;

    public UISlider mouseSlider;

    public UIToggle inverseToggle;

    public UIToggle fullscreenToggle;

    public UIToggle vsyncToggle;

    public UIButton backButton;

    public GameObject keybindingsContainer;

    public GameObject keybindingButton;

    public GameObject container;

    /// <summary>
    /// Kept between 0.05 and 10 and mapped linearly onto the 0 to 1 mouse slider.
    /// </summary>
    public float sensitivity = 3f;

    /// <summary>
    /// Degrees between 60 and 120, mapped onto the 0 to 1 FOV slider.
    /// </summary>
    public float FOV = 85f;

    public bool fullscreen = true;

    private float volume = 0.6f;

    private float musicVolume = 1f;

    private int antialiasing = 2;

    /// <summary>
    /// Set by the first CreateKeys call so the rows are built only once.
    /// </summary>
    private bool keysCreated;

    private bool inverseY;

    private bool vsync;

    private Resolution[] resolutions;

    /// <summary>
    /// AA pop-up entries: entry i stands for 2^i samples, except entry 0, which means off.
    /// </summary>
    private List<string> aavalues;

    /// <summary>
    /// Index into resolutions, chosen from the resolution pop-up.
    /// </summary>
    private int resN;

    private Resolution resolution;

    /// <summary>
    /// Rows created by CreateKeys; Update and ResetKeys refresh their labels.
    /// </summary>
    public List<GameObject> keys = new List<GameObject>();

    /// <summary>
    /// Resolutions are cached before ReadPlayerPrefs because that method clamps resN against them.
    /// </summary>
    private void Awake()
    {
        this.resolutions = Screen.resolutions;
        this.ReadPlayerPrefs();
        if (!Application.isEditor)
        {
            // Entries follow Screen.resolutions order, and the stored resN picks the entry shown.
            foreach (Resolution resolution in Screen.resolutions)
            {
                this.resolutionsList.items.Add(resolution.width + "x" + resolution.height);
            }
            this.resolutionsList.value = this.resolutionsList.items[this.resN];
        }
        else
        {
            // The editor offers three fixed sizes, with 1024x768 selected.
            this.resolutionsList.items = new List<string>(new string[]
            {
                "640x480",
                "1024x768",
                "1920x1080"
            });
            this.resolutionsList.value = this.resolutionsList.items[1];
        }
        this.aavalues = new List<string>(new string[]
        {
            "none",
            "2x",
            "4x",
            "8x"
        });
        this.aaList.items = this.aavalues;
        // An antialiasing value of 4 shows "4x", and 0 shows "none".
        if (this.antialiasing == 0)
        {
            this.aaList.value = this.aavalues[0];
        }
        else
        {
            this.aaList.value = this.antialiasing + "x";
        }
        EventDelegate.Add(this.FOVSlider.onChange, this.FOVChange);
        EventDelegate.Add(this.soundSlider.onChange, this.SndChange);
        EventDelegate.Add(this.musicSlider.onChange, this.MusicChange);
        EventDelegate.Add(this.mouseSlider.onChange, this.SensitivityChange);
        EventDelegate.Add(this.resolutionsList.onChange, this.ResListChange);
        EventDelegate.Add(this.aaList.onChange, this.AAListChange);
        EventDelegate.Add(this.fullscreenToggle.onChange, this.ToggleFullscreen);
        EventDelegate.Add(this.inverseToggle.onChange, this.ToggleInvert);
        EventDelegate.Add(this.vsyncToggle.onChange, this.ToggleVSync);
        EventDelegate.Add(this.backButton.onClick, this.BackClick);
        // Inverse of the Lerp in the change handlers: sensitivity 3 gives (3 − 0.05) / 9.95 ≈
        // 0.296, and FOV 85 gives 25 / 60 ≈ 0.417.
        this.mouseSlider.value = (this.sensitivity - 0.05f) / 9.95f;
        this.FOVSlider.value = (this.FOV - 60f) / 60f;
        this.musicSlider.value = this.musicVolume;
        this.soundSlider.value = this.volume;
        this.FOVLabel.text = "" + this.FOV;
        this.mouseLabel.text = "" + this.sensitivity;
        // startsActive gives the toggles their initial state from the loaded values.
        this.fullscreenToggle.startsActive = this.fullscreen;
        this.vsyncToggle.startsActive = this.vsync;
        this.inverseToggle.startsActive = this.inverseY;
    }

    /// <summary>
    /// Any key press refreshes every row's labels, so binding text stays current after keys change.
    /// </summary>
    private void Update()
    {
        if (Input.anyKeyDown)
        {
            foreach (GameObject key in this.keys)
            {
                key.GetComponent<KeybindingButton>().UpdateLabels();
            }
        }
    }

    /// <summary>
    /// Builds one row per cInput action under keybindingsContainer, gives each row its action
    /// index, then refreshes the scroll view's scrollbars for the new content.
    /// </summary>
    public void CreateKeys()
    {
        if (this.keysCreated)
        {
            return;
        }
        this.keysCreated = true;
        for (int i = 0; i < cInput.length; i++)
        {
            GameObject row = NGUITools.AddChild(this.keybindingsContainer, this.keybindingButton);
            row.GetComponent<KeybindingButton>().keyIndex = i;
            Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(row.transform);
            float gap = 0f;
            // Each row sits one row height below the previous one, starting one row above the
            // container origin: with height 30, row 0 is at y = 30 and row 2 at y = −30.
            row.transform.localPosition = new Vector3(0f, -i * (bounds.size.y + gap) + (bounds.size.y + gap), 0f);
            this.keys.Add(row);
        }
        this.keybindingsContainer.GetComponent<UIScrollView>().UpdateScrollbars(true);
    }

    private void BackClick()
    {
        // Saves before fading out; HideSettings fades out without saving.
        this.SaveSettings();
        this.container.GetComponent<TweenAlpha>().PlayReverse();
    }

    public void ShowSettings()
    {
        this.container.GetComponent<TweenAlpha>().PlayForward();
        if (!this.keysCreated)
        {
            this.CreateKeys();
        }
    }

    public void HideSettings()
    {
        this.container.GetComponent<TweenAlpha>().PlayReverse();
    }

    private void FOVChange()
    {
        // A slider value of 0.5 gives 90 degrees, applied to the camera at once; the label shows
        // whole degrees.
        this.FOV = Mathf.Lerp(60f, 120f, this.FOVSlider.value);
        Camera.main.fieldOfView = this.FOV;
        this.FOVLabel.text = "" + Mathf.Round(this.FOV);
    }

    private void SndChange()
    {
        this.volume = this.soundSlider.value;
        AudioListener.volume = this.volume;
    }

    private void MusicChange()
    {
        this.musicVolume = this.musicSlider.value;
        // The GameManager is looked up on every change and may be absent, in which case only the
        // field is updated.
        GameObject manager = GameObject.FindWithTag("GameManager");
        if (manager != null)
        {
            manager.GetComponent<Music>().volume = this.musicVolume;
        }
    }

    private void SensitivityChange()
    {
        // A slider value of 0.5 gives 5.025, shown as 5 after rounding to one decimal.
        this.sensitivity = Mathf.Lerp(0.05f, 10f, this.mouseSlider.value);
        this.mouseLabel.text = "" + Mathf.Round(this.sensitivity * 10f) / 10f;
    }

    private void ResListChange()
    {
        // Maps the chosen text back to its position in the items list.
        this.resN = this.resolutionsList.items.IndexOf(this.resolutionsList.value);
        Debug.Log("resolution changed to " + this.resN);
        if (!Application.isEditor)
        {
            this.resN = this.resolutionsList.items.IndexOf(this.resolutionsList.value);
        }
    }

    private void AAListChange()
    {
        Debug.Log("aa changed to " + this.aaList.value);
        // Index 0 ("none") gives 0; an index i of 1 or more gives 2^i, so "8x" at index 3 gives 8.
        int index = this.aaList.items.IndexOf(this.aaList.value);
        if (index >= 1)
        {
            this.antialiasing = (int)Mathf.Pow(2f, index);
        }
        else
        {
            this.antialiasing = 0;
        }
    }

    private void ToggleFullscreen()
    {
        // Fullscreen changes are ignored in the editor.
        if (!Application.isEditor)
        {
            this.fullscreen = this.fullscreenToggle.value;
        }
    }

    private void ToggleInvert()
    {
        this.inverseY = this.inverseToggle.value;
    }

    private void ToggleVSync()
    {
        this.vsync = this.vsyncToggle.value;
    }

    /// <summary>
    /// Applies vsync, the resolution at resN with the fullscreen flag, and AA. The pop-up handlers
    /// only store values, so no video setting changes until this runs.
    /// </summary>
    public void ApplyVideoSettings()
    {
        if (this.vsync)
        {
            QualitySettings.vSyncCount = 1;
        }
        else
        {
            QualitySettings.vSyncCount = 0;
        }
        Screen.SetResolution(this.resolutions[this.resN].width, this.resolutions[this.resN].height, this.fullscreen);
        QualitySettings.antiAliasing = this.antialiasing;
        Screen.SetResolution(this.resolutions[this.resN].width, this.resolutions[this.resN].height, this.fullscreen);
    }

    /// <summary>
    /// Restores cInput's default bindings, then refreshes every row so the labels match.
    /// </summary>
    public void ResetKeys()
    {
        cInput.ResetInputs();
        foreach (GameObject key in this.keys)
        {
            key.GetComponent<KeybindingButton>().UpdateLabels();
        }
    }

    /// <summary>
    /// Unlike Menu's version, a missing resolutionNumber selects the last resolution, and
    /// fullscreen is also read. Stored resolution numbers are only clamped from above.
    /// </summary>
    private void ReadPlayerPrefs()
    {
        this.volume = Helpers.GetOrCreatePref("volume", this.volume);
        this.musicVolume = Helpers.GetOrCreatePref("musicVolume", this.musicVolume);
        this.sensitivity = Helpers.GetOrCreatePref("sensitivity", this.sensitivity);
        this.FOV = Helpers.GetOrCreatePref("FOV", this.FOV);
        this.antialiasing = Helpers.GetOrCreatePref("antialiasing", this.antialiasing);
        if (PlayerPrefs.HasKey("resolutionNumber"))
        {
            this.resN = PlayerPrefs.GetInt("resolutionNumber");
            if (this.resN >= this.resolutions.Length)
            {
                this.resN = this.resolutions.Length - 1;
            }
        }
        else
        {
            this.resN = this.resolutions.Length - 1;
        }
        if (PlayerPrefs.HasKey("fullscreen"))
        {
            if (PlayerPrefs.GetString("fullscreen") == "True")
            {
                this.fullscreen = true;
            }
            else
            {
                this.fullscreen = false;
            }
        }
        if (PlayerPrefs.HasKey("vsync"))
        {
            if (PlayerPrefs.GetString("vsync") == "True")
            {
                this.vsync = true;
            }
            else
            {
                this.vsync = false;
            }
        }
        if (PlayerPrefs.HasKey("inversey"))
        {
            if (PlayerPrefs.GetString("inversey") == "True")
            {
                this.inverseY = true;
            }
            else
            {
                this.inverseY = false;
            }
        }
    }

    /// <summary>
    /// Booleans are saved with ToString as "True" or "False", matching ReadPlayerPrefs;
    /// resolutionNumber is not written in the editor, where the list holds fixed sizes.
    /// </summary>
    private void SaveSettings()
    {
        PlayerPrefs.SetFloat("sensitivity", this.sensitivity);
        PlayerPrefs.SetFloat("FOV", this.FOV);
        PlayerPrefs.SetFloat("musicVolume", this.musicVolume);
        PlayerPrefs.SetFloat("volume", this.volume);
        PlayerPrefs.SetInt("antialiasing", this.antialiasing);
        PlayerPrefs.SetString("inversey", this.inverseY.ToString());
        PlayerPrefs.SetString("vsync", this.vsync.ToString());
        PlayerPrefs.SetString("fullscreen", this.fullscreen.ToString());
        if (!Application.isEditor)
        {
            PlayerPrefs.SetInt("resolutionNumber", this.resN);
        }
    }
}
