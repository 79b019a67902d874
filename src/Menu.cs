/*
 * Pause-and-options menu for gameplay. Awake loads settings from PlayerPrefs. NoOnGUI, an
 * immediate-mode GUI method, draws and edits them. CloseMenu pushes them into audio, quality
 * settings, the camera and three MouseLook components. OpenMenu and CloseMenu share state:
 * OpenMenu records the current time scale and freezes time, and CloseMenu restores that recorded
 * value, applies the settings and hands input back to the game after a short delay. Update
 * switches between the two on Escape, and Start runs the pair once so stored settings take effect
 * at load.
 */
using System;
using UnityEngine;

[AddComponentMenu("Scripts/Menu")]
public class Menu : MonoBehaviour {

    /// <summary>
    /// True between OpenMenu and CloseMenu. Update uses it to decide whether Escape opens or
    /// closes, and NoOnGUI draws nothing while it is false.
    /// </summary>
    private bool menuActive;

    private bool inverseY;

    private bool vsync;

    private bool inverseX;


    /// <summary>
    /// Applied to both axes of all three MouseLook components in CloseMenu; the options slider
    /// keeps it between 0.05 and 10.
    /// </summary>
    public float sensitivity = 3.0f;

    /// <summary>
    /// Field of view in degrees, set on Camera.main in Awake and updated live while the 60 to 120
    /// options slider moves.
    /// </summary>
    public float FOV = 85.0f;

    public bool fullscreen = true;

    /// <summary>
    /// UI scale copied in Awake to the HUD and, when one exists, the Map; it is read from
    /// PlayerPrefs but not edited by the menu.
    /// </summary>
    public float scale = 0.25f;

    private float volume = 0.6f;

    private float musicVolume = 1.0f;

    /// <summary>
    /// Multisample count that the AA button cycles through 0, 2, 4, 8 and back to 0.
    /// </summary>
    private int antialiasing = 2;


    private bool switchToNewWeapon = true;

    private GameObject player;

    /// <summary>
    /// The three MouseLook components share sensitivity, Y multiplier and enabled state. Start
    /// finds them on the player and on its "Main Camera" and "Item Camera" children.
    /// </summary>
    private MouseLook mouseLook1;

    private MouseLook mouseLook2;

    private MouseLook mouseLook3;


    public GameObject bg;

    public Font font;

    public GUISkin guiSkin;

    public GUISkin guiSkinSmaller;

    private Vector2 _scrollPosition = new Vector2(0f, 0f);

    /// <summary>
    /// Page that NoOnGUI draws; Awake sets it to Options.
    /// </summary>
    private MenuScreen currentScreen;

    private GameManager logic;

    /// <summary>
    /// Time.timeScale captured by OpenMenu and restored by CloseMenu; it stays 0 until OpenMenu
    /// first runs.
    /// </summary>
    private float timeScaleBeforeMenu;

    private HUD hud;

    private Map map;

    /// <summary>
    /// Screen.resolutions cached in Awake. resN indexes this array, and resolution holds the entry
    /// shown on the resolution button.
    /// </summary>
    private Resolution[] resolutions;

    private int resN;

    private Resolution resolution;

    /// <summary>
    /// Caches scene objects and applies stored settings. The HUD lookup has no null check, so an
    /// object tagged HUD must exist, while Map and GameManager are optional. Resolutions are cached
    /// before ReadPlayerPrefs because that method clamps resN against the array.
    /// </summary>
    private void Awake()
    {
        this.currentScreen = MenuScreen.Options;
        this.resolutions = Screen.resolutions;
        this.hud = GameObject.FindGameObjectWithTag("HUD").GetComponent<HUD>();
        if (GameObject.FindGameObjectWithTag("Map"))
        {
            this.map = GameObject.FindGameObjectWithTag("Map").GetComponent<Map>();
        }
        GameObject manager = GameObject.FindGameObjectWithTag("GameManager");
        if (manager)
        {
            this.logic = manager.GetComponent<GameManager>();
        }
        Screen.lockCursor = true;
        this.ReadPlayerPrefs();
        AudioListener.volume = this.volume;
        this.hud.scale = this.scale;
        if (this.map)
        {
            this.map.scale = this.scale;
        }
        // The editor skips this lookup, so resolution stays default there. ReadPlayerPrefs has
        // clamped resN to the array.
        if (!Application.isEditor)
        {
            this.resolution = this.resolutions[this.resN];
        }
        Camera.main.fieldOfView = this.FOV;
    }

