/*
 * Places the camera behind and above the player's vehicle in each LateUpdate, easing toward that
 * point, and can shake or stop following.
 */
using UnityEngine;

// On the camera: follows the player's vehicle from behind, at the distance and height of its PlaneCamera.
public class CamSmoothFollow : MonoBehaviour
{
    public enum GameOverCameraTypes { passThrough };

    public float damping = 3f;
    public float shakeTime = 0.5f;
    public float shakeAmount = 0.5f;

    public bool gameOverCamera;
    public GameOverCameraTypes gameOverCameraType;
    public float shaking;

    Transform target
    {
        // Read on every use, so a new VehicleManager.player is picked up at once.
        get { return SingletonBehaviour<VehicleManager>.instance.player.transform; }
    }

    PlaneCamera planeCamera
    {
        get { return target.GetComponent<PlaneCamera>(); }
    }

    Vector3 FollowPosition()
    {
        // For example, a plane at (0, 20, 100) facing +z, with distance 10 and height 5, gives (0,
        // 25, 90).
        return target.position - target.forward * planeCamera.distance + Vector3.up * planeCamera.height;
    }

    void LookAtTarget()
    {
        transform.LookAt(target.position + Vector3.up * planeCamera.height * planeCamera.heightRatio);
    }

    void LateUpdate()
    {
        if (!gameOverCamera)
            transform.position = Vector3.Lerp(transform.position, FollowPosition(), Time.deltaTime * damping);

        LookAtTarget();

        // shaking counts down in seconds from shakeTime, and each positive frame adds a random
        // offset of length shakeAmount after LookAt, so the view direction is kept.
        if (shaking > 0f) {
            shaking -= Time.deltaTime;
            transform.position += Random.onUnitSphere * shakeAmount;
        }
    }

    public void ResetCameraPosition()
    {
        transform.position = FollowPosition();
        LookAtTarget();
    }

    public void Shake()
    {
        shaking = shakeTime;
    }

    // The camera stops following and watches the plane fly on.
    public void SwitchToGameOverCamera(GameOverCameraTypes type)
    {
        gameOverCamera = true;
        gameOverCameraType = type;
    }
}
