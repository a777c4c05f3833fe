// The engine's part of loading a scene: builds each scene's objects in code, with the scripts
// attached and the fields that they look up. Engine scenes are not written; textures and
// materials are blank placeholders. No game logic lives here.
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// A name not listed here builds nothing and reports nothing.
	/// </summary>
	public static void Build(string name)
	{
		switch (name)
		{
			case "Menus": Menus(); break;
			case "Game": Game(); break;
			case "Tutorial": Tutorial(); break;
			case "Editor": Editor(); break;
			case "RateMeExample": new GameObject("RateMePluginExample").AddComponent<RateMePluginExample>(); break;
		}
	}

	/// <summary>
	/// The parent is set before SetActive; a child made under an inactive parent stays hidden even
	/// when active is true.
	/// </summary>
	static GameObject Obj(string name, GameObject parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.SetActive(active);
		return go;
	}

	static UILabel Label(string name, GameObject parent = null, string text = "")
	{
		UILabel l = Obj(name, parent).AddComponent<UILabel>();
		l.text = text;
		return l;
	}

	/// <summary>
	/// Each clip lasts 0.5 s and has no events; the clips are played through Animation.Play, for
	/// example by ActiveAnimation.
	/// </summary>
	static GameObject Panel(string name, GameObject parent, bool active, params string[] clips)
	{
		GameObject go = Obj(name, parent, active);
		Animation a = go.AddComponent<Animation>();
		foreach (string clip in clips) a.AddClip(clip, 0.5f);
		return go;
	}

	/// <summary>
	/// A 1x1 texture; only its name matters, and Commands.Show prints it for a GUITexture.
	/// </summary>
	static Texture2D Blank(string name) { return new Texture2D(1, 1) { name = name }; }

	/// <summary>
	/// When OnClick arrives, UIButtonMessage sends function to target with the button's GameObject.
	/// A button given two of these triggers both.
	/// </summary>
	static void Button(GameObject button, GameObject target, string function)
	{
		UIButtonMessage m = button.AddComponent<UIButtonMessage>();
		m.target = target;
		m.functionName = function;
	}

	static GameObject MainCamera()
	{
		GameObject cam = Obj("MainCamera");
		// Camera.main only returns an enabled camera in an active object with this tag.
		cam.tag = "MainCamera";
		// With no rotation the camera looks along +z, so the origin lies 5 units ahead of it.
		cam.transform.position = new Vector3(0, 0, -5);
		cam.AddComponent<Camera>();
		cam.AddComponent<Collider>();
		cam.AddComponent<AudioSource>();
		cam.AddComponent<AudioFadeOut>();
		Animation a = cam.AddComponent<Animation>();
		// The events sit at the clips' ends. Animation.Advance fires an event whose time is above
		// the previous time and at most the new time, so each one fires on the frame the clip
		// finishes and is sent to the camera object.
		a.AddClip("PlanetCome", 1f).AddEvent(1f, "PlanetHasCome");
		a.AddClip("PlanetGo", 0.5f).AddEvent(0.5f, "NextPlanetEndAnim");
		Obj("TickSound").AddComponent<AudioSource>();
		Obj("WinSound").AddComponent<AudioSource>();
		return cam;
	}

	static GameObject NumberPrefab()
	{
		GameObject n = Obj("Number");
		// Commands.Faces prints a TextMesh child's text in place of a tile's symbol.
		n.AddComponent<TextMesh>();
		n.AddComponent<MeshRenderer>();
		n.AddComponent<Number>();
		return Host.MakeAsset(n);
	}

	/// <summary>A 9-vertex square of side 1 facing +z: corners 0 to 3, edge midpoints 4 to 7,
	/// centre 8.</summary>
	static Mesh TileMesh()
	{
		Mesh m = new Mesh { name = "Tile" };
		Vector3[] v = {
			new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(0.5f, 0.5f, 0), new Vector3(-0.5f, 0.5f, 0),
			new Vector3(0, -0.5f, 0), new Vector3(0.5f, 0, 0), new Vector3(0, 0.5f, 0), new Vector3(-0.5f, 0, 0), Vector3.zero };
		Vector2[] uv = new Vector2[9];
		// UV is the position shifted by 0.5, so the corners map to 0 and 1 and the centre to (0.5,
		// 0.5).
		for (int i = 0; i < 9; i++) uv[i] = new Vector2(v[i].x + 0.5f, v[i].y + 0.5f);
		m.vertices = v;
		m.uv = uv;
		// Eight triangles fan out around the centre, two per quarter of the square.
		// Physics.Intersect's 1e-4 tolerance still counts a ray through the shared centre, where
		// Commands.Tap aims, as a hit.
		m.triangles = new int[] { 8, 4, 0, 8, 1, 4, 8, 5, 1, 8, 2, 5, 8, 6, 2, 8, 3, 6, 8, 7, 3, 8, 0, 7 };
		m.RecalculateNormals();
		m.RecalculateBounds();
		return m;
	}

	static GameObject PlanetPrefab(GameObject cam, GameObject numberPrefab)
	{
		GameObject tile = Obj("Tile");
		tile.tag = "Tile";
		tile.AddComponent<MeshFilter>().sharedMesh = TileMesh();
		// No mesh is given here; Physics.Raycast skips a MeshCollider whose sharedMesh is null.
		tile.AddComponent<MeshCollider>();
		tile.AddComponent<MeshRenderer>();
		tile.AddComponent<Case>().NumberPrefab = numberPrefab;
		// The return value is not used; the tile object itself goes to CreatePlanet.Tile below.
		Host.MakeAsset(tile);

		GameObject planet = Obj("Planet");
		planet.AddComponent<CreatePlanet>().Tile = tile;
		Planet p = planet.AddComponent<Planet>();
		p.GrilleSand_NoGrid = Blank("GrilleSand_NoGrid");
		p.GrilleWater_NoGrid = Blank("GrilleWater_NoGrid");
		p.GrilleGrass_NoGrid = Blank("GrilleGrass_NoGrid");
		planet.AddComponent<MeshFilter>();
		planet.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Planet"));
		planet.AddComponent<RotateWorld>();
		GameObject water = Obj("Water", planet);
		water.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Water"));
		WaterFX fx = water.AddComponent<WaterFX>();
		// Fixed settings for the water effect, which takes the camera as theEyes and a separate
		// Splash object.
		fx.flowSpeed = 4;
		fx.flowStep = new Vector2(0.01f, 0.01f);
		fx.step = 0.1f;
		fx.interval = 0.05f;
		fx.theEyes = cam;
		fx.splash = Host.MakeAsset(Obj("Splash"));
		return Host.MakeAsset(planet);
	}

	static UI GameUI(GameObject cam)
	{
		UI ui = cam.AddComponent<UI>();
		// The number prefab is made first because PlanetPrefab hands it to each tile's Case.
		ui.NumberPrefab = NumberPrefab();
		ui.PlanetPrefab = PlanetPrefab(cam, ui.NumberPrefab);
		return ui;
	}

	static void Menus()
	{
		GameObject cam = MainCamera();
		MenuBehavior menu = cam.AddComponent<MenuBehavior>();
		// Back quits from the menus; in Game and Tutorial it returns to the menu.
		cam.AddComponent<BackButtonAndroid>().ActionOnBack = BackButtonAndroid.BackAction.Quit;

		GameObject item = Obj("LevelListItem");
		Label("LevelTitle", item);
		Label("Solved", item);
		Label("Time", item);
		GameObject play = Obj("Play", item);
		play.AddComponent<UIButtonPlayAnimation>();
		play.AddComponent<UIButtonMessage>();
		Label("Label", play, "Play").gameObject.AddComponent<UILocalize>();
		menu.LevelListItemPrefab = Host.MakeAsset(item);
		menu.Loading = Label("Loading", null, "Loading").gameObject;
		// Hidden only after being assigned, so MenuBehavior still holds the object.
		menu.Loading.SetActive(false);

		GameObject options = Panel("Options", null, false, "OptionsAppears");
		options.AddComponent<OptionsBehavior>();
		foreach (string box in new string[] { "MusicCheckBox", "SoundEffectCheckBox", "RandomCheckBox", "GyroscopeCheckBox" })
			Obj(box, options).AddComponent<UICheckbox>();
		GameObject backgrounds = Obj("Backgrounds", options);
		backgrounds.AddComponent<BackgroundsSelector>();
		for (int i = 0; i < 3; i++)
		{
			BackgroundSelector s = Obj("Background" + i, backgrounds).AddComponent<BackgroundSelector>();
			s.BackgroundId = i;
			// Each of the three backgrounds has id 0 to 2 and its own Highlight child.
			s.highlight = Obj("Highlight", s.gameObject);
		}
		menu.OptionsGameObject = options;

		GameObject levelSelects = Panel("LevelSelects", null, true, "LevelSelectAppear");
		GameObject panel = Obj("LevelPanel", levelSelects);
		panel.AddComponent<UIDraggablePanel>();
		Obj("UIGridLevelList", panel).AddComponent<UIGrid>();
		// Each difficulty button sends OnDifficultyClick and then LoadLevelList to the camera.
		// Because every pass overwrites VeryHardButton, it ends up holding the last button, "Very
		// Hard". That name has a space, which Commands.Run's click keeps.
		foreach (string diff in new string[] { "Easy", "Normal", "Hard", "Very Hard" })
		{
			GameObject b = Obj(diff, levelSelects);
			Button(b, cam, "OnDifficultyClick");
			Button(b, cam, "LoadLevelList");
			menu.VeryHardButton = b;
		}
	}

	static void Game()
	{
		GameObject cam = MainCamera();
		UI ui = GameUI(cam);
		ui.TimerLabel = Label("Timer", null, "0s");
		ui.PauseLabel = Label("PauseLabel", null, "Pause").gameObject;
		ui.PauseLabel.SetActive(false);
		ui.GameMenu = Panel("GameMenu", null, true, "GameMenuLeave");
		// One title label is shared by GameBehavior and MenuBehavior.
		UILabel title = Label("LevelName");
		cam.AddComponent<GameBehavior>().levelName = title;

		MenuBehavior menu = cam.AddComponent<MenuBehavior>();
		menu.ui = ui;
		menu.levelName = title;
		menu.GameMenu = ui.GameMenu;
		// Starts inactive; its YouWin clip and two labels belong to the win screen.
		menu.WinMenu = Panel("WinMenu", null, false, "YouWin");
		menu.NextButtonLabel = Label("NextButtonLabel", menu.WinMenu).gameObject;
		menu.DescriptionLabel = Label("DescriptionLabel", menu.WinMenu).gameObject;
		cam.AddComponent<ClickDetector>();
		cam.AddComponent<BackButtonAndroid>().ActionOnBack = BackButtonAndroid.BackAction.Menu;

		GameObject background = Obj("Background");
		background.AddComponent<GUITexture>();
		BackgroundImage image = background.AddComponent<BackgroundImage>();
		image.listBackground = new System.Collections.Generic.List<Texture2D> { Blank("Background0"), Blank("Background1"), Blank("Background2") };
		image.pausedColor = new Color(0.2f, 0.2f, 0.2f, 0.5f);

		GameObject tweak = Obj("PerformanceTweak");
		PerformanceTweak pt = tweak.AddComponent<PerformanceTweak>();
		pt.fpsCounter = tweak.AddComponent<HUDFPS>();
		pt.color = new Color(0.9f, 0.8f, 0.5f, 0.6f);
	}

	static void Tutorial()
	{
		GameObject cam = MainCamera();
		// global:: is needed because this method's own name, Tutorial, hides the class name.
		global::Tutorial tuto = cam.AddComponent<global::Tutorial>();
		tuto.ui = GameUI(cam);
		cam.AddComponent<ClickDetector>();
		cam.AddComponent<BackButtonAndroid>().ActionOnBack = BackButtonAndroid.BackAction.Menu;
		tuto.TutorialPanelParent = Obj("TutorialPanels");
		// Makes Chapter1 and Chapter2, both inactive under TutorialPanels; only WelcomeScreen
		// starts active.
		for (int i = 1; i <= 2; i++) Panel("Chapter" + i, tuto.TutorialPanelParent, false, "PanelFromRight", "PanelToLeft");
		tuto.EndTutorialUI = Panel("EndTutorial", null, false, "PanelFromRight", "PanelToLeft");
		tuto.loadingGameobject = Obj("Loading", null, false);
		tuto.NextChapterMessage = Panel("NextChapterMessage", null, false, "PanelFromRight", "PanelToLeft");
		tuto.WelcomeScreen = Panel("WelcomeScreen", null, true, "PanelFromRight", "PanelToLeft");
	}

	static void Editor()
	{
		GameObject cam = MainCamera();
		cam.AddComponent<EditorBehaviour>();
		UI ui = GameUI(cam);
		ui.labelNb = Label("LabelNb", null, "8");
		cam.AddComponent<ClickDetector>();
		GameObject list = Obj("EditorLevelList");
		list.AddComponent<UIGrid>();
		EditorLevelList levels = list.AddComponent<EditorLevelList>();
		levels.ui = ui;
		levels.UIGridLevelEditor = list;
		// Forty items, Level1 to Level40, each with a Label child.
		for (int i = 1; i <= 40; i++)
		{
			GameObject item = Obj("Level" + i, list);
			item.AddComponent<EditorLevelItem>().levelLabel = Label("Label", item);
		}
	}
}
