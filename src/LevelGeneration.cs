/*
 * Builds a level as a random tree of rooms on a square grid and then populates it. MakeLevel
 * starts the Generate coroutine, which fills the Cell grid and lets CreateRooms grow the tree.
 * TweakRooms then assigns Treasure, Exit and Arena types, and BuildLevel instantiates one prefab
 * per room plus a secret room with a linked teleporter pair. AfterStart picks the secret buttons,
 * turns tagged marker objects into props, computes levelArea and raises OnGenerationFinished.
 * RoomsArray is the shared record every stage reads, and its first entry is the start room.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LevelGeneration : MonoBehaviour
{
    public delegate void GenerationEvent();

    /// <summary>
    /// Overwritten with roomsAmount in Generate, so the grid used for generation is square.
    /// </summary>
    private int gridWidth = 50;
    private int gridHeight = 50;
    /// <summary>
    /// Number of rooms CreateRooms tries to add beside the start room; it also sets the grid side,
    /// so 10 gives a 10×10 grid and at most 11 rooms.
    /// </summary>
    [Range(3, 20)] public int roomsAmount = 10;
    [HideInInspector] private readonly List<RoomPrefab> RoomsGOArray = new List<RoomPrefab>();
    /// <summary>
    /// Holds one entry per layout in the room prefab; it is filled in Awake and set back to true by
    /// resetDeck.
    /// </summary>
    [HideInInspector] public List<bool> layoutDeck = new List<bool>();
    public Transform roomPrefab;
    private Cell[,] Grid;
    [HideInInspector] public List<Room> RoomsArray;
    [HideInInspector] private List<Room> EmptyRoomsArray;
    public float roomSide = 30;
    private int roomNumber;
    private Map map;

    public GameObject pathfinder;
    private bool lastLevel;
    // spawn rates
    public int minChests = 1;
    public int maxChests = 1;
    public int minBoxes = 5;
    public int maxBoxes = 10;
    public int minVendingMachines = 1;
    public int maxVendingMachines = 2;
    public int maxSlotMachines = 1;
    public int minSlotMachines = 0;

    /// <summary>
    /// Running counts of spawned props; AfterStart compares them against the min values to force
    /// spawns until each minimum is reached.
    /// </summary>
    [HideInInspector] public int chests;
    [HideInInspector] public int boxes;
    [HideInInspector] public int machines;
    [HideInInspector] public int slotMachines;
    public int minEnemiesPerRoom = 3;
    public int maxEnemiesPerRoom = 6;
    public List<GameObject> enemies;
    public List<GameObject> enemiesChampions;
    public List<GameObject> decorations;

    public GenerationEvent OnGenerationFinished;

    private GameObject[] buttons;
    private GameManager gameManager;
    private Teleporter secretTeleporter;
    [HideInInspector] public Rect levelArea = new Rect(0, 0, 0, 0);

    public Vector3 playerStartPosition;
    public Color fogColor;
    [HideInInspector] public GameObject roomsHolder;

    private void Awake()
    {
        // Parent for every instantiated room, including the secret room.
        roomsHolder = new GameObject();
        var layouts = roomPrefab.GetComponent<RoomPrefab>().roomLayouts.Count;
        for (var i = 0; i < layouts; i++) layoutDeck.Add(true);
        // resetDeck writes by index, so the entries must be added first.
        resetDeck();
    }

    public void MakeLevel()
    {
        Debug.Log("Generation started");
        StartCoroutine(Generate());
    }

    private IEnumerator Generate()
    {
        gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        pathfinder = GameObject.FindGameObjectWithTag("DynamicAIGrid");
        gridWidth = roomsAmount;
        gridHeight = roomsAmount;
        Grid = new Cell[gridWidth, gridHeight];
        EmptyRoomsArray = new List<Room>();
        RoomsArray = new List<Room>();
        for (var i = 0; i < gridWidth; i++)
        for (var j = 0; j < gridHeight; j++)
        {
            var c = new Cell();
            c.x = i;
            c.y = j;
            Grid[i, j] = c;
        }

        CreateRooms();
        // TweakRooms runs after one end-of-frame wait, and AfterStart runs only once BuildLevel
        // has placed and filled every room.
        yield return new WaitForEndOfFrame();
        TweakRooms();

        // generate the rooms
        yield return StartCoroutine(BuildLevel());
        yield return new WaitForEndOfFrame();
        AfterStart();
    }

    public void resetDeck()
    {
        var layouts = roomPrefab.GetComponent<RoomPrefab>().roomLayouts.Count;
        // Expects layoutDeck to have at least as many entries as the prefab has layouts, which
        // Awake provides.
        for (var i = 0; i < layouts; i++) layoutDeck[i] = true;
    }

    private void TweakRooms()
    {
        UpdateEmptyRoomsList();
        // The start room is never Empty, so it is excluded. Ordering by -n puts the deepest rooms
        // first, Take(5) keeps up to five of them, and the Last of their Shuffle result becomes
        // Treasure.
        var r1 = EmptyRoomsArray.OrderBy(r => -r.n).Take(5).Shuffle().Last();
        r1.type = Room.RoomType.Treasure;
        // Refreshed because r1 is no longer Empty; otherwise r1 could also be picked as Exit.
        UpdateEmptyRoomsList();
        // The deepest remaining room becomes Exit; among equal n, OrderBy is stable, so the last
        // such room in RoomsArray order wins.
        var r2 = EmptyRoomsArray.OrderBy(r => r.n).Last();
        r2.type = Room.RoomType.Exit;

        UpdateEmptyRoomsList();
        foreach (var r in EmptyRoomsArray) r.type = Room.RoomType.Arena;
    }

    private Room PickRandomEmptyRoom()
    {
        UpdateEmptyRoomsList();
        // The integer Random.Range excludes its upper bound, so the index stays within 0..Count-1.
        var r = EmptyRoomsArray[UnityEngine.Random.Range(0, EmptyRoomsArray.Count)];
        return r;
    }

    private void UpdateEmptyRoomsList()
    {
        // EmptyRoomsArray is a snapshot, so it is rebuilt from RoomsArray whenever room types may
        // have changed.
        EmptyRoomsArray.Clear();
        foreach (var r in RoomsArray)
            if (r.type == Room.RoomType.Empty)
                EmptyRoomsArray.Add(r);
    }

    private IEnumerator BuildLevel()
    {
        foreach (var room in RoomsArray)
        {
            // Grid x maps to world x and grid y to negative z, each scaled by roomSide; with
            // roomSide 30, room (6,5) lands at (180, 0, -150) relative to this object.
            var go = Instantiate(roomPrefab,
                new Vector3(room.x * roomSide, 0, -room.y * roomSide) + transform.position,
                Quaternion.identity) as Transform;
            go.transform.parent = roomsHolder.transform;
            var r_script = go.GetComponent<RoomPrefab>();
            r_script.type = room.type;
            r_script.levelGeneration = this;
            // Doors are made one frame after the room is instantiated.
            yield return new WaitForEndOfFrame();
            foreach (var direction in room.directions)
            {
                r_script.MakeDoor(direction);
                // i is copied inside the direction loop, so it is set only for rooms with at least
                // one direction.
                r_script.i = room.i;
            }

            RoomsGOArray.Add(r_script);
        }
        // PlaceRoom stored the start room first, so index 0 is the start room.
        Room playerRoom = RoomsArray[0];

        var player = GameObject.FindGameObjectWithTag("Player");
        playerStartPosition = new Vector3(playerRoom.x * roomSide, 30, -playerRoom.y * roomSide) + transform.position;

        // The secret room is placed 150 units up and 3000 along z from the start room, outside the
        // grid area; it is added to RoomsGOArray so it gets filled too.
        var sgo = Instantiate(roomPrefab,
            new Vector3(playerRoom.x * roomSide, 150, -playerRoom.y * roomSide + 3000) + transform.position,
            Quaternion.identity) as Transform;
        sgo.transform.parent = roomsHolder.transform;
        var sr_script = sgo.GetComponent<RoomPrefab>();
        sr_script.type = Room.RoomType.Secret;
        sr_script.levelGeneration = this;
        RoomsGOArray.Add(sr_script);
        var _roomTeleporter =
            Instantiate(gameManager.teleporterPrefab,
                new Vector3(playerRoom.x * roomSide, 150, -playerRoom.y * roomSide + 3005) + transform.position,
                Quaternion.identity) as GameObject;
        // The partner teleporter sits 550 units below the start room, and this position does not
        // add transform.position.
        gameManager.secretTeleporter = Instantiate(gameManager.teleporterPrefab,
            new Vector3(playerRoom.x * roomSide, -550, -playerRoom.y * roomSide), Quaternion.identity) as GameObject;
        // Each teleporter's destination is the other one, which makes a two-way link.
        _roomTeleporter.GetComponent<Teleporter>().destination = gameManager.secretTeleporter.gameObject.transform;
        gameManager.secretTeleporter.GetComponent<Teleporter>().destination = _roomTeleporter.gameObject.transform;
        // Fill runs for each room, one per frame, after all rooms and doors exist.
        foreach (var r in RoomsGOArray)
        {
            r.Fill();
            yield return new WaitForEndOfFrame();
        }
    }

    private void Start()
    {
    }

    private void AfterStart()
    {
        // decide which buttons are going to be secret
        buttons = GameObject.FindGameObjectsWithTag("SecretButton");
        // With fewer tagged buttons than buttonAmount, every button is left as it was and none is
        // subscribed to ButtonFound.
        if (buttons.Count() >= gameManager.buttonAmount)
        {
            foreach (var b in buttons) b.SetActive(false);
            var secretButtons = new List<GameObject>(buttons.Shuffle().Take(gameManager.buttonAmount));
            foreach (var b in secretButtons)
            {
                b.SetActive(true);
                b.GetComponent<SecretButton>().Shot += gameManager.ButtonFound;
            }
        }

        // destroy all slots
        var specialPlaces = GameObject.FindGameObjectsWithTag("Special").ToList();
        // The shuffled markers are split in order into box, chest, vending and slot-machine slots.
        // RemoveRange uses the number actually taken, so a short list only leaves later groups
        // smaller: with 12 markers and the default maxima, boxes get 10, chests 1, vending
        // machines 1 and slot machines 0.
        specialPlaces = specialPlaces.Shuffle().ToList();
        var BoxSlots = new List<GameObject>(specialPlaces.Take(maxBoxes));
        specialPlaces.RemoveRange(0, BoxSlots.Count);
        var ChestSlots = new List<GameObject>(specialPlaces.Take(maxChests));
        specialPlaces.RemoveRange(0, ChestSlots.Count);
        var MachineSlots = new List<GameObject>(specialPlaces.Take(maxVendingMachines));
        specialPlaces.RemoveRange(0, MachineSlots.Count);
        var SlotMachineSlots = new List<GameObject>(specialPlaces.Take(maxSlotMachines));
        specialPlaces.RemoveRange(0, SlotMachineSlots.Count);
        foreach (var box in BoxSlots)
        {
            // A box spawns with 80% chance, but a spawn is forced while boxes is below minBoxes;
            // with boxes at 0 and minBoxes 5, the first five box slots always spawn. The marker is
            // destroyed either way.
            if (UnityEngine.Random.Range(0.0f, 1.0f) > 0.2f || boxes < minBoxes)
            {
                GameObject spawned = Instantiate(gameManager.boxPrefab,
                    Helpers.nailItToTheFloor(box.transform.position), box.transform.rotation) as GameObject;
                spawned.transform.parent = transform;
                boxes++;
            }

            Destroy(box.gameObject);
        }

        foreach (var chest in ChestSlots)
        {
            // A chest spawns with 60% chance and is forced until minChests is reached; about 5% of
            // spawned chests need no keys.
            if (UnityEngine.Random.Range(0.0f, 1.0f) > 0.4f || chests < minChests)
            {
                GameObject spawned = Instantiate(gameManager.chestPrefab,
                    Helpers.nailItToTheFloor(chest.transform.position), chest.transform.rotation) as GameObject;
                spawned.transform.parent = transform;
                chests++;
                if (UnityEngine.Random.Range(0.0f, 1.0f) > 0.95f)
                    spawned.GetComponent<Chest>().keysNeeded = 0;
            }

            Destroy(chest.gameObject);
        }

        foreach (var slot in MachineSlots)
        {
            if (UnityEngine.Random.Range(0.0f, 1.0f) > 0.4f || machines < minVendingMachines)
            {
                GameObject spawned = Instantiate(gameManager.machinePrefab,
                    Helpers.nailItToTheFloor(slot.transform.position), slot.transform.rotation) as GameObject;
                spawned.transform.parent = transform;
                var machine = spawned.GetComponent<VendingMachine>();
                var VMaxRNG = UnityEngine.Random.Range(0.0f, 1.0f);
                // Below 0.1 gives RandomUpgrade and below 0.5 Items; otherwise the type keeps the
                // prefab's value.
                if (VMaxRNG < 0.1) machine.myType = VendingMachine.MachineType.RandomUpgrade;
                else if (VMaxRNG < 0.5) machine.myType = VendingMachine.MachineType.Items;
                machines++;
            }

            Destroy(slot.gameObject);
        }

        foreach (var machine in SlotMachineSlots)
        {
            if (UnityEngine.Random.Range(0.0f, 1.0f) > 0.4f || slotMachines < minSlotMachines)
            {
                GameObject spawned = Instantiate(gameManager.slotMachinePrefab,
                    Helpers.nailItToTheFloor(machine.transform.position), machine.transform.rotation) as GameObject;
                spawned.transform.parent = transform;
                slotMachines++;
            }

            Destroy(machine.gameObject);
        }

        // Markers not assigned to any group are removed.
        foreach (var special in specialPlaces)
        {
            var ms = special.transform;
            Destroy(ms.gameObject);
        }
        
        var decorPlaces = GameObject.FindGameObjectsWithTag("Decor");
        foreach (var decorPlace in decorPlaces)
        {
            var ms = decorPlace.transform;
            // Object.Destroy is deferred until the end of the frame, so ms.position and
            // ms.rotation can still be read below.
            Destroy(ms.gameObject);
            // Half of the decor markers get a random decoration on average; when the decorations
            // list is empty, none spawn.
            if (UnityEngine.Random.Range(0.0f, 1.0f) > 0.5f && decorations.Count>0)
            {
                GameObject spawned = Instantiate(decorations[UnityEngine.Random.Range(0, decorations.Count)],
                    Helpers.nailItToTheFloor(ms.position), ms.rotation) as GameObject;
                spawned.transform.parent = transform;
            }
        }

        // get limits
        var minx = RoomsArray.Select(room => new {position = room.x}).Aggregate(
            (current, next) => current.position < next.position ? current : next).position * roomSide;
        // Each Aggregate keeps the smaller or larger grid coordinate and scales it by roomSide;
        // minx works the same way.
        var maxx = RoomsArray.Select(room => new {position = room.x}).Aggregate(
            (current, next) => current.position > next.position ? current : next).position * roomSide;
        var miny = RoomsArray.Select(room => new {position = room.y}).Aggregate(
            (current, next) => current.position < next.position ? current : next).position * roomSide;
        var maxy = RoomsArray.Select(room => new {position = room.y}).Aggregate(
            (current, next) => current.position > next.position ? current : next).position * roomSide;
        // make limits
        levelArea = new Rect(minx - roomSide / 2, -(miny - roomSide / 2), maxx - minx + roomSide,
            -(maxy - miny + roomSide));

        // levelArea spans the room centres plus half a room on every side, with y negated and a
        // negative height to match the -z layout. Rooms with x 4–7, y 3–6 and roomSide 30 give
        // Rect(105, -75, 120, -120), covering x 105..225 and z -75..-195 relative to this object;
        // the corners add transform.position for the cyan outline.
        var p0 = new Vector3(levelArea.left, 0, levelArea.top) + transform.position;
        var p1 = new Vector3(levelArea.right, 0, levelArea.top) + transform.position;
        var p3 = new Vector3(levelArea.right, 0, levelArea.bottom) + transform.position;
        var p2 = new Vector3(levelArea.left, 0, levelArea.bottom) + transform.position;
        Debug.DrawLine(p0, p1, Color.cyan, 99999);
        Debug.DrawLine(p1, p3, Color.cyan, 99999);
        Debug.DrawLine(p3, p2, Color.cyan, 99999);
        Debug.DrawLine(p2, p0, Color.cyan, 99999);

        // fire OnGenerationFinished on level load event
        if (OnGenerationFinished != null)
        {
            // Invoked only when there is a subscriber, and the finish message is logged only then.
            OnGenerationFinished();
            Debug.Log("Generation finished");
        }
    }

    private void PlaceRoom(Room newRoom)
    {
        RoomsArray.Add(newRoom);
        // i records the room's index in RoomsArray, while roomNumber only counts placements.
        newRoom.i = RoomsArray.Count - 1;
        roomNumber++;
        setToRoom(newRoom.x, newRoom.y, newRoom);
    }

    // LEVELING
    private void setToRoom(int x, int y, Room room)
    {
        // Only indexes from 1 to size-1 count as inside; a room outside that range stays in
        // RoomsArray, but no cell is marked for it.
        if (y < gridHeight && x < gridWidth && y > 0 && x > 0)
        {
            var cell = Grid[x, y];
            cell.room = room;
            cell.occupied = true;
        }
        else
        {
            Debug.Log("failed to create empty cell - out of grid");
        }
    }

    private bool checkCell(int x, int y)
    {
        // Returns true only for an unoccupied cell in range, with row and column 0 counted as
        // outside, as in setToRoom.
        if (x < gridWidth && y < gridHeight && y > 0 && x > 0)
        {
            var cell = Grid[x, y];
            return !cell.occupied;
        }

        return false;
    }

    private void CreateRooms()
    {
        //setup first room 
        var startingRoom = new Room();
        startingRoom.n = 0;
        // The start room goes to the grid centre, for example (5,5) when roomsAmount is 10, and
        // its n of 0 is the base for depth.
        startingRoom.x = gridHeight / 2;
        startingRoom.y = gridWidth / 2;
        startingRoom.type = Room.RoomType.Start;
        PlaceRoom(startingRoom);

        int i = 0;
        int newdir = 0;
        var newRoom = new Room();
        var CurrentRoom = new Room();
        // Each pass attaches one new room to a randomly chosen existing room, so the layout forms
        // a branching tree.
        for (; i < roomsAmount; i++)
        {
            var k = 0;
            var j = 0;
            var safeToPlace = false;
            var attempts = 0;
            while (safeToPlace == false)
            {
                attempts++;
                // After 20 failed tries the whole method returns, leaving fewer rooms than
                // roomsAmount.
                if (attempts > 20)
                {
                    Debug.Log("canceled");
                    return;
                }

                CurrentRoom = RoomsArray[UnityEngine.Random.Range(0, RoomsArray.Count)];
                newRoom = new Room();
                // n counts the steps from the start room along the tree.
                newRoom.n = CurrentRoom.n + 1;
                newdir = UnityEngine.Random.Range(0, 4);
                // Direction codes: 0 is y-1, 1 is x+1, 2 is y+1 and 3 is x-1.
                switch (newdir)
                {
                    case 0:
                        j = -1;
                        k = 0;
                        break;
                    case 1:
                        j = 0;
                        k = 1;
                        break;
                    case 2:
                        j = 1;
                        k = 0;
                        break;
                    case 3:
                        j = 0;
                        k = -1;
                        break;
                    default:
                        break;
                }

                newRoom.x = CurrentRoom.x + k;
                newRoom.y = CurrentRoom.y + j;
                if (checkCell(newRoom.x, newRoom.y))
                {
                    safeToPlace = true;
                }
                else
                {
                }
            }

            // The parent gets the chosen code and the child gets the opposite one (0↔2, 1↔3), so
            // both rooms record the shared side; picking 1 from (5,5) places the child at (6,5),
            // gives the parent 1 and gives the child 3.
            CurrentRoom.directions.Add(newdir);
            switch (newdir)
            {
                case 0:
                    newRoom.directions.Add(2);
                    break;
                case 1:
                    newRoom.directions.Add(3);
                    break;
                case 2:
                    newRoom.directions.Add(0);
                    break;
                case 3:
                    newRoom.directions.Add(1);
                    break;
                default:
                    break;
            }

            PlaceRoom(newRoom);
        }
    }
}
