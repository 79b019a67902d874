/*
 * Makes amount-1 copies of target, each turned a further 360/amount degrees about the vertical
 * axis and parented here; with amount 4 the copies are turned 90, 180 and 270 degrees.
 */
using UnityEngine;

public class DuplicateAndRotate : MonoBehaviour {
    public GameObject target;

    public int amount = 4;

	// Use this for initialization
	void Start () {
        float curRot = 0;
	    for (int i= 1; i< amount; i++) {
            curRot += 360f / amount;
            GameObject clone = Instantiate(target, target.transform.position, Quaternion.identity) as GameObject;
            clone.transform.Rotate(Vector3.up, curRot);
            clone.transform.parent = transform;
        }
	}
}
