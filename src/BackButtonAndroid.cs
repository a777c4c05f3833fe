using UnityEngine;

public class BackButtonAndroid : MonoBehaviour {
	public enum BackAction
	{
		Quit,
		Menu
	};

	public BackAction ActionOnBack;

	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
		// GetKey is true every frame the key is held, so this runs repeatedly while pressed.
		if(Input.GetKey(KeyCode.Escape))
		{
			switch (ActionOnBack)
			{
			case BackAction.Quit:
				Application.Quit();
				break;
			case BackAction.Menu:
				Application.LoadLevel("Menus");
				break;
			default :
				break;
			}
		}
	}
}
