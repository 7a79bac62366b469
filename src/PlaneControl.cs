/*
 * Flies the player plane. Each frame, Update burns fuel, eases the throttle toward the
 * TouchSteering motor value, spins the propellers, drives engine sound and particles, and builds a
 * virtual heading point ahead of the plane. FixedUpdate then pushes the rigidbody forward, turns
 * it toward that point, and adds a throttle-scaled upward force plus a nose-down pull when
 * throttle is low. Collisions and triggers report crashes, checkpoints and the parking area to
 * shared singletons. After the continue prompt, ResumeFromContinue respawns the plane behind the
 * current checkpoint.
 */
using UnityEngine;
using System.Collections;

public class PlaneControl : BaseVehicle
{

    public enum SteeringTypes { keyboard, mouse, touch };

    public enum PropellerAxis { xAxis, yAxis, zAxis };

    public SteeringTypes steeringType;

    public float acceleration = 1f;

    /// <summary>
    /// Fuel is a 0..1 fraction that Update recomputes every frame from currentFuelTime / fuelTime,
    /// so values set here are overwritten on the first frame.
    /// </summary>
    [Range(0f,1f)]
    public float fuel = 1f;

    /// <summary>
    /// Seconds of flight on a full tank; currentFuelTime counts down from it and is refilled to it
    /// on start and on resume.
    /// </summary>
    public float fuelTime = 60f;
    private float currentFuelTime;

    public float rotationSpeed = 7f;

    public float maxThrotle = 30f;
    public float startThrotle = 0f;
    public float minThrotle = 0f;
    public float maxRotation = 90f;

    public float horizontalRotForce = 3f;
    public float verticalRotForce = 3f;
    public float zRotMultiplier = 7f;
    public float respawnOffset = 50f;

    /// <summary>
    /// Downward force applied falseGravityPosOffset units ahead of the body while airborne at low
    /// throttle, so the nose drops.
    /// </summary>
    public float falseGravityPower = 10f;
    public float falseGravityPosOffset = 10f;

    public GameObject explosionPrefab;

    public ParticleSystem[] engineParticles;

    /// <summary>
    /// Steering offset in the plane's yaw-only frame, taken from TouchSteering and scaled by the
    /// horizontal and vertical rotation forces.
    /// </summary>
    Vector3 headingPointOffset;
    /// <summary>
    /// World point that MouseMovement rotates the body toward each physics step.
    /// </summary>
    Vector3 virtualHeadingPoint;

    public float throtle = 0f;
    Vector3 airDrag = Vector3.zero;

    Quaternion rotation;

    public bool trails;


    bool landed;

    bool dead;

    float rpmPitch;

    public PropellerAxis propellerAxis = PropellerAxis.zAxis;

    public GameObject destroyedPrefab;

    bool fuelRunOut;

    public Transform[] propellers;

    public bool grounded;

    public WheelCollider wheelF;
    public WheelCollider wheelR;

    /// <summary>
    /// Set in Awake only when both wheel colliders are assigned; every wheel access is guarded by
    /// it.
    /// </summary>
    bool haveWheels;

    MaxRangeBlocker maxRangeBlocker;

    private void Awake()
    {
        engineSound.mute = SingletonBehaviour<GameManager>.instance.settings.muteFX;
        engineSound.volume = 0f;

        if (wheelF != null && wheelR != null)
            haveWheels = true;

        // This may be null when the GameManager object has no MaxRangeBlocker, and Update checks
        // for that before the range drain.
        maxRangeBlocker = SingletonBehaviour<GameManager>.instance.GetComponent<MaxRangeBlocker>();

        if (centerOfMass != null)
            rigidbody.centerOfMass = centerOfMass.localPosition;
    }

    void Start()
    {
        // This overrides the inspector choice, so the keyboard branches run only if steeringType
        // is changed after Start.
        steeringType = SteeringTypes.touch;

        startThrotle = Mathf.Clamp(startThrotle, minThrotle, maxThrotle);
        throtle = startThrotle;

        engineSound.mute = SingletonBehaviour<GameManager>.instance.settings.muteFX;
        engineSound.loop = true;
        engineSound.Play();
        // SetStartThrotle clamps again and also moves the TouchSteering motor control to match the
        // plane.
        SetStartThrotle(throtle);
        currentFuelTime = fuelTime;
        lastThrotle = throtle;
    }

