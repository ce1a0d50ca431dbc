using UnityEngine;

public enum FakeRunnerLaneStatus
{
    LEFT,
    MIDDLE,
    RIGHT
}

public class FakeRunnerController : MonoBehaviour
{
    // The lane the runner runs in, set by the game when it changes lane.
    public FakeRunnerLaneStatus CurrentRunLaneStatus = FakeRunnerLaneStatus.MIDDLE;
}
