using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : GameTest
{
	/// <summary>
	/// A Resources path without extension; the tests load it with size 4, so each face has 4 by 4
	/// tiles.
	/// </summary>
	const string Level1 = "4xLevel/Level1";

	/// <summary>
	/// Searches only the four inner cells (x and y of 1 or 2) of the given face. It returns null if
	/// none of them is water, and the calling test then fails on its first use of the tile.
	/// </summary>
	Case WaterTile(int face = 0)
	{
		for (int x = 1; x < 3; x++)
			for (int y = 1; y < 3; y++)
				if (Tile(face, x, y).mType == CaseType.WATER) return Tile(face, x, y);
		return null;
	}

	/// <summary>
	/// Finds the face index whose tile at c's coordinates is c itself, and turns it into the face
	/// name that the tap command takes, in face order 0 to 5; First throws if no face matches.
	/// </summary>
	string FaceOf(Case c) { return new[] { "front", "back", "left", "right", "top", "bottom" }[Enumerable.Range(0, 6).First(k => Tile(k, c.posX, c.posY) == c)]; }

	/// <summary>
	/// Taps through command text rather than SendMessage, so the command parser's face and
	/// coordinate handling is exercised as well.
	/// </summary>
	void Tap(Case c) { Run("tap " + FaceOf(c) + " " + c.posX + " " + c.posY, "wait 1.1"); }

	[Fact]
	public void TheLicenceBranchPlaysTheFixedLevel()
	{
		Load("Game");
		Host.Wait(1.5f);
		// With no PlayLevel call, the scene's own licence branch runs: it shows this fixed name
		// and builds TutoLevel/Level20 at size 6.
		Assert.Equal("Cracked Game!", Text("LevelName"));
		Assert.Equal(6, Planet.PlanetSize);
		PlanetData.RawCase[] cells = ReadLevel("TutoLevel/Level20");
		// Cells visits tiles in the saved order, so index i pairs each tile with its saved cell. A
		// tile must carry the saved number and be raised exactly when the saved type is 2.
		Assert.True(Cells(6).Select((c, i) => c.mNumber == cells[i].mNumber && Raised(c) == (cells[i].mCaseType == 2)).All(ok => ok));
	}

	[Fact]
	public void ALevelLoadsWithOnlyTheNumberedTilesRaised()
	{
		PlayLevel(Level1, 4);
		PlanetData.RawCase[] cells = ReadLevel(Level1);
		// Guards against an empty check: the level must have at least one island cell, or the
		// raised comparison below could pass with nothing raised.
		Assert.Contains(cells, c => c.mCaseType == (int)CaseType.ISLE);
		Assert.True(Cells(4).Select((c, i) => c.mNumber == cells[i].mNumber && Raised(c) == (cells[i].mCaseType == 2)).All(ok => ok));
	}

	[Fact]
	public void TappingRaisesAndLowersATileAndSavesProgress()
	{
		PlayLevel(Level1, 4);
		Case c = WaterTile();
		Tap(c);
		Assert.True(Raised(c));
		Assert.Equal(CaseType.ISLE, c.mType);
		for (int i = 0; i < 4; i++)
		{
			// For each of the four sides, every neighbouring vertex listed in tabEdge and
			// tabCorner must have been lifted off the sphere along with the tile.
			foreach (CaseVertex v in c.tabEdge[i].Concat(c.tabCorner[i]))
				Assert.True(v.theCase.GetVertexPosition(v.index).magnitude > 1.1f);
			// Edge vertices on side i must sit exactly where c's own vertex i + 4 sits, so the
			// raised tile and its neighbours meet without a gap.
			Assert.All(c.tabEdge[i], v => Assert.Equal(c.GetVertexPosition(i + 4), v.theCase.GetVertexPosition(v.index)));
		}
		Assert.Equal(1, PlayerPrefs.GetInt("HasProgress_" + Level1));
		Assert.Contains(true, PlayerPrefsX.GetBoolArray("Progress_" + Level1));

		Tap(c);
		Assert.False(Raised(c));
		Assert.Equal(CaseType.WATER, c.mType);

		// A numbered tile starts raised; tapping it must leave it raised.
		Case number = Cells(4).First(n => n.mType == CaseType.ISLE_WITH_NUMBER);
		number.SendMessage("OnLeftClick");
		Host.Wait(1.1f);
		Assert.True(Raised(number));
	}

	[Fact]
	public void UndoTakesBackTheLastTap()
	{
		PlayLevel(Level1, 4);
		Case c = WaterTile();
		Tap(c);
		Run("send MainCamera Undo", "wait 1.1");
		Assert.False(Raised(c));
		Assert.Equal(CaseType.WATER, c.mType);
	}

	[Fact]
	public void TheTimerCountsAndPauseStopsEverything()
	{
		PlayLevel(Level1, 4);
		// The label shows whole seconds: with a start of s, it reads s+2 after two seconds and
		// still s+2 after two paused seconds, then s+3 after one more unpaused second.
		int start = Cam<UI>().GetTimeVal();
		Assert.Equal(start + "s", Text("Timer"));
		Run("wait 2");
		Assert.Equal(start + 2 + "s", Text("Timer"));
		GUITexture background = Obj("Background").GetComponent<GUITexture>();
		Color normal = background.color;
		Run("send MainCamera Pause", "wait 2");
		Assert.Equal(start + 2 + "s", Text("Timer"));
		Assert.Equal(Obj("Background").GetComponent<BackgroundImage>().pausedColor, background.color);
		// Pause deactivates the planet, so the tap below must leave the tile as water.
		Assert.False(Planet.gameObject.activeInHierarchy);
		Assert.True(Obj("PauseLabel").activeInHierarchy);
		Case c = WaterTile();
		Tap(c);
		Assert.Equal(CaseType.WATER, c.mType);

		Run("send MainCamera UnPause", "wait 1");
		Assert.Equal(start + 3 + "s", Text("Timer"));
		Assert.Equal(normal, background.color);
		Assert.True(Planet.gameObject.activeInHierarchy);
		Tap(c);
		Assert.True(Raised(c));
	}

	[Fact]
	public void ResetReloadsTheLevelWithoutProgress()
	{
		PlayLevel(Level1, 4);
		Case c = WaterTile();
		Tap(c);
		Run("send MainCamera Reset", "wait 2");
		Assert.Equal(0, PlayerPrefs.GetInt("HasProgress_" + Level1));
		// Reads the tile again through the planet instead of through c, because the reload
		// rebuilds the level; c came from face 0, so the coordinates point at the same cell.
		Assert.False(Raised(Tile(0, c.posX, c.posY)));
		Assert.Equal(CaseType.WATER, Tile(0, c.posX, c.posY).mType);
	}

	[Fact]
	public void ProgressIsRestoredWhenTheLevelLoadsAgain()
	{
		PlayLevel(Level1, 4);
		Case c = WaterTile();
		Tap(c);
		// Reloads the level in place without touching PlayerPrefs, so the saved progress is what
		// raises the tile again.
		Cam<UI>().LoadLevel(Level1, 4, false);
		Host.Wait(2f);
		Assert.True(Raised(Tile(0, c.posX, c.posY)));
		Assert.Equal(CaseType.ISLE, Tile(0, c.posX, c.posY).mType);
	}

	[Fact]
	public void SolvingShowsTheWinAndNextLoadsTheNextLevel()
	{
		PlayLevel(Level1, 4);
		float fov = Camera.main.fieldOfView;
		// Scrolling changes the field of view; after the win it must be back to the value read
		// before the scroll.
		Run("scroll 1");
		Assert.NotEqual(fov, Camera.main.fieldOfView);
		Solve(Level1, 4);
		Assert.True(Obj("WinMenu").activeInHierarchy);
		Assert.StartsWith("Well done!", Text("WinMenu/DescriptionLabel"));
		Assert.Equal("Next", Text("WinMenu/NextButtonLabel"));
		Assert.Equal(1, PlayerPrefs.GetInt("LEVEL-Easy-1-Solved"));
		// The saved completion time must fall between 1 and 60 seconds.
		Assert.InRange(PlayerPrefs.GetInt("LEVEL-Easy-1-TimeCompleted"), 1, 60);
		Assert.Equal(fov, Camera.main.fieldOfView);
		Assert.False(Cam<ClickDetector>().enabled);

		Run("send MainCamera OnNextLevelClicked", "wait 2");
		Assert.Equal("4xLevel/Level2", PlayerPrefs.GetString("LevelToLoad"));
		Assert.Equal("4x Level 2", Text("LevelName"));
		PlanetData.RawCase[] cells = ReadLevel("4xLevel/Level2");
		Assert.True(Cells(4).Select((c, i) => c.mNumber == cells[i].mNumber).All(ok => ok));
		Assert.False(Obj("WinMenu").activeInHierarchy);
		Assert.True(Cam<ClickDetector>().enabled);
	}

	[Fact]
	public void WhenEveryLevelIsSolvedNextGoesToTheMenu()
	{
		// Marks all 160 levels (4 tiers of 40) as solved, then removes only Easy 2. After Level2
		// is solved, no unsolved level remains and the button turns to Menu.
		foreach (string tier in new[] { "Easy", "Normal", "Hard", "VeryHard" })
			for (int i = 1; i <= 40; i++) PlayerPrefs.SetInt("LEVEL-" + tier + "-" + i + "-Solved", 1);
		PlayerPrefs.DeleteKey("LEVEL-Easy-2-Solved");
		PlayLevel("4xLevel/Level2", 4);
		Solve("4xLevel/Level2", 4);
		Assert.Equal("Menu", Text("WinMenu/NextButtonLabel"));
		Run("send MainCamera OnNextLevelClicked", "wait 1");
		Assert.Equal("Menus", Application.loadedLevelName);
	}

	[Fact]
	public void GoToMenuSavesProgressAndEscapeLeaves()
	{
		PlayLevel(Level1, 4);
		// Deletes the key first so the assertion below proves that GoToMenu wrote it.
		PlayerPrefs.DeleteKey("HasProgress_" + Level1);
		Run("send MainCamera GoToMenu");
		Assert.Equal(1, PlayerPrefs.GetInt("HasProgress_" + Level1));
		Run("wait 1");
		Assert.Equal("Menus", Application.loadedLevelName);

		PlayLevel(Level1, 4);
		// One frame is enough for Escape to reach the Menus scene.
		Run("key Escape", "frames 1");
		Assert.Equal("Menus", Application.loadedLevelName);
	}

	[Fact]
	public void ADragRotatesThePlanet()
	{
		PlayLevel(Level1, 4);
		Run("drag 100 0");
		Assert.True(Quaternion.Angle(Quaternion.identity, Planet.transform.rotation) > 10f);
	}

	[Fact]
	public void TheBackgroundIsTheChosenOneOrRandom()
	{
		PlayerPrefs.SetInt("RandomBG", 0);
		PlayerPrefs.SetInt("Background", 2);
		Load("Game");
		Assert.Equal("Background2", Obj("Background").GetComponent<GUITexture>().texture.name);
		PlayerPrefs.SetInt("RandomBG", 1);
		Load("Game");
		Assert.StartsWith("Background", Obj("Background").GetComponent<GUITexture>().texture.name);
	}

	[Fact]
	public void ASlowDeviceGetsLowQualityAndSandWater()
	{
		// Quality starts at index 3. A sustained 15 frames per second must drop it to the entry
		// named Low and switch the water to the sand texture with a transparent shader.
		QualitySettings.SetQualityLevel(3, true);
		Load("Game");
		Run("wait 2");
		Assert.Equal(3, QualitySettings.GetQualityLevel());
		Run("fps 15", "wait 1");
		Assert.Equal("Low", QualitySettings.names[QualitySettings.GetQualityLevel()]);
		Material water = Obj("Water").renderer.material;
		Assert.Equal("sand", water.mainTexture.name);
		Assert.Equal("Transparent/Diffuse", water.shader.name);
	}

	[Fact]
	public void TheWaterFlowsWhileVisibleAndFogsTheCamera()
	{
		Load("Game");
		Run("wait 1");
		Material water = Obj("Water").renderer.material;
		Vector2 before = water.mainTextureOffset;
		Run("wait 1");
		Assert.NotEqual(before, water.mainTextureOffset);
		// After DisableWater the texture offset must stop changing between two reads one second
		// apart.
		Run("send MainCamera DisableWater", "wait 0.5");
		before = water.mainTextureOffset;
		Run("wait 1");
		Assert.Equal(before, water.mainTextureOffset);

		// Sets the fog values first so that each assertion shows a change made by the trigger,
		// with MainCamera passed as the entering object.
		RenderSettings.fog = false;
		RenderSettings.fogDensity = 0.01f;
		Run("send Water OnTriggerEnter MainCamera", "wait 1");
		Assert.True(RenderSettings.fog);
		Assert.True(RenderSettings.fogDensity > 0.01f);
		Run("send Water OnTriggerExit MainCamera", "wait 1");
		Assert.False(RenderSettings.fog);
		Assert.Equal(0.01f, RenderSettings.fogDensity);
	}

	[Fact]
	public void NumbersTurnToFaceOutward()
	{
		Load("Game");
		Run("wait 1.5");
		Number[] numbers = Planet.GetComponentsInChildren<Number>();
		Assert.NotEmpty(numbers);
		foreach (Number n in numbers)
			Assert.True(Vector3.Distance(n.transform.rotation * Vector3.forward, -n.transform.position.normalized) < 1e-3f);
	}

	[Fact]
	public void RateShowsTheDialogUntilDontAskAgain()
	{
		Load("Game");
		Run("send MainCamera Rate");
		Assert.True(Logged("RateMe dialog: Rate this app"));
		Run("send RateMeListener OnCancelClicked");
		Host.Log.Clear();
		// After Cancel, a direct askToRate call shows no dialog, while the Rate message below
		// still does.
		RateMe.askToRate(UI.APP_ID, "t", "m", "r", "l", "c");
		Assert.False(Logged("RateMe dialog"));
		Run("send MainCamera Rate");
		Assert.True(Logged("RateMe dialog"));
		Run("send RateMeListener OnRateClicked");
		Assert.True(Logged("OpenURL: market://details?id=" + UI.APP_ID));
		Run("send MainCamera AkariPub");
		Assert.True(Logged("OpenURL: http://appstore.com/"));
	}
}
