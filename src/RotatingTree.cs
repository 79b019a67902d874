/*
 * Builds a column of leaf copies from a template leaf at Start, stacking them leafSpace apart
 * upward. It sizes each copy, parents it to this object and sets its Spin speed, then hides the
 * template.
 */
using UnityEngine;

public class RotatingTree : MonoBehaviour {
	public GameObject leaf;
	public int leafsAmount = 20;
	public float leafSpace = 0.1f;
	public bool leafsGetSmaller;
	public bool randomLeafSize;
	public bool randomRotation;
	// Use this for initialization
	void Start () {
		float scale;
		Vector3 leafScale = leaf.transform.localScale;
		for(int i = 0; i < leafsAmount; i++)
		{
			//instantiate the leaf
			GameObject g = Instantiate(leaf, leaf.transform.position + new Vector3(0,leafSpace * i,0), leaf.transform.rotation) as GameObject;
			
			//ajdust scale
			if (leafsGetSmaller){
				// Leaves swell from zero at the bottom to 3 times in the middle: with 20 leaves,
				// leaf 5 gets about 2.12 and leaf 10 gets 3.
				scale = Mathf.Sin(Mathf.PI * i / leafsAmount) * 3f;
			}else if (randomLeafSize){
				scale = Random.Range(0.7f, 1.5f);
			}else{
				scale  = 1;
			}
			g.transform.localScale = new Vector3(leafScale.x * scale,leafScale.y,leafScale.z * scale);
			
			//reparent to tree so it rotates
			g.transform.parent = this.transform;
			
			//adjust rotation speed
			if(g.GetComponent<Spin>()){
				if (randomRotation) {
					g.GetComponent<Spin>().speed = Random.Range(45f,360f);
				}else{
					g.GetComponent<Spin>().speed = i * 1f;
				}
			}
		}
		//disable base leaf
		leaf.SetActive(false);
	}
}
