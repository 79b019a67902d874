/*
 * Grows a sphere from startScale to the scale it was placed with, while fading its tint from
 * startColor to endColor over time seconds. If destroy is set, it then destroys the sphere 0.15
 * seconds after the growth ends.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class SphereExplosion : MonoBehaviour {
	public Color startColor = new Color(0,0,0);
	public Color endColor = new Color(1,1,1);
	public float time = 0.3f;
	public float startScale = 1f;
	public float endScale = 2f;
	public string colorName = "_TintColor";
	public bool destroy = true;
	public ParticleSystem particles;
	void Awake () {
	}
	// Use this for initialization
	void Start () {
		// The placed x scale overrides endScale.
		endScale = this.transform.localScale.x;
		if (particles)
		{
			particles.transform.localScale = this.transform.localScale * 0.55f;
			particles.gameObject.SetActive(false);
			// Particles are sized to 0.55 of the final scale and switched on 0.1 seconds before
			// the growth ends, which is 0.2 seconds in when time is 0.3.
			Invoke("Particles",time - 0.1f);
		}
		//setup
		this.transform.localScale = new Vector3(startScale,startScale,startScale);
		this.renderer.material.SetColor(colorName,startColor);

		//tween scale
		HOTween.To(this.transform, time, new TweenParms().Prop("localScale", new Vector3(endScale,endScale,endScale)).Ease(EaseType.EaseOutExpo).OnComplete(Complete));
		//tween color
		HOTween.To(this.renderer.material, time, new TweenParms().Prop("color", new PlugSetColor(endColor, EaseType.Linear).Property(colorName)));
	}
	
	void Complete(){
		//destroy after tween
		if (destroy) Destroy(this.gameObject, 0.15f);
	}

	void Particles()
	{
		particles.gameObject.SetActive(true);
	}
		
}
