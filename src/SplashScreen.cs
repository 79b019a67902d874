/*
 * Runs the main menu: it sets default input bindings, loads and applies display and audio settings
 * from PlayerPrefs, and writes them back. It also builds one run button per unlockable challenge
 * and checks a remote text file for a newer version. Start drives the order: resolutions are read
 * before ReadPlayerPrefs because that method clamps the saved index against them, and the save
 * data is loaded before the run buttons are built. Picking an unlocked run stores the chosen entry
 * in the persistent RunSettings object and loads the first level.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SplashScreen : MonoBehaviour
{
	public UIButton playButton;
	public UIButton settingsButton;
	public UIButton quitButton;
	public UIButton updateButton;
	
	public UIWidget settingsScreen;
	
	public UIWidget mainScreen;
	
	public UILabel versionLabel;
	
	public GameObject runContainer;
	public GameObject runButton;
	
	public string firstLevel = "Floor 00";
	
	/// <summary>
	/// Local version, compared against the version text fetched in CheckVersion.
	/// </summary>
	Version myVersion = new Version(0, 7, 2);
	
	Version serverVersion;

	public float sensitivity = 3;
	public float FOV = 85;
	public bool fullscreen = true;
	public float scale = 0.25f;
	
	private bool updateAvailable = false;
	
	float volume = 0.4f;
	float musicVolume = 1.0f;
	
	int antialiasing = 2;
	
	public GUISkin guiSkin;
	public GUISkin guiSkinSmaller;
	public GUISkin guiMedSkinInactive;
	public GUISkin guiMedSkin;
	public GUISkin guiSkinLinks;

	bool inverseY = false;
	bool vsync = false;
	
	/// <summary>
	/// Filled in Start, and its order decides the order of the run buttons.
	/// </summary>
	List<Unlock> unlocks = new List<Unlock>();
	
	SaveMachine saveMachine;
	
	private MenuScreen currentScreen;
	
	private Vector2 _scrollPosition = Vector2.zero;

    /// <summary>
    /// One selectable run: the challenge that must be completed to unlock it, the text shown while
    /// it is locked, and runNumber, which indexes runSettings.runs.
    /// </summary>
    public class Unlock
    {
        public string name;
        public string condition;
        public SaveData.Challenge challenge;
        public int runNumber;
        public Unlock(string name, string condition, SaveData.Challenge challenge, int runNumber)
        {
            this.name = name;
            this.condition = condition;
            this.challenge = challenge;
            this.runNumber = runNumber;
        }
    }

    private enum MenuScreen
    {
        Options,
        Main,
        StartMenu,
        Keys,
    }
	
	private RunSettings runSettings;
	
	public float cameraMoveTime = 0.5f;
	
	public Transform startCameraMark;
	public Transform optionsCameraMark;
	public Transform defaultCameraMark;
	
	Resolution[] resolutions;
	/// <summary>
	/// Index into resolutions, read from PlayerPrefs and forced to 0 when negative or when running
	/// in the editor.
	/// </summary>
	int resN;
	Resolution resolution;

	public void Greenlight()
	{
		Application.OpenURL ("steam://url/CommunityFilePage/169885723");

	}
	void Start()
	{
		// Each action gets a keyboard or mouse binding and a joystick binding, and the SetAxis
		// calls below combine pairs of these actions into axes.
		cInput.SetKey ("Left", "A", "Joy1 Axis 1-");
		cInput.SetKey ("Right", "D", "Joy1 Axis 1+");
		cInput.SetKey ("Forward", "W", "Joy1 Axis 2-");
		cInput.SetKey ("Backward", "S", "Joy1 Axis 2+");
		cInput.SetKey ("Jump", "Space", "Joystick1Button0");
		cInput.SetKey ("Fire", "Mouse0", "Joy1 Axis 3-");
		cInput.SetKey ("Reload", "R", "Joystick1Button1");
		cInput.SetKey ("Ability", "Mouse1", "Joy1 Axis 3+");
		cInput.SetKey ("Use", "F", "Joystick1Button2");
		cInput.SetKey ("Weapon1", "Alpha1", "Joy1 Axis 7+");
		cInput.SetKey ("Weapon2", "Alpha2", "Joy1 Axis 6+");
		cInput.SetKey ("LastWeapon", "Q", "Joystick1Button3");
		cInput.SetKey ("Inventory", "Tab", "Joystick1Button4");
		cInput.SetKey ("TakeScreenshot", "H");
		cInput.SetKey ("LookLeft", "Mouse Left", "Joy1 Axis 4-");
		cInput.SetKey ("LookRight", "Mouse Right", "Joy1 Axis 4+");
		cInput.SetKey ("LookUp", "Mouse Up", "Joy1 Axis 5-");
		cInput.SetKey ("LookDown", "Mouse Down", "Joy1 Axis 5+");
		 
		cInput.SetAxis ("LookX", "LookLeft", "LookRight");
		cInput.SetAxis ("LookY", "LookDown", "LookUp");
		cInput.SetAxis ("Horizontal", "Left", "Right");
		cInput.SetAxis ("Vertical", "Backward", "Forward");
		
		resolutions = Screen.resolutions;
		
		runSettings = GameObject.Find("RunSettings").GetComponent<RunSettings>();
		// Keeps the run selection alive across the level load that StartRun triggers.
		DontDestroyOnLoad(runSettings.gameObject);

		currentScreen = MenuScreen.Main;

		fullscreen = Screen.fullScreen;
		
		Screen.lockCursor = false;
		
		// Must run after Screen.resolutions is cached, because it clamps resN against that array's
		// length.
		ReadPlayerPrefs();
		
		if (resN < 0 || Application.isEditor) {
			resN = 0;
		}
			
		resolution = resolutions[resN];
		Camera.main.fieldOfView = FOV;
		Screen.SetResolution(resolutions[resN].width, resolutions[resN].height, fullscreen);
		QualitySettings.antiAliasing = antialiasing;

		if (vsync) {
			QualitySettings.vSyncCount = 1;
		} else {
			QualitySettings.vSyncCount = 0;
		}
		
		AudioListener.volume = volume;
		
		saveMachine = new SaveMachine();
		
		// Marking the Main challenge complete means the Normal run is always unlocked.
		saveMachine.ChallengeComplete(SaveData.Challenge.Main);
		
		unlocks.Add(new Unlock("Normal", string.Empty, SaveData.Challenge.Main, 0));
		unlocks.Add(new Unlock("Alchemist", "do not pick up any items before level 4", SaveData.Challenge.NoItems, 1));
		unlocks.Add(new Unlock("Greedy", "do not spend any coins before level 4", SaveData.Challenge.NoCoinsSpent, 2));
		unlocks.Add(new Unlock("Thief", "have 21 coins by level 4", SaveData.Challenge.CollectedCoins, 3));
		unlocks.Add(new Unlock("Random Eye", "do not take damage before level 4", SaveData.Challenge.NoDamage, 4));
		unlocks.Add(new Unlock("Hound", "Find two secret rooms", SaveData.Challenge.FewSecretsFound, 5));
		
		// Writes the values just read back out, so keys that were missing now exist.
		SaveSettings();

		if (saveMachine.data != null) {
            int i = 0;
            foreach (Unlock challenge in unlocks) {
                // i is 1-based and is used both as a placeholder button index and for layout.
                // Unlocked buttons get runNumber instead, and only those get a click handler.
                i++;
                GameObject go  = NGUITools.AddChild(runContainer, runButton);
                go.GetComponent<RunButton>().index = i;
                if (saveMachine.data.challenges.Contains(challenge.challenge))
                {
                    go.GetComponent<RunButton>().label.text = challenge.name;
                    go.GetComponent<RunButton>().index = challenge.runNumber;
                    go.GetComponent<RunButton>().OnClicked += StartRun;
                }
                else
                {
                    go.GetComponent<RunButton>().label.text = challenge.name + ": " + challenge.condition + " to unlock";
                    go.GetComponent<UIButton>().isEnabled = false;
                }

                
                Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(go.transform);
                float padding = 0;
                // Stacks the buttons downward by their own height, for example i of 1 gives y of 0
                // and i of 2 gives minus one button height.
                go.transform.localPosition = new Vector3(0,- (i)*(bounds.size.y+padding)+(bounds.size.y+padding),0);
            }
		
		}
		
		
		StartCoroutine(CheckVersion());
	}
	
	void StartRun(int index)
	{
		// index comes from RunButton and is the unlock's runNumber.
		runSettings.selectedRun = runSettings.runs[index];
		Application.LoadLevel(firstLevel);
	}
	
	public void NavigateUpdate()
	{
		Application.OpenURL("http://game-studio.example/update");
		Application.Quit();
	}
	
	public void NavigateForum()
	{
		Application.OpenURL("http://forum.game-studio.example/");
	}
	
	public void Quit()
	{
		Application.Quit();
		
	}
	
	public void HideMainScreen()
	{
		mainScreen.GetComponent<TweenAlpha>().PlayReverse();
		mainScreen.GetComponent<TweenPosition>().PlayReverse();
	}
	
	public void ShowMainScreen()
	{
		mainScreen.GetComponent<TweenAlpha>().PlayForward();
		mainScreen.GetComponent<TweenPosition>().PlayForward();
	}


	
	IEnumerator CheckVersion()
	{
		WWW www = new WWW("http://game-studio.example/version.txt");
		
		
		// Waits until the download finishes. If it reports an error, nothing is changed.
		yield return www;
		
		if (www.error == null)
		{
			serverVersion = new Version(www.text);
			
			// Uses System.Version ordering, which compares the major, minor and build numbers in
			// turn.
			if ( serverVersion > myVersion)
			{
				updateAvailable = true;
			}
			
			if (updateAvailable) {
				updateButton.enabled = true;
				EventDelegate.Add(updateButton.onClick, NavigateUpdate);
			} else {
				// With no newer version, the update button is disabled and the label shows the
				// local version.
				updateButton.enabled = false;
				versionLabel.text = "version " + myVersion.ToString();
			}



		}

	}
	
	void SaveSettings()
	{
		
		PlayerPrefs.SetFloat("sensitivity", sensitivity);
		PlayerPrefs.SetFloat("FOV", FOV);
		
		PlayerPrefs.SetFloat("musicVolume", musicVolume);
		PlayerPrefs.SetFloat("volume", volume);
		PlayerPrefs.SetFloat("scale", scale);
		PlayerPrefs.SetInt("antialiasing", antialiasing);
		// Booleans are stored as the strings produced by bool.ToString, which ReadPlayerPrefs
		// compares against "True".
		PlayerPrefs.SetString("inversey", inverseY.ToString());
		PlayerPrefs.SetString("vsync", vsync.ToString());
		PlayerPrefs.SetString("fullscreen", fullscreen.ToString());

		// The editor always uses resolution 0, so its index is not saved over the player's choice.
		if (!Application.isEditor)
		{
			PlayerPrefs.SetInt("resolutionNumber", resN);
		}
	}
	
	void ReadPlayerPrefs()
	{
		volume = Helpers.GetOrCreatePref("volume", volume);
		musicVolume = Helpers.GetOrCreatePref("musicVolume", musicVolume);
		sensitivity = Helpers.GetOrCreatePref("sensitivity", sensitivity);
		
		FOV = Helpers.GetOrCreatePref("FOV", FOV);
		
		antialiasing = Helpers.GetOrCreatePref("antialiasing", antialiasing);
		
		// An index past the end is clamped to the last entry, and a missing key also selects the
		// last entry. Negative values are left for Start to correct.
		if (PlayerPrefs.HasKey("resolutionNumber")) {
			resN = PlayerPrefs.GetInt("resolutionNumber");
			if (resN >= resolutions.Length)
			{
				resN = resolutions.Length - 1;
			}
		} else
		{
			resN = resolutions.Length - 1;
		}
		
		if (PlayerPrefs.HasKey("fullscreen")) {
			if (PlayerPrefs.GetString("fullscreen") == "True")
			{
				fullscreen = true;
			} else
			{
				fullscreen = false;
			}
		} else 
		{
			// A missing fullscreen key defaults to fullscreen. Missing vsync and inversey keys
			// keep the fields' current values.
			fullscreen = true;
		}
		
		if (PlayerPrefs.HasKey("vsync")) {
			if (PlayerPrefs.GetString("vsync") == "True")
			{
				vsync = true;
			} else
			{
				vsync = false;
			}
		}
		if (PlayerPrefs.HasKey("inversey")) {
			if (PlayerPrefs.GetString("inversey") == "True")
			{
				inverseY = true;
			} else
			{
				inverseY = false;
			}
		}
	}
	
	/// <summary>
	/// Immediate-mode menu drawn according to currentScreen. There is no case for Options, so
	/// nothing is drawn for it here.
	/// </summary>
	void NotOnGUI()
	{
		GUI.skin = guiSkinSmaller;
		GUILayout.BeginArea(new Rect(10,10,300,100));
		GUILayout.BeginHorizontal();
			
		

		GUILayout.EndHorizontal();
		GUILayout.EndArea();
		GUI.skin = guiSkin;
		
		switch(currentScreen)
		{
			case MenuScreen.Main:
				GUI.skin = guiSkinLinks;	
			
				
				GUILayout.BeginArea(new Rect(Screen.width - 200, Screen.height - 150, 180,150));
				GUILayout.EndArea();
				GUI.skin = guiSkin;
				
				GUILayout.BeginArea(new Rect(Screen.width/2-200, Screen.height/2+100,400,400));
				if (saveMachine.data != null)
				{
					GUILayout.Label("Deaths:" + saveMachine.data.deaths);
					GUILayout.Label("Wins:" + saveMachine.data.wins);
				}
				
				break;
				
			
			// Lists every unlock, with unlocked ones selecting their run and locked ones shown
			// with the inactive skin and their unlock condition.
			case MenuScreen.StartMenu:
				
				GUI.skin = guiMedSkin;
				GUILayout.BeginArea(new Rect(Screen.width/2-350, 100,700,Screen.height));
					
				if (GUILayout.Button("Play"))
				{
					Application.LoadLevel(firstLevel);
				}
				
				
				if (saveMachine.data != null) {
	
                    foreach (Unlock challenge in unlocks)
                    {
                        if (saveMachine.data.challenges.Contains(challenge.challenge))
                        {
                            GUI.skin = guiMedSkin;
                            if (GUILayout.Button(challenge.name))
                            {
                                runSettings.selectedRun = runSettings.runs[challenge.runNumber];
                                Application.LoadLevel(firstLevel);
                            }

                        }
                        else
                        {
                            GUI.skin = guiMedSkinInactive;
                            if (GUILayout.Button(challenge.name + ": " + challenge.condition + " to unlock"))
                            {
                            }
                        }
                        GUI.skin = guiMedSkin;
                    }
					
				} 
				
				GUI.skin = guiSkin;
				if (GUILayout.Button("Back to menu"))
				{
					currentScreen = MenuScreen.Main;
					// Tweens this object back to the default camera mark while switching screens.
					iTween.MoveTo(gameObject, iTween.Hash("position", defaultCameraMark.position, "time", cameraMoveTime, "easetype", "easeOutSine"));
				}
				GUILayout.EndArea();
				break;
			// Three columns, for action name, primary key and secondary key, each read from cInput
			// by binding index and column number.
			case MenuScreen.Keys:
				GUI.skin = guiSkinSmaller;
				GUILayout.BeginArea(new Rect(Screen.width/2-250, 0,500,Screen.height));
				_scrollPosition = GUILayout.BeginScrollView(_scrollPosition);
				GUILayout.BeginHorizontal();
				GUILayout.BeginVertical();
				GUILayout.Label("Action");
				for (int i = 0; i < cInput.length; i++)
				{
					GUILayout.Label(cInput.GetText(i, 0));
				}
				GUILayout.EndVertical();
				GUILayout.Space(5);
				GUILayout.BeginVertical();
				GUILayout.Label("Primary");
				for (int i = 0; i < cInput.length; i++)
				{
					if (GUILayout.Button(cInput.GetText(i, 1))) {
						// A button press only counts when mouse button 0 is released in the same
						// frame.
						if (Input.GetMouseButtonUp(0)) {
							cInput.ChangeKey(i, 1);
						}
					}
				}
				GUILayout.EndVertical();
				GUILayout.Space(5);
				GUILayout.BeginVertical();
				GUILayout.Label("Secondary");
				for (int i = 0; i < cInput.length; i++)
				{
					if (GUILayout.Button(cInput.GetText(i, 2))) {
						if (Input.GetMouseButtonUp(0)) {
							cInput.ChangeKey(i, 2);
						}
					}
				}
				GUILayout.EndVertical();
				GUILayout.EndHorizontal();
				GUILayout.EndScrollView();
				GUILayout.BeginHorizontal();
				GUI.skin = guiSkin;
				if (GUILayout.Button("Back to options")) {
					if (Input.GetMouseButtonUp(0)) {
						currentScreen = MenuScreen.Options;
					}
				}
				GUILayout.Space(15);
				if (GUILayout.Button("Reset to defaults")) {
					if (Input.GetMouseButtonUp(0)) {
						cInput.ResetInputs();
					}
				}
				GUILayout.EndHorizontal();
				GUILayout.EndArea();
				break;
		}
	}

    private void OnKongregateAPILoaded(string userInfoString)
    {
    }
}