    public void SetStartThrotle(float startThrotle)
    {
        startThrotle = Mathf.Clamp(startThrotle, minThrotle, maxThrotle);
        this.startThrotle = startThrotle;
        throtle = startThrotle;
        SingletonBehaviour<TouchSteering>.instance.SetMotorPositionToPlane();
    }

    bool win;

    public Transform centerOfMass;

    Vector3 forwardOffset;

    void Update() {
        // This is sampled before throtle changes this frame, so the comparison in the lerp below
        // tells whether throttle is rising.
        lastThrotle = throtle;
        if (dead)
            return;

        if (SingletonBehaviour<GameManager>.instance.gameEnded) {
            SingletonBehaviour<GUIController>.instance.progressBar.SetActive(false);
        } else {
            // Fuel is computed before the decrement, so it lags one frame. For example, fuelTime
            // 60 with 30 s left gives fuel 0.5.
            fuel = Mathf.Lerp(0f, 1f, currentFuelTime / fuelTime);
            currentFuelTime -= Time.deltaTime;
            currentFuelTime = Mathf.Clamp(currentFuelTime, 0f, Mathf.Infinity);

            // fuelRunOut latches here and is cleared only by ResumeFromContinue.
            if (fuel <= 0f && !fuelRunOut) {
                fuelRunOut = true;
                // The prompt is skipped when a collider-type parking area already holds the
                // player, and always in baby mode.
                if (SingletonBehaviour<ParkingArea>.instance.parkingAreaType != ParkingArea.ParkingAreaTypes.collider || !SingletonBehaviour<ParkingArea>.instance.playerInParkingArea) {
                    if (SingletonBehaviour<GameManager>.instance.selectedMode != GameManager.GameModes.baby)
                        SingletonBehaviour<GameManager>.instance.ShowContinue(true);
                }
            }

            if (maxRangeBlocker != null) {
                // Outside maxRange, fuel drains an extra 7% per second. currentFuelTime is cut by
                // the same share in seconds so the next recalculation keeps it; with fuelTime 60
                // that is 4.2 s per second.
                if (Vector3.Distance(transform.position, maxRangeBlocker.mapCenterOffset) > maxRangeBlocker.maxRange) {
                    fuel = Mathf.Clamp01(fuel - Time.deltaTime * 0.07f);
                    currentFuelTime -= Time.deltaTime * 0.07f * fuelTime;
                }
            }

            // Below 20% fuel the warning bar is shown.
            if (fuel < 0.2f) {
                SingletonBehaviour<GUIController>.instance.progressBar.SetActive(true);
            } else {
                SingletonBehaviour<GUIController>.instance.progressBar.SetActive(false);
            }
        }

        // This gives the angle of the nose below the horizon, positive when diving. A nose 30°
        // down gives 120 − 90 = 30.
        forwardAngle = Vector3.Angle(Vector3.up, transform.forward) - 90f;

        if (forwardAngle > 0f) {
            // Diving adds speed: the target is half the dive angle, capped at 20% of maxThrotle.
            // With a 30° dive and maxThrotle 30, the target is 15, capped to 6. FixedUpdate adds
            // it to the thrust.
            fallingSpeed = Mathf.Lerp(fallingSpeed, Mathf.Clamp(forwardAngle / 2f, 0f, maxThrotle * 0.2f), Time.deltaTime);
        } else {
            fallingSpeed = Mathf.Lerp(fallingSpeed, 0f, Time.deltaTime * 2f);
        }

        // This maps motorValue around the midpoint of the throttle range. With min 0 and max 30, a
        // motorValue of −1, 0 and 1 gives 0, 15 and 30.
        desiredThrotle = ((minThrotle + maxThrotle) / 2f - minThrotle) * SingletonBehaviour<TouchSteering>.instance.motorValue + (minThrotle + maxThrotle) / 2f;

        // The bracketed term simplifies to maxThrotle. An airborne wheeled plane below 35% of max
        // gets a desired floor of 40%; with max 30 that is 10.5 and 12.
        if (haveWheels && !grounded && throtle < (((minThrotle + maxThrotle) / 2f - minThrotle) + (minThrotle + maxThrotle) / 2f) * 0.35f) {
            desiredThrotle = Mathf.Clamp(desiredThrotle, (((minThrotle + maxThrotle) / 2f - minThrotle) + (minThrotle + maxThrotle) / 2f) * 0.4f, Mathf.Infinity);
        }

        // This eases at 0.5 per second, multiplied by acceleration only while throttle is rising.
        throtle = Mathf.Lerp(throtle, desiredThrotle, Time.deltaTime * 0.5f * ((lastThrotle < desiredThrotle) ? acceleration : 1f));

        // Applied after the lerp, so an empty tank forces zero thrust every frame regardless of
        // input.
        if (fuelRunOut) {
            throtle = 0f;
        }

        // Re-requested every frame while out of fuel outside the parking area, not only when fuel
        // first runs out.
        if (fuelRunOut && !SingletonBehaviour<ParkingArea>.instance.playerInParkingArea && !SingletonBehaviour<GameManager>.instance.gameEnded && SingletonBehaviour<GameManager>.instance.selectedMode != GameManager.GameModes.baby)
            SingletonBehaviour<GameManager>.instance.ShowContinue(true);


        // Each propeller turns by a constant 30° per frame plus 2·throttle·deltaTime around the
        // chosen local axis.
        if (propellers.Length > 0) {
            foreach (Transform tr in propellers) {
                switch (propellerAxis) {
                    case PropellerAxis.xAxis:
                        tr.localRotation *= Quaternion.Euler(30f + throtle * Time.deltaTime * 2f, 0, 0);
                        break;
                    case PropellerAxis.yAxis:
                        tr.localRotation *= Quaternion.Euler(0, 30f + throtle * Time.deltaTime * 2f, 0);
                        break;
                    case PropellerAxis.zAxis:
                        tr.localRotation *= Quaternion.Euler(0, 0, 30f + throtle * Time.deltaTime * 2f);
                        break;
                }
            }
        }

        if (landed) {
            engineSound.volume = Mathf.Lerp(engineSound.volume, 0.3f, Time.deltaTime);
            engineSound.pitch = Mathf.Lerp(engineSound.pitch, 0.3f, Time.deltaTime);
        } else {
            // Volume is 0.1 plus normalized throttle. Pitch runs from 0.3 to 1.0 through the
            // slowly smoothed rpmPitch. Both divide by maxThrotle − minThrotle, which must not be
            // zero.
            engineSound.volume = 0.1f + (throtle - minThrotle) / (maxThrotle - minThrotle);
            rpmPitch = Mathf.Lerp(rpmPitch, (throtle - minThrotle) / (maxThrotle - minThrotle), Time.deltaTime * 0.4f);
            engineSound.pitch = 0.3f + 0.7f * rpmPitch;
        }

        foreach (ParticleSystem ps in engineParticles) {
            // Emission is 0.8 particles per unit of throttle.
            ps.emissionRate = throtle * 0.8f;
        }

        if (steeringType == SteeringTypes.keyboard)
            KeyboardInput();

        if (!landed) {
            // The forward vector is flattened so the steering offset is applied in a frame that
            // ignores pitch and roll.
            Vector3 projectedForward = transform.forward;
            projectedForward.y = 0f;
            // Horizontal steering is smoothed while vertical follows input directly.
            headingPointOffset.x = Mathf.Lerp(headingPointOffset.x, SingletonBehaviour<TouchSteering>.instance.headingPointOffset.x * horizontalRotForce, Time.deltaTime * 2f);
            headingPointOffset.y = SingletonBehaviour<TouchSteering>.instance.headingPointOffset.y * verticalRotForce;

            if (haveWheels) {
                // Both wheels steer by the touch x offset times 10 degrees.
                wheelR.steerAngle = wheelF.steerAngle = SingletonBehaviour<TouchSteering>.instance.headingPointOffset.x * 10f;

                // With both wheels down, steering offset is cleared at once; with one wheel down
                // it eases toward zero.
                if (wheelR.isGrounded && wheelF.isGrounded) {
                    headingPointOffset = new Vector3();
                } else if (wheelR.isGrounded || wheelF.isGrounded) {
                    headingPointOffset = Vector3.Slerp(headingPointOffset, Vector3.zero, Time.deltaTime * 2f);
                }
            }

            virtualHeadingPoint = transform.position + Quaternion.LookRotation(projectedForward.normalized, Vector3.up) * headingPointOffset;

            // While steering or grounded, the target is 30 units along the full forward. Otherwise
            // it slerps toward the horizontal forward, so the plane levels out with no input.
            if (grounded && !SingletonBehaviour<TouchSteering>.instance.steering) {
                forwardOffset = transform.forward * 30f;
            } else if (SingletonBehaviour<TouchSteering>.instance.steering) {
                forwardOffset = transform.forward * 30f;
            } else {
                forwardOffset = Vector3.Slerp(forwardOffset, new Vector3(transform.forward.x, 0f, transform.forward.z) * 30f, Time.deltaTime * 1.4f);
            }

            virtualHeadingPoint += forwardOffset;
        }
    }

