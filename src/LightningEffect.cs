using UnityEngine;

/// <summary>
/// Draws a jagged line between two points or two transforms for a while; the jags change every
/// frame and the ends follow the transforms.
/// </summary>
[RequireComponent(typeof(LineRenderer))]
public class LightningEffect : MonoBehaviour {
	public float startWidth = 0.3f;
	public float endWidth = 0.1f;
	public Color c1 = Color.white;
	public Color c2 = Color.white;

	Vector3 from, to;
	Transform fromTransform, toTransform;
	float endTime;
	LineRenderer line;

	public void CreateEffect(Vector3 from, Vector3 to, float duration) {
		this.from = from;
		this.to = to;
		fromTransform = null;
		toTransform = null;
		endTime = Time.time + duration;
		line = GetComponent<LineRenderer>();
		line.SetWidth(startWidth, endWidth);
		line.SetColors(c1, c2);
		line.enabled = true;
		Draw();
	}

	public void CreateEffect(Transform from, Transform to, float duration) {
		CreateEffect(from.position, to.position, duration);
		fromTransform = from;
		toTransform = to;
	}

	void Update() {
		if (line == null || !line.enabled) {
			return;
		}
		if (Time.time > endTime) {
			line.enabled = false;
			return;
		}
		Draw();
	}

	void Draw() {
		if (fromTransform) {
			from = fromTransform.position;
		}
		if (toTransform) {
			to = toTransform.position;
		}
		// About one joint a unit, each pushed sideways by up to a tenth of the length; the ends stay put.
		int points = Mathf.Clamp(Mathf.CeilToInt(Vector3.Distance(from, to)), 2, 30);
		float jag = Vector3.Distance(from, to) * 0.1f;
		line.SetVertexCount(points);
		for (int i = 0; i < points; i++) {
			Vector3 p = Vector3.Lerp(from, to, i / (float)(points - 1));
			if (i > 0 && i < points - 1) {
				p += Random.insideUnitSphere * jag;
			}
			line.SetPosition(i, p);
		}
	}
}
