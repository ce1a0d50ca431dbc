// One class: the stand-in engine's frame state is static, so these tests run one at a time.
using System.Reflection;
using UnityEngine;
using Xunit;

public class GameTests
{
    /// <summary>
    /// A power-of-two step is exact in float, so Run counts frames exactly: Run(0.5f) is 8 frames
    /// (i runs 0 to 7, since 8 &lt; 0.5 / 0.0625 is false), Run(10f) is 160 and Run(Frame) is one.
    /// </summary>
    private const float Frame = 1f / 16f;

    /// <summary>
    /// Reads the runner of the most recent Build, because each AvatarController's Awake overwrites
    /// the static instance. HomeScene sets its speed to 10.
    /// </summary>
    private static float Speed => AvatarController.GetInstance().currentSpeed;

    private static void Run(float seconds)
    {
        for (int i = 0; i < seconds / Frame; i++)
            Engine.RunFrame(Frame);
    }

    // Asserts the camera stands `height` above the target and `distance` behind it along its yaw,
    // turned toward it in yaw with the pitch it was placed with.
    private static void AssertFrames(RunnerSmoothFollow follow, Transform target, float distance, float height)
    {
        // Only the target's yaw turns the offset. At yaw 0, with the target at the origin, height
        // 3 and distance 5 give (0, 3, -5).
        Vector3 expected = target.position + Quaternion.Euler(0f, target.eulerAngles.y, 0f) * new Vector3(0f, height, -distance);
        Transform camera = follow.transform;
        Assert.Equal(expected.x, camera.position.x, 2);
        Assert.Equal(expected.y, camera.position.y, 2);
        Assert.Equal(expected.z, camera.position.z, 2);
        // Both yaws read back wrapped into [0, 360) by Transform, so they are compared as they
        // stand, to two decimal places.
        Assert.Equal(target.eulerAngles.y, camera.eulerAngles.y, 2);
        // 10 is the pitch HomeScene.Build gives the camera. The follow is expected to leave it as
        // it is.
        Assert.Equal(10f, camera.eulerAngles.x, 2);
    }

    /// <summary>
    /// Both arrays keep the same order, so index i pairs a current value with its run preset. The
    /// over-time test relies on indices 0, 1 and 3 being distance, height and rotationSnapTime.
    /// </summary>
    private static float[] Values(RunnerSmoothFollow f) =>
        new[] { f.distance, f.height, f.heightDamping, f.rotationSnapTime, f.distanceSnapTime, f.distanceMultiplier };

    private static float[] RunValues(RunnerSmoothFollow f) =>
        new[] { f.distanceOnRun, f.heightOnRun, f.heightDampingOnRun, f.rotationSnapTimeOnRun, f.distanceSnapTimeOnRun, f.distanceMultiplierOnRun };

    [Fact]
    public void LoaderLoadsHome()
    {
        new GameObject("Loader").AddComponent<FakeLoader>();

        // No frame is run, and AddComponent calls only Awake, so the name must already be recorded
        // by then.
        Assert.Equal("Home", Application.loadedLevelName);
    }

    [Fact]
    public void CameraSettlesBehindTheRunnerAndSwingsRoundWhenItTurns()
    {
        RunnerSmoothFollow follow = HomeScene.Build();
        Transform runner = follow.targetOnRun;
        runner.position = new Vector3(10f, 1f, 5f);
        // An off-origin place and a 30 degree yaw keep the settled pose from lining up with the
        // axes by chance.
        runner.eulerAngles = new Vector3(0f, 30f, 0f);

        Run(10f);
        // With Build's speed of 10 and multiplier of 0.5, the expected distance is distance + 5.
        AssertFrames(follow, runner, follow.distance + Speed * follow.distanceMultiplier, follow.height);

        // From 30 to 300 the short way is -90 degrees: SmoothDampAngle turns the target into 30 +
        // ((270 % 360 + 540) % 360) - 180 = -60.
        runner.eulerAngles = new Vector3(0f, 300f, 0f);
        Run(10f);
        AssertFrames(follow, runner, follow.distance + Speed * follow.distanceMultiplier, follow.height);
    }

