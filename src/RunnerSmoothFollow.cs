/*
 * A third-person follow camera for a runner. Each LateUpdate places the camera behind the current
 * target at a smoothed yaw, height and distance, looks at the target, then puts back the pitch it
 * had at Start. Game events (death, carton, end of level, special sections, running again) swap
 * the target transform and copy one preset group into the live fields that LateUpdate reads. Death
 * and end of level lock each other out through isDead and levelEnded. Pausing freezes the camera
 * until OnRunnerResume.
 */
using UnityEngine;

public class RunnerSmoothFollow : MonoBehaviour
{
    public FakeRunnerController fakeRunnerController;
    public CameraShake cameraShake;
    public Transform target;

    // Targets
    public Transform targetOnDead;
    public Transform targetOnCarton;
    public Transform targetOnEndOfLevel;
    public Transform targetOnSpecialSection_CordsLadder;
    public Transform targetOnSpecialSection_Tyrolienne;
    public Transform targetOnSpecialSection_Rouleau;
    public Transform targetOnSpecialSection_Pillars;
    public Transform targetOnSpecialSection_Pillars_OnLeft;
    public CameraEndingView endingView;


    [Space(20)]
    public float distance = 20.0f;
    public float height = 5.0f;
    public float heightDamping = 2.0f;
    public float rotationSnapTime = 0.3f;
    /// <summary>
    /// Smoothing time for the follow distance; at 0 the distance follows its goal almost at once.
    /// </summary>
    public float distanceSnapTime;
    public float distanceMultiplier;
    public Transform targetOnRun;


    [Space(20)]
    public float distanceOnDeath = 2.75f;
    public float heightOnDeath = 2f;
    public float heightDampingOnDeath = 1f;
    public float rotationSnapTimeOnDeath = 1f;
    public float distanceSnapTimeOnDeath = 5f;
    public float distanceMultiplierOnDeath = 2f;
    /// <summary>
    /// Read once in Start to build lookAtVector, so changing it later has no effect on the aim
    /// point.
    /// </summary>
    public float lookAtHeight;

    [Space(20)]
    public float distanceOnEndOfLevel = 3.5f;
    public float heightOnEndOfLevel = 1.2f;
    public float heightDampingOnEndOfLevel = 1f;
    public float rotationSnapTimeOnEndOfLevel = 1f;
    public float distanceSnapTimeOnEndOfLevel;
    public float distanceMultiplierEndOfLevel = .1f;

    [Space(20)]
    public float distanceOnEnterSpecialSection_CordsLadder = 3.5f;
    public float heightOnEnterSpecialSection_CordsLadder = 1.2f;
    public float heightDampingOnEnterSpecialSection_CordsLadder = 1f;
    public float rotationSnapTimeOnEnterSpecialSection_CordsLadder = 1f;
    public float distanceSnapTimeOnEnterSpecialSection_CordsLadder;
    public float distanceMultiplierOnEnterSpecialSection_CordsLadder = .1f;


    [Space(20)]
    public float distanceOnEnterSpecialSection_Rouleau = 3.5f;
    public float heightOnEnterSpecialSection_Rouleau = 1.2f;
    public float heightDampingOnEnterSpecialSection_Rouleau = 1f;
    public float rotationSnapTimeOnEnterSpecialSection_Rouleau = 1f;
    public float distanceSnapTimeOnEnterSpecialSection_Rouleau;
    public float distanceMultiplierOnEnterSpecialSection_Rouleau = .1f;


    [Space(20)]
    public float distanceOnEnterSpecialSection_Pillars = 3.5f;
    public float heightOnEnterSpecialSection_Pillars = 1.2f;
    public float heightDampingOnEnterSpecialSection_Pillars = 1f;
    public float rotationSnapTimeOnEnterSpecialSection_Pillars = 1f;
    public float distanceSnapTimeOnEnterSpecialSection_Pillars;
    public float distanceMultiplierOnEnterSpecialSection_Pillars = .1f;


