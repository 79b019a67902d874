using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Runs one level (on the object tagged "GameManager"): keeps the player from level to level,
/// applies the chosen run when a run starts, has the level generated, rolls rewards, and moves on
/// to the next level, the victory screen or the main menu. Deaths, wins and challenges go to the save.
/// </summary>
public class GameManager : MonoBehaviour {
	public static GameManager Instance;

	public HUD hud;
	public Memory memory;
	public GameObject player;
	public Music music;
	public RoomPrefab currentRoom;
	public bool generateLevel = true;
	public int currentLevelIndex;
	public float defaultFog = 0.02f;
	/// <summary>
	/// Seconds a room may take for the Quick crown; a level cleared within this per room earns the
	/// time bonus chest in the next start room.
	/// </summary>
	public float timePerRoom = 30f;
	public int buttonAmount = 1;
	public float levelStartTime;
	public float bonusTime;
	public GameObject secretTeleporter;
	/// <summary>
	/// Big rewards: upgrade items and eye containers.
	/// </summary>
	public List<GameObject> rewardItems = new List<GameObject>();
	public List<GameObject> weaponItems = new List<GameObject>();
	/// <summary>
	/// Small rewards besides ammo: health, mana, coin and key pickups.
	/// </summary>
	public List<Resource> resourceItems = new List<Resource>();
	public GameObject teleporterPrefab;
	public GameObject boxPrefab;
	public GameObject chestPrefab;
	public GameObject machinePrefab;
	public GameObject slotMachinePrefab;
	public GameObject eggPrefab;
	public GameObject lightningSpawn;

	static GameObject keptPlayer;
	SaveMachine saveMachine;
	LevelGeneration generation;
	bool leaving;

	void Awake() {
		Instance = this;
		saveMachine = new SaveMachine();
		// The player of an earlier level replaces the one this level's scene brought, and takes
		// its place.
		foreach (GameObject p in GameObject.FindGameObjectsWithTag("Player")) {
			if (keptPlayer && p != keptPlayer) {
				keptPlayer.transform.position = p.transform.position;
				DestroyImmediate(p);
			}
		}
		bool newRun = !keptPlayer;
		if (newRun) {
			keptPlayer = GameObject.FindGameObjectWithTag("Player");
			DontDestroyOnLoad(keptPlayer);
		}
		player = keptPlayer;
		memory = player.GetComponent<Memory>();
		currentLevelIndex = memory.currentLevel;
		hud = GameObject.FindGameObjectWithTag("HUD").GetComponent<HUD>();
		music = GetComponent<Music>();
		GameObject settings = GameObject.Find("RunSettings");
		if (newRun && settings) {
			StartRun(settings.GetComponent<RunSettings>().selectedRun);
		}
	}

	/// <summary>
	/// What the player's scripts read in Start is set now; items and weapons are given once every
	/// Start has run.
	/// </summary>
	void StartRun(CustomRun run) {
		player.GetComponent<WeaponSwitching>().randomGun |= run.randomGun;
		AbilitiesSlots slots = player.GetComponent<AbilitiesSlots>();
		slots.assignRandomAbility |= run.randomEye;
		if (!string.IsNullOrEmpty(run.eye)) {
			slots.first = GameObject.Find("Abilities").GetComponentsInChildren<PlayerAbility>().FirstOrDefault(a => a.aName == run.eye);
		}
		if (run.hp > 0) {
			PlayerHealth health = player.GetComponent<PlayerHealth>();
			health.maxHp = run.hp;
			health.hp = run.hp;
		}
		player.GetComponent<PlayerPocket>().coins += run.coins;
		StartCoroutine(GiveRunItems(run));
	}

	IEnumerator GiveRunItems(CustomRun run) {
		yield return null;
		foreach (ItemUpgrade item in run.upgradeItems) {
			player.GetComponent<PlayerStats>().ApplyUpgradeItem(item);
		}
		WeaponSwitching ws = player.GetComponent<WeaponSwitching>();
		foreach (ItemWeapon item in run.weapons) {
			Weapon weapon = ws.weapons.First(w => w.weaponPrefab && w.weaponPrefab.GetComponent<ItemWeapon>() && w.weaponPrefab.GetComponent<ItemWeapon>().type == item.type);
			ws.ObtainWeapon(weapon);
			ws.SwitchTo(weapon);
		}
	}

