/*
 * Rotates the object around axis at speed degrees per second, in its own space or in world space.
 * Start may pick a random speed and axis.
 */
using System;
using UnityEngine;

public class Spin : MonoBehaviour {
	
	private Transform myTransform;
	public Vector3 axis = new Vector3(0,1,0);
	public float speed = 90;
	public float minSpeed = 20;
	public float maxSpeed = 90;
	
	public bool randomAxis;
	public bool randomSpeed;
	
	public bool local;
	// Use this for initialization
	void Start () {
		// Start runs after a spawner has set speed, so randomSpeed replaces a speed given by
		// RotatingTree.
		if (randomSpeed) speed = UnityEngine.Random.Range(minSpeed,maxSpeed);
		myTransform = transform;
		if (randomAxis) axis = UnityEngine.Random.onUnitSphere;
	}
	
	// Update is called once per frame
	void Update () {
		if (local){
			myTransform.Rotate(axis, Time.deltaTime * speed, Space.Self);
		}else{
			myTransform.Rotate(axis, Time.deltaTime * speed, Space.World);
		}
	}
}
