using UnityEngine;

/// <summary>
/// Shows the end-of-run menu, keeping the cursor unlocked while it is visible.
/// </summary>
public class WinScreen : MonoBehaviour
{

	public GUISkin guiSkin;
	
	public bool isDemo;
	// Use this for initialization
	void Start ()
	{
		Screen.lockCursor = false;
	}
	
	void OnEnable ()
	{
		Screen.lockCursor = false;
	}
	
	void OnGUI() {
		
		// The cursor is unlocked again every GUI frame, so a lock set elsewhere does not hold
		// while this screen shows.
		Screen.lockCursor = false;
		
		
		GUI.skin = guiSkin;
		
			GUILayout.BeginArea(new Rect(Screen.width/2-250, Screen.height/2+100, 500, 600));
			if (GUILayout.Button("Main menu"))
			{
				GameObject runSettings = GameObject.Find("RunSettings");
				if(runSettings)
				{
					// Removes the RunSettings object kept alive across loads, so it does not
					// follow the player back into the menu scene.
					Destroy(runSettings);
				}
				Application.LoadLevel("Main Menu");
			}
			
		
			
			// The purchase button appears only on the web player platforms and opens the page
			// through browser script.
			if (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer)
			{
				if (GUILayout.Button("Buy full version at game-studio.example")) {
					Application.ExternalEval("window.open('http://game-studio.example/')");
				}
			}

			GUILayout.EndArea();

	}
}
