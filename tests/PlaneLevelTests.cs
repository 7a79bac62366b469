using System.Linq;
using UnityEngine;
using Xunit;
using Item = PluginsConfiguration.ShopItems;
using Modes = GameManager.GameModes;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds the start's scene and plays the engine's, NGUI's and the person's part in it.
public class PlaneLevelTests
{
    /// <summary>
    /// xUnit makes a new instance per test, so every test starts on a freshly built level; tests
    /// that reassign level get another fresh one.
    /// </summary>
    Level level = Level.Build();
    PlaneControl plane => level.plane;
    /// <summary>
    /// These are properties, so each use looks up the current instance, also after a test rebuilds
    /// level.
    /// </summary>
    GameManager game => Get<GameManager>();
    GUIController gui => Get<GUIController>();
    CamSmoothFollow camera => Get<VehicleManager>().playerCamera;

    public PlaneLevelTests()
    {
        // IAP state is static and outlives a test, so it is reset here. This body runs after the
        // level field is built, since field initializers run first.
        IAP.paid = false;
        IAP.androidPurchasedItems.Clear();
    }

    static T Get<T>() where T : MonoBehaviour => SingletonBehaviour<T>.instance;
    static void Send(Component to, string message, object value) => to.gameObject.SendMessage(message, value);
    void Hit(int layer) => Send(plane, "OnCollisionEnter", new Collision { gameObject = new GameObject { layer = layer } });

    void Crash()
    {
        // Three plain hits go first. Going by the hit test below, a hit crashes only once three
        // came before it, and then only if it hits an obstacle or the plane is tilted.
        for (int i = 0; i < 3; i++)
            Hit(0);
        Hit(TagManager.obstacleLayer);
    }

    void PassCheckpoints()
    {
        foreach (Collider checkpoint in level.checkpoints)
            Send(plane, "OnTriggerEnter", checkpoint);
    }

    void Buy(Item item)
    {
        level.shopButton.product = item;
        Send(level.shopButton, "OnPress", true);
        // Answers the dialog the press opened; the purchase goes through only on YES.
        MobileNativeDialog.current.Answer(MNDialogResult.YES);
    }

    [Fact]
    public void ThrottleLeverDrivesPropellersSoundParticlesAndThrust()
    {
        Engine.Run(1);
        Quaternion propeller = plane.propellers[0].localRotation;
        plane.acceleration = 3f;
        Get<TouchSteering>().motorValue = 1f;
        Engine.Run(100);
        Assert.InRange(plane.throtle, 29.5f, 30f);
        Assert.True(Quaternion.Angle(propeller, plane.propellers[0].localRotation) > 1f);
        // Volume is 0.1 plus the throttle fraction: half of maxThrotle gives 0.6.
        Assert.Equal(0.1f + plane.throtle / plane.maxThrotle, plane.engineSound.volume, 3);
        Assert.True(plane.engineSound.isPlaying && plane.engineSound.pitch > 0.5f);
        // Emission is 0.8 per unit of throttle: a throttle of 30 gives 24.
        Assert.Equal(plane.throtle * 0.8f, plane.engineParticles[0].emissionRate, 3);
        Assert.True(plane.rigidbody.velocity.z > 20f);
    }

    [Fact]
    public void DragTurnsAndClimbsAndReleaseRecentres()
    {
        Engine.Run(1);
        TouchSteering steering = Get<TouchSteering>();
        Send(steering, "OnPress", true);
        Send(steering, "OnDrag", new Vector2(50f, 500f));
        // A drag of 50 gives x 0.5, while 500 gives only 1, so the offset is capped at 1.
        Assert.Equal(new Vector3(0.5f, 1f, 0f), steering.headingPointOffset);
        Engine.Run(50);
        Assert.True(plane.transform.forward.x > 0.05f && plane.transform.forward.y > 0.2f);
        Send(steering, "OnPress", false);
        Assert.False(steering.steering);
        Assert.Equal(Vector3.zero, steering.headingPointOffset);
    }

