/*
 * Chain lightning. After a 0.1 s delay, a coroutine jumps from the current point to the nearest
 * enemy not yet hit, if it is in range and in line of sight. Each hit damages the enemy, draws a
 * short bolt from the previous point, and makes the enemy's centre the next start. The chain stops
 * after maxTargets hits or when no target qualifies. Enemies passed to addStartHitbox are never
 * struck.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Lightning : MonoBehaviour {

	public float range=5f;
	public int maxTargets=5;
	public float damage=1f;
	public float effectTime=.5f;
	public float delayBetweenJumps=.2f;
	public float effectVisualDuration=.2f;
	public Color c1=Color.cyan;
	public Color c2=Color.white;

	private int _passes;
	private Vector3 _position;
	List<GameObject> affected;

	void Awake () 
	{
		// With the defaults, 5 × 0.2 + 1 gives a 2 s lifetime.
		float goDuration=maxTargets*delayBetweenJumps+1;
		Destroy(gameObject,goDuration);
		affected=new List<GameObject>();
		_position=transform.position;
		// The delay lets addStartHitbox, called after instantiation, take effect before the first
		// search.
		Invoke("StartStrike",.1f);
	}

	public void addStartHitbox(EnemyHitbox hitbox)
	{
		if(hitbox.health)
			affected.Add(hitbox.health.gameObject);
	}

	void StartStrike()
	{
		StartCoroutine("Strike");
	}
	
	IEnumerator Strike()
	{
		// After each hit, the loop waits delayBetweenJumps before searching again.
		while(_passes<maxTargets)
		{
			var h = FindNextTarget(_position);
			if(h!=null)
			{
				affected.Add(h.gameObject);
				h.Damage(damage,Vector3.zero,false);
				
				// Create game object
				var go=new GameObject();
				go.AddComponent<LightningEffect>();
				var eff=go.GetComponent<LightningEffect>();
				eff.c1=c1;
				eff.c2=c2;
				eff.CreateEffect(_position,h.GetCenter(),effectVisualDuration);
				Destroy(go,effectVisualDuration);
				
				// The next jump starts from the centre of this enemy.
				_position=h.GetCenter();
				
				_passes++;
			}else break;
			
			yield return new WaitForSeconds(delayBetweenJumps);
		}
	}

	// Update is called once per frame
	void Update () {
	}

	EnemyHealth FindNextTarget(Vector3 pos)
	{
		// Get target in LOS
		GameObject[] gos;
		gos = GameObject.FindGameObjectsWithTag("Enemy"); 

		if(gos.Count()>0)
		{
			// Only the single closest unhit enemy is tested; if it is out of range or blocked, no
			// farther enemy is tried and null ends the chain.
			var candidates=gos.Where(go=>!affected.Contains(go)).Select(go=>new Candidate<GameObject,Vector3>(go,go.transform.position));
			if(candidates.Count()>0)
			{
				var goClosest=candidates.Aggregate((current, next) => 
				                                          (current.position - pos).sqrMagnitude < (next.position - pos).sqrMagnitude ? current : next).go;
				if(goClosest!=null)
				{
					if((goClosest.transform.position-pos).sqrMagnitude<range*range)
					{
						EnemyHealth h = goClosest.GetComponent<EnemyHealth>();
						if(h!=null)
						{
							// The line to the enemy's centre must not cross any of the masked
							// layers.
							if(!Physics.Linecast(pos,h.transform.position+h.center,1<<25|1<<22|1<<19|1<<18|1<<9))
							{
								return h;
							}
						}
					}
				}
			}
		}
		
		return null;
	}

	class Candidate<T,U>
	{
		public T go;
		public U position;

		public Candidate(T g, U p)
		{
			go=g;
			position=p;
		}
	}
}
