using UnityEngine;

/// <summary>
/// Hold Tag names in central place
/// </summary>
public class TagManager
{
    // Tags
    public static readonly string spawnArea = "SpawnArea";
    public static readonly string parkingArea = "ParkingArea";
    public static readonly string checkpoint = "checkpoint";
    
    private static readonly string obstacleLayerName = "Obstacle";
    /// <summary>
    /// Looked up by name on each read; an undefined layer gives -1.
    /// </summary>
    public static int obstacleLayer
    {
        get { return LayerMask.NameToLayer(obstacleLayerName); }
    }
}
