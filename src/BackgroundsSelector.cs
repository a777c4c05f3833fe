/*
 * Links each child background choice to itself, saves the chosen id to PlayerPrefs, highlights
 * that choice and dims the rest; at start it reselects the saved id, or 0.
 */
using UnityEngine;

public class BackgroundsSelector : MonoBehaviour
{

    BackgroundSelector[] tabBackground = new BackgroundSelector[0];

    // Use this for initialization
    void Start()
    {
        BackgroundSelector[] Selector = GetComponentsInChildren<BackgroundSelector>();
        tabBackground = new BackgroundSelector[Selector.Length];

        foreach (BackgroundSelector Back in Selector)
        {
            // Slots are indexed by each child's BackgroundId, so ids must be unique and run 0 to
            // count-1.
            tabBackground[Back.BackgroundId] = Back;
            Back.parentSelector = this;
        }

        int id = 0;
        if (PlayerPrefs.HasKey("Background"))
        {
            id = PlayerPrefs.GetInt("Background");
        }
        SelectBackground(id);
    }

    public void SelectBackground(int id)
    {
		Debug.Log ("SelectBackground:" + id);
        // Saved before highlighting; BackgroundImage reads this key on its next Start.
        PlayerPrefs.SetInt("Background", id);
		PlayerPrefs.Save ();
        foreach (BackgroundSelector Back in tabBackground)
        {
            if (Back.BackgroundId != id)
            {
                Back.Deactivate();
            }
            else
            {
                Back.Activate();
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
