/*
 * Moves the player to 30 units above destination on entering the trigger. It also stamps the
 * destination teleporter's failsafeTimer, so arriving there cannot send the player straight back
 * within 0.1 seconds.
 */
using UnityEngine;

public class Teleporter : MonoBehaviour {
    public Transform destination;
    /// <summary>
    /// Starting at -0.1 lets the teleporter fire from the first moment after the level loads.
    /// </summary>
    public float failsafeTimer = -0.1f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter(Collider other) {
        if (other.CompareTag("Player")) {
            if (failsafeTimer + 0.1f < Time.timeSinceLevelLoad) {
                if (destination) {
                    Vector3 newPos = destination.position;
                    newPos.y = destination.position.y + 30.0f;
                    other.transform.position = newPos;
                    Teleporter dest = destination.gameObject.GetComponent<Teleporter>();
                    if (dest) {
                        dest.failsafeTimer = Time.timeSinceLevelLoad;
                    }
                }
            }
        }
    }
}
