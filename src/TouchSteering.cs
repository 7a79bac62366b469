using UnityEngine;

// On the steering area: NGUI sends it OnPress and OnDrag.
public class TouchSteering : SingletonBehaviour<TouchSteering>
{
    public bool steering;
    public Vector3 headingPointOffset;
    public float sensitivity = 0.01f;

    // The throttle lever: -1 for the plane's minThrotle, 1 for its maxThrotle.
    public float motorValue;

    void OnPress(bool pressed)
    {
        steering = pressed;
        if (!pressed)
            headingPointOffset = Vector3.zero;
    }

    void OnDrag(Vector2 delta)
    {
        headingPointOffset.x = Mathf.Clamp(headingPointOffset.x + delta.x * sensitivity, -1f, 1f);
        headingPointOffset.y = Mathf.Clamp(headingPointOffset.y + delta.y * sensitivity, -1f, 1f);
    }

    public void SetMotorPositionToPlane()
    {
        PlaneControl plane = (PlaneControl)SingletonBehaviour<VehicleManager>.instance.player;
        float middle = (plane.minThrotle + plane.maxThrotle) / 2f;
        motorValue = (plane.throtle - middle) / (middle - plane.minThrotle);
    }
}