    [Fact]
    public void KeyboardAxesRollAndPitchAndLevelOutOnRelease()
    {
        Engine.Run(1);
        plane.steeringType = PlaneControl.SteeringTypes.keyboard;
        Input.axes["Horizontal"] = 1f;
        Input.axes["Vertical"] = 1f;
        Engine.Run(25);
        Quaternion turned = plane.transform.rotation;
        Assert.True(turned.z < -0.01f && turned.x > 0.01f);
        Input.axes.Clear();
        Engine.Run(50);
        // Releasing the axes must at least halve both roll and pitch within 50 runs.
        Assert.True(Mathf.Abs(plane.transform.rotation.z) < -turned.z / 2f && Mathf.Abs(plane.transform.rotation.x) < turned.x / 2f);
    }

    [Fact]
    public void WheelsGroundAndSteerThePlaneAndHoldUpLowThrottleInTheAir()
    {
        Engine.Run(1);
        TouchSteering steering = Get<TouchSteering>();
        steering.motorValue = -1f;
        steering.headingPointOffset = new Vector3(0.5f, 0f, 0f);
        Engine.Run(300);
        // A heading offset of 0.5 steers both wheels 5 degrees. In the air, throttle stays above
        // 10 even at motorValue -1.
        Assert.True(plane.wheelF.steerAngle == 5f && plane.wheelR.steerAngle == 5f && !plane.grounded && plane.throtle > 10f);
        plane.wheelR.isGrounded = true;
        Engine.Run(300);
        Assert.True(plane.grounded && plane.throtle < 1f);
    }

    [Fact]
    public void FuelDrainsWarnsAndWhenEmptyStopsTheEngineAndOffersContinue()
    {
        plane.fuelTime = 2f;
        // With fuelTime 2, the warning bar appears between run 70 and run 90, and the fuel is out
        // by run 105.
        Engine.Run(70);
        Assert.False(gui.progressBar.activeSelf);
        Engine.Run(20);
        Assert.True(gui.progressBar.activeSelf);
        Engine.Run(15);
        Assert.True(plane.throtle == 0f && gui.buyProtectionPanel.activeSelf);
    }

    [Fact]
    public void FuelDrainsFasterOutOfRange()
    {
        Engine.Run(51);
        float inRange = plane.fuel;
        level = Level.Build();
        // The rebuilt level has another plane. A range of 10 puts it out of range, so the same 51
        // runs cost more than 0.06 extra fuel.
        game.GetComponent<MaxRangeBlocker>().maxRange = 10f;
        Engine.Run(51);
        Assert.True(plane.fuel < inRange - 0.06f);
    }

    [Fact]
    public void EmptyTankOffersNoContinueInBabyModeOrWhileParked()
    {
        foreach (bool baby in new[] { true, false }) {
            level = Level.Build(ParkingArea.ParkingAreaTypes.collider);
            plane.fuelTime = 0.5f;
            if (baby)
                game.selectedMode = Modes.baby;
            else
                Send(plane, "OnTriggerStay", level.parkingZone);
            Engine.Run(60);
            Assert.True(plane.throtle == 0f && !gui.buyProtectionPanel.activeSelf);
        }
    }

    [Fact]
    public void CrashExplodesFlingsDebrisShakesTheCameraAndOffersContinue()
    {
        Engine.Run(1);
        Crash();
        Assert.False(plane.gameObject.activeSelf);
        Assert.True(gui.buyProtectionPanel.activeSelf && camera.shaking > 0f);
        Assert.True(Object.FindObjectOfType<ParticleDestroyer>().GetComponent<AudioSource>().isPlaying);
        Engine.Run(1);
        // One run after the blast, three pieces of debris move faster than 5.
        Assert.Equal(3, Object.FindObjectsOfType<Rigidbody>().Count(rb => rb.velocity.magnitude > 5f));
        Engine.Run(110);
        Assert.Null(Object.FindObjectOfType<ParticleDestroyer>());
    }

    [Fact]
    public void OnlyAfterThreeHitsAnObstacleOrATiltCrashesAndBabyModeOffersNoContinue()
    {
        Engine.Run(1);
        Hit(TagManager.obstacleLayer);
        Hit(0);
        Hit(0);
        Assert.True(plane.gameObject.activeSelf);
        game.selectedMode = Modes.baby;
        // 40 degrees of roll makes the next hit, the fourth, crash.
        plane.transform.rotation = Quaternion.Euler(0f, 0f, 40f);
        Hit(0);
        Assert.False(plane.gameObject.activeSelf);
        Engine.Run(100);
        Assert.False(gui.buyProtectionPanel.activeSelf);
    }

