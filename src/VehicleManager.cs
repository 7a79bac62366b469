/*
 * Holds the player vehicle and its camera, so other scripts can reach them through the singleton.
 */
using UnityEngine;

public class VehicleManager : SingletonBehaviour<VehicleManager>
{
    public BaseVehicle player;
    public CamSmoothFollow playerCamera;
}