	void Start() {
		levelStartTime = Time.time;
		PlayerEventDispatcher events = player.GetComponent<PlayerEventDispatcher>();
		events.OnExit += ExitFound;
		events.OnDeath += CountDeath;
		// The main menu's challenges ask for something "before level 4", the fourth of the run.
		if (currentLevelIndex == 3) {
			CheckChallenges();
		}
		ChangeFogDensity(defaultFog);
		if (generateLevel) {
			generation = GameObject.FindGameObjectWithTag("LevelGeneration").GetComponent<LevelGeneration>();
			generation.OnGenerationFinished += GenerationFinished;
			generation.MakeLevel();
			// The rooms are laid out by now, so the map (and the Compass) can show them.
			GameObject.FindGameObjectWithTag("Map").GetComponent<Map>().RoomsArray = generation.RoomsArray;
		}
	}

	void OnDestroy() {
		if (player) {
			PlayerEventDispatcher events = player.GetComponent<PlayerEventDispatcher>();
			events.OnExit -= ExitFound;
			events.OnDeath -= CountDeath;
		}
	}

	void GenerationFinished() {
		player.transform.position = generation.playerStartPosition;
		RenderSettings.fogColor = generation.fogColor;
	}

	void CheckChallenges() {
		if (!memory.itemPickedUp) {
			saveMachine.ChallengeComplete(SaveData.Challenge.NoItems);
		}
		if (!memory.coinsSpent) {
			saveMachine.ChallengeComplete(SaveData.Challenge.NoCoinsSpent);
		}
		if (memory.manyCoinsCollected) {
			saveMachine.ChallengeComplete(SaveData.Challenge.CollectedCoins);
		}
		if (!memory.damageTaken) {
			saveMachine.ChallengeComplete(SaveData.Challenge.NoDamage);
		}
		if (memory.foundFewSecrets) {
			saveMachine.ChallengeComplete(SaveData.Challenge.FewSecretsFound);
		}
	}

	void CountDeath() {
		saveMachine.CountDeath();
	}

	public void ChangeFogDensity(float density) {
		RenderSettings.fogDensity = density;
	}

	/// <summary>
	/// Loads the next level of the run, or counts the win and shows the victory screen after the
	/// last one. Only the first call of a level counts.
	/// </summary>
	public void ExitFound() {
		if (leaving) {
			return;
		}
		leaving = true;
		int rooms = generation ? generation.RoomsArray.Count : 1;
		memory.timeBonus = Time.timeSinceLevelLoad - bonusTime < timePerRoom * rooms;
		memory.currentLevel++;
		if (memory.currentLevel < memory.levels.Count) {
			Application.LoadLevel(memory.levels[memory.currentLevel]);
		} else {
			saveMachine.CountVictory();
			Destroy(player);
			Application.LoadLevel(memory.victoryScreen);
		}
	}

	/// <summary>
	/// A secret button was shot: it is counted, and the teleporter under the start room rises to
	/// its floor, leading to the secret room.
	/// </summary>
	public void ButtonFound() {
		memory.secretsFound++;
		memory.foundFewSecrets = memory.secretsFound >= 2;
		memory.foundAllSecrets = memory.secretsFound >= memory.secretsTotal;
		if (secretTeleporter) {
			Vector3 p = secretTeleporter.transform.position;
			secretTeleporter.transform.position = new Vector3(p.x, 0f, p.z);
		}
		hud.ShowPopup("Secret found: a passage opened in the first room", true);
	}

	/// <summary>
	/// A new run with a new player, on the first level.
	/// </summary>
	public void Restart() {
		Time.timeScale = 1f;
		Destroy(player);
		Application.LoadLevel(memory.levels[0]);
	}

