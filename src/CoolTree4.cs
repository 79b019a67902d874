/*
 * Fills a grid of xAmount by yAmount by zAmount cells, space apart and roughly centred on this
 * object, with children made from prefab. Each cell is kept with probability chanceOfBeing, and
 * every child's Pulsing gets a random time.
 */
using UnityEngine;
using Holoville.HOTween;

public class CoolTree4 : MonoBehaviour {
	
	public GameObject prefab;
	
	public int xAmount = 10;
	public int yAmount = 10;
	public int zAmount = 10;

	public float space = 1f;
	public float chanceOfBeing = 1f;
	
	
	
	void Start () {
		
		Vector3 aCenterPoint = transform.position;
		Vector3 aSpawnPoint = new Vector3();
		
		for (int x = 0; x < xAmount; x++) {
			for (int y = 0; y < yAmount; y++) {
				for (int z = 0; z < zAmount; z++) {
						
					// Integer division: for 10 cells the offsets run from -5 to 4 times space, and
					// for 5 cells from -2 to 2.
					aSpawnPoint.x = x * space - xAmount / 2 * space;
					aSpawnPoint.y = y * space - yAmount / 2 * space;
					aSpawnPoint.z = z * space - zAmount / 2 * space;
					
					// A chance of 1 keeps every cell, since the roll never exceeds 1.
					if (chanceOfBeing >= Random.Range(0f,1f))
					{
						GameObject g = Instantiate(prefab, aSpawnPoint, Quaternion.identity) as GameObject;
						g.transform.parent = transform;
						// Resetting the local position after parenting places the grid relative to
						// this object, not the world origin.
						g.transform.localPosition = aSpawnPoint;
						g.transform.rotation = transform.rotation;
						
						// The prefab must carry a Pulsing component.
						g.GetComponent<Pulsing>().time = Random.Range(.1f, .3f);
					}
				}
			}
		}
	}
}