    void FixedUpdate()
    {
        if (dead)
            return;

        // Drag is higher inside the parking area to help the plane slow down there.
        if (SingletonBehaviour<ParkingArea>.instance.playerInParkingArea)
            rigidbody.drag = 1f;
        else
            rigidbody.drag = 0.6f;

        // Without wheels, grounded is never updated here and keeps its inspector value.
        if (haveWheels) {
            if (wheelF.isGrounded || wheelR.isGrounded) {
                grounded = true;
            } else {
                grounded = false;
            }
        }

        // This is cached for MostlyStopped, which reads it between physics steps.
        speed = rigidbody.velocity.magnitude;

        // Thrust acts along local z and includes the extra speed gained from diving.
        rigidbody.AddRelativeForce(0f, 0f, throtle + fallingSpeed);

        switch (steeringType)
        {
            case SteeringTypes.keyboard:
                KeyboardMovement();
                break;

            case SteeringTypes.mouse:
            case SteeringTypes.touch:
                MouseMovement();
                break;
        }

        // Upward force scales with throttle and reaches its full size at two thirds of maxThrotle;
        // with max 30, throttle 10 gives half.
        rigidbody.AddForce(-Physics.gravity * Mathf.Clamp01(throtle * 1.5f / maxThrotle));

        // Airborne below maxThrotle / 1.7, a downward force ahead of the centre pitches the nose
        // down. With max 30 and throttle 10 it is 43% of falseGravityPower, and only a fifth of
        // that while steering.
        if (!grounded && Mathf.Clamp01(throtle * 1.7f / maxThrotle) < 1f) {
            rigidbody.AddForceAtPosition((-Vector3.up) * (1f - Mathf.Clamp01(throtle * 1.7f / maxThrotle)) * (SingletonBehaviour<TouchSteering>.instance.steering ? falseGravityPower * 0.2f : falseGravityPower), (rigidbody.position + transform.forward * falseGravityPosOffset));
        }
    }
    float horizontal;
    float vertical;

