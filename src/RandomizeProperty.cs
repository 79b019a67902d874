/*
 * On Awake, finds a component by type name and sets its public field named by property to a random
 * value. Int fields take the integer range from min to max, float fields the float range, and
 * other field types are left unchanged.
 */
using UnityEngine;
using System.Reflection;

[AddComponentMenu("Scripts/RandomizeProperty")]
public class RandomizeProperty : MonoBehaviour {
	public string component;
	public string property;
	public float min;
	public float max = 1;

	void Awake () {
        Component comp = GetComponent(component);
        FieldInfo info = comp.GetType().GetField(property);
        if (info.FieldType == typeof(int)) {
            // The integer range excludes max, so min 0 and max 1 always give 0.
            info.SetValue(comp, Random.Range((int)min, (int)max));
        } else if (info.FieldType == typeof(float)) {
            info.SetValue(comp, Random.Range(min, max));
        }
	}

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {

    }

    void 
    OnGUI() {
    }

    void OnDrawGizmos() {
    }
}
