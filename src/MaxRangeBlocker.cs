/*
 * Holds a map centre offset and a maximum range, 1000 by default, as data only.
 */
using UnityEngine;

public class MaxRangeBlocker : MonoBehaviour
{
    public Vector3 mapCenterOffset;
    public float maxRange = 1000f;
}
