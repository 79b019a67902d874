/*
 * Places a single mini turret where the camera's ray meets an obstacle. Any earlier turret is
 * destroyed first, and the new one spawns at this object, turned so its up axis follows the
 * surface normal. It then slides to the hit point over half a second.
 */
using UnityEngine;

public class SentryGunAbility : PlayerAbility {
	public GameObject miniTurret;
	GameObject _current;
	public override void Init () {
		abilityType = Type.OneShot;
	}
	protected override void Activate () {
		var mask = Pathfinding.Tags.layerMaskObstacles;
		Vector3 fwd  = Camera.main.transform.forward;
		Ray ray = new Ray(Camera.main.transform.position, fwd);
		RaycastHit hit;
		
		// A ray that hits nothing leaves the current turret where it is.
		if (Physics.Raycast(ray, out hit, Mathf.Infinity, mask)) {
			if (_current) Destroy(_current);
			var loc = Quaternion.FromToRotation(Vector3.up, hit.normal);
			_current = Instantiate(miniTurret, transform.position, loc) as GameObject;
			
			iTween.MoveTo(_current, iTween.Hash("position", hit.point, "time", .5f, "easetype", iTween.EaseType.easeOutQuad));
		}
	}
}
