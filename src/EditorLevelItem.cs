/*
 * One entry in the editor's level list. init gives it a size, a level number and a folder.
 * LoadLevel marks the entry as selected and asks UI to load folder/LevelN.
 */
using UnityEngine;

public class EditorLevelItem : MonoBehaviour {
	public UILabel levelLabel;
	private EditorLevelList levelList;
	private string folder;
	public string levelName = "Level1";
	public int levelSize = 8;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void init(int aLevelSize, int aLevelName, EditorLevelList aLevelList, string aFolder) {
		folder = aFolder;
		levelSize = aLevelSize;
		levelName = "Level"+aLevelName;
		// For example, size 6 with level number 3 shows "6xLevel3".
		levelLabel.text = string.Empty +levelSize+"x"+levelName;
		levelList = aLevelList;
	}
	
	public void LoadLevel () {
		levelList.selectedItem = this;
		string levelToLoad = folder +"/"+levelName;
		StartCoroutine(levelList.ui.LoadLevelCoroutine(levelSize,levelToLoad, true));
	}
}