    void KeyboardInput()
    {
        // Horizontal input is negated so it maps to the roll direction used by KeyboardMovement.
        horizontal = -Input.GetAxis("Horizontal") * horizontalRotForce;
        vertical = Input.GetAxis("Vertical") * verticalRotForce;
    }

    /// <summary>
    /// When an axis has input, torque is applied; when it is idle, a single quaternion component of
    /// a RotateTowards result is copied back into the body rotation.
    /// </summary>
    void KeyboardMovement()
    {
        if (horizontal != 0)
        {
            rigidbody.AddRelativeTorque(0, 0, horizontal * Time.fixedDeltaTime * rotationSpeed);
        }
        else
        {
            rotation = rigidbody.rotation;
            rotation.z = Quaternion.RotateTowards(rigidbody.rotation, Quaternion.Euler(GnatMisc.ProjectOntoPlane(transform.up, Vector3.up)), Time.fixedDeltaTime * 33f).z;
            rigidbody.MoveRotation(rotation);
        }

        if (vertical != 0)
        {
            rigidbody.AddRelativeTorque(vertical * Time.fixedDeltaTime * rotationSpeed, 0, 0);
        }
        else
        {
            rotation = rigidbody.rotation;
            rotation.x = Quaternion.RotateTowards(rigidbody.rotation, Quaternion.Euler(GnatMisc.ProjectOntoPlane(transform.forward, Vector3.forward)), Time.fixedDeltaTime * 33f).x;
            rigidbody.MoveRotation(rotation);
        }
    }

