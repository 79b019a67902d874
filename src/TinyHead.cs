/*
 * Wandering flyer. Every changeDirectionTime seconds, Fly picks a new heading by trying up to 20
 * random directions blended with the current one until a 5-unit ray hits nothing, and Update moves
 * the CharacterController along that heading at speed.
 */
using UnityEngine;
using System.Collections;

public class TinyHead : MonoBehaviour {
	
	public float changeDirectionTime = 3f;
	public Vector3 direction;
	public float speed = 5f;

	private CharacterController controller;

	// Use this for initialization
	void Awake () {

	}

	void Start()
	{
		controller = GetComponent<CharacterController>();
		StartCoroutine(Fly());

	}


	IEnumerator Fly()
	{
		//Recalculate the direction 
		Vector3 newD = new Vector3();
		int c;
		for(c = 0; c < 20; c++)
		{
			newD = Vector3.Lerp(Random.onUnitSphere, direction, 0.5f);
			RaycastHit hit;
			if(!Physics.Raycast(transform.position, newD, out hit, 5f, (1 << 9)|(1 << 18)|(1 << 19)|(1 << 22)|(1 << 25)))
			{
				break;
			}
		}
		// If all 20 tries hit something, the last sampled direction is used anyway.
		direction = newD;
		yield return new WaitForSeconds(changeDirectionTime);
		StartCoroutine(Fly());
	}
	
	// Update is called once per frame
	void Update () {

		controller.Move(direction*speed*Time.deltaTime);
	}

	void OnGUI()
	{

	}

	void OnDrawGizmos()
	{

	}
}
