/*
 * Breakable prop: once a hit drops health to zero, every mesh child becomes debris for the scene's
 * ExploderObject (found in Start), the object is destroyed, a reward is rolled, the pathfinding
 * graph around it is refreshed and OnDestroyed fires with its last position.
 */
using UnityEngine;
using System.Linq;

public class Destructable : Damagable {

	//The delegate is passed back the center point over which the debris exploded and the game object
	public delegate void FurnitureEvent(GameObject g, Vector3 pos);
	public GameObject brokenPrefab;
    public float health = 1;
    public float force = 10;
    //Event called, when it is destructed, from the object itself
    public FurnitureEvent OnDestroyed;
	//The exploder script which makes debris
    private ExploderObject exploder;
	public AudioClip deathSound;
	public float deathSoundDelay = 0.1f;

	//When destroyed, break the object into debris with the exploder
	public override void Damage(float damage) {

		// Hits that arrive after health is already at or below zero do nothing, so destruction
		// runs only once.
		if (health > 0){	
			health -= damage;
			if (health <= 0) {
				// Plain and skinned mesh children are both tagged and detached before the parent
				// is destroyed.
				var meshObjects = from i in GetComponentsInChildren<MeshRenderer>() select i.gameObject;
				var skinnedMeshObjects = from i in GetComponentsInChildren<SkinnedMeshRenderer>() select i.gameObject;
				var targets = meshObjects.Concat(skinnedMeshObjects);
				foreach (var go in targets)
				{
					go.tag = "Exploder";
					ExploderOption opt =  go.AddComponent<ExploderOption>();
					opt.CrossSectionUV = new Vector4(0, 0, 0.01f, 0.01f);
					go.transform.parent = null;
				}
				exploder.TargetFragments = 20;
				exploder.transform.position = ExploderUtils.GetCentroid(gameObject);
				exploder.Force = force;
				exploder.Explode();
				collider.enabled = false;
				Destroy(gameObject);
				GameManager g = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
				// A d above 0.98 gives about a 2% chance of a big reward; otherwise a small reward
				// spawns 1 unit above the object.
				float d = Random.Range(0.0f, 1.0f);
                if (d > 0.98f)
                    g.RollForBigReward(new Vector3(transform.position.x, transform.position.y + 1f, transform.position.z), true, true, 0);
                else
                    g.RollForSmallReward(new Vector3(transform.position.x, transform.position.y + 1f, transform.position.z), true, true, 0f);
				Bounds b = new Bounds(transform.position, new Vector3(3,3,3));
				AstarPath.active.UpdateGraphs(b);
				if (OnDestroyed != null)
					OnDestroyed(gameObject, transform.position);
				
			} 
			// Plays on each hit taken while health was still positive, not only on the fatal one.
			PlayDeathSound();
		}
	}

	void PlayDeathSound()
	{
		GameObject go = new GameObject();
		go.transform.position = transform.position;
		DelayedSound d = go.AddComponent<DelayedSound>();
		d.sound = deathSound;
		d.delay = deathSoundDelay;
		Destroy(go, deathSound.length+d.delay);
	}
	void Start() {
		exploder = FindObjectOfType<ExploderObject>();
	}
}
