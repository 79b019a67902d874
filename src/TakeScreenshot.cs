/*
 * Saves PNG screenshots when the TakeScreenshot button is pressed. If takeOccasionaly is on it
 * also takes them at random: once interval seconds have passed since the last automatic shot, each
 * frame has a 10% chance. Start picks the output folder by platform, and TakePicture numbers the
 * files, skipping names already on disk.
 */
using UnityEngine;
using System;
using System.IO;

public class TakeScreenshot : MonoBehaviour {
    private int screenshotCount;
    public bool takeOccasionaly = false;
    public float interval = 10.0f;
    float last;
    string path;

    void Start() {
        if (Application.isEditor) {
            path = "D:\\Projects\\Fancy Skulls\\Log\\Screenshots\\";
        } else {
            path = Application.dataPath;
            Debug.Log(path);
            if (Application.platform == RuntimePlatform.OSXPlayer) {
                // Moves up from the data folder to beside the application: two levels on macOS,
                // one on Windows; elsewhere the pictures go into the data folder.
                path += "/../../";
            } else if (Application.platform == RuntimePlatform.WindowsPlayer) {
                path += "/../";
            } else {
                path += "/";
            }
            Debug.Log(path);
        }
    }

    void Update() {
        if (cInput.GetButtonDown("TakeScreenshot")) {
            TakePicture();
        }
        // Only automatic shots update last, so manual shots do not delay them.
        if (last + interval < Time.timeSinceLevelLoad) {
            if (takeOccasionaly == true) {
                if (UnityEngine.Random.Range(0.0f, 1.0f) > 0.9f) {
                    TakePicture();
                    last = Time.timeSinceLevelLoad;
                }
            }
        }
    }

    public void TakePicture(String prefix = "") {
        string file;
        // The first file is screenshot_1; after a restart it skips numbers already used, so with 1
        // and 2 on disk the next is 3.
        do {
            screenshotCount++;
            file = path + prefix + "screenshot_" + screenshotCount + ".png";
        } while (System.IO.File.Exists(file));

        Application.CaptureScreenshot(file);
    }
}