    [Fact]
    public void EndOfLevelFramesItsTargetWithItsOwnValuesAndTurnsTheEndingViewOn()
    {
        RunnerSmoothFollow follow = HomeScene.Build();
        follow.OnPlayerEndLevel(false);

        Run(20f);
        AssertFrames(follow, follow.targetOnEndOfLevel, follow.distanceOnEndOfLevel + Speed * follow.distanceMultiplierEndOfLevel, follow.heightOnEndOfLevel);
        Assert.True(follow.endingView.endingCamera.activeSelf);
    }

    [Fact]
    public void DeathIsIgnoredAfterTheEndOfLevelAndTheEndOfLevelWhileDead()
    {
        RunnerSmoothFollow ended = HomeScene.Build();
        ended.OnPlayerEndLevel(false);
        ended.OnPlayerDies(true);
        ended.OnPlayerTakesCarton(true);
        Assert.Same(ended.targetOnEndOfLevel, ended.target);

        // Each Build makes fresh objects. The engine's static behaviour list still holds earlier
        // scenes, so those keep getting frames too.
        RunnerSmoothFollow dead = HomeScene.Build();
        dead.OnPlayerDies(true);
        dead.OnPlayerEndLevel(false);
        Assert.Same(dead.targetOnDead, dead.target);
        Assert.False(dead.endingView.endingCamera.activeSelf);
    }

