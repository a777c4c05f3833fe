using UnityEngine;

public class EditorBehaviour : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Wipes all saved preferences, including progress and sound settings, each time the editor
		// opens.
		PlayerPrefs.DeleteAll();
		GameSettings.settings["SceneType"] = "Editor";
		GameSettings.settings["EditorMode"] = "Island";
		GameSettings.settings["AutoNb"] = "true";
		GameSettings.settings["NumberValue"] = "1";
	}

    public void PlanetHasCome()
    {
    }

    public void NextPlanetEndAnim()
    {
    }

    // Update is called once per frame
	void Update () {
	
	}
}
