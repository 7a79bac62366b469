/*
 * Exposes three tunable camera spacing values as inspector fields and has no logic.
 */
using UnityEngine;

public class PlaneCamera : MonoBehaviour
{
    public float distance = 17f;
    public float height = 8f;
    public float heightRatio = 0.5f;
}
