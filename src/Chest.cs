using UnityEngine;

//A RPG like treasure chest. It is destroyable, when destroyed it drops items in the specified category, or opens
//if no keys are needed
public class Chest : Damagable {
	public enum Contains {Weapon, Upgrade, Eye, Anything, Resources}
	public Animation anim;
	public Contains contains = Contains.Anything;
	public int keysNeeded = 1;
	public bool opened = false;
	public Rigidbody chestLock;
	public int baseHealth = 35; //Health of the chest is the logical health/keys this chest requires
	float health;

	private void Start() {
		// Two keys at 35 give 70 health; zero keys give 0, so the first hit opens the chest.
		health = keysNeeded*baseHealth;
		chestLock.isKinematic = true;
		//Deactivate the lock if no keys are needed
		if (keysNeeded == 0)
			chestLock.gameObject.SetActive(false);
	}
	//Called when damaged, opens the chest when health reaches zero
	public override void Damage(float damage) {
		health -= damage;
		if (health <= 0) {
			Open();
		}
	}
	public void Open() {
		// The opened flag makes rewards drop only once even if damage continues.
		if (!opened) {
			// The lock becomes physical only now so the impulses below knock it off.
			chestLock.isKinematic = false;
			//Random direction for the lock to be kicked
			Vector3 direction = Vector3.forward;
			direction = Vector3.Slerp(direction, Random.onUnitSphere, 0.3f);
			chestLock.AddForce(direction*2, ForceMode.Impulse);
			chestLock.AddTorque(Random.onUnitSphere * 350, ForceMode.Impulse);
			opened = true;
			audio.Play();
			anim.Play("open");
			//Get the appropriate rewards
			GameManager g = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
			GameObject go = null;
			Vector3 spawnPos = new Vector3(transform.position.x, transform.position.y+1.5f, transform.position.z);
            if (contains == Contains.Anything)
            {
                go = g.RollForBigReward(spawnPos, true, true, 0);
            }            
			else if (contains == Contains.Weapon)
				go = g.RollForBigReward(spawnPos, true, true, 1);
			else if (contains == Contains.Eye)
				go = g.RollForBigReward(spawnPos, true, true, 2);
			else if (contains == Contains.Upgrade)
				go = g.RollForBigReward(spawnPos, true, true, 3);
			else if (contains == Contains.Resources)
			{
				// Integer Random.Range excludes 3, so each term is 1 or 2: between 2 and 4 small
				// rewards.
				int no = Random.Range(1, 3) + Random.Range(1, 3);
				for(int i = 0; i < no; i++)
				{
					g.RollForSmallReward(spawnPos, true, true, 1f);
				}

			}
			// Disabling the collider and clearing the tag stop further hits and tag lookups.
			collider.enabled = false;
			tag = string.Empty;
		}
	}
}
