/*
 * The base type through which the game holds the player vehicle; each subclass supplies how it
 * resumes after a continue and when it counts as stopped for parking.
 */
using UnityEngine;

public abstract class BaseVehicle : MonoBehaviour
{
    public AudioSource engineSound;
    public float speed;
    public float minParkingSpeed = 1f;

    public abstract void ResumeFromContinue();

    public abstract bool MostlyStopped();
}
