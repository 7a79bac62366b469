/*
 * Builds a fresh scene in code and returns a Level holding the pieces a host drives or inspects.
 * It clears the engine's objects first, then creates each game object with the components and
 * field values the game scripts read. Checkpoint and parking triggers sit on the plane's start
 * line (x 0, y 20) and are spaced 150 apart along z, so straight flight reaches them in order.
 * Singletons such as GameManager, GUIController, ParkingArea and VehicleManager are found later
 * through SingletonBehaviour, so each is created exactly once here.
 */
using UnityEngine;

// The scene, as Unity would load it: its objects, with their fields set before the first frame.
public class Level
{
    public PlaneControl plane;
    public Collider[] checkpoints;
    public Collider parkingZone;
    public ShopButtons shopButton;
    public UISprite lockSprite;
    public RotateBoatsMenu model;

    /// <summary>
    /// Each call makes a new GameObject, so components added this way sit on separate objects; a
    /// component that must share an object is added through gameObject.AddComponent instead.
    /// </summary>
    static T Add<T>(string name) where T : Component, new()
    {
        return new GameObject(name).AddComponent<T>();
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    /// <summary>
    /// Panels start inactive, so nothing shows until GUIController switches one on; a host reads
    /// activeSelf to learn the outcome.
    /// </summary>
    static GameObject Panel(string name)
    {
        GameObject panel = new GameObject(name);
        panel.SetActive(false);
        return panel;
    }

    /// <summary>
    /// The object's name and tag are both the tag string, and x and y match the plane's start, so
    /// only z separates the gates; for example, z 150 gives a trigger at (0, 20, 150).
    /// </summary>
    static Collider Trigger(string tag, float z)
    {
        Collider trigger = Add<Collider>(tag);
        trigger.gameObject.tag = tag;
        trigger.transform.position = new Vector3(0f, 20f, z);
        return trigger;
    }

    public static Level Build(ParkingArea.ParkingAreaTypes parkingAreaType = ParkingArea.ParkingAreaTypes.passThrough)
    {
        // Clearing first matters because singleton lookups take the first matching component among
        // live objects, and leftovers from an earlier build would be found instead.
        Engine.Clear();
        Level level = new Level();

        // MaxRangeBlocker shares the GameManager object, and its maxRange of 2000 replaces the
        // default 1000.
        Add<GameManager>("GameManager").gameObject.AddComponent<MaxRangeBlocker>().maxRange = 2000f;

        GUIController gui = Add<GUIController>("GUI");
        gui.progressBar = Panel("ProgressBar");
        gui.continuePanel = Panel("ContinuePanel");
        gui.buyProtectionPanel = Panel("BuyProtectionPanel");
        gui.unlockLevelPanel = Panel("UnlockLevelPanel");
        gui.winPanel = Panel("WinPanel");
        gui.losePanel = Panel("LosePanel");

        // The gates sit at z 150, 300 and 450, in flight order, and ParkingArea.TryToCheckPoint
        // accepts them only in this array order.
        level.checkpoints = new[] { Trigger(TagManager.checkpoint, 150f), Trigger(TagManager.checkpoint, 300f), Trigger(TagManager.checkpoint, 450f) };
        level.parkingZone = Trigger(TagManager.parkingArea, 600f);
        ParkingArea parkingArea = Add<ParkingArea>("ParkingArea");
        parkingArea.parkingAreaType = parkingAreaType;
        // Converted to transforms in the same order, because TryToCheckPoint compares transforms.
        parkingArea.checkpoints = System.Array.ConvertAll(level.checkpoints, c => c.transform);

        Add<TouchSteering>("SteeringArea");

        PlaneControl plane = level.plane = Add<PlaneControl>("Plane");
        GameObject body = plane.gameObject;
        body.transform.position = new Vector3(0f, 20f, 0f);
        plane.startThrotle = 25f;
        body.AddComponent<Rigidbody>();
        body.AddComponent<PlaneCamera>();
        plane.engineSound = body.AddComponent<AudioSource>();
        plane.propellers = new[] { Child(body, "Propeller").transform };
        plane.engineParticles = new[] { Child(body, "EngineParticles").AddComponent<ParticleSystem>() };
        Child(body, "Trail").AddComponent<TrailRenderer>();
        plane.trails = true;
        plane.wheelF = Child(body, "WheelF").AddComponent<WheelCollider>();
        plane.wheelR = Child(body, "WheelR").AddComponent<WheelCollider>();

        plane.explosionPrefab = new GameObject("Explosion");
        plane.explosionPrefab.AddComponent<AudioSource>();
        plane.explosionPrefab.AddComponent<ParticleSystem>().duration = 2f;
        plane.destroyedPrefab = new GameObject("Debris");
        for (int i = 0; i < 3; i++)
            Child(plane.destroyedPrefab, "Part").AddComponent<Rigidbody>();

        VehicleManager vehicleManager = Add<VehicleManager>("VehicleManager");
        // CamSmoothFollow, GUIController.Continue and ParkingArea all reach the player vehicle
        // through this field.
        vehicleManager.player = plane;
        vehicleManager.playerCamera = Add<CamSmoothFollow>("Camera");

        Add<ShopController>("Shop");
        level.model = Add<RotateBoatsMenu>("MenuModel");
        level.lockSprite = Add<UISprite>("UltimateLock");
        level.lockSprite.gameObject.AddComponent<UltimateLock>();
        level.shopButton = Add<ShopButtons>("ShopButton");
        level.shopButton.product = PluginsConfiguration.ShopItems.modeAll;
        return level;
    }
}
