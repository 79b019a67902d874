/*
 * Randomly stretches the trunk's height at Awake and moves the top to match, with the top's x and
 * z set to 0. With this object's y scale at 1, a factor of 1.5 and the top at height 2, the
 * trunk's y scale becomes 1.5 and the top sits at 3.
 */
using UnityEngine;

public class Tree : MonoBehaviour {
	public Transform treeTrunk;
	public Transform top;
	public float minScale = 1f;
	public float maxScale = 2f;
	private float originalScale;
	private float originalHeight;
	// Use this for initialization
	void Awake () {
		originalScale = transform.localScale.y;
		originalHeight = top.localPosition.y;
		float scale = originalScale * Random.Range(minScale,maxScale);
		treeTrunk.localScale = new Vector3(1f,scale,1f);
		top.localPosition = new Vector3(0f,scale * originalHeight,0f);
		
	}
}
