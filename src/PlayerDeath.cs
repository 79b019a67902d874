/*
 * Runs the death sequence. PlayDead is subscribed to the dispatcher's OnDeath event in Start. It
 * swaps to the death camera and records the time and audio volume. Update then fades time scale
 * and volume over fogTime seconds and shows the Restart/Menu buttons from the halfway point, which
 * OnGUI draws.
 */
using UnityEngine;

public class PlayerDeath : MonoBehaviour {

  #region Fields
  public Animation anim;
  public Camera deathCamera, normalCamera, itemsCamera;

  /// <summary>
  /// Length in real seconds of the slowdown and fade after death.
  /// </summary>
  private float fogTime = 3;
  private bool died;
  private float timeOfDeath;
  private float volume;

  public GUISkin guiSkin;
  private bool showDeathMenu = false;
  private GameManager logic;
  #endregion

  #region Unity Methods

  void Start() {
    var mngr = GameObject.FindGameObjectWithTag("GameManager");
    if ( mngr ) {
      logic = mngr.GetComponent<GameManager>();
    }
    GetComponent<PlayerEventDispatcher>().OnDeath += PlayDead;
  }

  void Update() {
    if ( died ) {
      // Real time is used because Time.timeScale is being lowered here, which would slow scaled
      // time. Once fogTime has passed the block stops running, so time scale and volume stay at
      // the values from the last frame that ran it.
      if ( Time.realtimeSinceStartup - timeOfDeath < fogTime ) {
        // t rises from 0 to 1 over fogTime. With fogTime 3, at 1.5 s after death t is 0.5,
        // timeScale is 0.55 and volume is half the recorded value.
        var t = (Time.realtimeSinceStartup - timeOfDeath) / fogTime;
        GameManager.Instance.ChangeFogDensity(0.3f);
        Time.timeScale = Mathf.Lerp(1.0f, 0.1f, t);
        AudioListener.volume = Mathf.Lerp(volume, 0f, t);

        // The menu appears once t passes 0.5, and the cursor is unlocked so the buttons can be
        // clicked.
        if ( t > 0.5f && !showDeathMenu ) {
          showDeathMenu = true;
          Screen.lockCursor = false;
        }
      }
    }
  }

  public void PlayDead() {
    normalCamera.enabled = false;
    itemsCamera.enabled = false;
    
    deathCamera.enabled = true;
    // The death camera copies the normal camera's rotation and field of view so the switch has no
    // visible jump.
    deathCamera.transform.rotation = normalCamera.transform.rotation;
    deathCamera.fieldOfView = normalCamera.fieldOfView;

    died = true;

    // The volume at death is recorded as the starting point for the fade in Update.
    volume = AudioListener.volume;

    timeOfDeath = Time.realtimeSinceStartup;

    anim.Play();
  }

  void OnGUI() {
    if ( showDeathMenu ) {
      // A lower depth draws over GUI from scripts with a higher depth.
      GUI.depth = -1;
      GUI.skin = guiSkin;
      // The area is 400 pixels wide, centred across the screen, with its top edge at the vertical
      // centre.
      GUILayout.BeginArea(new Rect(Screen.width / 2 - 200, Screen.height / 2, 400, 600));

      GUILayout.Label("Defeated");
      GUILayout.Space(30);
      if ( GUILayout.Button("Restart") ) {
        logic.Restart();
      }
      if ( GUILayout.Button("Menu") ) {
        logic.MainMenu();
      }
      GUILayout.EndArea();
    }
  }
  #endregion
}
