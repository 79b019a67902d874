/*
 * Draws a rotating minimap of the room grid with Unity's immediate-mode GUI, centered on the
 * player and opened or closed with the Inventory button. Start finds the player, applies the
 * compass upgrade and collects the tagged objects to show, and Update refreshes those lists from
 * time to time. OnGUI turns world x and z into map pixels relative to this object's position and
 * turns the map against the player's yaw. It then draws doors, room tiles, type icons and object
 * icons in that order. Objects show only inside visited rooms unless markings are revealed, which
 * also draws every room.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Map : MonoBehaviour
{
    /// <summary>
    /// Each room is placed by its integer x and y grid cell. Its discovered, visited and showDoors
    /// flags decide how much of it is drawn.
    /// </summary>
    public List<Room> RoomsArray;

    public Texture2D roomImage, roomImageGray, playerImage,doorImage,startImage,exitImage;
    public Texture2D treasureImage,shopImage,slotMachineImage;
    public Texture2D chestImage,healthImage,manaImage,coinImage,keyImage,ammoImage,eyeImage,itemImage;
    public Texture2D doorImageGray;



    private Vector2 mapOffset;
    /// <summary>
    /// realRoomWidth is the world length of one grid cell and divides world offsets into cells.
    /// spaceBetweenRooms is the pixel size of a cell and is recomputed from the room texture, so an
    /// inspector value does not last.
    /// </summary>
    public float realRoomWidth, spaceBetweenRooms;
    private GameObject player;
    private float rotAngle;
    Vector2 playerPos2D;
    public float scale = 0.25f;

    Vector2 mapPos;
    bool showMap;
    bool showMarkings;
    Rect mask;
    List<Transform> shops;
    List<Transform> slotMachines;
    List<Transform> chests;
    List<Transform> resources;
    List<Transform> eyes;

    List<Transform> items;

    List<Transform> health;

    List<Transform> mana;

    List<Transform> keys;
    List<Transform> ammo;

    List<Transform> coins;
    bool centered = true;
    /// <summary>
    /// When set, the object lists are refreshed every 50 frames and on each toggle even without
    /// markings, so icons appear for rooms visited later.
    /// </summary>
    public bool updateAlways;
    public Texture2D weaponImage;
    List<Transform> weapons = new List<Transform>();
    // Use this for initialization
    void Awake()
    {
    }

    public void Reveal()
    {
        // Marks every room discovered and shows its grey doors, so the whole layout is drawn even
        // where the player has not been.
        foreach (var e in RoomsArray) { e.discovered = true; e.showDoors = true;} 
    }
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        PlayerStats stats = player.GetComponent<PlayerStats>();
        // The compass upgrade is checked only once at start. It reveals both the layout and the
        // object markings.
        if (stats.haveUpgrade(ItemUpgrade.UpgradeTypes.Compass))
        {
            revealMarkings();
            Reveal();
        }
        // Fills the icon lists before the first draw. Without this, DrawObjectsOfInterest would
        // only see null lists and skip them.
        UpdateObjectsOfInterest();
        spaceBetweenRooms = roomImage.width * scale;
        mapPos = new Vector2(Screen.width / 2, Screen.height / 2);
    }

    // Update is called once per frame
    void Update()
    {
        // The tag searches are costly, so refreshing happens on one frame in fifty, about once a
        // second at 50 frames per second.
        if (Time.frameCount % 50 == 0)
        {
            if (updateAlways || showMarkings)
            {
                UpdateObjectsOfInterest();
            }
        }
        // Escape only closes the map, while Inventory both opens and closes it.
        if (Input.GetKeyDown(KeyCode.Escape) && showMap)
        {
            showMap = false;
        }
        if (InputHandler.GetButtonDownInGame("Inventory"))
        {
            showMap = !showMap;
            if (updateAlways || showMarkings)
            {
                UpdateObjectsOfInterest();
            }
        }
    }

    public void revealMarkings()
    {
        showMarkings = true;
    }

    void OnGUI()
    {
        // A higher depth puts the map behind GUI elements drawn with a lower depth.
        GUI.depth = 3;

        if (showMap)
        {
            if (RoomsArray == null)
                return;
            mapPos = new Vector2(Screen.width / 2, Screen.height / 2);
            // World x maps to map x and world -z maps to map y, because screen y grows downward.
            // Half a cell is added so that the centre of cell 0 is at the pixel centre. For
            // example, realRoomWidth 20, spacing 64 and the player 30 units east give 30/20*64+32
            // = 128.
            playerPos2D = new Vector2((player.transform.position.x - transform.position.x) / realRoomWidth * spaceBetweenRooms + spaceBetweenRooms / 2, (-player.transform.position.z + transform.position.z) / realRoomWidth * spaceBetweenRooms + spaceBetweenRooms / 2);
            rotAngle = player.transform.rotation.eulerAngles.y;
            // Shifts the map so the player's map position lands on the screen centre.
            mapOffset = (-playerPos2D) + mapPos;
            spaceBetweenRooms = roomImage.height * scale;
            // Rotating by the negative yaw makes the map turn with the player. Every label until
            // the reverse rotation is drawn in this rotated frame.
            GUIUtility.RotateAroundPivot(-rotAngle, mapPos);
            // Doors are drawn in their own pass before the room tiles, so the tiles cover their
            // inner halves and only the outer part sticks out between rooms.
            foreach (Room r in RoomsArray)
            {
                if (r.discovered || showMarkings)
                {
                    Rect rect = new Rect(r.x * spaceBetweenRooms + mapOffset.x, r.y * spaceBetweenRooms + mapOffset.y, roomImage.width * scale, roomImage.width * scale);
                    if (r.visited)
                    {
                        foreach (int direction in r.directions)
                        {
                            Vector2 dirVector = new Vector2();
                            // Direction 0 is up, 1 right, 2 down and 3 left on the map. Any other
                            // value leaves the vector at zero and puts the door at the room's
                            // centre.
                            switch (direction)
                            {
                                case 0:
                                    dirVector.y = -1; break;
                                case 1:
                                    dirVector.x = 1; break;
                                case 2:
                                    dirVector.y = 1; break;
                                case 3:
                                    dirVector.x = -1; break;
                            }
                            // The door centre is the cell centre moved half a cell toward the
                            // direction, which is the shared edge with the neighbour. With spacing
                            // 64, room x 2, zero offset and direction 1, the centre is at
                            // 128+32+32 = 192, the room's right edge. Half the door width is
                            // subtracted on both axes.
                            GUI.Label(new Rect(mapOffset.x + (r.x * spaceBetweenRooms) - doorImage.width / 2 * scale + dirVector.x * spaceBetweenRooms / 2 + spaceBetweenRooms / 2,
                                mapOffset.y + (r.y * spaceBetweenRooms) - doorImage.width / 2 * scale + dirVector.y * spaceBetweenRooms / 2 + spaceBetweenRooms / 2,
                                 doorImage.width * scale,
                                 doorImage.height * scale), doorImage);
                        }
                    }
                    else if (r.showDoors)
                    {
                        // Discovered but unvisited rooms with showDoors get grey doors. Other
                        // unvisited rooms show no doors.
                        foreach (int direction in r.directions)
                        {
                            Vector2 dirVector = new Vector2();
                            switch (direction)
                            {
                                case 0:
                                    dirVector.y = -1; break;
                                case 1:
                                    dirVector.x = 1; break;
                                case 2:
                                    dirVector.y = 1; break;
                                case 3:
                                    dirVector.x = -1; break;
                            }
                            GUI.Label(new Rect(mapOffset.x + (r.x * spaceBetweenRooms) - doorImage.width / 2 * scale + dirVector.x * spaceBetweenRooms / 2 + spaceBetweenRooms / 2,
                                mapOffset.y + (r.y * spaceBetweenRooms) - doorImage.width / 2 * scale + dirVector.y * spaceBetweenRooms / 2 + spaceBetweenRooms / 2,
                                 doorImage.width * scale,
                                 doorImage.height * scale), doorImageGray);
                        }
                    }
                }
            }
            // This second pass draws tiles over the doors.
            foreach (Room r in RoomsArray)
            {
                if (r.discovered || showMarkings)
                {
                    Rect rect = new Rect(r.x * spaceBetweenRooms + mapOffset.x, r.y * spaceBetweenRooms + mapOffset.y, roomImage.width * scale, roomImage.width * scale);

                    // A room shown only because markings are revealed, and neither discovered nor
                    // visited, gets no base tile. Only its type icon is drawn.
                    if (r.discovered && !r.visited)
                    {
                        GUI.Label(rect, roomImageGray);
                    }
                    else if (r.visited)
                    {
                        GUI.Label(rect, roomImage);
                    }
                    // Start, exit and treasure icons are overlaid on the tile. Other room types
                    // get no icon.
                    switch (r.type)
                    {
                        case Room.RoomType.Start:
                            GUI.Label(rect, startImage);
                            break;
                        case Room.RoomType.Exit:
                            GUI.Label(rect, exitImage);
                            break;
                        case Room.RoomType.Treasure:
                            GUI.Label(rect, treasureImage);
                            break;
                        default:
                            break;
                    }
                }
            }
            // Object icons come after the rooms so they sit on top of the tiles.
            if (centered)
            {
                DrawObjectsOfInterest(shops, shopImage);
                DrawObjectsOfInterest(slotMachines, slotMachineImage);
                DrawObjectsOfInterest(chests, chestImage);
                DrawObjectsOfInterest(items, itemImage);
                DrawObjectsOfInterest(eyes, eyeImage);
                DrawObjectsOfInterest(coins, coinImage);
                DrawObjectsOfInterest(health, healthImage);
                DrawObjectsOfInterest(mana, manaImage);
                DrawObjectsOfInterest(ammo, ammoImage);
                DrawObjectsOfInterest(keys, keyImage);
                DrawObjectsOfInterest(weapons, weaponImage);
            }
            // Undoes the map rotation, so the player arrow is drawn upright at the screen centre
            // and always points up.
            GUIUtility.RotateAroundPivot(rotAngle, mapPos);
            GUI.Label(new Rect(mapPos.x - playerImage.width / 2 * scale, mapPos.y - playerImage.height / 2 * scale, playerImage.width * scale, playerImage.height * scale), playerImage);
        }
    }

    /// <summary>
    /// Uses the same world-to-map conversion as the player, then subtracts half the icon size so
    /// the icon is centred on the object.
    /// </summary>
    void DrawObjectsOfInterest(IEnumerable list, Texture image)
    {
        if (list != null)
        {
            foreach (Transform s in list)
            {
                // Unity's bool conversion is false for destroyed objects, so things picked up
                // since the last refresh are skipped rather than throwing.
                if (s)
                {
                    Vector2 iconPos = new Vector2((s.position.x - transform.position.x) / realRoomWidth * spaceBetweenRooms + spaceBetweenRooms / 2 + mapOffset.x - image.width / 2 * scale, ((-s.position.z) + transform.position.z) / realRoomWidth * spaceBetweenRooms + spaceBetweenRooms / 2 + mapOffset.y - image.height / 2 * scale);
                    GUI.Label(new Rect(iconPos.x, iconPos.y, image.width * scale, image.height * scale), image);
                }
            }
        }
    }

    List<Transform> FindObjectsOfInterest(string tag)
    {
        GameObject[] objs = GameObject.FindGameObjectsWithTag(tag);
        List<Transform> trns = new List<Transform>();
        foreach (GameObject o in objs)
        {
            // With markings revealed, every tagged object is kept whatever room it is in.
            if (showMarkings)
            {
                trns.Add(o.transform);
            }
            else
            {
                // The cell index is Ceil((offset - w/2)/w). With w = 10, an offset of 12 gives
                // ceil(0.7) = 1 and an offset of 4 gives ceil(-0.1) = 0. So cell k covers offsets
                // above k*w-5 up to k*w+5. The z result is negated to match the map's downward y.
                Vector2 gridPos = new Vector2(Mathf.Ceil((o.transform.position.x - transform.position.x - realRoomWidth / 2) / realRoomWidth), -Mathf.Ceil((o.transform.position.z - transform.position.z - realRoomWidth / 2) / realRoomWidth));
                // Only visited rooms count. SingleOrDefault throws if two visited rooms share the
                // same cell.
                Room room = RoomsArray.Where(r2 => r2.visited == true).SingleOrDefault(r => (r.x == gridPos.x && r.y == gridPos.y));
                if (room != null)
                {
                    trns.Add(o.transform);
                }
            }
        }
        return trns;
    }

    public void UpdateObjectsOfInterest()
    {

        shops = FindObjectsOfInterest("VendingMachine");
        slotMachines = FindObjectsOfInterest("SlotMachine");
        chests = FindObjectsOfInterest("Chest");
        items = FindObjectsOfInterest("ItemUpgrade");
        weapons = FindObjectsOfInterest("Weapon");
        eyes = FindObjectsOfInterest("ItemAbility");
        resources = FindObjectsOfInterest("Resource");
        // Every object tagged Resource must carry a Resource component, or these filters throw on
        // a null component.
        health = resources.Where(r => r.GetComponent<Resource>().resourceType == Resource.Type.Health).ToList();
        mana = resources.Where(r => r.GetComponent<Resource>().resourceType == Resource.Type.Mana).ToList();
        // Several resource types are merged under the single ammo icon, each object once.
        ammo = resources.Where(r => r.GetComponent<Resource>().resourceType == Resource.Type.Grenades).
                Concat(resources.Where(r => r.GetComponent<Resource>().resourceType == Resource.Type.Bullets)).
                Concat(resources.Where(r => r.GetComponent<Resource>().resourceType == Resource.Type.Shells)).
                Concat(resources.Where(r => r.GetComponent<Resource>().resourceType == Resource.Type.Cannonballs)).
                Concat(resources.Where(r => r.GetComponent<Resource>().resourceType == Resource.Type.Energy)).
                Concat(resources.Where(r => r.GetComponent<Resource>().resourceType == Resource.Type.Fuel)).
                Concat(resources.Where(r => r.GetComponent<Resource>().resourceType == Resource.Type.Grenades)).Distinct().ToList();
        keys = resources.Where(r => r.GetComponent<Resource>().resourceType == Resource.Type.Key).ToList();
        coins = resources.Where(r => r.GetComponent<Resource>().resourceType == Resource.Type.Coin).ToList();
    }

}