    /// <summary>
    /// Each numeric setting passes its current field value as the fallback to
    /// Helpers.GetOrCreatePref. resolutionNumber is only clamped from above: a stored 7 with 5
    /// resolutions becomes 4, and without the key resN stays 0.
    /// </summary>
    private void ReadPlayerPrefs()
    {
        this.volume = Helpers.GetOrCreatePref("volume", this.volume);
        this.musicVolume = Helpers.GetOrCreatePref("musicVolume", this.musicVolume);
        this.sensitivity = Helpers.GetOrCreatePref("sensitivity", this.sensitivity);
        this.FOV = Helpers.GetOrCreatePref("FOV", this.FOV);
        this.scale = Helpers.GetOrCreatePref("scale", this.scale);
        this.antialiasing = Helpers.GetOrCreatePref("antialiasing", this.antialiasing);
        if (PlayerPrefs.HasKey("resolutionNumber"))
        {
            this.resN = PlayerPrefs.GetInt("resolutionNumber");
            if (this.resN >= this.resolutions.Length)
            {
                this.resN = this.resolutions.Length - 1;
            }
        }
        // Booleans are stored as bool.ToString text, so only the exact string "True" gives true,
        // and a missing key keeps the field's current value.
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
    /// Runs after the scene's Awake calls, then looks up the player and its two camera children by
    /// name.
    /// </summary>
    private void Start()
    {
        this.player = GameObject.FindGameObjectWithTag("Player");
        this.mouseLook1 = this.player.GetComponent<MouseLook>();
        this.mouseLook2 = this.player.transform.Find("Main Camera").GetComponent<MouseLook>();
        this.mouseLook3 = this.player.transform.Find("Item Camera").GetComponent<MouseLook>();
        this.fullscreen = Screen.fullScreen;
        // Stretches the darkening background over the whole screen at its current size.
        this.bg.GetComponent<GUITexture>().pixelInset = new Rect(0f, 0f, Screen.width, Screen.height);
        // OpenMenu must run before CloseMenu. CloseMenu restores timeScaleBeforeMenu, which is 0
        // until OpenMenu records the real scale, so calling CloseMenu alone would freeze the game.
        // The pair applies all loaded settings once, and in the editor the cursor is unlocked
        // again afterwards.
        if (Application.isEditor)
        {
            this.OpenMenu();
            this.CloseMenu();
            Screen.lockCursor = false;
        }
        else
        {
            this.OpenMenu();
            this.CloseMenu();
        }
    }

    public void OpenMenu()
    {
        Screen.lockCursor = false;
        this.menuActive = true;
        // The time scale is recorded before it is zeroed, so a scale of 1, or 0.5, comes back
        // unchanged in CloseMenu.
        this.timeScaleBeforeMenu = Time.timeScale;
        Time.timeScale = 0f;
        // Input counts as out of game until ReleaseControls sets this back.
        InputHandler.inGame = false;
        // Fades the background to alpha 0.3 over 0.5 s; ignoretimescale is needed because the time
        // scale has just been set to 0.
        iTween.ColorTo(this.bg, iTween.Hash("a", 0.3f, "ignoretimescale", true, "time", 0.5f, "easetype", "easeOutSine"));
    }

    private void Update()
    {
        // The else keeps one Escape press from closing and then reopening the menu in the same
        // frame.
        if (Input.GetKeyDown(KeyCode.Escape) && this.menuActive)
        {
            this.CloseMenu();
        }
        else if (InputHandler.GetKeyDownInGame(KeyCode.Escape) && !this.menuActive)
        {
            this.OpenMenu();
        }
        // A left click re-locks the cursor only while InputHandler.inGame is true, so clicks
        // inside the menu leave the cursor free.
        if (Input.GetMouseButtonDown(0) && !Screen.lockCursor && InputHandler.inGame)
        {
            Screen.lockCursor = true;
        }
    }

    /// <summary>
    /// Applies every edited setting to the running game but writes nothing to PlayerPrefs;
    /// persisting is SaveSettings' job.
    /// </summary>
    public void CloseMenu()
    {
        iTween.ColorTo(this.bg, iTween.Hash("a", 0f, "ignoretimescale", true, "time", 0.5f, "easetype", "easeOutSine"));
        AudioListener.volume = this.volume;
        GameManager.Instance.music.volume = this.musicVolume;
        this.menuActive = false;
        this.mouseLook1.sensitivityX = this.sensitivity;
        this.mouseLook2.sensitivityX = this.sensitivity;
        this.mouseLook3.sensitivityX = this.sensitivity;
        this.mouseLook1.sensitivityY = this.sensitivity;
        this.mouseLook2.sensitivityY = this.sensitivity;
        this.mouseLook3.sensitivityY = this.sensitivity;
        QualitySettings.antiAliasing = this.antialiasing;
        if (this.vsync)
        {
            QualitySettings.vSyncCount = 1;
        }
        else
        {
            QualitySettings.vSyncCount = 0;
        }
        // Restores the scale OpenMenu recorded; this happens before the Invoke below, which counts
        // scaled time.
        Time.timeScale = this.timeScaleBeforeMenu;
        this.mouseLook3.enabled = true;
        this.mouseLook2.enabled = true;
        this.mouseLook1.enabled = true;
        // multiplierY is -1 for inverted look and 1 otherwise, set on all three components
        // together.
        if (this.inverseY)
        {
            this.mouseLook1.multiplierY = this.mouseLook2.multiplierY = this.mouseLook3.multiplierY = -1;
        }
        else
        {
            this.mouseLook1.multiplierY = this.mouseLook2.multiplierY = this.mouseLook3.multiplierY = 1;
        }
        Screen.lockCursor = true;
        // InputHandler.inGame becomes true only 0.05 s of scaled time later, not in this frame.
        this.Invoke("ReleaseControls", 0.05f);
    }

    private void ReleaseControls()
    {
        InputHandler.inGame = true;
    }

    /// <summary>
    /// Writes under the same keys ReadPlayerPrefs reads. Booleans go through ToString as "True" or
    /// "False", the form ReadPlayerPrefs compares against. resolutionNumber is skipped in the
    /// editor, where Awake also skips the resolution lookup.
    /// </summary>
    private void SaveSettings()
    {
        PlayerPrefs.SetFloat("sensitivity", this.sensitivity);
        PlayerPrefs.SetFloat("FOV", this.FOV);
        PlayerPrefs.SetFloat("volume", this.volume);
        PlayerPrefs.SetFloat("musicVolume", this.musicVolume);
        PlayerPrefs.SetFloat("scale", this.scale);
        PlayerPrefs.SetString("inversey", this.inverseY.ToString());
        PlayerPrefs.SetInt("antialiasing", this.antialiasing);
        if (!Application.isEditor)
        {
            PlayerPrefs.SetInt("resolutionNumber", this.resN);
        }
        PlayerPrefs.SetString("vsync", this.vsync.ToString());
    }

    /// <summary>
    /// Immediate-mode GUI for the two menu pages. Each widget both draws and returns the edited
    /// value, so fields change while the user drags. Nothing is drawn unless the menu is open.
    /// </summary>
    private void NoOnGUI()
    {
        if (!this.menuActive)
        {
            return;
        }
        // A depth of -1 puts this GUI in front of GUI drawn at the default depth of 0.
        GUI.depth = -1;
        switch (this.currentScreen)
        {
        case MenuScreen.Options:
            GUI.skin = this.guiSkin;
            GUILayout.BeginArea(new Rect(Screen.width / 2 - 250, 10f, 500f, 700f));
            // Labels round to one decimal: a volume of 0.63 becomes 6.3, rounds to 6 and shows
            // 0.6.
            GUILayout.Label("Sound volume: " + Mathf.Round(this.volume * 10f) / 10f);
            this.volume = GUILayout.HorizontalSlider(this.volume, 0f, 1f);
            GUILayout.Space(5f);
            GUILayout.Label("Music volume: " + Mathf.Round(this.musicVolume * 10f) / 10f);
            this.musicVolume = GUILayout.HorizontalSlider(this.musicVolume, 0f, 1f);
            GUILayout.Space(5f);
            GUILayout.Label("Mouse sensitivity: " + Mathf.Round(this.sensitivity * 10f) / 10f);
            this.sensitivity = GUILayout.HorizontalSlider(this.sensitivity, 0.05f, 10f);
            GUILayout.Space(5f);
            GUILayout.Label("FOV: " + Mathf.Round(this.FOV));
            this.FOV = GUILayout.HorizontalSlider(this.FOV, 60f, 120f);
            // FOV reaches the camera immediately, unlike volume and sensitivity, which wait for
            // CloseMenu.
            Camera.main.fieldOfView = this.FOV;
            GUILayout.Space(5f);
            GUILayout.BeginHorizontal();
            this.inverseY = GUILayout.Toggle(this.inverseY, string.Empty);
            GUILayout.Label("Inverse mouse Y (up-down)");
            GUILayout.EndHorizontal();
            GUILayout.Space(10f);
            GUILayout.BeginHorizontal();
            this.fullscreen = GUILayout.Toggle(this.fullscreen, string.Empty);
            GUILayout.Label("Fullscreen");
            GUILayout.Space(5f);
            this.vsync = GUILayout.Toggle(this.vsync, string.Empty);
            GUILayout.Label("Vsync");
            GUILayout.EndHorizontal();
            GUILayout.Space(5f);
            GUILayout.BeginHorizontal();
            // Each press steps resN and wraps, so with four resolutions index 3 returns to 0. Only
            // the label changes here; Apply sets the screen mode.
            if (GUILayout.Button("Resolution: " + this.resolution.width + "x" + this.resolution.height))
            {
                this.resN++;
                if (this.resN >= this.resolutions.Length)
                {
                    this.resN = 0;
                }
                this.resolution = this.resolutions[this.resN];
            }
            // Cycles 0, 2, 4, 8, 0: doubling 8 gives 16, which exceeds 8 and resets to 0. The new
            // value is applied at once.
            if (GUILayout.Button("AA: " + this.antialiasing))
            {
                if (this.antialiasing == 0)
                {
                    this.antialiasing = 2;
                }
                else
                {
                    this.antialiasing *= 2;
                }
                if (this.antialiasing > 8)
                {
                    this.antialiasing = 0;
                }
                QualitySettings.antiAliasing = this.antialiasing;
            }
            // Sets the chosen resolution with the fullscreen toggle and applies vsync; AA was
            // already applied when its button was pressed.
            if (GUILayout.Button("Apply"))
            {
                Screen.SetResolution(this.resolutions[this.resN].width, this.resolutions[this.resN].height, this.fullscreen);
                if (this.vsync)
                {
                    QualitySettings.vSyncCount = 1;
                }
                else
                {
                    QualitySettings.vSyncCount = 0;
                }
            }
            GUILayout.EndHorizontal();
            GUILayout.Space(2f);
            if (GUILayout.Button("Keybindings"))
            {
                this.currentScreen = MenuScreen.Keys;
            }
            GUILayout.Space(2f);
            // CloseMenu applies the settings and SaveSettings persists them; Exit to Menu only
            // saves before handing over to the GameManager.
            if (GUILayout.Button("Return to game"))
            {
                this.CloseMenu();
                this.SaveSettings();
            }
            GUILayout.Space(2f);
            if (GUILayout.Button("Exit to Menu"))
            {
                this.SaveSettings();
                this.logic.MainMenu();
            }
            // On web player builds an extra button opens a browser window through JavaScript
            // evaluation.
            if (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer)
            {
                if (GUILayout.Button("Buy full version at ixrorex.com"))
                {
                    Application.ExternalEval("window.open('http://ixrorex.com/')");
                }
            }
            GUILayout.EndArea();
            break;
        // Three columns share one row index per cInput action: column 0 holds the action name, and
        // columns 1 and 2 hold the primary and secondary bindings passed to ChangeKey.
        case MenuScreen.Keys:
            GUI.skin = this.guiSkinSmaller;
            GUILayout.BeginArea(new Rect(Screen.width / 2 - 250, 0f, 500f, Screen.height));
            this._scrollPosition = GUILayout.BeginScrollView(this._scrollPosition);
            GUILayout.BeginHorizontal();
            GUILayout.BeginVertical();
            GUILayout.Label("Action");
            for (int i = 0; i < cInput.length; i++)
            {
                GUILayout.Label(cInput.GetText(i, 0));
            }
            GUILayout.EndVertical();
            GUILayout.Space(5f);
            GUILayout.BeginVertical();
            GUILayout.Label("Primary");
            for (int j = 0; j < cInput.length; j++)
            {
                // A press only counts when the left mouse button was also released this frame.
                if (GUILayout.Button(cInput.GetText(j, 1)) && Input.GetMouseButtonUp(0))
                {
                    cInput.ChangeKey(j, 1);
                }
            }
            GUILayout.EndVertical();
            GUILayout.Space(5f);
            GUILayout.BeginVertical();
            GUILayout.Label("Secondary");
            for (int k = 0; k < cInput.length; k++)
            {
                if (GUILayout.Button(cInput.GetText(k, 2)) && Input.GetMouseButtonUp(0))
                {
                    cInput.ChangeKey(k, 2);
                }
            }
            GUILayout.EndVertical();
            GUILayout.EndHorizontal();
            GUILayout.EndScrollView();
            GUILayout.BeginHorizontal();
            // The smaller skin is only for the scrolling table; the normal skin is restored for
            // the buttons below it.
            GUI.skin = this.guiSkin;
            if (GUILayout.Button("Back to options") && Input.GetMouseButtonUp(0))
            {
                this.currentScreen = MenuScreen.Options;
            }
            GUILayout.Space(15f);
            if (GUILayout.Button("Reset to defaults") && Input.GetMouseButtonUp(0))
            {
                cInput.ResetInputs();
            }
            GUILayout.EndHorizontal();
            GUILayout.EndArea();
            break;
        }
    }

    /// <summary>
    /// The two pages NoOnGUI can show.
    /// </summary>
    private enum MenuScreen
    {

        Options,

        Keys
    }
}
