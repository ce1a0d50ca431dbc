using UnityEngine;

public class FakeLoader : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        // Loads by name, so the scene must be in the build list.
        Application.LoadLevel("Home");
	}
}
