/*
 * Keeps run state: the level list, secret counts, pickup and spending flags, and per-room crown
 * flags and performance scores. EnterRoom sets the crown flags true, and code elsewhere clears
 * them. AddRoomTime stores a score for each finished room and clears quick when the room took too
 * long. difficulty averages the current health fraction with the mean room score.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Memory : MonoBehaviour {

	public string mainMenuScreen;
	public string victoryScreen;

	public List<string> levels=new List<string>();
	public int currentLevel;
	public int levelsTotal;

	public List<ItemUpgrade.UpgradeTypes> spawnedUpgradeTypes;
	public List<GameObject> spawnedItems;

	public bool damageTaken;

	public bool itemPickedUp;

	public bool coinsSpent;

	public bool manyCoinsCollected;

	public bool foundAllSecrets;
	public bool foundFewSecrets;

	public int secretsFound;
	public int secretsTotal;
	public bool timeBonus;

	public Room currentRoom;

	public float fastRoomTime=10f;
	public float slowRoomTime=50f;
	public List<float> performances;

	#region crown stats

	public bool noDamage;

	public bool quick;

	public bool noMisses;

	public bool critsOnly;

	public void AddRoomTime(float time)
	{
		performances.Add(calculatePerformance(time));
		if(time>GameManager.Instance.timePerRoom)quick=false;

	}

	public float calculatePerformance(float time)
	{
		// Gives 1 at or below fastRoomTime and 0 at or above slowRoomTime, linear in between. With
		// 10 and 50, a 30 s room scores 1 - 20/40 = 0.5.
		return 1 - (Mathf.Clamp(time,fastRoomTime,slowRoomTime) - fastRoomTime) / (slowRoomTime-fastRoomTime);
	}

	public int crowns
	{
		get{
			int crs=0;
			// critsOnly is not counted, so crowns ranges from 0 to 3.
			if(noMisses)crs+=1;
			if(quick)crs+=1;
			if(noDamage)crs+=1;
			return crs;
		}
	}

	#endregion

	public bool spawnedEye;

	public bool spawnedWeapon;

	void Start () {
		// The seed entry keeps Average from throwing on an empty list, and it weighs early
		// averages toward 0.1.
		performances.Add(.1f);
	}
	public bool hasWeapon()
	{
		return GetComponent<WeaponSwitching>().slot1!=null;
	}

	public bool hasEye()
	{
		return GetComponent<AbilitiesSlots>().hasMagic;
	}

	public float healthC
	{
		get{
			return (float)GetComponent<PlayerHealth>().hp/(float)GetComponent<PlayerHealth>().maxHp;
		}
	}

	public float averagePerformance
	{
		get{ return performances.Average();}
	}

	public float difficulty
	{
		get{ return (healthC + averagePerformance)/2f;}
	}

	public void EnterRoom()
	{
		noDamage=true;
		quick=true;
		noMisses=true;

	}

	void Awake()
	{
		levelsTotal=levels.Count;
		// Awake runs before Start, so these totals are ready early; the secret total equals the
		// level count.
		secretsTotal=levelsTotal;
	}
}
