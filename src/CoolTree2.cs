/*
 * Builds a vertical stack of leafsAmount leaf copies, leafSpace apart. It plays a looping sequence
 * that turns each leaf 45 degrees about y, each leaf starting 0.1 seconds after the one below. The
 * template leaf is hidden once it has been cloned.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class CoolTree2 : MonoBehaviour {
	
	public GameObject leaf;
	List<GameObject> leafs;
	
	public float leafTurnFrequency = .1f;
	public float leafTurnTime = .2f;
	public float leafTurnAmount = .1f;
	public int leafsAmount = 20;
	public float croneRadius = 3f;
	public float leafSpace = .1f;
	public bool leafsGetSmaller;
	public bool randomLeafSize;
	
	int n = 0;
	
	void Start () {
		// Incremental loops continue from where the last loop ended, so the turns keep adding up
		// instead of snapping back.
		Sequence sequence = new Sequence(new SequenceParms().Loops(-1, LoopType.Incremental));
		leafs = new List<GameObject>();
		Vector3 to = new Vector3(0, 45, 0);
		
		float addScale;
		
		Vector3 leafSc = leaf.transform.localScale;
		
		for (int i = 0; i < leafsAmount; i++)
		{
			GameObject g = Instantiate(leaf, leaf.transform.position + new Vector3(0, leafSpace*i, 0), leaf.transform.rotation) as GameObject;
			
			if (leafsGetSmaller)
			{
				// Takes precedence over randomLeafSize and gives a sine profile: with 20 leaves,
				// leaf 0 is 0, leaf 10 is 2 and leaf 19 is about 0.31.
				addScale = Mathf.Sin(Mathf.PI/leafsAmount * i) * 2;
			}
			else if (randomLeafSize)
			{
				addScale = Random.Range(0.7f, 1.5f);
			}
			else 
			{
				addScale = 1;
			}
			
			// Only x and z are scaled, so every leaf keeps the template's thickness.
			g.transform.localScale = new Vector3(addScale*leafSc.x, leafSc.y, leafSc.z*addScale);
			
			g.transform.parent = transform;
			leafs.Add(g);
			
			sequence.Insert(i * 0.1f,HOTween.To(g.transform, leafTurnTime, new TweenParms().Prop("rotation", to, true).Ease(EaseType.EaseInOutSine)));
		}
		
		sequence.Play();
		
		leaf.SetActive(false);
	}
	
	/// <summary>
	/// Turns the leaves in round-robin order, 90 degrees each, wrapping n back to 0 after the last
	/// leaf and chaining itself on each completion.
	/// </summary>
	void RotateNextLeaf() {
		GameObject g = leafs[n];
		n++;
		if (n>= leafsAmount)
		{
			n = 0;
		}
		Vector3 to = new Vector3(0, 90, 0);
		HOTween.To(g.transform, leafTurnTime, new TweenParms().Prop("rotation", to, true).Ease(EaseType.EaseOutElastic).OnComplete(RotateNextLeaf));
	}
}
