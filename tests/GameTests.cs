// One class: the stand-in engine's frame state is static, so these tests run one at a time.
using UnityEngine;
using Xunit;

public class GameTests
{
    private const float Frame = 1f / 16f;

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
        Vector3 expected = target.position + Quaternion.Euler(0f, target.eulerAngles.y, 0f) * new Vector3(0f, height, -distance);
        Transform camera = follow.transform;
        Assert.Equal(expected.x, camera.position.x, 2);
        Assert.Equal(expected.y, camera.position.y, 2);
        Assert.Equal(expected.z, camera.position.z, 2);
        Assert.Equal(target.eulerAngles.y, camera.eulerAngles.y, 2);
        Assert.Equal(10f, camera.eulerAngles.x, 2);
    }

    [Fact]
    public void LoaderLoadsHome()
    {
        new GameObject("Loader").AddComponent<FakeLoader>();

        Assert.Equal("Home", Application.loadedLevelName);
    }

    [Fact]
    public void CameraSettlesBehindTheRunnerAndSwingsRoundWhenItTurns()
    {
        RunnerSmoothFollow follow = HomeScene.Build();
        Transform runner = follow.targetOnRun;
        runner.position = new Vector3(10f, 1f, 5f);
        runner.eulerAngles = new Vector3(0f, 30f, 0f);

        Run(10f);
        AssertFrames(follow, runner, follow.distance + Speed * follow.distanceMultiplier, follow.height);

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

        RunnerSmoothFollow dead = HomeScene.Build();
        dead.OnPlayerDies(true);
        dead.OnPlayerEndLevel(false);
        Assert.Same(dead.targetOnDead, dead.target);
        Assert.False(dead.endingView.endingCamera.activeSelf);
    }
}
