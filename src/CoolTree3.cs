/*
 * Clones the leaf leafsAmount times, either stacked leafSpace apart or placed on a sphere of
 * radius croneRadius. Each clone gets a random rotation and a size factor. A looping sequence then
 * makes each leaf swell and shrink back in turn, 0.1 seconds apart, and the template leaf is
 * hidden after cloning.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class CoolTree3 : MonoBehaviour {
	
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
	public bool randomPosition;
	
	int n = 0;
	
	void Start () {
		Sequence sequence = new Sequence(new SequenceParms().Loops(-1));
		Sequence pos = new Sequence(new SequenceParms().Loops(-1));
		leafs = new List<GameObject>();
		Vector3 scaleAmount = new Vector3(.5f,.5f,.5f);
		Vector3 scaleAmount2 = new Vector3(-.5f,-.5f,-.5f);
		
		float addScale;
		
		Vector3 leafSc = leaf.transform.localScale;
		{
			Vector3 pos1;
			for (int i = 0; i < leafsAmount; i++)
			{
				if (randomPosition)
				{
					// onUnitSphere puts leaves on the sphere's surface, not inside it.
					pos1 = Random.onUnitSphere * croneRadius;
				}
				else
				{
					pos1 = new Vector3(0f, leafSpace*i, 0f);
				}
				GameObject g = Instantiate(leaf, leaf.transform.position + pos1, leaf.transform.rotation) as GameObject;
				
				if (leafsGetSmaller)
				{
					// Takes precedence over randomLeafSize: a sine profile that is 0 at the first
					// leaf, peaks at 2 halfway and falls toward 0.
					addScale = Mathf.Sin(Mathf.PI/leafsAmount * i) * 2;				}
				else if (randomLeafSize)
				{
					addScale = Random.Range(0.7f, 1.5f);
				}
				else 
				{
					addScale = 1;
				}
				
				// All three axes are scaled by the same factor.
				g.transform.localScale = new Vector3(addScale*leafSc.x, leafSc.y*addScale, leafSc.z*addScale);
				
				g.transform.parent = transform;
				g.transform.rotation = Random.rotation;
				leafs.Add(g);
				
				// Adds 0.5 to each scale axis and plays back down over two yoyo loops, so a leaf
				// of scale 1 goes to 1.5 and back, each half taking leafTurnTime.
				sequence.Insert(i * 0.1f,HOTween.To(g.transform, leafTurnTime, new TweenParms().Prop("localScale", scaleAmount, true).Loops(2, LoopType.Yoyo).Ease(EaseType.EaseInOutSine)));
				
			}
		}
		// Pause of leafTurnTime after the last leaf before the loop restarts.
		sequence.AppendInterval(leafTurnTime);
		sequence.Play();
		
		leaf.SetActive(false);
	}
}