    [Fact]
    public void CheckpointsPassAndHideOnlyInOrder()
    {
        Engine.Run(1);
        Collider[] checkpoints = level.checkpoints;
        // Taken out of order, checkpoint 1 is ignored and stays shown.
        Send(plane, "OnTriggerEnter", checkpoints[1]);
        Assert.True(checkpoints[1].gameObject.activeSelf);
        Send(plane, "OnTriggerEnter", checkpoints[0]);
        Send(plane, "OnTriggerEnter", checkpoints[1]);
        Assert.False(checkpoints[0].gameObject.activeSelf || checkpoints[1].gameObject.activeSelf);
        Assert.Equal(2, Get<ParkingArea>().checkpointsPassed);
    }

    [Fact]
    public void FlyingThroughAfterEveryCheckpointWinsAndSwitchesTheCamera()
    {
        Engine.Run(1);
        Send(plane, "OnTriggerEnter", level.parkingZone);
        Assert.False(game.gameEnded);
        PassCheckpoints();
        Send(plane, "OnTriggerEnter", level.parkingZone);
        Assert.True(gui.winPanel.activeSelf && camera.gameOverCamera);
    }

    [Fact]
    public void StoppingInsideAColliderAreaWinsOnlyAfterEveryCheckpoint()
    {
        level = Level.Build(ParkingArea.ParkingAreaTypes.collider);
        Engine.Run(1);
        ParkingArea area = Get<ParkingArea>();
        Send(plane, "OnTriggerStay", level.parkingZone);
        Assert.True(area.playerInParkingArea);
        Send(plane, "OnTriggerExit", level.parkingZone);
        Assert.False(area.playerInParkingArea);
        Send(plane, "OnTriggerStay", level.parkingZone);
        // Winning in a collider area needs the plane stopped inside it as well as every checkpoint
        // passed.
        plane.rigidbody.velocity = Vector3.zero;
        Engine.Run(1);
        Assert.False(game.gameEnded);
        PassCheckpoints();
        plane.rigidbody.velocity = Vector3.zero;
        Engine.Run(1);
        Assert.True(gui.winPanel.activeSelf);
    }

    [Fact]
    public void BoughtProtectionContinuesBehindTheLastCheckpoint()
    {
        IAP.paid = true;
        Engine.Run(1);
        Transform first = level.checkpoints[0].transform;
        Send(plane, "OnTriggerEnter", level.checkpoints[0]);
        Crash();
        Engine.Run(1);
        Buy(Item.protection);
        Assert.False(gui.buyProtectionPanel.activeSelf);
        // An extra trail with its own time shows that Continue resets every trail and then
        // restores each one.
        plane.gameObject.AddComponent<TrailRenderer>().time = 2f;
        gui.Continue();
        Assert.True(plane.gameObject.activeSelf && plane.enabled && first.gameObject.activeSelf);
        // The respawn point lies respawnOffset behind the last passed checkpoint, along its
        // forward.
        Assert.Equal(first.position - first.forward * plane.respawnOffset, plane.transform.position);
        Assert.True(plane.fuel == 1f && plane.throtle == plane.maxThrotle && Get<TouchSteering>().motorValue == 1f);
        // The camera is expected 17 behind at once; this check takes the respawned plane to face
        // +z.
        Assert.Equal(plane.transform.position.z - 17f, camera.transform.position.z, 2);
        Assert.DoesNotContain(Object.FindObjectsOfType<Rigidbody>(), rb => rb.velocity.magnitude > 5f);
        TrailRenderer trail = plane.GetComponentsInChildren<TrailRenderer>()[0];
        // Continue sets trail time to -1; one run later each trail has its own time back, 2 and 5.
        Assert.Equal(-1f, trail.time);
        Engine.Run(1);
        Assert.Equal(new[] { 2f, 5f }, plane.GetComponentsInChildren<TrailRenderer>().Select(t => t.time));
    }

    [Fact]
    public void ContinueWithNoCheckpointPassedRespawnsBehindTheFirst()
    {
        Engine.Run(1);
        gui.Continue();
        Transform first = level.checkpoints[0].transform;
        Assert.Equal(first.position - first.forward * plane.respawnOffset, plane.transform.position);
        Assert.Equal(0, Get<ParkingArea>().checkpointsPassed);
    }

