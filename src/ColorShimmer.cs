/*
 * Every frequency seconds, sets this material's lightness to its starting lightness plus a random
 * offset within plus or minus range, keeping hue, saturation and alpha.
 */
using UnityEngine;

public class ColorShimmer : MonoBehaviour {
	
	HSLColor baseColor;
	HSLColor hslColor;
	float timer;
	public float range = .2f;
	public float frequency = .1f;
	void Update () {
		if (timer + frequency < Time.timeSinceLevelLoad)
		{
			timer = Time.timeSinceLevelLoad;
			
			float randomRange = Random.Range(-range, range);
			hslColor.l = baseColor.l + randomRange;
			renderer.material.color = hslColor;
		}
	}
	
	void OnEnable()
	{
		// The base is read on each enable, so it takes whatever color the material has at that
		// moment.
		baseColor = HSLColor.FromRGBA(renderer.material.color);
		hslColor = HSLColor.FromRGBA(baseColor);
	
	}
}
