/*
 * Controls the game scene and keeps the current CreatePlanet in cp. Every planet build goes
 * through a coroutine: it waits for the old planet's DestroyThePlanet, instantiates PlanetPrefab
 * at the origin, and builds either from nb or from a level file. Update advances a seconds timer
 * while the timer is not stopped. The editor buttons write their choices into GameSettings. Pause
 * disables input, the planet and the menu, and UnPause turns them back on. Undo pops Case's static
 * stack.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UI : MonoBehaviour {
	public UILabel labelNb;
	public GameObject PlanetPrefab;
	public GameObject NumberPrefab;
	public CreatePlanet cp;
	public UILabel TimerLabel = null;
	public GameObject PauseLabel = null;
	public GameObject GameMenu = null;
	public static string APP_ID = "com.valneren.nurikabe";
	private string mCurrentLevel;

	/// <summary>
	/// This is static, so every UI instance shares one elapsed-seconds count, and Start sets it
	/// back to zero.
	/// </summary>
	public static float timer;

	/// <summary>
	/// Planet size used by the build coroutines; the slider, LoadLevel and EditorLevelList set it.
	/// </summary>
	public int nb = 8;
	/// <summary>
	/// Starts as true, so the timer does not count until stopTimer(false) or UnPause is called.
	/// </summary>
	private bool isTimeStopped = true;
	/// <summary>
	/// Stays -1 until the first label refresh; because -1 differs from (int)0, the first running
	/// Update refreshes the label at once.
	/// </summary>
	private int timerInt = -1;

	// Use this for initialization
	void Start () {
		timer = 0;
		// GetInt returns 0 for a missing key, so the music stays off until MusicOn is set to a
		// nonzero value.
		if (PlayerPrefs.GetInt ("MusicOn") != 0) {
			gameObject.audio.GetComponent<AudioSource>().Play();
		} else {
			gameObject.audio.GetComponent<AudioSource>().Stop();	
		}
	}
	
	public void stopTimer(bool aIsTimerStopped) {
		// true halts counting, false resumes it; neither one clears the elapsed time.
		isTimeStopped = aIsTimerStopped;
	}
	
	public int GetTimeVal() {
		return timerInt;
	}

	public void ResetTimer() {
		timer = 0f;
		timerInt = 0;
		UpdateTimer ();
	}
	
	public void UpdateTimer() {
		// The cast truncates, so 2.9 seconds shows as "2s".
		timerInt = (int)timer;
		TimerLabel.text = string.Empty + timerInt + "s";
	}
	
	// Update is called once per frame
	void Update () {
		if (TimerLabel!=null && !isTimeStopped) {
			timer+=Time.deltaTime;
			// The label is refreshed only when the whole second changes; going from 3.98 to 4.01
			// updates it once.
			if (timerInt != (int)timer) {
				UpdateTimer ();
			}
		}
	}

	public void OnNumberChange(string value) {
		GameSettings.settings["NumberValue"] = value;
	}

	public void OnAutoNumberCheckbox(bool value) {
		if (value) {
			GameSettings.settings["AutoNb"] = "true";
		} else {
			GameSettings.settings["AutoNb"] = "false";
		}
	}

	public void CreatePlanet() {

		StartCoroutine (CreatePlanetCoroutine(null,true));
		Debug.Log ("Create planet of size :"+nb);
	}


	public void CleanPlanet() {
		
		StartCoroutine (CreateBasePlanetCoroutine(null));
		Debug.Log ("Create base planet of size :"+nb);
	}
	
	public void CreateAllPlanet() {
		StartCoroutine(CreateAllPlanetCoroutine());
	}
	
	public IEnumerator CreateAllPlanetCoroutine() {
		// Generates and saves ten levels, numbers 31 to 40, for the current size nb, waiting for
		// each build to finish before starting the next.
		for (int i=31;i<=40;i++) {
			string leveltoload = GetLevelFile(nb,i);
			Debug.Log(leveltoload);
			yield return StartCoroutine(CreateNewPlanetCoroutine(leveltoload));
		}
		
		yield return true;
	}
	
	private string GetLevelFile(int diff, int levelnb) {		
		// With diff 6 and levelnb 31 this gives "6xLevel/Level31", with no extension.
		return string.Empty+diff+"xLevel/Level" + levelnb;
	}
	
	public void DisableWater ()
	{
		if (cp != null) {
			GameObject temp = cp.transform.Find("Water").gameObject;
			// Each call flips the renderer of the planet's child named Water, so it toggles that
			// child's visibility.
			temp.GetComponent<MeshRenderer>().enabled = !temp.GetComponent<MeshRenderer>().enabled;
		}
	}
	
	public void SaveLevel() {
		PlanetSerializer ps = new PlanetSerializer(cp.planet);
		// Writes to the path last passed to LoadLevel.
		ps.SaveData (mCurrentLevel);
	}
	
	public void LoadLevel(string level, int aNb, bool isTutorial) {
		mCurrentLevel = level;
		nb = aNb;
		StartCoroutine(CreatePlanetCoroutine(level, isTutorial));
		
	}
		
	public void MergeMesh() {
		if (cp!=null) {
			cp.MergeMesh();
		}
	}
	
	public void CreateNumber() {
		if (cp!=null) { 
			int index;
			bool recommence;
			// Draws random children of the planet until one has a Case that is not an island, so
			// the loop only ends if at least one such child exists.
			do {
				recommence = false;
				index = UnityEngine.Random.Range(0,cp.transform.GetChildCount());
				if (cp.transform.GetChild(index).GetComponent<Case>()==null) {
					recommence = true;
				} else if (cp.transform.GetChild(index).GetComponent<Case>().isIsland) {
					recommence = true;
				}
			} while(recommence);
			// Integer Random.Range excludes its maximum, so the number placed is between 1 and 4.
			cp.transform.GetChild(index).GetComponent<Case>().CreateNumber(UnityEngine.Random.Range(1,5),Color.blue);
		}
	}

	public IEnumerator LoadLevelCoroutine(int levelSize, string levelToLoad, bool isTutorial) {
		// The old planet is fully torn down before the new one is instantiated.
		if (cp!=null) {
			yield return StartCoroutine(cp.DestroyThePlanet());
		}
		GameObject temp = Instantiate (PlanetPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		cp = temp.GetComponent<CreatePlanet>();
		// Uses the levelSize argument rather than nb, and leaves nb unchanged.
		cp.CreateThePlanet(levelSize, levelToLoad, isTutorial);
	}

	public IEnumerator CreateBasePlanetCoroutine(string levelToLoad) {
		if (cp!=null) {
			yield return StartCoroutine(cp.DestroyThePlanet());
		}
		GameObject temp = Instantiate (PlanetPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		cp = temp.GetComponent<CreatePlanet>();
		cp.CreateBasePlanet(nb);
	}

	public IEnumerator CreateNewPlanetCoroutine(string levelToLoad) {
		if (cp!=null) {
			yield return StartCoroutine(cp.DestroyThePlanet());
		}
		GameObject temp = Instantiate (PlanetPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		cp = temp.GetComponent<CreatePlanet>();
		// Builds with no level file, then saves the resulting planet to levelToLoad with ".xml"
		// appended.
		cp.CreateThePlanet(nb, null,true);
		PlanetSerializer ps = new PlanetSerializer(cp.planet);
		ps.SaveData (levelToLoad+".xml");
	}

	public IEnumerator CreatePlanetCoroutine(string levelToLoad, bool isTutorial) {
		if (cp!=null) {
			yield return StartCoroutine(cp.DestroyThePlanet());
		}
		GameObject temp = Instantiate (PlanetPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		cp = temp.GetComponent<CreatePlanet>();
		cp.CreateThePlanet(nb, levelToLoad, isTutorial);
	}

	public void OnSliderChange(float value) {

		// Maps the slider range 0 to 1 onto sizes 4 to 12; 0.25 gives 4+2=6, and 0.5 gives 8.
		nb = Mathf.RoundToInt(4f+value*8f);
		labelNb.text = string.Empty+nb;
	}

	public void OnButtonNumber() {
		GameSettings.settings["EditorMode"] = "Number";
	}

	public void OnButtonIsland() {
		GameSettings.settings["EditorMode"] = "Island";
	}

	public void Undo() {
		// An empty stack does nothing; otherwise the last recorded Case gets CreateIsland(true).
		if (Case.stackAction.Count > 0) {
			Case c = Case.stackAction.Pop();
			c.CreateIsland(true);
		}
	}

	public void Pause() {
		Debug.Log ("Pause");
		stopTimer(true);
		
		// Click input is disabled so the hidden planet cannot be edited while paused; UnPause
		// reverses each of these steps.
		Camera.main.GetComponent<ClickDetector>().enabled = false;
		GameObject.Find ("/Background").GetComponent<BackgroundImage> ().PausedBackground();
		PauseLabel.active = true;
		cp.gameObject.SetActiveRecursively(false);
		NGUITools.SetActive (GameMenu, false);
	}
	
	public void UnPause() {
		stopTimer(false);
		
		Camera.main.GetComponent<ClickDetector>().enabled = true;
		GameObject.Find ("/Background").GetComponent<BackgroundImage> ().UnPausedBackground();
		PauseLabel.active =false;
		cp.gameObject.SetActiveRecursively(true);
		NGUITools.SetActive (GameMenu, true);
	}
	
	public void Reset () {
		if (PlayerPrefs.HasKey("LevelToLoad")) {
			// A fresh undo stack means moves from before the reload cannot be undone.
			Case.stackAction = new Stack<Case>();
			string levelPlayer = PlayerPrefs.GetString("LevelToLoad");
			// Clears this level's saved progress flag before reloading it, so the level starts
			// over.
			PlayerPrefs.SetInt("HasProgress_"+levelPlayer,0);
			Debug.Log (levelPlayer);
			// Reloads at the current nb as a non-tutorial level; the timer is then stopped and
			// shows 0s.
			gameObject.GetComponent<UI>().LoadLevel(levelPlayer, nb , false);
			stopTimer(true);
			ResetTimer();
		}
	}
	
	public  void Rate() {
	        Localization lm = Localization.instance;

	        // The dialog's title, message and button texts come from localization keys.
	        string rateThisAppTitle = lm.Get("RATE_THIS_APP");
	        string ifEnjoyMessage = lm.Get("IF_ENJOY");
	        string rateButton = lm.Get("RATE");
	        string remindMeLaterButton = lm.Get("Remind_Me_Later");
	        string dontAskAgainButton = lm.Get("Dont_ask_again");
		// RateMe's state is reset before every ask.
		RateMe.resetState();
	        RateMe.askToRate(APP_ID, rateThisAppTitle, ifEnjoyMessage, rateButton, remindMeLaterButton, dontAskAgainButton);
	}
	
	public void AkariPub() {
		Application.OpenURL("http://appstore.com/akari3d");
	}
}
