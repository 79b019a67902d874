using UnityEngine;

/// <summary>
/// All callbacks are empty, so attaching this component has no effect.
/// </summary>
[AddComponentMenu("Scripts/NewMonoBehavior1")]
public class NewMonoBehavior1 : MonoBehaviour {
	
    void Awake(){
        
    }
	void Start () {
	}
	
	// Update is called once per frame
    void Update () {
	}

    void OnGUI(){
    }
    void OnDrawGizmos(){
    }


}
