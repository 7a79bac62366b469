/*
 * Tracks the player's passage through the checkpoints in their fixed order. For the collider type,
 * it ends the game as won once all checkpoints are passed and the player is inside the area and
 * mostly stopped.
 */
using UnityEngine;

public class ParkingArea : SingletonBehaviour<ParkingArea>
{
    public enum ParkingAreaTypes { collider, passThrough };

    public ParkingAreaTypes parkingAreaType;
    public bool playerInParkingArea;

    // In the order they are flown through.
    public Transform[] checkpoints;
    public int checkpointsPassed;

    public bool canPark
    {
        // With 3 checkpoints, canPark becomes true when checkpointsPassed reaches 3.
        get { return checkpointsPassed >= checkpoints.Length; }
    }

    public bool TryToCheckPoint(Transform checkpoint)
    {
        // canPark is tested first, because once all gates are passed, checkpointsPassed equals the
        // length and indexing would go out of range. Any gate but the next is refused; with 1
        // passed, only checkpoints[1] counts.
        if (canPark || checkpoints[checkpointsPassed] != checkpoint)
            return false;

        checkpointsPassed++;
        return true;
    }

    // Where the plane respawns.
    public Transform CurrentCheckpoint()
    {
        return checkpoints[checkpointsPassed];
    }

    // The last passed checkpoint is to be flown through again.
    public void BackOneCheckpoint()
    {
        // Stays at 0 rather than going negative.
        if (checkpointsPassed > 0)
            checkpointsPassed--;
        CurrentCheckpoint().gameObject.SetActive(true);
    }

    void Update()
    {
        // The passThrough type never ends the game from here.
        if (parkingAreaType == ParkingAreaTypes.collider && playerInParkingArea && canPark &&
            !SingletonBehaviour<GameManager>.instance.gameEnded && SingletonBehaviour<VehicleManager>.instance.player.MostlyStopped())
            SingletonBehaviour<GameManager>.instance.GameOver(true);
    }
}
