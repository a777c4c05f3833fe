/*
 * Drives the tutorial, editor and example scenes end to end through scripted commands. The
 * tutorial test solves two chapters with taps, checks the panels swap and that the second
 * chapter's cells match its level file, and returns to the menus. Editor tests edit, number, save
 * and reload a level, then generate, clean and batch-create planets. Example tests press the rate
 * button and check that a viewport camera follows two corner transforms.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests : GameTest
{
	/// <summary>
	/// Returns the text of the cell's child TextMesh, or "" when there is none, so an unnumbered
	/// cell compares equal to a blank label.
	/// </summary>
	static string Label(Case c)
	{
		TextMesh t = c.GetComponentInChildren<TextMesh>();
		return t == null ? "" : t.text;
	}

	[Fact]
	public void ChaptersLoadInTurnAndEndOnTheLastScreen()
	{
		Load("Tutorial");
		Run("send MainCamera StartTutorial", "wait 2");
		Assert.True(Obj("TutorialPanels/Chapter1").activeInHierarchy);
		Assert.False(Obj("WelcomeScreen").activeInHierarchy);
		Assert.False(Obj("Loading").activeInHierarchy);
		Assert.False(Obj("NextChapterMessage").activeInHierarchy);
		Assert.Equal(6, Planet.PlanetSize);

		// Each tap is followed by a wait of over a second so the change settles before the next
		// step.
		Run("tap front 4 1", "wait 1.1", "tap front 2 3", "wait 1.1");
		Assert.True(Obj("NextChapterMessage").activeInHierarchy);

		Run("send MainCamera NextTutorial", "wait 2");
		Assert.False(Obj("TutorialPanels/Chapter1").activeInHierarchy);
		Assert.True(Obj("TutorialPanels/Chapter2").activeInHierarchy);
		PlanetData.RawCase[] cells = ReadLevel("TutoLevel/Level2");
		// A raw type of 2 must show its number and any other type a blank label; every type other
		// than 0 must be raised.
		Assert.True(Cells(6).Select((c, i) => Label(c) == (cells[i].mCaseType == 2 ? "" + cells[i].mNumber : "") && Raised(c) == (cells[i].mCaseType != 0)).All(ok => ok));

		// Two more taps solve chapter 2, after which moving on reaches the last screen.
		Run("tap front 3 2", "wait 1.1", "tap front 2 0", "wait 1.1", "send MainCamera NextTutorial", "wait 2");
		Assert.True(Obj("EndTutorial").activeInHierarchy);

		Run("send MainCamera GoMainMenu", "wait 1");
		Assert.Equal("Menus", Application.loadedLevelName);
	}
}

public class EditorTests : GameTest
{
	[Fact]
	public void EditingNumberingAndSavingALevel()
	{
		Load("Editor");
		Run("send EditorLevelList SelectDifficulty8");
		// Selecting a size relabels the list entries, as "8xLevel1" for size 8.
		Assert.Equal("8xLevel1", Text("EditorLevelList/Level1/Label"));
		Run("send EditorLevelList SelectDifficulty4", "send EditorLevelList/Level1 LoadLevel", "wait 1.5");
		Assert.Equal(4, Planet.PlanetSize);

		// The chosen water cell lies on face 0 with x and y in 1 to 2, clear of the face border,
		// so a front tap hits it.
		Case water = Cells(4).First(c => c.mType == CaseType.WATER && c.posX > 0 && c.posX < 3 && c.posY > 0 && c.posY < 3 && Tile(0, c.posX, c.posY) == c);
		Run("tap front " + water.posX + " " + water.posY, "wait 1.1");
		Assert.Equal(CaseType.ISLE, water.mType);
		Assert.True(Raised(water));

		Run("send MainCamera OnButtonNumber", "tap front " + water.posX + " " + water.posY, "frames 2");
		Assert.Equal(CaseType.ISLE_WITH_NUMBER, water.mType);
		System.Collections.Generic.List<Case> island = new System.Collections.Generic.List<Case>();
		// With auto numbering on, the tap sets the number to the size of the island found by
		// GetAdjacentIslandCases.
		Planet.planet.nurikabe3D.GetAdjacentIslandCases(water, island);
		Assert.Equal(island.Count, water.mNumber);
		// Turning auto numbering off and picking 7 makes the next tap set 7 instead of the island
		// size.
		Run("send MainCamera OnAutoNumberCheckbox false", "send MainCamera OnNumberChange 7", "tap front " + water.posX + " " + water.posY, "frames 2");
		Assert.Equal(7, water.mNumber);

		// In island mode a tap on the numbered land turns it back into flat water and drops the
		// number.
		Run("send MainCamera OnButtonIsland", "tap front " + water.posX + " " + water.posY, "wait 1.1");
		Assert.False(water.HasNumber());
		Assert.False(Raised(water));
		Assert.Equal(CaseType.WATER, water.mType);

		string file = Path.Combine(Data, "Resources", "4xLevel", "Level1.xml");
		// The file is deleted first, so reading it back proves that Save wrote it.
		File.Delete(file);
		Run("send EditorLevelList Save");
		PlanetData.RawCase[] saved = ReadLevel("4xLevel/Level1");
		Assert.Equal(Cells(4).Select(c => (int)c.mType), saved.Select(c => c.mCaseType));
		Run("send EditorLevelList/Level1 LoadLevel", "wait 1.5");
		// Numbered cells compare by number and others by negated type, so both type and number
		// must survive the round trip.
		Assert.Equal(saved.Select(c => c.mCaseType == 2 ? c.mNumber : -c.mCaseType), Cells(4).Select(c => c.HasNumber() ? c.mNumber : -(int)c.mType));

		Run("send EditorLevelList SelectDifficulty6", "send EditorLevelList Save");
		// With size 6 selected while a size 4 planet is loaded, Save writes no 6x level file.
		Assert.False(File.Exists(Path.Combine(Data, "Resources", "6xLevel", "Level1.xml")));
	}

	[Fact]
	public void GeneratingCleaningAndBatchCreatingPlanets()
	{
		Load("Editor");
		// Slider position 0 maps to size 4, shown in LabelNb.
		Run("send MainCamera OnSliderChange 0");
		Assert.Equal("4", Text("LabelNb"));
		Run("send MainCamera CreatePlanet", "wait 1.5");
		Planet planet = Planet.planet;
		Assert.True(planet.CheckIsland());
		Assert.True(planet.CheckWater());
		Assert.Contains(Cells(4), c => c.mType == CaseType.ISLE_WITH_NUMBER);

		GameObject water = Planet.transform.Find("Water").gameObject;
		Run("send MainCamera DisableWater");
		Assert.False(water.renderer.enabled);
		// DisableWater toggles the water renderer, so a second call turns it back on.
		Run("send MainCamera DisableWater");
		Assert.True(water.renderer.enabled);

		Run("send MainCamera CleanPlanet", "wait 1.5");
		Assert.True(Cells(4).All(c => c.mType == CaseType.WATER && !Raised(c) && !c.HasNumber()));
		Run("send MainCamera CreateNumber", "frames 1");
		// On a clean planet CreateNumber leaves exactly one labelled cell, raised, with a number
		// from 1 to 4.
		Case numbered = Cells(4).Single(c => c.GetComponentInChildren<TextMesh>() != null);
		Assert.True(Raised(numbered));
		Assert.InRange(numbered.mNumber, 1, 4);

		// After ten seconds, levels 31 to 40 of the size 4 list each hold a numbered island.
		Run("send MainCamera CreateAllPlanet", "wait 10");
		for (int i = 31; i <= 40; i++)
			Assert.Contains(ReadLevel("4xLevel/Level" + i), c => c.mCaseType == (int)CaseType.ISLE_WITH_NUMBER);
	}
}

public class ExampleTests : GameTest
{
	[Fact]
	public void TheRateExampleButtonShowsTheDialog()
	{
		Load("RateMeExample");
		// The button is found by its caption, and pressing it logs the dialog's text.
		Run("gui Ask the user to rate");
		Assert.True(Logged("RateMe dialog: Rate this app!"));
	}

	[Fact]
	public void TheViewportFollowsItsCorners()
	{
		Load("Game");
		GameObject go = new GameObject("MiniMap");
		go.AddComponent<Camera>();
		UIViewport viewport = go.AddComponent<UIViewport>();
		viewport.topLeft = new GameObject("TopLeft").transform;
		viewport.bottomRight = new GameObject("BottomRight").transform;
		// Corners symmetric about the origin centre the camera rect at 0.5 across, and the
		// orthographic size scales with the rect height by fullSize.
		viewport.topLeft.position = new Vector3(-1, 1, 0);
		viewport.bottomRight.position = new Vector3(1, -1, 0);
		Run("frames 1");
		Rect first = go.camera.rect;
		Assert.Equal(0.5f, first.x + first.width / 2, 3);
		Assert.Equal(viewport.fullSize * first.height, go.camera.orthographicSize);
		// Moving only the bottom-right corner widens the rect while its left edge stays put.
		viewport.bottomRight.position = new Vector3(2, -1, 0);
		Run("frames 1");
		Assert.True(go.camera.rect.width > first.width);
		Assert.Equal(first.x, go.camera.rect.x);
	}
}