    [Fact]
    public void CameraFollowsBehindAtItsPlaneCameraOffsetAndShakes()
    {
        Engine.Run(100);
        Vector3 offset = camera.transform.position - plane.transform.position;
        Assert.True(offset.z < -17f && offset.y > 4f);
        camera.ResetCameraPosition();
        // Rest point: 17 back along the plane's forward and 8 up.
        Vector3 rest = plane.transform.position - plane.transform.forward * 17f + Vector3.up * 8f;
        Assert.True(Vector3.Distance(rest, camera.transform.position) < 0.01f);
        plane.gameObject.SetActive(false);
        camera.Shake();
        Engine.Run(1);
        // One run after Shake the camera is 0.5 off rest; 200 runs settle it back.
        Assert.Equal(0.5f, Vector3.Distance(rest, camera.transform.position), 2);
        Engine.Run(200);
        Assert.True(Vector3.Distance(rest, camera.transform.position) < 0.01f);
    }

    [Fact]
    public void ShopButtonAsksAndBuysOnlyOnYesFromAPayingStore()
    {
        Engine.Run(1);
        // IAP.paid is false from the constructor, so this purchase unlocks nothing.
        Buy(Item.modeAll);
        Assert.False(game.IsModeUnlocked(Modes.baby));
        IAP.paid = true;
        Send(level.shopButton, "OnPress", true);
        Assert.Equal(PluginsConfiguration.shopProductsTitle[Item.modeAll], MobileNativeDialog.current.title);
        Assert.Equal(PluginsConfiguration.shopProductsDescription[Item.modeAll], MobileNativeDialog.current.message);
        MobileNativeDialog.current.Answer(MNDialogResult.NO);
        Assert.False(game.IsModeUnlocked(Modes.baby));
        Buy(Item.modeAll);
        Assert.True(game.IsModeUnlocked(Modes.baby) && game.IsModeUnlocked(Modes.fun) && game.IsModeUnlocked(Modes.kids) && game.allLevelsUnlocked);
        Get<ShopController>().levelToUnlock = 2;
        Buy(Item.unlockLevel);
        Assert.Contains(2, game.unlockedLevels);
        // Only modeAll is recorded; unlockLevel adds no entry.
        Assert.Equal(new[] { "mode_all" }, IAP.androidPurchasedItems.Select(p => p.productId));
    }

    [Fact]
    public void ShopAppliesEachProductAndGivesPurchasesBackAtStartAndOnRestore()
    {
        IAP.paid = true;
        Engine.Run(1);
        Buy(Item.modeBaby);
        Assert.True(game.IsModeUnlocked(Modes.baby) && !game.removeAds);
        Buy(Item.modeFun);
        Assert.True(game.IsModeUnlocked(Modes.fun) && game.removeAds);
        Buy(Item.unlockLevel);
        // With no levelToUnlock set here, unlockLevel unlocks nothing.
        Assert.Empty(game.unlockedLevels);
        level = Level.Build();
        // On a fresh level, RestorePurchases brings modeFun back. After the next rebuild, one run
        // alone must bring baby back.
        Get<ShopController>().RestorePurchases();
        Assert.True(game.IsModeUnlocked(Modes.fun));
        level = Level.Build();
        Engine.Run(1);
        Assert.True(game.IsModeUnlocked(Modes.baby));
    }

    [Fact]
    public void UltimateLockOpensOnceBabyFunAndKidsAreUnlocked()
    {
        IAP.paid = true;
        // Bought before the first run, so the lock sprite must reflect purchases made before
        // start.
        Buy(Item.modeBaby);
        Buy(Item.modeFun);
        Engine.Run(1);
        Assert.Equal("Lock", level.lockSprite.spriteName);
        Buy(Item.modeKids);
        Engine.Run(1);
        Assert.Equal("Lock-OPEN", level.lockSprite.spriteName);
    }

    [Fact]
    public void MenuModelTurnsAtRotationSpeedDegreesASecond()
    {
        Engine.Run(50);
        // A forward x of 1 after 50 runs means a quarter turn from +z toward +x.
        Assert.Equal(1f, level.model.transform.forward.x, 3);
    }
}