    // Each event's handler, the target it frames, the preset its values are named after, the lane,
    // whether the speed stops counting and whether the ending view turns on.
    [Theory]
    [InlineData("OnPlayerDies", "targetOnDead", "OnDeath", FakeRunnerLaneStatus.MIDDLE, true, false)]
    [InlineData("OnPlayerDies", "targetOnDead", "OnDeath", FakeRunnerLaneStatus.MIDDLE, false, false)]
    [InlineData("OnPlayerTakesCarton", "targetOnCarton", "OnEnterSpecialSection_CordsLadder", FakeRunnerLaneStatus.MIDDLE, false, false)]
    [InlineData("OnPlayerEnterSpecialSection_CordsLadder", "targetOnSpecialSection_CordsLadder", "OnEnterSpecialSection_CordsLadder", FakeRunnerLaneStatus.MIDDLE, false, true)]
    [InlineData("OnPlayerEnterSpecialSection_Tyrolienne", "targetOnSpecialSection_Tyrolienne", "OnEnterSpecialSection_CordsLadder", FakeRunnerLaneStatus.MIDDLE, false, true)]
    [InlineData("OnPlayerEnterSpecialSection_Rouleau", "targetOnSpecialSection_Rouleau", "OnEnterSpecialSection_Rouleau", FakeRunnerLaneStatus.MIDDLE, false, true)]
    [InlineData("OnPlayerEnterSpecialSection_Pillars", "targetOnSpecialSection_Pillars", "OnEnterSpecialSection_Pillars", FakeRunnerLaneStatus.RIGHT, false, false)]
    [InlineData("OnPlayerEnterSpecialSection_Pillars", "targetOnSpecialSection_Pillars_OnLeft", "OnEnterSpecialSection_Pillars", FakeRunnerLaneStatus.LEFT, false, false)]
    public void EachEventFramesItsTargetWithItsValues(string handler, string target, string preset, FakeRunnerLaneStatus lane, bool stopFollowingPlayerSpeed, bool endingViewOn)
    {
        RunnerSmoothFollow follow = HomeScene.Build();
        follow.fakeRunnerController.CurrentRunLaneStatus = lane;
        MethodInfo method = typeof(RunnerSmoothFollow).GetMethod(handler);
        // Handlers without parameters get no arguments. Every other handler gets the
        // stop-following flag.
        method.Invoke(follow, method.GetParameters().Length == 0 ? null : new object[] { stopFollowingPlayerSpeed });
        // Builds field names from a prefix and the preset, e.g. "distance" + "OnDeath" gives
        // distanceOnDeath.
        float Value(string name) => (float)typeof(RunnerSmoothFollow).GetField(name + preset).GetValue(follow);

        Run(40f);
        // When the speed stops counting, the speed term is expected to drop out of the distance.
        float speed = stopFollowingPlayerSpeed ? 0f : Speed;
        AssertFrames(follow, (Transform)typeof(RunnerSmoothFollow).GetField(target).GetValue(follow), Value("distance") + speed * Value("distanceMultiplier"), Value("height"));
        Assert.Equal(endingViewOn, follow.endingView.endingCamera.activeSelf);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void RunningAgainStopsTheShakeAndClearsTheDeath(bool overTime)
    {
        RunnerSmoothFollow follow = HomeScene.Build();
        Run(5f);
        Vector3 settled = follow.transform.position;
        follow.cameraShake.shakeTime = 1f;
        // After this one frame, 15/16 s of shake is left, so the camera is still offset when the
        // runner runs again.
        Run(Frame);
        follow.OnPlayerDies(true);

        follow.OnPlayerRunAgain(overTime);
        // The position must come back exactly to where it settled, not to a shaken one.
        Assert.Equal(settled, follow.transform.position);
        // Over time the values are still moving, so they are checked only for the instant switch.
        if (!overTime)
            Assert.Equal(RunValues(follow), Values(follow));
        follow.OnPlayerEndLevel(false);
        // Once the death is cleared, the end of level is no longer ignored.
        Assert.Same(follow.targetOnEndOfLevel, follow.target);
    }

    [Fact]
    public void RunningAgainOverTimeMovesDistanceHeightAndRotationSnapAndSwitchesTheOthers()
    {
        RunnerSmoothFollow follow = HomeScene.Build();
        float[] from = Values(follow), to = RunValues(follow);

        follow.OnPlayerRunAgain(true, 1f);
        // LeanTween advances between Update and LateUpdate. After 8 frames of 1/16 s, a linear 1 s
        // tween stands exactly halfway.
        Run(0.5f);
        float[] halfway = Values(follow);
        // Here elapsed reaches 1, which is not below the tween's time, so the tween gives `to`
        // exactly. That lets the array compare without tolerance.
        Run(0.5f);
        for (int i = 0; i < to.Length; i++)
            Assert.Equal(i == 0 || i == 1 || i == 3 ? (from[i] + to[i]) / 2f : to[i], halfway[i], 4);
        Assert.Equal(to, Values(follow));
    }

    [Fact]
    public void PauseHoldsTheCameraStillUntilResume()
    {
        RunnerSmoothFollow follow = HomeScene.Build();
        Run(5f);
        Vector3 held = follow.transform.position;

        // SendMessage finds private methods too, and calls OnRunnerPause on every component of the
        // camera.
        follow.gameObject.SendMessage("OnRunnerPause");
        // Moving the runner far away shows that the held camera ignores its target while paused.
        follow.targetOnRun.position = new Vector3(0f, 0f, 50f);
        Run(1f);
        Assert.Equal(held, follow.transform.position);

        follow.OnRunnerResume();
        Run(10f);
        AssertFrames(follow, follow.targetOnRun, follow.distance + Speed * follow.distanceMultiplier, follow.height);
    }

    [Fact]
    public void ResetHeightDampingPutsTheDefaultInForce()
    {
        RunnerSmoothFollow follow = HomeScene.Build();
        // A death first changes the state before the reset.
        follow.OnPlayerDies(true);

        follow.ResetHeightDamping();
        Assert.Equal(follow.defaultHeightDamping, follow.heightDamping);
    }
}
