/*
 * Sets a full-screen GUITexture's image from a list, randomly or by a saved index, stretches it to
 * the screen, and swaps its tint when paused.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackgroundImage : MonoBehaviour {

	public Color normalColor;
	public Color pausedColor;

	public List<Texture2D> listBackground;

	// Use this for initialization
	void Start () 
	{
		// Overwrites the inspector value with the current tint, which UnPausedBackground restores.
		normalColor = this.GetComponent<GUITexture>().color;

		if(listBackground.Count > 1)
		{
			// With no RandomBG key, or a nonzero one, a random entry is used; Range's int upper
			// bound is exclusive.
			if(PlayerPrefs.HasKey("RandomBG"))
			{
				int random = PlayerPrefs.GetInt("RandomBG");

				if(random != 0)
				{
					this.GetComponent<GUITexture>().texture = listBackground[Random.Range(0, listBackground.Count)];
				}
				else
				{
					int back = 0;

					if(PlayerPrefs.HasKey("Background"))
					{
						back = PlayerPrefs.GetInt("Background");
					}

					this.GetComponent<GUITexture>().texture = listBackground[back];
				}
			}
			else
			{
				this.GetComponent<GUITexture>().texture = listBackground[Random.Range(0, listBackground.Count)];
			}
		}

		UpdateBackground();
	}

	public void PausedBackground()
	{
		this.GetComponent<GUITexture>().color = pausedColor;
	}

	public void UnPausedBackground()
	{
		this.GetComponent<GUITexture>().color = normalColor;
	}

	public void UpdateBackground()
	{
		// Zero position and scale leave pixelInset alone to size the texture to the screen.
		this.GetComponent<GUITexture>().transform.position = Vector3.zero;
		
		this.GetComponent<GUITexture>().transform.localScale = Vector3.zero;
		
		this.GetComponent<GUITexture>().pixelInset = new Rect(0f,0f,Screen.width,Screen.height);
	}
	
	// Update is called once per frame
	void Update () 
	{

	}
}
