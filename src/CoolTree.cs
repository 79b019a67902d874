/*
 * Scatters leafsAmount copies of the leaf within croneRadius of it, each with a random size on
 * every axis. It then animates them one at a time for ever, because each tween's completion starts
 * the next one on a randomly chosen leaf.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class CoolTree : MonoBehaviour {
	
	public GameObject leaf;
	List<GameObject> leafs;
	
	public float leafTurnFrequency = .1f;
	public float leafTurnTime = .2f;
	public float leafTurnAmount = .1f;
	public int leafsAmount = 20;
	public float croneRadius = 3f;
	
	void Start () {
		leafs = new List<GameObject>();
		for (int i = 0; i < leafsAmount; i++)
		{
			GameObject g = Instantiate(leaf, leaf.transform.position + Random.insideUnitSphere*croneRadius, Quaternion.identity) as GameObject;
			g.transform.localScale = new Vector3(Random.Range(.2f,3f), Random.Range(.2f,3f), Random.Range(.2f,3f));
			g.transform.parent = transform;
			leafs.Add(g);
		}
		
		RotateRandomLeaf();
	}
	
	void RotateRandomLeaf() {
		// Needs at least one leaf, because an empty list has no index to pick.
		GameObject g = leafs[Random.Range(0,leafs.Count)];
		
		// Integer Random.Range excludes its top, so each axis gets 90, 180, 270 or 360 degrees.
		Vector3 to = new Vector3(Random.Range(1, 5) * 90, Random.Range(1, 5) * 90, Random.Range(1, 5) * 90);
		// Each move takes .1 to .3 seconds and also sends the leaf to a new random spot in the
		// crown.
		HOTween.To(g.transform, Random.Range(.1f, .3f), new TweenParms().Prop("rotation", to).Prop("position",(leaf.transform.position + Random.insideUnitSphere*croneRadius)).Ease(EaseType.EaseOutBounce).OnComplete(RotateRandomLeaf));
	}
	
}
