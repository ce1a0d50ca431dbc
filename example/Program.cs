// The start: does the engine's part. Loads the Home level, builds what its scene would hold,
// and runs frames while the runner runs, printing how the camera settles behind it.
using System;
using UnityEngine;

new GameObject("Loader").AddComponent<FakeLoader>();
Console.WriteLine($"Level loaded: {Application.loadedLevelName}");

RunnerSmoothFollow follow = HomeScene.Build();
Transform runner = follow.targetOnRun, camera = follow.transform;
float speed = AvatarController.GetInstance().GetCurrentSpeed();
for (int frame = 1; frame <= 240; frame++)
{
    // The runner turns a quarter round after 4 seconds.
    if (frame == 120)
        runner.eulerAngles = new Vector3(0f, 90f, 0f);
    runner.position += Quaternion.Euler(0f, runner.eulerAngles.y, 0f) * new Vector3(0f, 0f, speed * HomeScene.FrameTime);
    Engine.RunFrame(HomeScene.FrameTime);
    if (frame % 15 == 0)
        Console.WriteLine($"{frame * HomeScene.FrameTime,4:F1}s runner {runner.position} yaw {runner.eulerAngles.y,5:F1} | camera {camera.position} yaw {camera.eulerAngles.y,5:F1}");
}

/// <summary>
/// What the Home scene holds, wired as the inspector would.
/// </summary>
public static class HomeScene
{
    public const float FrameTime = 1f / 30f;

    public static RunnerSmoothFollow Build()
    {
        GameObject runner = new GameObject("Runner");
        runner.AddComponent<AvatarController>().currentSpeed = 10f;

        GameObject camera = new GameObject("Camera");
        camera.transform.position = new Vector3(0f, 15f, -40f);
        camera.transform.eulerAngles = new Vector3(10f, 0f, 0f);
        GameObject endingCamera = new GameObject("EndingCamera");
        endingCamera.SetActive(false);

        RunnerSmoothFollow follow = camera.AddComponent<RunnerSmoothFollow>();
        follow.fakeRunnerController = runner.AddComponent<FakeRunnerController>();
        follow.cameraShake = camera.AddComponent<CameraShake>();
        follow.endingView = camera.AddComponent<CameraEndingView>();
        follow.endingView.endingCamera = endingCamera;
        follow.distanceMultiplier = 0.5f;
        follow.target = follow.targetOnRun = runner.transform;
        follow.targetOnDead = Point("DeadTarget", 1f);
        follow.targetOnCarton = Point("CartonTarget", 2f);
        follow.targetOnEndOfLevel = Point("EndOfLevelTarget", 3f);
        follow.targetOnSpecialSection_CordsLadder = Point("CordsLadderTarget", 4f);
        follow.targetOnSpecialSection_Tyrolienne = Point("TyrolienneTarget", 5f);
        follow.targetOnSpecialSection_Rouleau = Point("RouleauTarget", 6f);
        follow.targetOnSpecialSection_Pillars = Point("PillarsTarget", 7f);
        follow.targetOnSpecialSection_Pillars_OnLeft = Point("PillarsOnLeftTarget", 8f);
        return follow;
    }

    // A target along the track, each at its own place and yaw.
    private static Transform Point(string name, float place)
    {
        Transform point = new GameObject(name).transform;
        point.position = new Vector3(place, place, 100f + place);
        point.eulerAngles = new Vector3(0f, 20f * place, 0f);
        return point;
    }
}
