using UnityEngine;

public static class GnatMisc
{
    // The vector less its part along the normal.
    public static Vector3 ProjectOntoPlane(Vector3 vector, Vector3 normal)
    {
        normal = normal.normalized;
        return vector - normal * Vector3.Dot(vector, normal);
    }
}
