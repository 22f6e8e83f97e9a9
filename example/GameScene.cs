/*
 * Builds the whole game scene in code, then spawns the starting ships. Every template (bullet,
 * ship types, health bar, system row, selection item, marker, asteroid) sits under an inactive
 * "Prefabs" root, so its behaviours never wake or update until a copy is made. The objects holding
 * shared settings and the GUI go on active roots, so they wake as they are made. The order
 * matters: ShipTypes and the "Ships" root must exist before Spawn copies a type's prefab, and the
 * GUI fields are filled before the first frame.
 */
using UnityEngine;
using UnityEngine.UI;
using Part = ShipComponentDefinition.ComponentType;

// Builds the game scene as the Unity scene would hold it; prefabs are kept under an inactive object.
public static class GameScene
{
    static Transform prefabs;

    public static void Build(params string[] args)
    {
        Engine.Reset("game");
        prefabs = Make<Transform>("Prefabs", null);
        // Made inactive before anything is parented under it, so every template below stays
        // inactive in the hierarchy and gets no Awake, Start or Update; copies wake once
        // Instantiate puts them under an active parent.
        prefabs.gameObject.SetActive(false);

        SaveGame save = Make<SaveGame>("SaveGame", null);
        // Optional arguments in order: "Alpha 3 on" sets command_ship_name to Alpha and
        // command_ship_index to 3, and turns on allowFriendlyFire, which only the exact word "on"
        // does.
        if (args.Length > 0) save.command_ship_name = args[0];
        if (args.Length > 1) save.command_ship_index = int.Parse(args[1]);
        if (args.Length > 2) save.allowFriendlyFire = args[2] == "on";

        ShipComponentDefinition laser = Component(Part.LASER_TURRET);
        // The bullet gets a BoxCollider so the physics step reports its hits, and a Projectile to
        // fly and deal the damage set below.
        laser.weapon_projectile = Make<BoxCollider>("Bullet", prefabs).gameObject;
        laser.weapon_projectile.AddComponent<Projectile>();
        laser.weapon_sound = new AudioClip { name = "laser" };
        laser.energy_usage = 10f;
        laser.reload_delay = 0.5f;
        laser.damage_against_hull = laser.damage_against_shields = 100f;
        Make<ShipComponents>("ShipComponents", null).shipComponents = new[] { laser, Component(Part.THRUSTERS), Component(Part.REACTOR), Component(Part.SHIELD_GENERATOR) };
        // The position in this array is the number Spawn takes: 0 Hunter, 1 Frigate, 2 Cruiser.
        // Only the Frigate has shields, and the Cruiser carries two laser turrets.
        Make<ShipTypes>("ShipTypes", null).ship_types = new[]
        {
            ShipType(ShipTypeDefinition.Type.HUNTER, "Hunter", false, true, Part.LASER_TURRET, Part.THRUSTERS),
            ShipType(ShipTypeDefinition.Type.FRIGATE, "Frigate", true, false, Part.LASER_TURRET, Part.SHIELD_GENERATOR, Part.REACTOR, Part.THRUSTERS),
            ShipType(ShipTypeDefinition.Type.CRUISER, "Cruiser", false, false, Part.LASER_TURRET, Part.LASER_TURRET, Part.REACTOR),
        };

        GUIController gui = Make<GUIController>("GUI", null);
        gui.Canvas = Make<RectTransform>("Canvas", gui.transform);
        gui.Canvas.sizeDelta = new Vector2(1280, 720);
        gui.shipdata_display_pane = Make<Transform>("ShipSystems", gui.Canvas);
        gui.shipHealthDisplayPaneHover = Make<Transform>("HealthBars", gui.Canvas);
        gui.unitPanel = Make<Transform>("UnitPanel", gui.Canvas);
        gui.DragBox = Make<RectTransform>("DragBox", gui.Canvas);
        gui.pauseMenu = Make<Transform>("PauseMenu", gui.Canvas);
        gui.ShipImage = Make<Image>("ShipImage", Make<Transform>("NearInfo", gui.Canvas));
        gui.ShipName = Make<Text>("ShipName", gui.ShipImage.transform.parent);
        gui.pauseMenu.gameObject.SetActive(false);
        gui.setDragBox(-1, -1, -1, -1);
        gui.setNearInfo(null);
        gui.MarkerParent = Make<Transform>("Markers", null);
        gui.cursors = new[] { new Texture2D { name = "pointer" }, new Texture2D { name = "attack" } };

        // Made with a RectTransform first, which replaces the plain transform, because
        // Program.Describe casts a health bar's transform to RectTransform to read its size.
        HealthBar healthBar = Make<RectTransform>("HealthBar", prefabs).gameObject.AddComponent<HealthBar>();
        healthBar.healthBar = Make<Image>("Health", Make<Transform>("HealthFrame", healthBar.transform));
        healthBar.shieldBar = Make<Image>("Shield", Make<Transform>("ShieldFrame", healthBar.transform));
        healthBar.energyBar = Make<Image>("Energy", Make<Transform>("EnergyFrame", healthBar.transform));
        gui.healthBarPrefab = healthBar.gameObject;
        ShipSystemDisplay system = Make<ShipSystemDisplay>("SystemDisplay", prefabs);
        system.image = Make<Image>("Image", system.transform);
        system.healthBar = Make<Image>("Health", system.transform);
        gui.systemDisplayPrefab = system.gameObject;
        SelectionItem item = Make<SelectionItem>("SelectionItem", prefabs);
        item.image = Make<Image>("Icon", item.transform);
        item.amount = Make<Text>("Amount", item.transform);
        gui.unitSelectionItem = item.gameObject;
        // One template serves as both the navigation and the attack marker, so both kinds carry
        // NavMarker and MarkerAnimation's countdown.
        gui.navMarkerPrefab = gui.attackMarkerPrefab = Make<MarkerAnimation>("Marker", prefabs).gameObject;
        gui.navMarkerPrefab.AddComponent<NavMarker>();

        Make<MapLoader>("MapLoader", null);
        // Looked up by name: Spawn and Program.Ship use "Ships", and status counts "Bullets",
        // "Markers", "Asteroids" and "Effects".
        Make<Transform>("Ships", null);
        Make<Transform>("Bullets", null);
        GameObject asteroid = Make<Asteroid>("Asteroid", prefabs).gameObject;
        asteroid.AddComponent<BoxCollider>();
        asteroid.AddComponent<Rigidbody>();
        AsteroidenFeld field = Make<AsteroidenFeld>("Asteroids", null);
        field.transform.position = new Vector3(100, 0, 100);
        field.asteroids = new[] { asteroid };
        Make<DestroyOnParticleSystemFinish>("Explosion", Make<Transform>("Effects", null)).gameObject.AddComponent<ParticleSystem>();
        Camera camera = Make<Camera>("Main Camera", null);
        camera.transform.position = new Vector3(0, 60, -60);
        // Pitched 45° down from (0, 60, -60), the camera looks along (0, -0.71, 0.71), which meets
        // the ground at the origin, between the two fleets.
        camera.transform.rotation = Quaternion.Euler(45, 0, 0);

        for (int i = 0; i < 3; i++)
            Spawn(i, ShipController.TEAM.TEAM2, 40, 10 * i);
        Spawn(0, ShipController.TEAM.TEAM1, -10, 0);
    }