    /// <summary>
    /// Inside FixedUpdate, Time.deltaTime returns the fixed step. Roll is added opposite to the
    /// horizontal offset, scaled by zRotMultiplier.
    /// </summary>
    void MouseMovement()
    {
        rigidbody.MoveRotation(Quaternion.Slerp(rigidbody.rotation, Quaternion.LookRotation(virtualHeadingPoint - rigidbody.position, Vector3.up) * Quaternion.Euler(0f, 0f, -headingPointOffset.x * zRotMultiplier), Time.deltaTime * rotationSpeed));
    }

    void OnCollisionEnter(Collision collision) {
        // Crash handling runs only when the shared counter equals 3 at contact, and every contact
        // increments it below.
        if (SingletonBehaviour<GameManager>.instance.hitCollider == 3) {
            // A crash is a hit on the obstacle layer, or any contact while the body is tilted more
            // than 27° from upright.
            if (collision.gameObject.layer == TagManager.obstacleLayer || Vector3.Angle(Vector3.up, transform.up) > 27f) {
                this.enabled = false;

                // The explosion centre is one unit above the plane, pushing the body downward.
                rigidbody.AddExplosionForce(100f, this.transform.position - Vector3.down, 15f);

                if (explosionPrefab != null) {
                    GameObject go = Instantiate(explosionPrefab, this.transform.position, Quaternion.identity) as GameObject;
                    // ParticleDestroyer is attached to each spawned explosion.
                    go.AddComponent<ParticleDestroyer>();
                    if (go.GetComponent<AudioSource>() != null) {
                        go.GetComponent<AudioSource>().mute = SingletonBehaviour<GameManager>.instance.settings.muteFX;
                        go.GetComponent<AudioSource>().Play();
                    }
                }

                Explode();

                // The prompt is shown here and again from DelayedContinue 1.5 s later, scheduled
                // in Explode.
                if (SingletonBehaviour<GameManager>.instance.selectedMode != GameManager.GameModes.baby) {
                    SingletonBehaviour<GameManager>.instance.ShowContinue(false);
                }
            }
        }

        SingletonBehaviour<GameManager>.instance.hitCollider += 1;
    }

