/*
 * A component with only empty Unity callbacks, so it has no effect.
 */
using UnityEngine;

[AddComponentMenu("Scripts/ScaleUp")]
public class ScaleUp : MonoBehaviour
{
	void Awake ()
	{}
	
	void Start ()
	{
	}
	
	void Update ()
	{	
	
	}
	
	void OnGUI ()
	{}

	void OnDrawGizmos ()
	{
	}
}
