/*
 * Drives one scripted flight through the built level and prints the plane's state along the way.
 * It raises the throttle lever, then steers with a press, a drag and a release on the steering
 * area. It flies through the three checkpoints and the parking zone, reports the win panel and
 * camera mode, then presses the shop button and answers its dialog YES. Time advances only through
 * Engine.Run, at 0.02 s a frame, so 100 frames are the 2 s in the labels.
 */
using System;
using UnityEngine;

// The engine's part: builds the level, runs its frames and delivers what the engine, NGUI and the person would.
Level level = Level.Build();
PlaneControl plane = level.plane;
GameObject steeringArea = SingletonBehaviour<TouchSteering>.instance.gameObject;

void Report(string what)
{
    Console.WriteLine($"{what}: throttle {plane.throtle:F1}, fuel {plane.fuel:P0}, position {plane.transform.position}");
}

// The engine's triggers: the plane reaches a gate once it has flown past its z.
void FlyThrough(Collider trigger)
{
    // Runs one frame at a time until the plane's z passes the gate's; the cap of 3000 frames (60
    // s) ends the loop if the plane never gets there, and the trigger is sent either way.
    for (int i = 0; i < 3000 && plane.transform.position.z < trigger.transform.position.z; i++)
        Engine.Run(1);
    plane.gameObject.SendMessage("OnTriggerEnter", trigger);
}

// One frame first, so that every behaviour has had Awake and Start before the report reads its
// fields.
Engine.Run(1);
Report("start");
SingletonBehaviour<TouchSteering>.instance.motorValue = 1f;
Engine.Run(100);
Report("throttle lever up, 2 s");

steeringArea.SendMessage("OnPress", true);
// With TouchSteering's sensitivity of 0.01, this drag sets headingPointOffset to (0.2, 0.4); the
// release below resets it to zero.
steeringArea.SendMessage("OnDrag", new Vector2(20f, 40f));
Engine.Run(50);
Report("dragged right and up, 1 s");
steeringArea.SendMessage("OnPress", false);
Engine.Run(50);
Report("released, 1 s");

foreach (Collider checkpoint in level.checkpoints)
{
    FlyThrough(checkpoint);
    Report($"checkpoints passed {SingletonBehaviour<ParkingArea>.instance.checkpointsPassed} of {level.checkpoints.Length}");
}
FlyThrough(level.parkingZone);
CamSmoothFollow camera = SingletonBehaviour<VehicleManager>.instance.playerCamera;
Console.WriteLine($"outcome: {(SingletonBehaviour<GUIController>.instance.winPanel.activeSelf ? "won" : "not won")}, camera: {(camera.gameOverCamera ? camera.gameOverCameraType.ToString() : "following")}");

level.shopButton.gameObject.SendMessage("OnPress", true);
MobileNativeDialog dialog = MobileNativeDialog.current;
Console.WriteLine($"shop dialog: \"{dialog.title}\" / \"{dialog.message}\", answered YES");
dialog.Answer(MNDialogResult.YES);
Engine.Run(1);
Console.WriteLine($"store answer: ultimate mode {(SingletonBehaviour<GameManager>.instance.IsModeUnlocked(GameManager.GameModes.baby) ? "bought" : "not bought")}, lock sprite \"{level.lockSprite.spriteName}\"");