    void OnTriggerStay(Collider other)
    {
        // Stay marks the player inside only for collider-type areas, while exit below clears the
        // flag for any type.
        if (other.tag == TagManager.parkingArea && SingletonBehaviour<ParkingArea>.instance.parkingAreaType == ParkingArea.ParkingAreaTypes.collider) {
            SingletonBehaviour<ParkingArea>.instance.playerInParkingArea = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == TagManager.parkingArea)
        {
            SingletonBehaviour<ParkingArea>.instance.playerInParkingArea = false;
        }
    }

    
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == TagManager.checkpoint)
        {
            // The checkpoint object is hidden only when ParkingArea accepts it.
            if (SingletonBehaviour<ParkingArea>.instance.TryToCheckPoint(other.transform))
                other.gameObject.SetActive(false);
        }
        else if (other.tag == TagManager.parkingArea && SingletonBehaviour<ParkingArea>.instance.parkingAreaType == ParkingArea.ParkingAreaTypes.passThrough && SingletonBehaviour<ParkingArea>.instance.canPark) {
            SingletonBehaviour<GameManager>.instance.GameOver(true);
            SingletonBehaviour<VehicleManager>.instance.playerCamera.SwitchToGameOverCamera(
                        CamSmoothFollow.GameOverCameraTypes.passThrough
                    );
        }
    }

    void DelayedWin()
    {
        SingletonBehaviour<GameManager>.instance.GameOver(true);
    }

    /// <summary>
    /// Setting time to −1 for one frame clears existing trails, so the respawn jump does not draw a
    /// streak; the saved times are then restored.
    /// </summary>
    IEnumerator ResetTrails()
    {
        TrailRenderer[] trailRenderers = GetComponentsInChildren<TrailRenderer>();
        float[] defaultTime = System.Array.ConvertAll(trailRenderers, trail => trail.time);

        foreach (TrailRenderer trail in trailRenderers)
        {
            trail.time = -1f;
        }

        yield return new WaitForEndOfFrame();

        for (int i = 0; i < trailRenderers.Length; i++)
        {
            trailRenderers[i].time = defaultTime[i];
        }
    }

    /// <summary>
    /// This respawns the plane: it is refuelled and its motion stopped, then moved back one
    /// checkpoint and placed respawnOffset units behind it, facing its forward, at full throttle.
    /// Any wreck is removed last.
    /// </summary>
    public override void ResumeFromContinue() {
        this.gameObject.SetActive(true);
        this.enabled = true;
        fuelRunOut = false;

        fuel = 1f;

        currentFuelTime = fuelTime;

        if (trails) {
            StartCoroutine(ResetTrails());
        }

        SingletonBehaviour<TouchSteering>.instance.headingPointOffset = Vector3.zero;
        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;

        SingletonBehaviour<ParkingArea>.instance.BackOneCheckpoint();

        rigidbody.MovePosition(SingletonBehaviour<ParkingArea>.instance.CurrentCheckpoint().position - SingletonBehaviour<ParkingArea>.instance.CurrentCheckpoint().forward * respawnOffset);
        // MovePosition takes effect on the next physics step, so the transform is also set now for
        // the heading point below.
        transform.position = rigidbody.position;

        transform.forward = SingletonBehaviour<ParkingArea>.instance.CurrentCheckpoint().forward;
        virtualHeadingPoint = transform.position + Quaternion.LookRotation(transform.forward, Vector3.up) * headingPointOffset + transform.forward * 30f;

        SingletonBehaviour<VehicleManager>.instance.playerCamera.ResetCameraPosition();
        // Full throttle lets the plane hold altitude at once; the motor control is then synced to
        // it.
        throtle = maxThrotle;
        SingletonBehaviour<TouchSteering>.instance.SetMotorPositionToPlane();

        engineSound.mute = SingletonBehaviour<GameManager>.instance.settings.muteFX;

        if (destroyed != null) {
            Destroy(destroyed);
        }
    }

    /// <summary>
    /// This hides the plane, spawns the wreck with each piece pushed randomly and spun, and
    /// schedules the continue prompt.
    /// </summary>
    void Explode() {
        this.enabled = false;
        this.gameObject.SetActive(false);
        engineSound.mute = true;

        SingletonBehaviour<VehicleManager>.instance.playerCamera.Shake();

        if (destroyedPrefab != null) {
            destroyed = Instantiate(destroyedPrefab, this.transform.position, this.transform.rotation) as GameObject;
            foreach (Rigidbody rb in destroyed.GetComponentsInChildren<Rigidbody>()) {
                Vector3 force = Random.onUnitSphere;
                // The y component is forced to zero or below, so pieces are never pushed upward.
                force.y = -Mathf.Abs(force.y);
                rb.AddRelativeForce(force * Random.Range(500, 800));
                rb.AddRelativeTorque(0, 0, Random.Range(180, 360));
            }
        }

        Invoke("DelayedContinue", 1.5f);
    }

    void DelayedContinue()
    {
        if (SingletonBehaviour<GameManager>.instance.selectedMode != GameManager.GameModes.baby)
        {
            SingletonBehaviour<GameManager>.instance.ShowContinue(false);
        }
    }

    public override bool MostlyStopped() {
        // This compares the speed cached in the last FixedUpdate against the base class threshold.
        return speed <= minParkingSpeed;
    }

    public float fallingSpeed;

    float desiredThrotle;

    float forwardAngle;

    float lastThrotle;

    Vector3 refDamp;

    float landingStartSpeed;

	/// <summary>
	/// Wreck instance spawned by Explode and destroyed in ResumeFromContinue.
	/// </summary>
	GameObject destroyed;
}
