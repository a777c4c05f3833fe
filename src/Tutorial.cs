/*
 * Runs a tutorial as a sequence of panels, each paired with the level TutoLevel/Level plus its
 * one-based position. Start must run first, since it builds the panel list and serializer the
 * other methods use. StartTutorial slides the welcome screen away, loads level 1 and shows panel
 * 0. GameWinMsg blocks clicks and offers the next chapter. NextTutorialCoroutine then swaps in the
 * next panel and level, or shows EndTutorialUI after the last panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Tutorial : MonoBehaviour {

	public UI ui;

	public int currentTutoId;
	public GameObject TutorialPanelParent;
	private List<GameObject> listTutorialPanel;

	private PlanetSerializer ps;

	public GameObject EndTutorialUI;

	public GameObject loadingGameobject;
	public GameObject NextChapterMessage;
	public GameObject WelcomeScreen;

	// Use this for initialization
	void Start () 
	{		
		GameSettings.settings["SceneType"] = "Game";
		if(PlayerPrefs.HasKey("LevelToLoad"))
			PlayerPrefs.DeleteKey("LevelToLoad");
		
		if(PlayerPrefs.HasKey("SizeOfLevelToLoad"))
			PlayerPrefs.DeleteKey("SizeOfLevelToLoad");
		
		listTutorialPanel = new List<GameObject>();

		// Init the list of tutorial panel
		for(int i = 0 ; i < TutorialPanelParent.transform.GetChildCount() ; ++i)
			listTutorialPanel.Add(TutorialPanelParent.transform.GetChild(i).gameObject);
		
		ps = new PlanetSerializer(null);
	}

	// Update is called once per frame
	void Update () 
	{
	}

	public void GoMainMenu()
	{
	    ui.gameObject.GetComponent<AudioFadeOut>().FadeOutMusicAndChangeScene(ui.audio, "Menus");
	}
	public void StartTutorial()
	{
		currentTutoId = 0;
		print("Starting tutorial");
		EnableLoadingLabel();

		StartCoroutine(StartTutorialCoroutine());
	}

	public void WelcomeScreen2()
	{
		//Bring back the welcome screen
		WelcomeScreen.SetActiveRecursively(true);
		WelcomeScreen.animation.Play("PanelFromRight");
	}
	
	public IEnumerator StartTutorialCoroutine()
	{
		//Move the menu
		WelcomeScreen.animation.Play("PanelToLeft");
		// Hiding the welcome screen before its slide finishes would cut the animation off.
		yield return StartCoroutine(WaitAnimationDone());
		WelcomeScreen.SetActiveRecursively(false);

		//setting up level
		yield return StartCoroutine(ui.LoadLevelCoroutine(6, "TutoLevel/Level1",true));
		// Panel 0 appears only after level 1 has finished loading, because the load coroutine is
		// awaited.
		listTutorialPanel[currentTutoId].SetActiveRecursively(true);
		listTutorialPanel[currentTutoId].animation.Play("PanelFromRight");
		DisableLoadingLabel();
	}

	public void EnableLoadingLabel()
	{
		loadingGameobject.SetActiveRecursively(true);
	}

	public void DisableLoadingLabel()
	{
		loadingGameobject.SetActiveRecursively(false);
	}

	public void NextTutorial()
	{

		StartCoroutine(NextTutorialCoroutine());
	
	}

	public IEnumerator NextTutorialCoroutine()
	{
		//Print info stuff
		EnableLoadingLabel();
		Debug.Log("Panel : " + listTutorialPanel[currentTutoId].name);
		listTutorialPanel[currentTutoId].animation.Play("PanelToLeft");
		NextChapterMessage.animation.Play("PanelToLeft");

		//Move out old stuff
		yield return StartCoroutine(ui.cp.MoveOutThePlanet());
		listTutorialPanel[currentTutoId].SetActiveRecursively(false);
		// For example, with three panels, leaving index 2 makes currentTutoId 3, which fails the
		// check below, so the end screen appears.
		currentTutoId++;

		if(currentTutoId < listTutorialPanel.Count)
		{
			Debug.Log("TutoLevel/Level" + (currentTutoId+1));
			// The next level loads into the existing planet cube; currentTutoId 1 loads
			// TutoLevel/Level2.
			ps.LoadLevel("TutoLevel/Level" + (currentTutoId+1),ui.cp.planet.cube,true);

			listTutorialPanel[currentTutoId].SetActiveRecursively(true);
			listTutorialPanel[currentTutoId].animation.Play("PanelFromRight");
			ui.cp.mainCamera.animation.Play("PlanetCome");
			ui.cp.planet.gameObject.transform.rotation = Quaternion.identity;
			DisableLoadingLabel();
			// Restores the clicks that GameWinMsg turned off.
			gameObject.GetComponent<ClickDetector>().enabled = true;
		}
		else
		{
			EndTutorialUI.SetActiveRecursively(true);
			EndTutorialUI.animation.Play("PanelFromRight");
			DisableLoadingLabel();
		}
	}

	public void NextPlanetEndAnim()
	{
		
	}

	public void PlanetHasCome()
	{
	   
	}

	
	public void GameWinMsg()
	{
		if (PlayerPrefs.GetInt("SFXOn") != 0)
		{
			GameObject.Find("WinSound").GetComponent<AudioSource>().Play();
		}

		// Clicks stay off until NextTutorialCoroutine loads the next level.
		gameObject.GetComponent<ClickDetector>().enabled = false;
		
		if(currentTutoId < listTutorialPanel.Count)
		{
			NextChapterMessage.SetActiveRecursively(true);
			NextChapterMessage.animation.Play("PanelFromRight");
		}
		else
		{
			EndTutorialUI.SetActiveRecursively(true);
			EndTutorialUI.animation.Play("PanelFromRight");
			DisableLoadingLabel();
		}
	}


	/// <summary>
	/// Waits one frame per loop while the welcome screen animation plays; the yielded booleans only
	/// serve to wait.
	/// </summary>
	public IEnumerator WaitAnimationDone()
	{
		while(WelcomeScreen.animation.isPlaying)
		{
			yield return false;
		}
		yield return true;
	}
}
