using UnityEngine;

public class SimpleTrigger : MonoBehaviour {
    public delegate void TriggerEvent();
    public TriggerEvent OnTrigger;
    public TriggerEvent TriggerStay;
	// Use this for initialization
	void Start () {
	
	}

    /// <summary>
    /// Fires only for colliders tagged Player; listeners are optional.
    /// </summary>
    void OnTriggerEnter(Collider other) {
        if (other.CompareTag("Player")) {
            if (OnTrigger != null) {
                OnTrigger();
            }
        }
    }

	// Update is called once per frame
	void Update () {
	
	}
}
