/*
 * Runs the menus and the in-game win flow for four difficulties of 40 levels each, keeping
 * settings and progress in PlayerPrefs. The chosen level travels through the PlayerPrefs keys
 * LevelToLoad and SizeOfLevelToLoad, which StartLevel, ResetLevel and OnNextLevelClicked write and
 * GameWinMsg reads back. Per-level records use keys built by GetGenericKey, so LoadLevels,
 * GameWinMsg and GetNextLevel must all agree on that format. GameWinMsg disables ClickDetector,
 * stores the time and solved flag, and picks the next unsolved level into mNextDifficulty and
 * mNextLevelNum. OnNextLevelClicked then loads that level or returns to the menu, and turns the
 * detector back on.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System;

// for easier use just a centralized class,
// can be moved into its own file or be put in
// another class for level handling (maybe 
// the map is the hardest to get in this case)
public class MenuBehavior : MonoBehaviour
{
   	public const string EASY_NAME = "Easy";
	public const string NORMAL_NAME = "Normal";
	public const string HARD_NAME = "Hard";
	public const string VERY_HARD_NAME = "VeryHard";
	/// <summary>
	/// Also used as the child object name of each list item and as the localization key, so
	/// renaming it affects all three.
	/// </summary>
	public const string SOLVED_KEY = "Solved";
	public const string TIME_COMPLETED_KEY = "TimeCompleted";
	public const string PREFIX_KEY = "LEVEL";

	public GameObject     	LevelListItemPrefab;
	public Difficulty    	mCurrentDifficulty = Difficulty.EASY;
	/// <summary>
	/// Holds the list items spawned by LoadLevels so that ClearLevels can destroy them before the
	/// list is rebuilt.
	/// </summary>
	private List<GameObject> mCurrentLevels = new List<GameObject>();
	/// <summary>
	/// Set by GameWinMsg and consumed by OnNextLevelClicked; it is only meaningful while
	/// isNextLevel is true.
	/// </summary>
	public Difficulty mNextDifficulty;
	public int	mNextLevelNum;	


	public GameObject VeryHardButton;

	public GameObject WinMenu;

	public GameObject NextButtonLabel;
	public GameObject DescriptionLabel;
	/// <summary>
	/// False after GameWinMsg finds no unsolved level left, which turns the Next button into a
	/// return to the menu.
	/// </summary>
	private bool	  isNextLevel = true;

	public UI ui;

	private bool 	isMusicOn = true;
	private bool	isSFXOn   = true;
	
	private bool 	isGyroscopeOn = false;

	private bool    isRandomBG = false;

	private string TIME_COMPLETED;
	/// <summary>
	/// The localized text for the level title prefix; StartLevel and ResetLevel strip LEVEL + " - "
	/// from the title to parse the number, so it must match the format LoadLevels writes.
	/// </summary>
	private string LEVEL;
	private string SOLVED;

	private string MENU_BTN;
	private string NEXT_BTN;

	private string YOUWIN_NEXT_MSG;
	private string YOUWIN_GAME_OVER;
	
	private string CONTINUE;
	
    // Use this for initialization
    void Start()
    {
	
		DeviceUtils device = new DeviceUtils();
		
		if(!device.isTablet() && VeryHardButton != null )
		{
			Debug.LogError("Very Hard Destroying");
			Destroy(VeryHardButton);
		}
		
		Localization localize = Localization.instance;
		TIME_COMPLETED = localize.Get("Time_Completed");
		LEVEL = localize.Get("Level");
		SOLVED = localize.Get(SOLVED_KEY);
		MENU_BTN = localize.Get("Menu");
		NEXT_BTN = localize.Get("Next");
		YOUWIN_NEXT_MSG = localize.Get("YouWin_Next_Msg");
		YOUWIN_GAME_OVER = localize.Get("YouWin_Game_Over");
		CONTINUE = localize.Get("CONTINUE");
		
		
	
		// A missing key is written with the default (music and SFX on, gyro and random background
		// off) so later reads, such as the SFXOn check in GameWinMsg, find a value.
		if(PlayerPrefs.HasKey("MusicOn"))
		{
			isMusicOn = PlayerPrefs.GetInt("MusicOn") == 0 ? false : true;
		}
		else
		{
			PlayerPrefs.SetInt("MusicOn", 1);	
			PlayerPrefs.Save();
		}
		
		if(PlayerPrefs.HasKey("SFXOn"))
		{
			isSFXOn = PlayerPrefs.GetInt("SFXOn") == 0 ? false : true;
		}
		else
		{
			PlayerPrefs.SetInt("SFXOn", 1);	
			PlayerPrefs.Save();
		}
		
		if(PlayerPrefs.HasKey("GyroOn"))
		{
			isGyroscopeOn = (PlayerPrefs.GetInt("GyroOn") == 0 ? false : true);
		}
		else
		{
			PlayerPrefs.SetInt("GyroOn", 0);	
			PlayerPrefs.Save();
		}
		
		if(PlayerPrefs.HasKey("RandomBG"))
		{
			isRandomBG = PlayerPrefs.GetInt("RandomBG") == 0 ? false : true;
		}
		else
		{
			PlayerPrefs.SetInt("RandomBG", 0);	
			PlayerPrefs.Save();
		}
		
        if (akari3d != null)
        {
            Destroy(akari3d);
        }
    }

	public void OnMusicClicked()
	{
		isMusicOn = !isMusicOn;
		PlayerPrefs.SetInt("MusicOn", isMusicOn == true ? 1 : 0);	
		PlayerPrefs.Save();
		
		if(!isMusicOn)
		{
			// Stopping and restarting the scene's AudioSource applies the toggle at once rather
			// than waiting for the next scene.
			gameObject.audio.GetComponent<AudioSource>().Stop();	
		}
		else
		{
			gameObject.audio.GetComponent<AudioSource>().Play();	
		}
		
	}
	
	public void OnSFXClicked()
	{
		isSFXOn = !isSFXOn;
		PlayerPrefs.SetInt("SFXOn", isSFXOn == true ? 1 : 0);	
		PlayerPrefs.Save();
	}
	
	public void OnGyroClicked()
	{
		isGyroscopeOn = !isGyroscopeOn;
		PlayerPrefs.SetInt("GyroOn", isGyroscopeOn == true ? 1 : 0);	
		PlayerPrefs.Save();
	}
	
	public void OnRandomBGClicked()
	{
		isRandomBG = !isRandomBG;
		PlayerPrefs.SetInt("RandomBG", isRandomBG == true ? 1 : 0);	
		PlayerPrefs.Save();
	}
	
	public void SelectDifficulty(Difficulty diff)
	{
		mCurrentDifficulty = diff;
	}
	
	public void LoadLevelList()
	{
		LoadLevels(mCurrentDifficulty);
	}
	
	public void BackLevelSelect()
	{
		ClearLevels();
	}
	
	public void StartTutorial()
    {
        // Fades the music out before switching scenes, so the scene change happens inside
        // AudioFadeOut.
        gameObject.GetComponent<AudioFadeOut>().FadeOutMusicAndChangeScene(audio, "Tutorial");
    }
	
	public void StartLevel(GameObject go)
	{
		// The number comes from the title label "LEVEL - n" that LoadLevels put on the sibling
		// LevelTitle object; int.Parse throws if the localized prefix no longer matches.
		string levelTitle = go.transform.parent.transform.FindChild("LevelTitle").GetComponent<UILabel>().text;
		string levelTitleReplaced = levelTitle.Replace( LEVEL + " - ", string.Empty);
		int val = int.Parse(levelTitleReplaced);
		
		PlayerPrefs.SetString("LevelToLoad", GetLevelToLoad(mCurrentDifficulty, val));
		PlayerPrefs.SetInt("SizeOfLevelToLoad", GetSizeOfLevelToLoad(mCurrentDifficulty));
		// Only shows the loading overlay; the scene change happens in StartLevelNow, which
		// LoadLevels wires as the Play button animation's finish callback.
		Loading.SetActiveRecursively(true);
	}
	
	public void StartLevelNow()
	{
        gameObject.GetComponent<AudioFadeOut>().FadeOutMusicAndChangeScene(audio, "Game");
	}
	
	public void OnDifficultyClick(GameObject go)
	{
		if(go.name == EASY_NAME)
		{
			SelectDifficulty(Difficulty.EASY);	
		}
		else if(go.name == NORMAL_NAME)
		{
			SelectDifficulty(Difficulty.NORMAL);	
		}
		else if(go.name == HARD_NAME)
		{
			SelectDifficulty(Difficulty.HARD);	
		}
		else if(go.name == "Very Hard" ) 
		{
			SelectDifficulty(Difficulty.VERY_HARD);	
		}
		// Clears the existing items so the next LoadLevelList builds a fresh list for the newly
		// chosen difficulty.
		ClearLevels();
	}
	
	public void ClearLevels()
	{
		foreach(GameObject go in mCurrentLevels)
		{
			Destroy(go);
		}
		// Destroy is deferred to the end of the frame, but the list is emptied now so no stale
		// references stay.
		mCurrentLevels.Clear();
	}
	
	public string GetLevelToLoad(Difficulty diff, int levelNum)
	{
		// Produces the resource path of a level, e.g. NORMAL with 12 gives "6xLevel/Level12"; an
		// unmatched difficulty yields just "/Level12".
		string ret = string.Empty;
		
		switch(diff)
		{
		case Difficulty.EASY:
			ret += "4xLevel";
			break;
		case Difficulty.NORMAL:
			ret += "6xLevel";
			break;
		case Difficulty.HARD:
			ret += "8xLevel";
			break;
		case Difficulty.VERY_HARD:
			ret += "10xLevel";
			break;
		}
		
		ret += "/Level";
		ret += levelNum;
		
		return ret;
	}
	
	public int GetLevelNumFromString(string s)
	{
		// Inverts GetLevelToLoad: "6xLevel/Level12" gives 12; a string without "/Level" gives 0,
		// and a non-numeric tail makes int.Parse throw.
		int levelNumStart = s.LastIndexOf("/Level");
		
		if(levelNumStart != -1)
		{
			string levelNumStr = s.Substring(levelNumStart + "/Level".Length);
			return int.Parse(levelNumStr);
		}
		
		return 0;
	}
	
	public int GetSizeOfLevelToLoad(Difficulty diff)
	{
		switch(diff)
		{
		case Difficulty.EASY:
			return 4;
		case Difficulty.NORMAL:
			return 6;
		case Difficulty.HARD:
			return 8;
		case Difficulty.VERY_HARD:
			return 10;
		}
		
		// Reached only when the difficulty matches none of the four cases.
		return 0;
	}
	
	public string GetGenericKey(Difficulty diff, int levelNum)
	{
		// Builds e.g. "LEVEL-Hard-5" for HARD level 5; the Solved and TimeCompleted keys append a
		// suffix to it.
		string ret = PREFIX_KEY;
		ret += "-";
		
		switch(diff)
		{
		   case Difficulty.EASY:
			  ret += EASY_NAME;
			  break;
			case Difficulty.NORMAL:
			  ret += NORMAL_NAME;
			  break;
			case Difficulty.HARD:
			 ret += HARD_NAME;
			 break;
			case Difficulty.VERY_HARD:
			 ret += VERY_HARD_NAME;
			 break;
		}
		
		ret += "-";
		ret += string.Empty + levelNum;
			
		return ret;
	}
	
	public string GetSolvedKey(Difficulty diff, int levelNum)
	{
		return GetGenericKey(diff, levelNum) + "-Solved";
	}
	
	public string GetTimeCompletedKey(Difficulty diff, int levelNum)
	{
		return GetGenericKey(diff, levelNum) + "-TimeCompleted";
	}
	
	public void GameWinMsg()
	{
		//get rid of the click detector overhead
		gameObject.GetComponent<ClickDetector>().enabled = false;
		
		ActiveAnimation.Play(WinMenu.animation, "YouWin", AnimationOrTween.Direction.Reverse, AnimationOrTween.EnableCondition.EnableThenPlay, AnimationOrTween.DisableCondition.DisableAfterForward);
										
		GameMenu.animation["GameMenuLeave"].speed = 1;
		GameMenu.animation["GameMenuLeave"].time = 0;
		// Plays GameMenuLeave forward from the start; OnNextLevelClicked plays the same clip
		// backward to bring the menu back.
		GameMenu.animation.Play("GameMenuLeave");
		
        // also activate the sound effect
        if(PlayerPrefs.GetInt("SFXOn") != 0)
            GameObject.Find("WinSound").GetComponent<AudioSource>().Play();

		
		
		string levelName = PlayerPrefs.GetString("LevelToLoad"); // ex: 4xLevel/Level10
		int levelSize = PlayerPrefs.GetInt("SizeOfLevelToLoad"); // ex: 4, 6, 8, 10
		int levelNum = GetLevelNumFromString(levelName);
		int nextLevelNum = levelNum;

		// The cast treats the stored size (4, 6, 8 or 10) as the Difficulty value, and
		// GetNextLevel's step of 2 between difficulties relies on the same numbering.
		Difficulty currentDifficulty = (Difficulty)levelSize;
		
		Difficulty nextDiff = currentDifficulty;
		
		// Runs before this level is marked solved, so the search reads the progress as it was
		// before this win.
		GetNextLevel(ref nextDiff, ref nextLevelNum);
	
		ui.stopTimer(true);	
		
		// Starting at int.MaxValue means that with no stored time any result counts as a new best;
		// a stored -1 is also replaced.
		int timeToCompareTo = int.MaxValue;
		
		// Add the completetion time if it is lower
		string timeCompletedKey = GetTimeCompletedKey(currentDifficulty, levelNum);
		
		if(PlayerPrefs.HasKey(timeCompletedKey))
		{
			timeToCompareTo = PlayerPrefs.GetInt(timeCompletedKey);	
		}
		
		if(timeToCompareTo == -1 || timeToCompareTo > ui.GetTimeVal())
		{
			PlayerPrefs.SetInt(timeCompletedKey, ui.GetTimeVal());
		}
		
		// Add the solved key to playerprefs		
		string currentSolvedKey = GetSolvedKey(currentDifficulty, levelNum);
		// Not saved explicitly here; the value persists whenever PlayerPrefs is next saved.
		PlayerPrefs.SetInt(currentSolvedKey, 1);
		
		// if the next level is the current one
		if((int)nextDiff == levelSize && nextLevelNum == levelNum)
		{
			// each level is solved at this point, so if the player
			// gets here, they win
			isNextLevel = false;
			
			NextButtonLabel.GetComponent<UILabel>().text = MENU_BTN;
			DescriptionLabel.GetComponent<UILabel>().text = YOUWIN_GAME_OVER;
			
			// you win from here
		}
		else
		{
			isNextLevel = true;
			mNextDifficulty = nextDiff;
			mNextLevelNum = nextLevelNum;
			
			NextButtonLabel.GetComponent<UILabel>().text = NEXT_BTN;
			// The time is read before ResetTimer below, so the message shows this run's time, e.g.
			// "\n42s".
			DescriptionLabel.GetComponent<UILabel>().text = YOUWIN_NEXT_MSG + "\n" + ui.GetTimeVal() + "s";
		}
		
		// Must come after the time is stored and shown above, since both read GetTimeVal.
		ui.ResetTimer();

		
	}
	
	public void GetNextLevel(ref Difficulty aDiff, ref int aLevelnum)
	{
		// Walks forward level by level, e.g. EASY level 40 moves to level 1 of the next difficulty
		// (value + 2), and VERY_HARD level 40 wraps to EASY level 1.
		int diff = (int)aDiff;
		int levelNum = aLevelnum;
		
		bool levelAlreadySolved = true;
		
		do{
			// if the level num == 40 go to next diff
			// else increment level
			if(levelNum == 40)
			{	
				// go to next diff
				// if at max, go to lowest
				if(diff == (int)Difficulty.VERY_HARD)
				{
					diff = (int)Difficulty.EASY;	
				}
				else
				{
					diff += 2;
				}
				
				levelNum = 1;
			}
			else
			{
				levelNum++;	
			}
			
			// Missing keys count as unsolved, so the first level never recorded stops the search.
			levelAlreadySolved = false;
			
			string solvedKey = GetSolvedKey((Difficulty)diff, levelNum);
			
			if(PlayerPrefs.HasKey(solvedKey))
			{
				levelAlreadySolved = PlayerPrefs.GetInt(solvedKey) == 0 ? false : true;
			}
			
		}while(levelAlreadySolved == true && (levelNum != aLevelnum || diff != (int)aDiff));
		
		
		aDiff = (Difficulty)diff;
		aLevelnum = levelNum;
	}
	
	public void OnNextLevelClicked()
	{
		if(isNextLevel == true)
		{
            ActiveAnimation.Play(GameObject.Find("WinMenu").animation, "YouWin", AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.EnableThenPlay, AnimationOrTween.DisableCondition.DisableAfterForward);
            
            // Writes the same keys StartLevel writes so that the next win in GameWinMsg reads this
            // level.
            PlayerPrefs.SetString("LevelToLoad", GetLevelToLoad(mNextDifficulty, mNextLevelNum));
            PlayerPrefs.SetInt("SizeOfLevelToLoad", GetSizeOfLevelToLoad(mNextDifficulty));
            ui.LoadLevel(GetLevelToLoad(mNextDifficulty, mNextLevelNum), (int)mNextDifficulty, false);
            levelName.text = GetSizeOfLevelToLoad(mNextDifficulty) + "x " + LEVEL + " " + mNextLevelNum;
            // Negative speed with time at the clip length plays GameMenuLeave backward, undoing
            // the leave played in GameWinMsg.
            GameMenu.animation["GameMenuLeave"].speed = -1;
            GameMenu.animation["GameMenuLeave"].time = GameMenu.animation["GameMenuLeave"].length;
            GameMenu.animation.Play("GameMenuLeave");
		}
		else
		{
            // With no level left the button leads back to the Menus scene instead.
            gameObject.GetComponent<AudioFadeOut>().FadeOutMusicAndChangeScene(audio, "Menus");        
		}
		
        // Runs on both branches, re-enabling the detector that GameWinMsg turned off.
        gameObject.GetComponent<ClickDetector>().enabled = true;
	}
	
	
	public void LoadLevels(Difficulty diff)
	{
		GameObject go = GameObject.Find("UIGridLevelList");
		bool foundUnsolved = false;
		// Counts only the solved levels before the first unsolved one; it sets how far the list
		// scrolls.
		int lastSolvedCount = 0;
		int totalSolved = 0;
		
		for(int i=0; i<40; i++)
		{
			GameObject levelItem = NGUITools.AddChild(go, LevelListItemPrefab);
			string levelNum = "" + (i + 1);
			levelItem.transform.FindChild("LevelTitle").GetComponent<UILabel>().text = LEVEL + " - " + levelNum;
			
			bool solved = false;
			int timeCompletedVal = -1;
				
			// Determine whether the level has been solved
			string key = GetSolvedKey(diff, i+1);
			if(PlayerPrefs.HasKey(key))
			{
				solved = PlayerPrefs.GetInt(key) == 0 ? false : true;
				
				if(solved == true)
				{
					string timeCompletedKey = GetTimeCompletedKey(diff, i+1);
					if(PlayerPrefs.HasKey(timeCompletedKey))
					{
						timeCompletedVal = PlayerPrefs.GetInt(timeCompletedKey);
					}
				}
			}
			
			// Once any unsolved level is seen, foundUnsolved stays true and later solved levels no
			// longer add to lastSolvedCount.
			if(foundUnsolved == false && solved == true)
			{
				lastSolvedCount++;
			}
			else
			{
				foundUnsolved = true;
			}
			
			if(solved == true)
			{
				totalSolved++;
			}
			
			if(solved == false)
			{
				levelItem.transform.FindChild(SOLVED_KEY).GetComponent<UILabel>().text = string.Empty;
			}
			else
			{
				levelItem.transform.FindChild(SOLVED_KEY).GetComponent<UILabel>().text = SOLVED;
			}
			
			if(timeCompletedVal < 0)
			{
				levelItem.transform.FindChild("Time").GetComponent<UILabel>().text = TIME_COMPLETED + " : --s";
			}
			else
			{
				levelItem.transform.FindChild("Time").GetComponent<UILabel>().text = TIME_COMPLETED + " : " + timeCompletedVal + "s";
			}
			
			levelItem.transform.FindChild("Play").GetComponent<UIButtonPlayAnimation>().target = GameObject.Find("LevelSelects").animation;
			levelItem.transform.FindChild("Play").GetComponent<UIButtonPlayAnimation>().clipName = "LevelSelectAppear";
			levelItem.transform.FindChild("Play").GetComponent<UIButtonPlayAnimation>().eventReceiver = gameObject;
			// When the Play animation finishes, StartLevelNow is sent to this object, which
			// changes the scene after StartLevel has saved the level.
			levelItem.transform.FindChild("Play").GetComponent<UIButtonPlayAnimation>().callWhenFinished = "StartLevelNow";
			
			levelItem.transform.FindChild("Play").GetComponent<UIButtonMessage>().target = gameObject;
			levelItem.transform.FindChild("Play").GetComponent<UIButtonMessage>().functionName = "StartLevel";
			string levelToLoad = GetLevelToLoad(diff, i + 1);
			// Levels 21 to 40 unlock only when at least 20 levels were counted as solved by this
			// point in the loop, e.g. with levels 1 to 20 all solved, level 21 is already open.
			if(i < 20 || totalSolved >= 20)
			{
				if(solved == true)
				{
					levelItem.transform.FindChild("Play").FindChild("Label").GetComponent<UILabel>().text = "Reset";
					levelItem.transform.FindChild("Play").FindChild("Label").GetComponent<UILocalize>().key = "Reset";
					// A solved level's button sends ResetLevel instead of StartLevel, which clears
					// its saved progress before loading.
					levelItem.transform.FindChild("Play").GetComponent<UIButtonMessage>().functionName = "ResetLevel";
				}
				else if(PlayerPrefs.HasKey("HasProgress_" + levelToLoad) && PlayerPrefs.GetInt("HasProgress_" + levelToLoad) == 1)
				{
					levelItem.transform.FindChild("Play").FindChild("Label").GetComponent<UILabel>().text = CONTINUE;
					levelItem.transform.FindChild("Play").FindChild("Label").GetComponent<UILocalize>().key = "CONTINUE";
				}
			}
			else
			{
				levelItem.transform.FindChild("Play").FindChild("Label").GetComponent<UILabel>().text = "Locked";
				levelItem.transform.FindChild("Play").FindChild("Label").GetComponent<UILocalize>().key = "Locked";
				levelItem.transform.FindChild("Play").GetComponent<UIButtonMessage>().functionName = "Locked";
				
				// Disabling the play animation keeps a locked level from reaching StartLevelNow.
				levelItem.transform.FindChild("Play").GetComponent<UIButtonPlayAnimation>().enabled = false;
			}

			
			mCurrentLevels.Add(levelItem);
			
		}

		go.transform.parent.GetComponent<UIDraggablePanel>().ResetPosition();
		// Get the positions together
		go.GetComponent<UIGrid>().Reposition();
		
		// Scroll to show the first unsolved level
		Bounds theBounds = NGUIMath.CalculateAbsoluteWidgetBounds(go.transform);
		
		// The bounds height cancels out, so this is lastSolvedCount / 40, e.g. 10 leading solved
		// levels scroll to 0.25.
		float ypos = theBounds.size.y / 40f / theBounds.size.y * lastSolvedCount;
		
		// Set once without and once with the final flag; both use the same target.
		go.transform.parent.GetComponent<UIDraggablePanel>().SetDragAmount(0.0f, ypos, false);
		go.transform.parent.GetComponent<UIDraggablePanel>().SetDragAmount(0.0f, ypos, true);
	}
	
	public void ResetLevel(GameObject go)
	{
		string levelTitle = go.transform.parent.transform.FindChild("LevelTitle").GetComponent<UILabel>().text;
		string levelTitleReplaced = levelTitle.Replace( LEVEL + " - ", string.Empty);
		// Parses the level number from the title in the same way StartLevel does.
		int val = int.Parse(levelTitleReplaced);
		
		string levelToLoad = GetLevelToLoad(mCurrentDifficulty, val);
		PlayerPrefs.SetString("LevelToLoad", levelToLoad);
		// Zeroing HasProgress makes LoadLevels stop showing Continue for this level.
		PlayerPrefs.SetInt("HasProgress_" + levelToLoad, 0);
		PlayerPrefs.SetInt("SizeOfLevelToLoad", GetSizeOfLevelToLoad(mCurrentDifficulty));
		Loading.SetActiveRecursively(true);
	}
	
    public GameObject akari3d;
    public GameObject Loading;

    public GameObject OptionsGameObject;

    public void NextPlanetEndAnim()
    {

    }

    public UILabel levelName;

    public GameObject GameMenu;

    public void PlanetHasCome()
    {
        ui.stopTimer(false);
    }

    public void GoToOptions()
    {
        OptionsGameObject.SetActiveRecursively(true);
        // Plays OptionsAppears backward from its end to show the screen, then Init refreshes the
        // checkboxes from PlayerPrefs.
        OptionsGameObject.animation["OptionsAppears"].speed = -1;
        OptionsGameObject.animation["OptionsAppears"].time = OptionsGameObject.animation["OptionsAppears"].length;
        OptionsGameObject.animation.Play("OptionsAppears");
        OptionsGameObject.GetComponentInChildren<OptionsBehavior>().Init();
    }

    public void LeaveOptions()
    {
        // Plays the same clip forward from the start to hide the screen.
        OptionsGameObject.animation["OptionsAppears"].speed = 1;
        OptionsGameObject.animation["OptionsAppears"].time = 0;
        OptionsGameObject.animation.Play("OptionsAppears");
        StartCoroutine(LeaveOptionsCoroutine());
    }

    public IEnumerator LeaveOptionsCoroutine()
    {
        // Waits for the hide animation to stop before deactivating, so the animation is not cut
        // off.
        yield return StartCoroutine(WaitAnimationDone(OptionsGameObject));
        OptionsGameObject.SetActiveRecursively(false);
        yield return false;
    }

    public IEnumerator WaitAnimationDone(GameObject go)
    {
        // Yields once per frame while any clip on the object is still playing.
        while (go.animation.isPlaying)
        {
            yield return false;
        }
        yield return true;
    }
}
