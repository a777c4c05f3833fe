using UnityEngine;

public class EditorBehaviour : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Wipes all saved preferences, including progress and sound settings, each time the editor
		// opens.
		PlayerPrefs.DeleteAll();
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
