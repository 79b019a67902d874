/*
 * Builds and runs one room of a generated level. Awake picks a wallpaper, and when the GameManager
 * generates levels, Reset strips the room to four solid walls. MakeDoor then opens sides, and Fill
 * chooses a layout by room type, places chests and turns EnemySpawn markers into eggs. On the
 * player's first entry, OnTriggerEnter assigns enemies to the eggs, updates the map and, for an
 * uncleared arena, closes the doors. The start trigger or any egg alarm then calls StartAction,
 * which cracks every egg. EnemyKilled counts the enemies down and, at zero, reopens the doors,
 * shows crowns and schedules GiveReward.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;

public class RoomPrefab : MonoBehaviour {

	public List<GameObject> roomLayouts;
    /// <summary>
    /// Set by Fill to the layout it activates; Start and Exit rooms use their fixed geometry
    /// instead.
    /// </summary>
    [HideInInspector] public GameObject currentLayout;

    public List<GameObject> bossLayouts;

    public GameObject exitGeometry;
    public GameObject startGeometry;
	public List<GameObject> treasureLayouts;
    public List<GameObject> secretLayouts;
	public List<Material> wallpapers;
	public Transform itemSpawn;

    public GameObject exit;

    public GameObject rewardEffect;

	/// <summary>
	/// Index of this room in Map.RoomsArray, read by UpdateMap and OnTriggerExit.
	/// </summary>
	[HideInInspector]
	public int i;

	// Geometry start
	public Transform wallWest;
	public Transform wallNorth;
	public Transform wallEast;
	public Transform wallSouth;
	public Transform arkWest;
	public Transform arkNorth;
	public Transform arkEast;
	public Transform arkSouth;
	public Transform arkPartWest;
	public Transform arkPartNorth;
	public Transform arkPartEast;
	public Transform arkPartSouth;
	public Transform doorWest;
	public Transform doorNorth;
	public Transform doorEast;
	public Transform doorSouth;
	// Geometry end	

	[HideInInspector] public List<Transform> enemySpawnLocationsMarkers;
	/// <summary>
	/// Egg transforms created by Fill; AssignEnemies gives each one an enemy and SpawnEnemies
	/// cracks each one.
	/// </summary>
	public List<Transform> eggs;

	public Room.RoomType type;

	/// <summary>
	/// Doors enabled by MakeDoor; OpenDoors and CloseDoors switch their colliders and animations
	/// together.
	/// </summary>
	private List<Transform> Doors;

	/// <summary>
	/// Raised once per egg in SpawnEnemies and lowered in EnemyKilled; reaching zero or below ends
	/// the fight.
	/// </summary>
	private int enemiesTotal;
	/// <summary>
	/// Lets OpenDoors and CloseDoors act only on a real change, and makes StartAction do nothing
	/// while the doors are open.
	/// </summary>
	public bool doorsOpen;
	private bool cleared;
	/// <summary>
	/// Makes StartAction spawn only once, since the trigger and every egg alarm all call it.
	/// </summary>
	private bool roomActivated;

	private GameManager logic;
	public LevelGeneration levelGeneration;

	private RoomStartTrigger trigger;

	/// <summary>
	/// Where rewards appear: 2.5 units above the start trigger, or itemSpawn when there is none.
	/// </summary>
	private Vector3 itemPosition;

	/// <summary>
	/// Makes the setup in OnTriggerEnter run on the first entry only; the start room sets it in
	/// Awake.
	/// </summary>
	private bool visited;

	private AudioSource myAudio;
	public AudioClip rewardSound;
	public AudioClip spawnSound;
	public AudioClip clearedSound;

	private Material wallpaper;

	// Visual tweaks
	[Range (0.0f, 360f)]
	public float hueShift;
	/// <summary>
	/// Saturation can only go down: the offset is drawn from -saturationShift to 0.
	/// </summary>
	[Range (0.0f, 1f)]
	public float saturationShift = 0.3f;
	/// <summary>
	/// Luminocity and hue offsets are centred: each is drawn from minus half to plus half of its
	/// shift.
	/// </summary>
	[Range (0.0f, 1f)]
	public float luminocityShift;

	/// <summary>
	/// Time since level load at entry; EnemyKilled subtracts it to get the time taken to clear the
	/// room.
	/// </summary>
	private float enterTime;

	/// <summary>
	/// First direction passed to MakeDoor, or -1 until then; the treasure chest is turned to face
	/// it.
	/// </summary>
	private int entranceDirection = -1;

	// Use this for initialization
	void Awake () {

		logic = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
		// Integer Random.Range leaves out the upper bound, so any index from 0 to Count-1 can be
		// picked.
		wallpaper = wallpapers[Random.Range(0, wallpapers.Count())];
		Doors = new List<Transform>();
        if(logic.generateLevel)
		    Reset();

		// The start room counts as visited at once, so entering it does no enemy setup, and its
		// map cell is revealed right away.
		if(type == Room.RoomType.Start){
			visited = true;
			UpdateMap();
		}
	}

    /// <summary>
    /// Hides every arch, arch part, door and layout and shows all four walls, so that MakeDoor
    /// opens only the connected sides; it then reapplies the wallpaper and tint.
    /// </summary>
    public void Reset()
    {
        arkWest.gameObject.SetActive(false);
        arkNorth.gameObject.SetActive(false);
        arkEast.gameObject.SetActive(false);
        arkSouth.gameObject.SetActive(false);
        arkPartWest.gameObject.SetActive(false);
        arkPartNorth.gameObject.SetActive(false);
        arkPartEast.gameObject.SetActive(false);
        arkPartSouth.gameObject.SetActive(false);
        doorNorth.gameObject.SetActive(false);
        doorEast.gameObject.SetActive(false);
        doorSouth.gameObject.SetActive(false);
        doorWest.gameObject.SetActive(false);
        wallNorth.gameObject.SetActive(true);
        wallSouth.gameObject.SetActive(true);
        wallEast.gameObject.SetActive(true);
        wallWest.gameObject.SetActive(true);

        foreach (GameObject l in treasureLayouts)
            l.SetActive(false);

        foreach (GameObject l in roomLayouts)
            l.SetActive(false);

        foreach (GameObject l in secretLayouts)
            l.SetActive(false);

        exitGeometry.SetActive(false);
        startGeometry.SetActive(false);

        assignWallpapers();
    }

	/// <summary>
	/// Puts the wallpaper on the walls and arches, then derives one tint from the north wall's
	/// colour and sets it on all eight renderers.
	/// </summary>
	public void assignWallpapers(){
		arkWest.renderer.material = wallpaper;
		arkNorth.renderer.material = wallpaper;
		arkEast.renderer.material = wallpaper;
		arkSouth.renderer.material = wallpaper;
		wallNorth.renderer.material = wallpaper;
		wallSouth.renderer.material = wallpaper;
		wallEast.renderer.material = wallpaper;
		wallWest.renderer.material = wallpaper;

		// Two copies of the same colour: the original stays untouched as the base for every
		// offset.
		HSLColor originalColor = HSLColor.FromRGBA(wallNorth.renderer.material.color);
		HSLColor color = HSLColor.FromRGBA(wallNorth.renderer.material.color);


		// Example: with saturationShift 0.3 and a base s of 0.5, the result falls between 0.2 and
		// 0.5, clamped to 0–1.
		float saturation = Random.Range(-saturationShift, 0f);
		saturation = Mathf.Clamp(originalColor.s + saturation,0f,1f);
		color.s = saturation;


		// Example: with luminocityShift 0.2 and a base l of 0.5, the result falls between 0.4 and
		// 0.6.
		float luminocity = Random.Range(-luminocityShift/2f, luminocityShift/2f);
		luminocity = Mathf.Clamp(luminocity + originalColor.l, 0f, 1f);
		color.l = luminocity;
		
		// Example: with hueShift 60 and a base hue of 200, the result falls between 170 and 230;
		// the clamp keeps it within ±360.
		float hue = Random.Range(-hueShift/2f, hueShift/2f);
		hue = Mathf.Clamp(originalColor.h + hue, -360f, 360f);
		color.h = hue;

		wallNorth.renderer.material.color = color;
		wallWest.renderer.material.color = color;
		wallEast.renderer.material.color = color;
		wallSouth.renderer.material.color = color;

		arkWest.renderer.material.color = color;
		arkSouth.renderer.material.color = color;
		arkEast.renderer.material.color = color;
		arkNorth.renderer.material.color = color;
	}

	public void Fill()
    {
		Debug.Log("filling");
		
		// The audio source is added before the generator check, so it exists even when the rest is
		// skipped; SpawnEnemies and GiveReward play through it.
		myAudio = gameObject.AddComponent<AudioSource>();

		if (levelGeneration == null)
			return;

		if(type == Room.RoomType.Start)
        {
			currentLayout = startGeometry;
			currentLayout.SetActive(true);

			// The time bonus gives one key-free resource chest, and the flag is cleared so the
			// chest is not given again.
			if (logic.memory.timeBonus)
            {
				GameObject cointainer = Instantiate(logic.chestPrefab, transform.position, transform.rotation) as GameObject;
				cointainer.transform.parent = transform;

				Chest chestScript = cointainer.GetComponent<Chest>();
				chestScript.keysNeeded = 0;
                chestScript.contains = Chest.Contains.Resources;

				logic.memory.timeBonus = false;

			}

            // A machine is placed 10 units along x from the room centre on every level except
            // index 0.
            if (logic.currentLevelIndex != 0)
            {
                GameObject m = Instantiate(logic.machinePrefab, new Vector3(transform.position.x+10f, transform.position.y, transform.position.z), transform.rotation) as GameObject;
                m.transform.parent = transform;
            }

            return;
		} else if(type == Room.RoomType.Exit) 
        {
			currentLayout = exitGeometry;
			currentLayout.SetActive(true);
            // The exit object is found among this room's children and stays hidden until
            // OnTriggerEnter or BossDefeated shows it.
            exit = GetComponentInChildren<Exit>().gameObject;
            exit.SetActive(false);
            return;
		}
		else if (type == Room.RoomType.Treasure)
        {
			currentLayout = treasureLayouts[Random.Range(0, treasureLayouts.Count)];

            // The chest faces the entrance: directions 0–3 give 0, 90, 180 or 270 degrees around
            // y, and -1 gives -90.
            Quaternion rotation = Quaternion.Euler(new Vector3(0, entranceDirection*90, 0));
            GameObject cointainer = Instantiate(logic.chestPrefab, transform.position, rotation) as GameObject;
            cointainer.transform.parent = transform;

            Chest chestScript = cointainer.GetComponent<Chest>();

            // Levels 0 and 1 always need no keys; from level 2 on, a 75% roll sets keys to 0, and
            // otherwise the prefab's own value stays.
            if (logic.currentLevelIndex == 0)
                chestScript.keysNeeded = 0;
            else if (logic.currentLevelIndex == 1)
                chestScript.keysNeeded = 0;
            else if (Random.Range(0f,1f)<0.75f)
                chestScript.keysNeeded = 0;

            currentLayout.SetActive(true);
		}
		else if (type == Room.RoomType.Arena){

            // Counts the layouts still unused in the deck; when none are left, the deck is reset
            // so that layouts repeat only after all have been drawn.
            int selectedLayouts = levelGeneration.layoutDeck.Select(item => item).Where(item => item == true).Count();
            Debug.Log(selectedLayouts);

            if (selectedLayouts == 0)
                levelGeneration.resetDeck();

			// Picks a random index whose deck entry is still true and marks it used. Deck indices
			// match roomLayouts. Example: deck [false, true, true] yields 1 or 2.
			int newGeometry = levelGeneration.layoutDeck
                                             .Select((value, index) => new { value, index })
                                             .Where(item => item.value == true)
                                             .Select(item => item.index)
                                             .Shuffle()
                                             .FirstOrDefault();

			levelGeneration.layoutDeck[newGeometry] = false;
			currentLayout = roomLayouts[newGeometry];

			currentLayout.SetActive(true);
		} else if (type == Room.RoomType.Secret)
        {
            Debug.Log("filling secret room");

			currentLayout = secretLayouts[Random.Range(0, secretLayouts.Count)];
            currentLayout.SetActive(true);

            GameObject cointainer = Instantiate(logic.chestPrefab, transform.position, transform.rotation) as GameObject;
			cointainer.transform.parent = transform;

			Chest chestScript = cointainer.GetComponent<Chest>();

            chestScript.keysNeeded = 0;

            // Secret chests hold resources 90% of the time and anything otherwise.
            if (Random.Range(0f, 1f) > 0.1f)
                chestScript.contains = Chest.Contains.Resources;
            else
                chestScript.contains = Chest.Contains.Anything;
		}

		// Room types other than Start and Exit continue here to place eggs, open doors and hook up
		// the trigger.
		if(type != Room.RoomType.Start && type != Room.RoomType.Exit)
        {

			Transform[] geometryMarkers = currentLayout.gameObject.GetComponentsInChildren<Transform>();
			foreach(Transform m in geometryMarkers)
            {
				// The Contains check stops a marker from being added twice. Markers are snapped to
				// the floor and hidden, because only their positions are used.
				if(m.CompareTag("EnemySpawn") && !enemySpawnLocationsMarkers.Contains(m))
                {
					m.position = Helpers.nailItToTheFloor(m.position);
					enemySpawnLocationsMarkers.Add(m);
					m.gameObject.SetActive(false);
				}
				
			}

			// Integer Random.Range leaves out maxEnemiesPerRoom. Example: 6 markers with min 2 and
			// max 5 give 2–4. Take then caps the count at the number of markers.
			int sizeOfEnemies = Random.Range(Mathf.Min(enemySpawnLocationsMarkers.Count(), levelGeneration.minEnemiesPerRoom), levelGeneration.maxEnemiesPerRoom);
			enemySpawnLocationsMarkers = new List<Transform>(enemySpawnLocationsMarkers.Shuffle().Take(sizeOfEnemies));

			foreach(Transform m in enemySpawnLocationsMarkers)
			{
				GameObject newEgg = Instantiate(logic.eggPrefab, m.position, m.rotation) as GameObject;
				newEgg.transform.parent = transform;
				eggs.Add(newEgg.transform);
			}

            // Doors start open while the room is idle; entering an arena closes them.
            OpenDoors();

            trigger = GetComponentInChildren<RoomStartTrigger>();
            if(trigger){
				trigger.OnTriggered += StartAction;
                itemPosition = new Vector3(trigger.transform.position.x, trigger.transform.position.y+2.5f, trigger.transform.position.z);
            }else{
                itemPosition = itemSpawn.transform.position;    
            }

		}
	}

	/// <summary>
	/// Gives every egg an enemy prefab and subscribes to its alarm; it runs on the first entry.
	/// Example: with 5 eggs, spawningOrder is 1–4; if it is 3, eggs 0–2 get non-Static enemies and
	/// eggs 3–4 get non-Moving ones.
	/// </summary>
	public void AssignEnemies()
	{
		int enemySelector = 0;
		int spawningOrder = Random.Range(1,eggs.Count);

		foreach(Transform e in eggs)
		{
			EnemySpawnerEgg eggScript = e.GetComponent<EnemySpawnerEgg>();
			eggScript.room = gameObject.GetComponent<RoomPrefab>();

			GameObject enemy;

			if(enemySelector < spawningOrder)
			{
				do{
					// A champion is drawn with chance difficulty × 0.5, so difficulty 0.6 gives
					// 30%. The draw repeats until the type fits.
					if(logic.memory.difficulty*0.5f > Random.Range(0f, 1f))
					{
						enemy = levelGeneration.enemiesChampions[Random.Range(0, levelGeneration.enemiesChampions.Count)];
                    }
					else
					{
						enemy = levelGeneration.enemies[Random.Range(0, levelGeneration.enemies.Count)];
                    }
				}while(enemy.GetComponent<EnemyHealth>().myType == EnemyHealth.EnemyType.Static);
				enemySelector++;
			}
			else{
				do{
					if(logic.memory.difficulty*0.5f > Random.Range(0f, 1f))
					{
						enemy = levelGeneration.enemiesChampions[Random.Range(0, levelGeneration.enemiesChampions.Count)];
                    }
					else
					{
						enemy = levelGeneration.enemies[Random.Range(0, levelGeneration.enemies.Count)];
                    }
				}while(enemy.GetComponent<EnemyHealth>().myType == EnemyHealth.EnemyType.Moving);
			}

			eggScript.AssignEnemy(enemy);
			// Any egg raising its alarm starts the room through the same path as the trigger.
			eggScript.OnAlarm += StartAction;
		}
	}

	/// <summary>
	/// Directions are 0 north, 1 east, 2 south and 3 west. Each swaps the solid wall for a door, an
	/// arch and an arch part, and records the door.
	/// </summary>
	public void MakeDoor(int direction){
		if(entranceDirection == -1){
			entranceDirection = direction;
		}
		switch(direction){
			case 0:
				doorNorth.gameObject.SetActive(true);
				Doors.Add(doorNorth);
				arkNorth.gameObject.SetActive(true);
				arkPartNorth.gameObject.SetActive(true);
				wallNorth.gameObject.SetActive(false);
			break;
			case 1:
				doorEast.gameObject.SetActive(true);
				Doors.Add(doorEast);
				arkEast.gameObject.SetActive(true);
				arkPartEast.gameObject.SetActive(true);
				wallEast.gameObject.SetActive(false);
			break;
			case 2:
				doorSouth.gameObject.SetActive(true);
				Doors.Add(doorSouth);
				arkSouth.gameObject.SetActive(true);
				arkPartSouth.gameObject.SetActive(true);
				wallSouth.gameObject.SetActive(false);
			break;
			case 3:
				doorWest.gameObject.SetActive(true);
				Doors.Add(doorWest);
				arkWest.gameObject.SetActive(true);
				arkPartWest.gameObject.SetActive(true);
				wallWest.gameObject.SetActive(false);
			break;
		}

	}

	private void CloseDoors()
	{
		if(doorsOpen)
		{
			doorsOpen = false;
			foreach(Transform t in Doors)
			{
				// Colliders are turned on so the closed doors block passage, and turned off in
				// OpenDoors.
				t.collider.enabled = true;
                t.animation.Play("Close");
			}
		}
	}

	private void OpenDoors()
	{
		if(!doorsOpen)
		{
			doorsOpen = true;
			foreach(Transform t in Doors)
			{
				t.collider.enabled = false;
                t.animation.Play("Open");
			}
		}
	}

	void OnTriggerExit(Collider other){
        
		// Marks this room as left on the map and refreshes its points of interest.
		if(other.CompareTag("Player")){

			Map m = GameObject.FindGameObjectWithTag("Map").GetComponent<Map>();
			if(m != null){

				Room r = m.RoomsArray[i];
				r.left = true;
				m.UpdateObjectsOfInterest();
			}			
		}
	}

	public void EggsXray(){
		foreach(Transform e in eggs){

			if(e != null){
				e.GetComponent<EnemySpawnerEgg>().SeeTrough();
				
			}
		}
	}

	/// <summary>
	/// Marks this room discovered and visited, and marks each neighbour it connects to as
	/// discovered.
	/// </summary>
	void UpdateMap()
	{
		Map map = GameObject.FindGameObjectWithTag("Map").GetComponent<Map>();

		if(map != null){
			Room r = map.RoomsArray[i];

			r.discovered = true;
			r.visited = true;
			foreach(int d in r.directions){
				Vector2 offset = new Vector2();

				// Offsets: 0 goes to y-1, 1 to x+1, 2 to y+1 and 3 to x-1. Example: a room at
				// (2,3) with directions {0,1} reveals (2,2) and (3,3).
				switch(d){
					case 0:
						offset.y = -1;
					break;
					case 1:
						offset.x = 1;
					break;
					case 2:
						offset.y = 1;
					break;
					case 3:
						offset.x = -1;
					break;
				}

				// SingleOrDefault needs at most one room at each coordinate and gives null when a
				// neighbour is missing.
				Room r2 = map.RoomsArray.SingleOrDefault(rm => rm.x == r.x+offset.x && rm.y == r.y+offset.y);
				if(r2 != null){
					r2.discovered = true;
				}
			}
		}
	}

	void OnTriggerEnter(Collider other){
        
		// Setup runs on the first entry only, because visited is set below.
		if(other.CompareTag("Player") && !visited){

			AssignEnemies();
			enterTime = Time.timeSinceLevelLoad;
			logic.currentRoom = this;
			visited = true;
			UpdateMap();

			PlayerStats playerStats = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerStats>();
			if(playerStats.haveUpgrade(ItemUpgrade.UpgradeTypes.Xray))
			{
				EggsXray();
			}

			// An uncleared arena locks the player in and starts the trigger pulsing; the exit room
			// shows the exit and switches the music.
			if(type == Room.RoomType.Arena && !cleared)
			{
				CloseDoors();
				
				if(trigger)
					trigger.activated = true;
			}
            else if (type == Room.RoomType.Exit)
            {
                exit.SetActive(true);
                logic.music.changeMode(Music.Mode.Exiting);
            }
		}
	}

    /// <summary>
    /// Spawns a random boss at the room centre; its death calls BossDefeated, which shows the exit
    /// and opens the doors.
    /// </summary>
    void StartBossFight()
    {

        GameObject boss = bossLayouts[Random.Range(0, bossLayouts.Count)];
        GameObject bossGameObj = Instantiate(boss, transform.position, Quaternion.identity) as GameObject;

        EnemyHealth bossHealth = bossGameObj.GetComponentInChildren<EnemyHealth>();

        HUD hud = GameObject.FindGameObjectWithTag("HUD").GetComponent<HUD>();

        bossHealth.OnDeath += BossDefeated;
    }

    void BossDefeated(GameObject g, Vector3 position)
    {
        exit.SetActive(true);
        OpenDoors();
    }

	public void StartAction(Vector3 position)
	{
		// Only an arena whose doors are closed and that has not started yet responds.
		if(type == Room.RoomType.Arena && !doorsOpen && !roomActivated)
		{
			// The trigger shrinks over 0.3 s and is destroyed after 0.5 s, so the tween finishes
			// first. Enemies spawn from 1 unit above the position passed in.
			HOTween.To(trigger.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseOutCubic));
			Destroy(trigger.gameObject, 0.5f);
			roomActivated = true;

			position.y = position.y + 1;
			SpawnEnemies(position);
		}

	}

	void SpawnEnemies(Vector3 triggerPostition)
	{
		logic.memory.EnterRoom();
		logic.music.changeMode(Music.Mode.Battle);
		// Fog thickens with difficulty. Example: difficulty 1 gives between defaultFog + 0.01 and
		// defaultFog + 0.03.
		logic.ChangeFogDensity(Random.Range(logic.defaultFog+0.01f, logic.defaultFog+0.01f+0.02f*logic.memory.difficulty));

		myAudio.PlayOneShot(spawnSound, AudioListener.volume);

		foreach(Transform egg in eggs)
		{

			// About half the eggs get a lightning effect from the trigger to 2 units above the
			// egg.
			if(Random.Range(0f, 1f) > 0.5f)
            {
				GameObject lightningGameObj = Instantiate(logic.lightningSpawn, triggerPostition, Quaternion.identity) as GameObject;
				Vector3 position = egg.transform.position;
				position.y += 2f;
				lightningGameObj.GetComponent<LightningEffect>().CreateEffect(triggerPostition, position, 0.5f);

            }

			// Every egg counts as one enemy, whether or not lightning was drawn.
			enemiesTotal++;

			GameObject enemy = egg.GetComponent<EnemySpawnerEgg>().contains;
			EnemyHealth enemyScript = enemy.GetComponent<EnemyHealth>();

			egg.GetComponent<EnemySpawnerEgg>().Crack();

		}

	}

	/// <summary>
	/// Runs 1 s after the room is cleared. The reward chance is crowns / 3, plus 0.4 with
	/// critsOnly; for example, 1 crown with critsOnly gives about 0.73. The AlwaysLoot upgrade
	/// skips the roll.
	/// </summary>
	public void GiveReward(){

		float chanceReward = Random.Range(0f, 1f);
		float chanceRolloverMax = logic.memory.crowns / 3f;

		if (logic.memory.critsOnly)
			chanceRolloverMax = chanceRolloverMax + 0.4f;

		if(chanceReward < chanceRolloverMax || logic.player.GetComponent<PlayerStats>().haveUpgrade(ItemUpgrade.UpgradeTypes.AlwaysLoot))
        {
			chanceReward = Random.Range(0f, 1f);
			// After a successful roll, about 2% of rewards are big and the rest are small.
			if(chanceReward > 0.98f)
            {
				logic.RollForBigReward(itemPosition, true, true, 0);
				Instantiate(rewardEffect, itemPosition, Quaternion.identity);
			}else{
				logic.RollForSmallReward(itemPosition, true, true, 0f);
				Instantiate(rewardEffect, itemPosition, Quaternion.identity);
            }
		}else{
			myAudio.PlayOneShot(clearedSound, AudioListener.volume);
		}
	}

	public void EnemyKilled(GameObject g, Vector3 position)
	{
		enemiesTotal--;
		// Unsubscribing makes sure each enemy's death is counted only once.
		g.GetComponent<EnemyHealth>().OnDeath -= this.EnemyKilled;

		// Each kill has a 3% chance to drop a small reward at the enemy's centre.
		if(Random.Range(0f, 1f) > 0.97f){
			logic.RollForSmallReward(g.GetComponent<EnemyHealth>().GetCenter(), true, true, 0f);
		}

		if(enemiesTotal <= 0)
		{
			logic.music.changeMode(Music.Mode.Nothing);
			logic.memory.AddRoomTime(Time.timeSinceLevelLoad - enterTime);
            Debug.Log("time:" + (Time.timeSinceLevelLoad - enterTime));
            Debug.Log("perf:" + logic.memory.calculatePerformance(Time.timeSinceLevelLoad - enterTime));
            Debug.Log("total perf:" + logic.memory.averagePerformance);
            Debug.Log("health:" + logic.memory.healthC);


			logic.ChangeFogDensity(logic.defaultFog);

			OpenDoors();
            cleared = true;

			if (logic.memory.noDamage)
				logic.hud.ShowCrown("No Damage Taken");
			if (logic.memory.noMisses)
				logic.hud.ShowCrown("Accurate");
			if (logic.memory.critsOnly)
				logic.hud.ShowCrown("Crits Only");
			if (logic.memory.quick)
				logic.hud.ShowCrown("Quick");

            Invoke("GiveReward", 1f);
            // Mana regen boost is 5 × (1 + 0.5 × crowns) for 2 s; for example, 2 crowns give 10.
            logic.player.GetComponent<PlayerMana>().BoostManaRegen(5f*(1f+(logic.memory.crowns*0.5f)), 2f);
		}

	}

}
