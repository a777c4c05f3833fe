/*
 * Starts a game scene by setting SceneType to Game and loading, through the UI component, the
 * level stored in PlayerPrefs or a default 4x level. It then shows the level title. When
 * CrackedUtils.IsCracked returns true it loads a fixed level and a fixed title instead.
 */
using UnityEngine;

public class GameBehavior : MonoBehaviour {
	
    public UILabel levelName;
    string LEVEL;
    void GoToMenu()
    {
		gameObject.GetComponent<AudioFadeOut>().FadeOutMusicAndChangeScene(this.audio, "Menus");
        gameObject.GetComponent<UI>().cp.planet.SaveProgress();
    }
    void Start ()
    {
		GameSettings.settings["SceneType"] = "Game";
		Localization lz = Localization.instance;
		
		LEVEL = lz.Get("Level");

        if (!CrackedUtils.IsCracked())
        {
            string levelFolder = "4xLevel/Level1";
            int levelDimension = 4;
            if (PlayerPrefs.HasKey("LevelToLoad"))
            {
                levelFolder = PlayerPrefs.GetString("LevelToLoad");
                levelDimension = PlayerPrefs.GetInt("SizeOfLevelToLoad");
            }
            gameObject.GetComponent<UI>().LoadLevel(levelFolder, levelDimension, false);

            
            // Strips the folder prefix to leave the level number. For example, "4xLevel/Level7"
            // with dimension 4 becomes "7" and is shown as "4x Level 7", using the localised word.
            string levelName_ = levelFolder.Replace(levelDimension + "xLevel/Level", string.Empty);

            levelName.text = levelDimension + "x "+LEVEL+" " + levelName_;
        }
        else
        {
            gameObject.GetComponent<UI>().LoadLevel("TutoLevel/Level20", 6, false);

            levelName.text = "Cracked Game!";
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
