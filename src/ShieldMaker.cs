using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

//Script for use by EnemyCrawler which, after a timer runs out, adds a shield to a random enemy
[AddComponentMenu("Scripts/ShieldMaker")]
public class ShieldMaker : MonoBehaviour
{
	/// <summary>
	/// Instantiated at each chosen enemy's center and parented to it, so it follows that enemy and
	/// is destroyed with it.
	/// </summary>
	public GameObject shieldPrefab;
	//Cooldown for shielding an enemy
	public float shieldCooldown = 5;
	private List<EnemyHealth> targets = new List<EnemyHealth>();

	//Get the list of enemies in range
	void Awake()
	{
		targets = Helpers.EnemiesInRange(transform.position, 80, false).Where(g=>!g.GetComponent<EnemyHealth>().shielded).ToList();
	}

	void Start()
	{
		StartCoroutine(ShieldTarget());
	}

	// Update is called once per frame
	void Update () {
	
	}

	//Every few seconds, get targets, and make a shield around a random target
	IEnumerator ShieldTarget()
	{
		// Runs for the life of the component, one attempt per shieldCooldown seconds.
		while(true)
		{
			yield return new WaitForSeconds(shieldCooldown);
			// Re-queried every cycle within 80 units, so enemies that died or were shielded since
			// the last pass drop out.
			targets = Helpers.EnemiesInRange(transform.position, 80, false).Where(g=>!g.GetComponent<EnemyHealth>().shielded).ToList();
			if(targets.Count() > 0)
			{
				// Shuffle then First picks one random unshielded enemy.
				EnemyHealth h = targets.Shuffle().First();
				// Set before the next query so the same enemy is never shielded twice.
				h.shielded = true;
				GameObject s = (GameObject)Instantiate(shieldPrefab, h.GetCenter(), Quaternion.identity);
				h.shield = s.GetComponent<EnemyShield>();
				s.GetComponent<EnemyShield>().health = h;
				//Shield scaling is a bit big because we divide the scaling by two when it is used, to avoid squaring the value 
				s.transform.localScale = new Vector3(h.shieldRadius*2, h.shieldRadius*2, h.shieldRadius*2);
				s.transform.parent = h.transform;

				//Create a lightning effect between crawler and target
				GameObject go = new GameObject();
				go.AddComponent<LightningEffect>();
				LightningEffect eff = go.GetComponent<LightningEffect>();
				eff.startWidth = 0.5f;
				eff.endWidth = 0.1f;
				eff.c1 = Color.cyan;
				eff.c2 = Color.cyan;
				eff.CreateEffect(transform.position, h.GetCenter(), 0.5f);
				// The lightning object is removed after one second.
				Destroy(go, 1);
			}
		}
	}
}
