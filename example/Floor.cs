// The floors of a run, as their scene files hold them: the level's managers, the room prefab that
// LevelGeneration lays out, the objects it places, the items it hands out, and the player.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// There are five floor scene names, in order.
    /// </summary>
    public static readonly string[] Levels = { "Floor 00", "Floor 01", "Floor 02", "Floor 03", "Floor 04" };

    // Level geometry, interactive objects (chests, machines, boxes, eggs), pickups and trigger
    // volumes; the layers the game's raycasts and masks look for.
    public const int GeometryLayer = 18;
    public const int InteractiveLayer = 9;
    public const int ItemLayer = 11;
    public const int VolumeLayer = 20;
    /// <summary>
    /// The room side of 30 drives the floor, walls, doors, the A* grid and the map's room width.
    /// </summary>
    const float RoomSide = 30f;

    // The pickups and effects a floor hands out, shared by the managers and the player.
    sealed class Items
    {
        /// <summary>
        /// Each list holds one pickup for each enum value that FloorItems walks.
        /// </summary>
        public readonly List<GameObject> rewards = new List<GameObject>();
        public readonly List<GameObject> weapons = new List<GameObject>();
        public readonly List<Resource> resources = new List<Resource>();
        /// <summary>
        /// Only resource types after Key go here. Each is keyed by its type.
        /// </summary>
        public readonly Dictionary<Resource.Type, Resource> ammo = new Dictionary<Resource.Type, Resource>();
        public GameObject eye;
        public GameObject fire;
        public GameObject lightning;
        public GameObject explosion;
    }

    static void Floor()
    {
        // The items are built first because the managers, the abilities and the player all read
        // from them.
        Items items = FloorItems();

        GameObject managers = new GameObject("GameManager");
        managers.tag = "GameManager";
        GameManager manager = managers.AddComponent<GameManager>();
        manager.rewardItems = items.rewards;
        manager.weaponItems = items.weapons;
        manager.resourceItems = items.resources;
        manager.teleporterPrefab = Teleporter();
        // The box is a Special tagged "Destructable" and only becomes breakable through the
        // Destructable added next.
        manager.boxPrefab = Special("Box", "Destructable", new Vector3(1f, 1f, 1f));
        Destructable box = manager.boxPrefab.AddComponent<Destructable>();
        box.deathSound = new AudioClip { name = "Break" };
        manager.chestPrefab = Chest();
        manager.machinePrefab = Special("Vending Machine", "VendingMachine", new Vector3(1.5f, 2.5f, 1f));
        // The vending machine's spawn point is two units in front of its pivot, the same as the
        // slot machine's.
        manager.machinePrefab.AddComponent<VendingMachine>().spawn = Make("Spawn", manager.machinePrefab).transform;
        manager.machinePrefab.GetComponent<VendingMachine>().spawn.localPosition = new Vector3(0f, 0f, 2f);
        manager.slotMachinePrefab = SlotMachine();
        manager.eggPrefab = Egg();
        manager.lightningSpawn = Effect("Lightning Spawn", 1f);
        manager.lightningSpawn.AddComponent<LineRenderer>();
        manager.lightningSpawn.AddComponent<LightningEffect>();
        Music music = managers.AddComponent<Music>();
        // One 60-second ambient clip is added to the track list.
        music.ambientTracks.Add(new AudioClip { name = "Ambient", length = 60f });
        music.exitLoop = new AudioClip { name = "Exit Loop" };

        GameObject generation = new GameObject("Level Generation");
        generation.tag = "LevelGeneration";
        LevelGeneration level = generation.AddComponent<LevelGeneration>();
        List<GameObject> champions;
        // Enemies fills in champions through the out parameter. That must happen before Room,
        // which takes champions[0].
        level.enemies = Enemies(out champions);
        level.enemiesChampions = champions;
        level.roomPrefab = Room(champions[0]).transform;
        level.roomSide = RoomSide;
        level.fogColor = Color.gray;
        level.decorations = Decorations();

        GameObject grid = new GameObject("Dynamic AI Grid");
        grid.tag = "DynamicAIGrid";
        AstarPath astar = grid.AddComponent<AstarPath>();
        // The centre (150, 0, -150) and size 300 × 300 make a grid covering x from 0 to 300 and z
        // from -300 to 0, a 10 × 10 block of 30-unit rooms.
        astar.center = new Vector3(RoomSide * 5f, 0f, -RoomSide * 5f);
        astar.size = new Vector2(RoomSide * 10f, RoomSide * 10f);

        GameObject mapObject = new GameObject("Map");
        mapObject.tag = "Map";
        Map map = mapObject.AddComponent<Map>();
        map.realRoomWidth = RoomSide;
        // Reflection visits every public field of Map. Each one of type Texture2D gets a new 64 ×
        // 64 texture named after the field. Fields of any other type are left alone.
        foreach (FieldInfo field in typeof(Map).GetFields())
        {
            if (field.FieldType == typeof(Texture2D))
            {
                field.SetValue(map, new Texture2D(64, 64) { name = field.Name });
            }
        }

        GameObject hud = new GameObject("HUD");
        hud.tag = "HUD";
        hud.AddComponent<HUD>();
        // The menu's background is a child holding a GUITexture.
        Menu menu = new GameObject("Menu").AddComponent<Menu>();
        menu.bg = Make("Background", menu.gameObject);
        menu.bg.AddComponent<GUITexture>();
        new GameObject("Exploder").AddComponent<ExploderObject>();

        // The player is made last, after every manager exists, and is given the same items.
        Player(items);
    }

    static GameObject Effect(string name, float time)
    {
        GameObject effect = Engine.Prefab(name);
        // Every effect removes itself after the time given: 1 for most effects, 0.5 for the sentry
        // hit.
        effect.AddComponent<DestroyAfter>().time = time;
        return effect;
    }

    // A solid box of level geometry, sized by its scale.
    static GameObject Box(string name, GameObject parent, Vector3 position, Vector3 size, int layer = GeometryLayer)
    {
        // The size goes into the scale, so the default unit BoxCollider and the mesh both stretch
        // to it. Position and scale are both local to the parent.
        GameObject box = Make(name, parent);
        box.layer = layer;
        box.transform.localPosition = position;
        box.transform.localScale = size;
        box.AddComponent<BoxCollider>();
        box.AddComponent<MeshRenderer>();
        return box;
    }

    static BoxCollider Volume(GameObject go, Vector3 center, Vector3 size)
    {
        // The whole object moves to VolumeLayer, not just the collider. This covers the room root,
        // the teleporter, the egg alarm, the exit, the tar and the start triggers.
        go.layer = VolumeLayer;
        BoxCollider volume = go.AddComponent<BoxCollider>();
        volume.isTrigger = true;
        volume.center = center;
        volume.size = size;
        return volume;
    }

    // A chest, machine or box: a solid, tagged object on the layer that "Use" looks at.
    static GameObject Special(string name, string tag, Vector3 size)
    {
        GameObject special = Engine.Prefab(name);
        special.layer = InteractiveLayer;
        // An empty tag leaves the prefab's tag as it was.
        if (tag.Length > 0)
        {
            special.tag = tag;
        }
        BoxCollider box = special.AddComponent<BoxCollider>();
        box.size = size;
        // Raising the centre by half the height puts the bottom of the box at the pivot. For a
        // height of 2.5 the centre is at 1.25 and the box spans 0 to 2.5.
        box.center = Vector3.up * size.y / 2f;
        special.AddComponent<MeshRenderer>();
        return special;
    }

    static GameObject Chest()
    {
        GameObject go = Special("Chest", "Chest", new Vector3(1.5f, 1f, 1f));
        go.AddComponent<AudioSource>();
        Chest chest = go.AddComponent<Chest>();
        chest.anim = go.AddComponent<Animation>();
        chest.anim.AddClip(Clip("open", 1f), "open");
        // The lock is a child with a Rigidbody, so the chest holds it as a body.
        chest.chestLock = Make("Lock", go).AddComponent<Rigidbody>();
        return go;
    }

    static GameObject SlotMachine()
    {
        GameObject go = Special("Slot Machine", "SlotMachine", new Vector3(1.5f, 2.5f, 1f));
        SlotMachine slot = go.AddComponent<SlotMachine>();
        slot.spawn = Make("Spawn", go).transform;
        slot.spawn.localPosition = new Vector3(0f, 0f, 2f);
        // Single and multiple spawns share one transform, two units in front.
        slot.spawnMultipleCenter = slot.spawn;
        slot.sphere = Make("Sphere", go);
        return go;
    }

    static GameObject Teleporter()
    {
        GameObject go = Engine.Prefab("Teleporter");
        // A column from the pad up past the height it drops the player from, so the player lands
        // inside the destination's column and no new entry sends it back.
        Volume(go, new Vector3(0f, 16f, 0f), new Vector3(3f, 34f, 3f));
        // The Teleporter script sits on the same object as its volume.
        go.AddComponent<Teleporter>();
        Make("Pad", go).AddComponent<MeshRenderer>();
        return go;
    }

    static GameObject Egg()
    {
        GameObject go = Engine.Prefab("Egg");
        go.layer = InteractiveLayer;
        go.AddComponent<SphereCollider>();
        go.AddComponent<AudioSource>();
        EnemySpawnerEgg egg = go.AddComponent<EnemySpawnerEgg>();
        egg.egg = Make("Shell", go);
        egg.egg.AddComponent<MeshRenderer>();
        egg.eggCracked = Make("Cracked Shell", go);
        egg.eggCracked.AddComponent<MeshRenderer>();
        egg.portrait = Make("Portrait", go).AddComponent<MeshRenderer>();
        // A pad on the floor around the egg that a player stepping close treads on.
        GameObject alarm = Make("Alarm", go);
        // The alarm spans 4 × 4 around the egg and only 0.3 above and below its pivot.
        Volume(alarm, Vector3.zero, new Vector3(4f, 0.6f, 4f));
        // The egg listens to the alarm's SimpleTrigger, not to its own SphereCollider.
        egg.trigger = alarm.AddComponent<SimpleTrigger>();
        return go;
    }

    // A pickup: a trigger on the item layer that the player walks into or looks at.
    static T Pickup<T>(string name, string tag) where T : Collectable
    {
        GameObject go = Engine.Prefab(name);
        go.tag = tag;
        go.layer = ItemLayer;
        // The collider is a trigger, so the player passes through pickups instead of bumping into
        // them.
        go.AddComponent<SphereCollider>().isTrigger = true;
        go.AddComponent<MeshRenderer>();
        T item = go.AddComponent<T>();
        // The item name is the prefab name. For a resource or weapon pickup this is the enum
        // value's name.
        item.itemName = name;
        return item;
    }

    /// <summary>
    /// This table maps each upgrade type to a short description, 18 of them.
    /// </summary>
    static readonly Dictionary<ItemUpgrade.UpgradeTypes, string> UpgradeDescriptions = new Dictionary<ItemUpgrade.UpgradeTypes, string>
    {
        { ItemUpgrade.UpgradeTypes.MaxHp, "more health" },
        { ItemUpgrade.UpgradeTypes.MaxMana, "more mana" },
        { ItemUpgrade.UpgradeTypes.ManaRegen, "mana comes back faster" },
        { ItemUpgrade.UpgradeTypes.JumpHeight, "jump higher" },
        { ItemUpgrade.UpgradeTypes.Speed, "run faster" },
        { ItemUpgrade.UpgradeTypes.AirJump, "jump again in the air" },
        { ItemUpgrade.UpgradeTypes.Compass, "the map shows everything" },
        { ItemUpgrade.UpgradeTypes.Jetpack, "hold jump to fly" },
        { ItemUpgrade.UpgradeTypes.DarkCoin, "a pile of coins" },
        { ItemUpgrade.UpgradeTypes.DarkKey, "a bunch of keys" },
        { ItemUpgrade.UpgradeTypes.Xray, "see what the eggs hold" },
        { ItemUpgrade.UpgradeTypes.ShootFaster, "guns fire faster" },
        { ItemUpgrade.UpgradeTypes.Lighter, "set things around you on fire" },
        { ItemUpgrade.UpgradeTypes.Greedy, "spending may cost nothing" },
        { ItemUpgrade.UpgradeTypes.CoinsForHp, "getting hurt pays coins" },
        { ItemUpgrade.UpgradeTypes.DamageDiceRoll, "getting hurt drops a pickup" },
        { ItemUpgrade.UpgradeTypes.DeathSave, "cheat death once" },
        { ItemUpgrade.UpgradeTypes.AlwaysLoot, "every cleared room gives a reward" }
    };

    static Items FloorItems()
    {
        Items items = new Items();
        items.fire = Engine.Prefab("Fire");
        items.fire.AddComponent<ParticleSystem>();
        items.lightning = Engine.Prefab("Lightning");
        items.lightning.AddComponent<Lightning>();
        items.explosion = Explosion("Explosion", 6f);
        // Enum values come in declaration order. Every type up to Key becomes a resource pickup,
        // and every later type becomes an ammo pickup of 10. The split depends on the order of
        // Resource.Type.
        foreach (Resource.Type type in System.Enum.GetValues(typeof(Resource.Type)))
        {
            Resource resource = Pickup<Resource>(type.ToString(), "Resource");
            resource.resourceType = type;
            if (type <= Resource.Type.Key)
            {
                items.resources.Add(resource);
            }
            else
            {
                resource.amount = 10;
                items.ammo[type] = resource;
            }
        }
        foreach (ItemUpgrade.UpgradeTypes type in System.Enum.GetValues(typeof(ItemUpgrade.UpgradeTypes)))
        {
            // Each upgrade type gives one reward, in enum order.
            items.rewards.Add(Upgrade(type).gameObject);
        }
        SkillContainer eye = Pickup<SkillContainer>("Eye", "ItemAbility");
        eye.eyeMesh = Make("Eye Mesh", eye.gameObject);
        // The eye mesh starts with two empty material slots.
        eye.eyeMesh.AddComponent<MeshRenderer>().sharedMaterials = new Material[2];
        items.eye = eye.gameObject;
        // The eye is added last, so it comes after every upgrade in the rewards list.
        items.rewards.Add(items.eye);
        foreach (ItemWeapon.Type type in System.Enum.GetValues(typeof(ItemWeapon.Type)))
        {
            // There is one weapon pickup for each ItemWeapon.Type, tagged "Weapon".
            ItemWeapon weapon = Pickup<ItemWeapon>(type.ToString(), "Weapon");
            weapon.type = type;
            items.weapons.Add(weapon.gameObject);
        }
        return items;
    }

    static readonly string[] Sides = { "North", "East", "South", "West" };

    // A box across side d of a room (0 north, +z; 1 east, +x; 2 south; 3 west), width long and
    // centred offset along the side.
    static Transform Side(string name, GameObject parent, int d, float width, float offset)
    {
        // The normal for d is forward turned d × 90 degrees about y: d 0 gives (0, 0, 1), 1 gives
        // (1, 0, 0), 2 gives (0, 0, -1) and 3 gives (-1, 0, 0). The Abs calls make along and
        // across unsigned axes.
        Vector3 normal = Quaternion.Euler(0f, d * 90f, 0f) * Vector3.forward;
        Vector3 along = new Vector3(Mathf.Abs(normal.z), 0f, Mathf.Abs(normal.x));
        Vector3 across = new Vector3(Mathf.Abs(normal.x), 0f, Mathf.Abs(normal.z));
        // The box is 1 thick and 10 tall, centred 5 up, so it spans 0 to 10. For the east pillar
        // at -8.75 with width 12.5, the centre is (15, 5, -8.75) and it covers z from -15 to -2.5.
        // The pair leaves a gap of 5 between -2.5 and 2.5, which is the door's width.
        return Box(name + " " + Sides[d], parent, normal * RoomSide / 2f + along * offset + Vector3.up * 5f, along * width + across + Vector3.up * 10f).transform;
    }

    // The room prefab: floor, walls, arches, doors and the layouts that Fill picks from.
    static GameObject Room(GameObject boss)
    {
        GameObject go = Engine.Prefab("Room");
        // The room volume is 26 × 20 × 26 centred 9 up. It spans y from -1 to 19 and stays 2
        // inside each wall.
        Volume(go, new Vector3(0f, 9f, 0f), new Vector3(RoomSide - 4f, 20f, RoomSide - 4f));
        RoomPrefab room = go.AddComponent<RoomPrefab>();
        room.wallpapers.Add(new Material((Shader)null) { name = "Wallpaper", color = Color.gray });
        room.rewardEffect = Effect("Reward", 1f);
        room.rewardSound = new AudioClip { name = "Reward" };
        room.spawnSound = new AudioClip { name = "Spawn" };
        room.clearedSound = new AudioClip { name = "Cleared" };
        room.itemSpawn = Make("Item Spawn", go).transform;
        room.itemSpawn.localPosition = Vector3.up;
        // The floor's top face is at height 0.
        Box("Floor", go, Vector3.down * 0.5f, new Vector3(RoomSide, 1f, RoomSide));

        Transform[] walls = new Transform[4], arks = new Transform[4], parts = new Transform[4], doors = new Transform[4];
        for (int d = 0; d < 4; d++)
        {
            walls[d] = Side("Wall", go, d, RoomSide, 0f);
            arks[d] = Make("Ark " + Sides[d], go).transform;
            arks[d].gameObject.AddComponent<MeshRenderer>();
            // The pillars are children of the arch object, so switching the arch switches both of
            // them.
            Side("Pillar", arks[d].gameObject, d, 12.5f, -8.75f);
            Side("Pillar", arks[d].gameObject, d, 12.5f, 8.75f);
            parts[d] = Make("Ark Part " + Sides[d], go).transform;
            parts[d].gameObject.AddComponent<MeshRenderer>();
            doors[d] = Side("Door", go, d, 5f, 0f);
            // Each door starts with its collider off.
            doors[d].collider.enabled = false;
            Animation door = doors[d].gameObject.AddComponent<Animation>();
            door.AddClip(Clip("Open", 0.5f), "Open");
            door.AddClip(Clip("Close", 0.5f), "Close");
        }
        room.wallNorth = walls[0];
        room.wallEast = walls[1];
        room.wallSouth = walls[2];
        room.wallWest = walls[3];
        room.arkNorth = arks[0];
        room.arkEast = arks[1];
        room.arkSouth = arks[2];
        room.arkWest = arks[3];
        room.arkPartNorth = parts[0];
        room.arkPartEast = parts[1];
        room.arkPartSouth = parts[2];
        room.arkPartWest = parts[3];
        room.doorNorth = doors[0];
        room.doorEast = doors[1];
        room.doorSouth = doors[2];
        room.doorWest = doors[3];

        // The start and exit layouts each get 2 decor places and nothing else.
        room.startGeometry = Layout("Start", go, 0, 0, 2, false);
        Dummy(room.startGeometry);
        room.exitGeometry = Layout("Exit", go, 0, 0, 2, false);
        GameObject exit = Make("Exit", room.exitGeometry);
        exit.transform.localPosition = Vector3.up;
        Volume(exit, Vector3.zero, new Vector3(3f, 2f, 3f));
        exit.AddComponent<Exit>();
        room.treasureLayouts.Add(Layout("Treasure", go, 0, 0, 4, true));
        room.secretLayouts.Add(Layout("Secret", go, 0, 0, 0, false));
        // The boss layout is the champion enemy prefab itself, not a Layout.
        room.bossLayouts.Add(boss);
        for (int i = 0; i < 3; i++)
        {
            // The arenas are named A, B and C, with 4, 5 and 6 egg places, 3 specials, 2 decor
            // places and a secret button each.
            GameObject arena = Layout("Arena " + (char)('A' + i), go, 4 + i, 3, 2, true);
            room.roomLayouts.Add(arena);
            // Only arena B gets the tar volume, at (-6, 0.5, 6).
            if (i == 1)
            {
                GameObject tar = Make("Tar", arena);
                tar.tag = "Tar";
                tar.transform.localPosition = new Vector3(-6f, 0.5f, 6f);
                Volume(tar, Vector3.zero, new Vector3(4f, 1f, 4f));
                tar.AddComponent<MeshRenderer>();
            }
            GameObject trigger = Make("Room Start Trigger", arena);
            trigger.transform.localPosition = Vector3.up;
            Volume(trigger, Vector3.zero, new Vector3(3f, 2f, 3f));
            trigger.AddComponent<MeshRenderer>();
            trigger.AddComponent<RoomStartTrigger>();
        }
        return go;
    }

    // A room layout: places for eggs, for chests, machines and boxes ("Special"), for decorations,
    // and a hidden button that may lead to the secret room.
    static GameObject Layout(string name, GameObject room, int enemies, int specials, int decor, bool secretButton)
    {
        GameObject layout = Make(name, room);
        Place(layout, "EnemySpawn", enemies, 8f, 0f);
        Place(layout, "Special", specials, 10f, 45f);
        Place(layout, "Decor", decor, 12f, 20f);
        if (secretButton)
        {
            // x = 15 - 0.7 = 14.3, so the button's 0.5 cube spans 14.05 to 14.55, against the east
            // wall, whose inner face is at 14.5.
            GameObject button = Box("Secret Button", layout, new Vector3(RoomSide / 2f - 0.7f, 2f, 10f), new Vector3(0.5f, 0.5f, 0.5f), InteractiveLayer);
            button.tag = "SecretButton";
            button.AddComponent<SecretButton>().effect = Effect("Secret Effect", 1f);
        }
        return layout;
    }

    // count places tagged tag, spread on a circle of the given radius from the given angle.
    static void Place(GameObject layout, string tag, int count, float radius, float angle)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject place = Make(tag, layout);
            place.tag = tag;
            // Places are spread evenly in angle. A count of 4 at radius 8 from 0 gives (0, 1, 8),
            // (8, 1, 0), (0, 1, -8) and (-8, 1, 0). A count of 0 never enters the loop, so nothing
            // is divided by zero.
            place.transform.localPosition = Quaternion.Euler(0f, angle + i * 360f / count, 0f) * Vector3.forward * radius + Vector3.up;
        }
    }
}
