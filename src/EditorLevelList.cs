/*
 * Fills a grid of EditorLevelItem children for one size and folder. Each difficulty button calls
 * init, which starts destroying any current planet, sets UI.nb, clears the selection, and
 * re-initialises every child. Save writes the current planet to the selected item's XML file, and
 * does nothing while no item is selected.
 */
using UnityEngine;

public class EditorLevelList : MonoBehaviour {
	public GameObject UIGridLevelEditor;
	private EditorLevelItem[] listLevel;
	public EditorLevelItem selectedItem;
	private string folder;
	public UI ui;
	public int planetSize = 4;
	// Use this for initialization
	void Start () {
		init (4, "4xLevel");
	}
	
	public void SelectDifficulty4 () {
		init(4, "4xLevel");
	}
	
	
	public void SelectDifficulty6 () {
		init(6, "6xLevel");
	}
	
	
	public void SelectDifficulty8 () {
		init(8, "8xLevel");
	}
	
	
	public void SelectDifficulty10 () {
		init(10, "10xLevel");
	}
	
	
	public void SelectDifficultyTuto () {
		// The tutorial folder uses size 6, the same size as the 6xLevel folder.
		init (6, "TutoLevel");
	}
	
	public void init (int size, string aFolder) {
		folder = aFolder;
		selectedItem = null;
		if (ui.cp != null) {
			// This runs as a coroutine, so the teardown may still be finishing while the children
			// below are re-initialised.
			StartCoroutine(ui.cp.DestroyThePlanet ());
		}
		planetSize = size;
		ui.nb = size;
		listLevel = new EditorLevelItem[transform.GetChildCount ()];
		for (int i = 0; i<transform.GetChildCount (); i++) {
			listLevel[i] = transform.GetChild(i).GetComponent<EditorLevelItem>();
			// Child i gets level number i+1, so the first child loads Level1.
			listLevel[i].init(planetSize, i+1, this, folder);
		}
		this.GetComponent<UIGrid>().Reposition();
	}

	// Update is called once per frame
	void Update () {
		
	}
	
	public void Save () {
		Debug.Log ("Saving");
		if (selectedItem!=null) {
			Debug.Log ("Item selected");
			PlanetSerializer ps = new PlanetSerializer(ui.cp.planet);
			ps.SaveData (folder+"/"+selectedItem.levelName+".xml");
		}
	}
}
