/*
 * Syncs the options screen's checkboxes with the saved settings and applies the saved background.
 * Init runs on Start and again from MenuBehavior.GoToOptions each time the screen opens.
 */
using UnityEngine;

public class OptionsBehavior : MonoBehaviour {
	
	
	// Use this for initialization
	void Start () 
	{
        Init();
	}
	
    public void Init()
    {
        // A missing MusicOn or SFXOn key leaves the checkbox in its current state.
        if (PlayerPrefs.HasKey("MusicOn"))
        {
            int musicOn = PlayerPrefs.GetInt("MusicOn");

            if (musicOn == 0)
            {
                GameObject.Find("MusicCheckBox").GetComponent<UICheckbox>().isChecked = false;
            }
            else
            {
                GameObject.Find("MusicCheckBox").GetComponent<UICheckbox>().isChecked = true;
            }
        }

        if (PlayerPrefs.HasKey("SFXOn"))
        {
            int sfxOn = PlayerPrefs.GetInt("SFXOn");

            if (sfxOn == 0)
            {
                GameObject.Find("SoundEffectCheckBox").GetComponent<UICheckbox>().isChecked = false;
            }
            else
            {
                GameObject.Find("SoundEffectCheckBox").GetComponent<UICheckbox>().isChecked = true;
            }
        }

        if (PlayerPrefs.HasKey("RandomBG"))
        {
            int randomBG = PlayerPrefs.GetInt("RandomBG");

            if (randomBG == 0)
            {
                GameObject.Find("RandomCheckBox").GetComponent<UICheckbox>().isChecked = false;
            }
            else
            {
                GameObject.Find("RandomCheckBox").GetComponent<UICheckbox>().isChecked = true;
            }
        }
        else
        {
            // With no saved value, random background defaults to on here and is written back.
            GameObject.Find("RandomCheckBox").GetComponent<UICheckbox>().isChecked = true;
            PlayerPrefs.SetInt("RandomBG", 1);
        }
        
        // Background index 0 is used and saved when no choice exists yet.
        int background = 0;
        if (PlayerPrefs.HasKey("Background"))
        {
            background = PlayerPrefs.GetInt("Background");
            
        }
        else
        {
            PlayerPrefs.SetInt("Background", background);
        }

        GetComponentInChildren<BackgroundsSelector>().SelectBackground(background);

        // The gyroscope checkbox is removed on every Init.
        Destroy(GameObject.Find("GyroscopeCheckBox"));
    }
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