	public void MainMenu() {
		Time.timeScale = 1f;
		Destroy(player);
		GameObject runSettings = GameObject.Find("RunSettings");
		if (runSettings) {
			Destroy(runSettings);
		}
		Application.LoadLevel(memory.mainMenuScreen);
	}

	/// <summary>
	/// kind 0 is anything, 1 a weapon, 2 an eye, 3 an upgrade. Anything gives a weapon, then an eye,
	/// while the player has none and none was rolled yet; upgrades already rolled come again only
	/// once every one has.
	/// </summary>
	public GameObject RollForBigReward(Vector3 position, bool nail, bool toss, int kind) {
		if (kind == 0) {
			if (!memory.hasWeapon() && !memory.spawnedWeapon) {
				kind = 1;
			} else if (!memory.hasEye() && !memory.spawnedEye) {
				kind = 2;
			} else {
				kind = Random.Range(1, 4);
			}
		}
		List<GameObject> pool = weaponItems;
		if (kind == 2) {
			pool = rewardItems.Where(i => i.GetComponent<SkillContainer>()).ToList();
		} else if (kind == 3) {
			pool = rewardItems.Where(i => i.GetComponent<ItemUpgrade>()).ToList();
			List<GameObject> fresh = pool.Where(i => !memory.spawnedUpgradeTypes.Contains(i.GetComponent<ItemUpgrade>().upgrade)).ToList();
			if (fresh.Count > 0) {
				pool = fresh;
			}
		}
		GameObject item = Spawn(pool[Random.Range(0, pool.Count)], position, nail, toss);
		memory.spawnedItems.Add(item);
		memory.spawnedWeapon |= kind == 1;
		memory.spawnedEye |= kind == 2;
		if (kind == 3) {
			memory.spawnedUpgradeTypes.Add(item.GetComponent<ItemUpgrade>().upgrade);
		}
		return item;
	}

	/// <summary>
	/// A health, mana, coin or key pickup, or ammo for a gun the player has; spread scatters it up
	/// to that far from the position.
	/// </summary>
	public GameObject RollForSmallReward(Vector3 position, bool nail, bool toss, float spread = 0) {
		List<Resource> pool = new List<Resource>(resourceItems);
		pool.AddRange(player.GetComponent<PlayerStats>().FoundWeapons().Where(w => w.ammoPrefab).Select(w => w.ammoPrefab));
		Vector2 shift = Random.insideUnitCircle * spread;
		return Spawn(pool[Random.Range(0, pool.Count)].gameObject, position + new Vector3(shift.x, 0, shift.y), nail, toss);
	}

	public void SpawnCoin(Vector3 position) {
		Spawn(resourceItems.First(r => r.resourceType == Resource.Type.Coin).gameObject, position, true, true);
	}

	/// <summary>
	/// Nailed items sit on the floor below the position; tossed ones get a little upward push.
	/// </summary>
	GameObject Spawn(GameObject prefab, Vector3 position, bool nail, bool toss) {
		if (nail) {
			position = Helpers.nailItToTheFloor(position) + Vector3.up;
		}
		GameObject item = Instantiate(prefab, position, Quaternion.identity) as GameObject;
		if (toss && item.rigidbody) {
			item.rigidbody.AddForce(Vector3.up * 3f + Random.insideUnitSphere, ForceMode.Impulse);
		}
		return item;
	}

	/// <summary>
	/// A chest, vending machine or slot machine of another kind than the one given.
	/// </summary>
	public GameObject SwapSpecial(Vector3 position, GameObject special) {
		List<GameObject> kinds = new List<GameObject> { chestPrefab, machinePrefab, slotMachinePrefab };
		kinds.RemoveAll(k => k.tag == special.tag);
		return Instantiate(kinds[Random.Range(0, kinds.Count)], position, Quaternion.identity) as GameObject;
	}

	public GameObject SwapEgg(Vector3 position) {
		return Instantiate(eggPrefab, position, Quaternion.identity) as GameObject;
	}
}