    [Space(20)]
    public float distanceOnRun = 4f;
    public float heightOnRun = 2f;
    public float heightDampingOnRun = 1f;
    public float rotationSnapTimeOnRun = 0.2f;
    public float lookAtHeightOnRun;
    public float distanceSnapTimeOnRun;
    public float distanceMultiplierOnRun = .1f;

    [Space(20)]
    public float defaultHeightDamping = 20f;

    private Vector3 lookAtVector;
    private float usedDistance;

    private float wantedRotationAngle;
    private float wantedHeight;

    private float currentRotationAngle;
    private float currentHeight;

    private Quaternion currentRotation;
    private Vector3 wantedPosition;
    /// <summary>
    /// SmoothDamp velocities carried from frame to frame; they must persist between calls or the
    /// smoothing restarts each frame.
    /// </summary>
    private float yVelocity = 0.0F;
    private float zVelocity = 0.0F;
    private float currentSpeed;
    private float refRotationXAngle;
    private float usedXDistance;
    private float xVelocity;
    private Transform mTransform;
    private bool isDead;
    private bool stopFollowingPlayerSpeed = false;

    public Camera MCamera;
    private bool levelEnded;


    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        mTransform = transform;
        lookAtVector = new Vector3(0, lookAtHeight, 0);
        // Pitch is taken from the scene placement once; LateUpdate restores it after every LookAt
        // so that LookAt only changes yaw and roll.
        refRotationXAngle = mTransform.eulerAngles.x;
    }

    private bool _runnerIsInPause = false;

    void LateUpdate()
    {
        // Returning early also freezes the smoothing velocities, so motion resumes from the same
        // state after OnRunnerResume.
        if (_runnerIsInPause)
            return;


        // With speed forced to 0 the distance goal falls back to the bare distance value, with no
        // speed bonus.
        if (!stopFollowingPlayerSpeed)
            currentSpeed = AvatarController.GetInstance().GetCurrentSpeed();
        else currentSpeed = 0f;


        wantedHeight = target.position.y + height;
        currentHeight = mTransform.position.y;

        wantedRotationAngle = target.eulerAngles.y;
        currentRotationAngle = mTransform.eulerAngles.y;

        // SmoothDampAngle takes the short way around 360, e.g. from 350 to 10 it turns 20 degrees
        // rather than 340.
        currentRotationAngle = Mathf.SmoothDampAngle(currentRotationAngle, wantedRotationAngle, ref yVelocity, rotationSnapTime);

        // Frame-rate dependent lerp: with heightDamping 2 at 60 fps, t is about 0.033, so each
        // frame covers roughly 3% of the remaining height gap.
        currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

        wantedPosition = target.position;
        wantedPosition.y = currentHeight;
        // The distance goal grows with speed, e.g. distance 4, speed 10 and multiplier 0.1 put the
        // camera 5 units behind the target.
        usedDistance = Mathf.SmoothDampAngle(usedDistance, distance + currentSpeed * distanceMultiplier, ref zVelocity, distanceSnapTime);
        // The offset is rotated by yaw only, so a negative z places the camera behind the target's
        // heading whatever its pitch or roll.
        wantedPosition += Quaternion.Euler(0, currentRotationAngle, 0) * new Vector3(usedXDistance, 0f, -usedDistance);

        mTransform.position = wantedPosition;
        mTransform.LookAt(target.position + lookAtVector);
        mTransform.eulerAngles = new Vector3(refRotationXAngle, mTransform.eulerAngles.y, mTransform.eulerAngles.z);
    }

    public void OnPlayerDies(bool _stopFollowingPlayerSpeed)
    {
        // Once the level has ended, a death no longer moves the camera; nothing in this class
        // clears levelEnded.
        if (levelEnded) return;

        stopFollowingPlayerSpeed = _stopFollowingPlayerSpeed;

        isDead = true;

        target = targetOnDead;

        //Set the camera distances on death
        this.distance = distanceOnDeath;
        this.height = heightOnDeath;
        this.heightDamping = heightDampingOnDeath;
        this.rotationSnapTime = rotationSnapTimeOnDeath;
        this.distanceSnapTime = distanceSnapTimeOnDeath;
        this.distanceMultiplier = distanceMultiplierOnDeath;
    }

    /// <summary>
    /// Uses targetOnCarton but takes its framing values from the cords-ladder preset.
    /// </summary>
    public void OnPlayerTakesCarton(bool _stopFollowingPlayerSpeed)
    {

        if (levelEnded) return;

        stopFollowingPlayerSpeed = _stopFollowingPlayerSpeed;

        target = targetOnCarton;

        //Set the camera distances passing cord ladder
        distance = distanceOnEnterSpecialSection_CordsLadder;
        height = heightOnEnterSpecialSection_CordsLadder;
        heightDamping = heightDampingOnEnterSpecialSection_CordsLadder;
        rotationSnapTime = rotationSnapTimeOnEnterSpecialSection_CordsLadder;
        distanceSnapTime = distanceSnapTimeOnEnterSpecialSection_CordsLadder;
        distanceMultiplier = distanceMultiplierOnEnterSpecialSection_CordsLadder;
    }

    public void OnPlayerEndLevel(bool _stopFollowingPlayerSpeed)
    {
        // A dead player cannot trigger the end-of-level view until OnPlayerRunAgain clears isDead.
        if (isDead) return;
        levelEnded = true;

        stopFollowingPlayerSpeed = _stopFollowingPlayerSpeed;

        target = targetOnEndOfLevel;

        //Set the camera distances on end of level
        this.distance = distanceOnEndOfLevel;
        this.height = heightOnEndOfLevel;
        this.heightDamping = heightDampingOnEndOfLevel;
        this.rotationSnapTime = rotationSnapTimeOnEndOfLevel;
        this.distanceSnapTime = distanceSnapTimeOnEndOfLevel;
        this.distanceMultiplier = distanceMultiplierEndOfLevel;

        // The ending view is started here and also on entering the cords ladder, zip line and
        // roller sections, but not on entering the pillars or taking a carton.
        endingView.RunEndingSceneView();
    }

    public void OnPlayerEnterSpecialSection_CordsLadder()
    {
        target = targetOnSpecialSection_CordsLadder;

        //Set the camera distances on entering the cords ladder
        this.distance = distanceOnEnterSpecialSection_CordsLadder;
        this.height = heightOnEnterSpecialSection_CordsLadder;
        this.heightDamping = heightDampingOnEnterSpecialSection_CordsLadder;
        this.rotationSnapTime = rotationSnapTimeOnEnterSpecialSection_CordsLadder;
        this.distanceSnapTime = distanceSnapTimeOnEnterSpecialSection_CordsLadder;
        this.distanceMultiplier = distanceMultiplierOnEnterSpecialSection_CordsLadder;

        endingView.RunEndingSceneView();
    }

    /// <summary>
    /// Reuses the cords-ladder preset; there are no values specific to this section.
    /// </summary>
    public void OnPlayerEnterSpecialSection_Tyrolienne()
    {
        target = targetOnSpecialSection_Tyrolienne;

        //Set the camera distances on entering the tyrolienne
        this.distance = distanceOnEnterSpecialSection_CordsLadder;
        this.height = heightOnEnterSpecialSection_CordsLadder;
        this.heightDamping = heightDampingOnEnterSpecialSection_CordsLadder;
        this.rotationSnapTime = rotationSnapTimeOnEnterSpecialSection_CordsLadder;
        this.distanceSnapTime = distanceSnapTimeOnEnterSpecialSection_CordsLadder;
        this.distanceMultiplier = distanceMultiplierOnEnterSpecialSection_CordsLadder;

        endingView.RunEndingSceneView();
    }

    public void OnPlayerEnterSpecialSection_Rouleau()
    {
        target = targetOnSpecialSection_Rouleau;

        //Set the camera distances on entering the rouleau
        this.distance = distanceOnEnterSpecialSection_Rouleau;
        this.height = heightOnEnterSpecialSection_Rouleau;
        this.heightDamping = heightDampingOnEnterSpecialSection_Rouleau;
        this.rotationSnapTime = rotationSnapTimeOnEnterSpecialSection_Rouleau;
        this.distanceSnapTime = distanceSnapTimeOnEnterSpecialSection_Rouleau;
        this.distanceMultiplier = distanceMultiplierOnEnterSpecialSection_Rouleau;

        endingView.RunEndingSceneView();
    }

    public void OnPlayerEnterSpecialSection_Pillars()
    {
        // The lane is checked only at entry, so a later lane change does not switch between the
        // two pillar targets.
        if (fakeRunnerController.CurrentRunLaneStatus == FakeRunnerLaneStatus.LEFT)
            target = targetOnSpecialSection_Pillars_OnLeft;
        else target = targetOnSpecialSection_Pillars;
     
        //Set the camera distances on entering the pillars
        this.distance = distanceOnEnterSpecialSection_Pillars;
        this.height = heightOnEnterSpecialSection_Pillars;
        this.heightDamping = heightDampingOnEnterSpecialSection_Pillars;
        this.rotationSnapTime = rotationSnapTimeOnEnterSpecialSection_Pillars;
        this.distanceSnapTime = distanceSnapTimeOnEnterSpecialSection_Pillars;
        this.distanceMultiplier = distanceMultiplierOnEnterSpecialSection_Pillars;
    }

    /// <summary>
    /// LeanTween update callback; it writes the live field on each tween step.
    /// </summary>
    void OnUpdateDistanceRun(float f)
    {
        distance = f;
    }

    void OnUpdateRotationSnap(float f)
    {
        rotationSnapTime = f;
    }

    void OnUpdateHeightOnRun(float f)
    {
        height = f;
    }

    /// <summary>
    /// Clears isDead but not levelEnded. With overTime, distance, rotation snap and height blend
    /// from their current values to the run preset over overTimeDuration (e.g. 2.75 to 4 over 1 s
    /// after death), while the other three values jump at once.
    /// </summary>
    public void OnPlayerRunAgain(bool overTime, float overTimeDuration = 1.0f)
    {
        stopFollowingPlayerSpeed = false;
        isDead = false;
        target = targetOnRun;


        if (!overTime)
        {
            this.distance = distanceOnRun;
            this.height = heightOnRun;
            this.heightDamping = heightDampingOnRun;
            this.rotationSnapTime = rotationSnapTimeOnRun;
            this.distanceSnapTime = distanceSnapTimeOnRun;
            this.distanceMultiplier = distanceMultiplierOnRun;
        }
        else
        {
            // Nothing here cancels these tweens, so an event fired within overTimeDuration has
            // distance, rotation snap and height overwritten by the tween callbacks until the
            // tween finishes.
            LeanTween.value(gameObject, distance, distanceOnRun, overTimeDuration).setOnUpdate(OnUpdateDistanceRun);
            LeanTween.value(gameObject, rotationSnapTime, rotationSnapTimeOnRun, overTimeDuration).setOnUpdate(OnUpdateRotationSnap);
            LeanTween.value(gameObject, height, heightOnRun, overTimeDuration).setOnUpdate(OnUpdateHeightOnRun);

            this.heightDamping = heightDampingOnRun;
            this.distanceSnapTime = distanceSnapTimeOnRun;
            this.distanceMultiplier = distanceMultiplierOnRun;
        }

        cameraShake.Reset();
    }

    /// <summary>
    /// Overrides whatever heightDamping the last preset set, until the next event handler copies in
    /// a new one.
    /// </summary>
    public void ResetHeightDamping()
    {
        heightDamping = defaultHeightDamping;
    }

    void OnRunnerPause()
    {
        // While set, LateUpdate skips all camera work, including the speed lookup.
        _runnerIsInPause = true;
    }

    public void OnRunnerResume()
    {
        _runnerIsInPause = false;
    }


}
