/*
 * At start, gives this renderer the alternate material with probability chance, so about half the
 * copies get it when chance is 0.5.
 */
using UnityEngine;

public class AltMaterial : MonoBehaviour {
	
	public Material material;
	public float chance = .5f;
	
	// Use this for initialization
	void Start () {
		
		if (Random.Range(0f,1f) < chance)
		{
			renderer.material = material;
		}
	
	}
}
