using UnityEngine;

/// <summary>
/// Leaves a decal where a shot hit, facing along the shot, for ten seconds.
/// </summary>
public class PlaceDecals : MonoBehaviour {
	public GameObject decal;

	public void Project(RaycastHit hit, Vector3 direction, Vector3 up) {
		GameObject placed = Instantiate(decal, hit.point + hit.normal * 0.01f, Quaternion.LookRotation(direction, up)) as GameObject;
		placed.transform.parent = hit.transform;
		Destroy(placed, 10f);
	}
}
