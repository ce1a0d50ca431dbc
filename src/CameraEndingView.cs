using UnityEngine;

public class CameraEndingView : MonoBehaviour
{
    // The ending camera, inactive until the ending view runs.
    public GameObject endingCamera;

    public void RunEndingSceneView()
    {
        endingCamera.SetActive(true);
    }
}
