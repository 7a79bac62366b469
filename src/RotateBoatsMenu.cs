/*
 * Spins its object continuously around its local Y axis at rotationSpeed degrees per second, timed
 * by RealTime.deltaTime.
 */
using UnityEngine;

public class RotateBoatsMenu : MonoBehaviour
{
    Transform _transform;

    void Awake()
    {
        _transform = transform;
    }

    public float rotationSpeed = 90f;

    void Update()
    {
        _transform.localRotation *= Quaternion.Euler(0, rotationSpeed * RealTime.deltaTime, 0);
    }
}
