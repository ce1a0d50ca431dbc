using UnityEngine;

public class AvatarController : MonoBehaviour
{
    // The runner's current speed, set by the game as the run goes.
    public float currentSpeed;

    private static AvatarController instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The runner in the scene: the last one that woke.
    /// </summary>
    public static AvatarController GetInstance()
    {
        return instance;
    }

    public float GetCurrentSpeed()
    {
        return currentSpeed;
    }
}
