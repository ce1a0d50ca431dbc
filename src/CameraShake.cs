using UnityEngine;

public class CameraShake : MonoBehaviour
{
    // Seconds of shake left. The game sets it to start a shake.
    public float shakeTime;
    // How far the transform strays from where it stood.
    public float shakeAmount = 0.1f;

    private Vector3 positionBeforeShake;
    private bool shaking;

    void Update()
    {
        if (shakeTime <= 0f)
        {
            Reset();
            return;
        }

        if (!shaking)
        {
            positionBeforeShake = transform.position;
            shaking = true;
        }
        shakeTime -= Time.deltaTime;
        transform.position = positionBeforeShake + new Vector3(Random.Range(-shakeAmount, shakeAmount), Random.Range(-shakeAmount, shakeAmount), 0f);
    }

    /// <summary>
    /// Stops the shake and puts the transform back where it was before shaking.
    /// </summary>
    public void Reset()
    {
        shakeTime = 0f;
        if (shaking)
            transform.position = positionBeforeShake;
        shaking = false;
    }
}