    public static ShipController Spawn(int type, ShipController.TEAM team, float x, float z)
    {
        ShipController ship = Object.Instantiate(ShipTypes.current.ship_types[type].shipPrefab, GameObject.Find("Ships").transform).GetComponent<ShipController>();
        ship.transform.position = new Vector3(x, 0, z);
        // The team is set before the first frame, when ShipController.Start turns it into the
        // ship's layer.
        ship.team_membership = team;
        return ship;
    }

    // a new object with the component
    static T Make<T>(string name, Transform parent) where T : Component, new()
    {
        GameObject gameObject = new GameObject(name);
        // The parent is set before the component is added, so a component made under the inactive
        // Prefabs root never wakes.
        gameObject.transform.parent = parent;
        return gameObject.GetComponent<T>() ?? gameObject.AddComponent<T>();
    }

    static ShipComponentDefinition Component(Part type)
    {
        return new ShipComponentDefinition { type = type, img = new Sprite { name = type.ToString() } };
    }

    // a ship prefab, with "Hull", a hidden name and its components under it
    static ShipTypeDefinition ShipType(ShipTypeDefinition.Type type, string name, bool hasShields, bool isHunter, params Part[] parts)
    {
        ShipController ship = Make<ShipController>(name, prefabs);
        ship.gameObject.AddComponent<BoxCollider>();
        ship.gameObject.AddComponent<AudioSource>();
        ship.ship_type = type;
        ship.hasShields = hasShields;
        ship.isHunter = isHunter;
        if (!hasShields) ship.shield = 0f;
        Make<Transform>("Hull", ship.transform);
        // The label is hidden, so Program.Name finds no active TextMesh and prints the object's
        // name instead.
        Make<TextMesh>("Name", ship.transform).gameObject.SetActive(false);
        foreach (Part part in parts)
        {
            // Each part becomes a child ShipComponent named after it, which ShipController.Awake
            // collects in order.
            Make<ShipComponent>(part.ToString(), ship.transform).type = part;
        }
        return new ShipTypeDefinition { type = type, ShipName = name, unitIcon = new Sprite { name = name }, shipPrefab = ship.gameObject };
    }
}

// Stands in for a marker's animation, whose event calls DestroySelf when it ends.
public class MarkerAnimation : MonoBehaviour
{
    /// <summary>
    /// Seconds left. At the fixed 0.02 step it runs out after about 50 frames, and DestroySelf is
    /// then sent every frame until the object is gone.
    /// </summary>
    public float length = 1f;

    void Update()
    {
        length -= Time.deltaTime;
        if (length <= 0f)
            gameObject.SendMessage("DestroySelf");
    }
}
