/*
 * One clickable background choice: a click passes its BackgroundId to the parent selector, which
 * turns its highlight object on or off.
 */
using UnityEngine;

public class BackgroundSelector : MonoBehaviour {

	public BackgroundsSelector parentSelector;
    
    public GameObject highlight;
    
    public int BackgroundId;

	// Use this for initialization
	void Awake () 
	{
        // Starts unhighlighted; the parent's first SelectBackground highlights the saved one.
        Deactivate();
	}
	
    void OnClick()
    {
        Debug.Log("backgruond id :" + BackgroundId);
        parentSelector.SelectBackground(BackgroundId);
    }

	// Update is called once per frame
	void Update () 
	{
	}

    public void Deactivate()
    {
        highlight.active = false;
    }

    public void Switch()
    {
        highlight.active = !highlight.active;
    }

    public void Activate()
    {
        highlight.active = true;
    }
}
