/*
 * Checks the puzzle rules and the level bookkeeping: island numbering, one connected sea without
 * pools, neighbour links across cube faces, the generator's result, the menu's next-level and path
 * helpers, saving islands, and corner and edge heights. Most rule tests load a solved size 4 level
 * in the editor, break it one cell at a time and assert which checks fail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class RulesTests : GameTest
{
	/// <summary>A size 4 level loaded in the editor, so its islands stand as in the solution.</summary>
	Planet SolvedPlanet()
	{
		Load("Editor");
		Run("send EditorLevelList/Level1 LoadLevel", "wait 1.5");
		Planet p = Planet.planet;
		// Both checks pass first, so any failure a test sees comes from its own edit.
		Assert.True(p.CheckIsland());
		Assert.True(p.CheckWater());
		return p;
	}

	[Fact]
	public void IslandsNeedOneNumberEqualToTheirSize()
	{
		Planet p = SolvedPlanet();
		// The first four entries of nextCaseTab are the sides; this picks a water cell touching
		// exactly one land cell, which holds a 1.
		Case water = Cells(4).First(w => w.mType == CaseType.WATER && w.nextCaseTab.Take(4).Count(n => n.mType != CaseType.WATER) == 1);
		Case number = water.nextCaseTab.Take(4).Single(n => n.mType != CaseType.WATER);
		Assert.Equal(1, number.mNumber);
		// Turning the water into land makes a 2-cell island whose number still says 1, so the
		// island check fails and the numbered cell is marked bad.
		water.mType = CaseType.ISLE;
		Assert.False(p.CheckIsland());
		Assert.False(number.IsCaseGood);

		number.CreateNumber(2);
		Assert.True(p.CheckIsland());

		// A second number on the same island fails the check, and so does an island left with no
		// number.
		water.CreateNumber(2);
		water.mType = CaseType.ISLE_WITH_NUMBER;
		Assert.False(p.CheckIsland());

		number.DeleteNumber();
		water.DeleteNumber();
		Assert.False(p.CheckIsland());
	}

	[Fact]
	public void WaterMustBeOneSeaWithoutPools()
	{
		Planet p = SolvedPlanet();
		// The cell sits at x 0 on face 0 with a row above, so its left side and up-left diagonal
		// lie on a neighbouring face.
		Case seam = Cells(4).First(c => Tile(0, 0, c.posY) == c && c.posY < 3);
		// Four cells, two on each side of the seam, form a 2x2 block of water.
		foreach (Case c in new[] { seam, seam.nextCaseLeft, seam.nextCaseUp, seam.nextCaseUpLeft }) c.mType = CaseType.WATER;
		// This confirms the pool really crosses the face edge rather than lying inside face 0.
		Assert.NotSame(Tile(0, 0, seam.posY + 1), seam.nextCaseUpLeft);
		Assert.False(p.isGoodWaterCase(seam));
		Assert.False(p.CheckWater());

		p = SolvedPlanet();
		Case lake = Cells(4).First(c => c.mType == CaseType.WATER);
		// Turning every water side of the cell into land cuts it off, so the water splits into two
		// groups and the lake's group is flagged false.
		foreach (Case n in lake.nextCaseTab.Take(4)) if (n.mType == CaseType.WATER) n.mType = CaseType.ISLE;
		Dictionary<List<Case>, bool> groups = new Dictionary<List<Case>, bool>();
		Assert.False(p.nurikabe3D.CheckWater(groups));
		Assert.Equal(2, groups.Count);
		Assert.False(groups.Single(g => g.Key.Contains(lake)).Value);
		Assert.False(p.CheckWater());
		Assert.False(lake.IsCaseGood);
	}

	[Fact]
	public void NeighboursLinkBothWaysAcrossEverySeam()
	{
		Load("Editor");
		Run("send MainCamera CleanPlanet", "wait 1.5");
		int size = Planet.PlanetSize;
		// A tile is taken as 2 / size wide; sides must lie within 1.5 tiles, so no seam link
		// points at a far cell.
		float tile = 2f / size;
		AssertLinked(Cells(size));
		foreach (Case c in Cells(size))
			foreach (Case n in c.nextCaseTab.Take(4))
				Assert.True(Vector3.Distance(c.transform.position, n.transform.position) < tile * 1.5f);
	}

	/// <summary>Four distinct sides that link back, and each diagonal beside one of them.</summary>
	static void AssertLinked(IEnumerable<Case> cells)
	{
		// Entries 0 to 3 are sides and must be four distinct cells that list this cell back;
		// entries 4 to 7 are diagonals, may be null, and each must be a side of one of the sides.
		foreach (Case c in cells)
		{
			Case[] sides = c.nextCaseTab.Take(4).ToArray();
			Assert.Equal(4, sides.Distinct().Count(n => n != null));
			foreach (Case n in sides) Assert.Contains(c, n.nextCaseTab.Take(4));
			foreach (Case d in c.nextCaseTab.Skip(4).Take(4).Where(d => d != null))
				Assert.Contains(sides, n => n.nextCaseTab.Take(4).Contains(d));
		}
	}

	[Fact]
	public void TheGeneratorLinksItsOwnCellsAndEndsWithOneSea()
	{
		Nurikabe3D gen = new Nurikabe3D { SIZE = 4 };
		// Start is non-public and is invoked through reflection to build the cells without a
		// scene; 96 is 6 faces of 4 x 4.
		typeof(Nurikabe3D).GetMethod("Start", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(gen, null);
		Assert.Equal(96, gen.mCases.Count);
		AssertLinked(gen.mCases);

		foreach (Case c in gen.mCases) c.mType = CaseType.ISLE;
		// With this seed an island stays over the size limit and none of its cells can be trimmed.
		UnityEngine.Random.seed = 2;
		// Running Generate on a task with a 30 s limit turns an endless loop into a failure
		// instead of a hang.
		Assert.True(Task.Run(gen.Generate).Wait(TimeSpan.FromSeconds(30)));
		Assert.True(gen.CheckWater(new Dictionary<List<Case>, bool>()));
		foreach (Case c in gen.mCases.Where(c => c.mType != CaseType.WATER))
		{
			int numbers = 0;
			// CountAdjactentIsle walks the island from c and counts its numbers through the ref
			// argument; each island must hold exactly one.
			gen.CountAdjactentIsle(c, new List<Case>(), ref numbers);
			Assert.Equal(1, numbers);
		}
	}

	[Fact]
	public void NextLevelWalksTiersAndLaps()
	{
		Load("Menus");
		MenuBehavior menu = Cam<MenuBehavior>();
		Difficulty diff = Difficulty.EASY;
		int num = 40;
		// Level 40 of Easy moves to level 1 of Normal, and level 40 of Very Hard wraps to level 1
		// of Easy.
		menu.GetNextLevel(ref diff, ref num);
		Assert.Equal(Difficulty.NORMAL, diff);
		Assert.Equal(1, num);

		diff = Difficulty.VERY_HARD;
		num = 40;
		menu.GetNextLevel(ref diff, ref num);
		Assert.Equal(Difficulty.EASY, diff);
		Assert.Equal(1, num);

		PlayerPrefs.SetInt(menu.GetSolvedKey(Difficulty.EASY, 6), 1);
		diff = Difficulty.EASY;
		num = 5;
		// Easy 6 is solved, so from 5 the next level skips to 7.
		menu.GetNextLevel(ref diff, ref num);
		Assert.Equal(7, num);

		foreach (Difficulty d in new[] { Difficulty.EASY, Difficulty.NORMAL, Difficulty.HARD, Difficulty.VERY_HARD })
			for (int i = 1; i <= 40; i++) PlayerPrefs.SetInt(menu.GetSolvedKey(d, i), 1);
		diff = Difficulty.HARD;
		num = 5;
		// With every level of every tier solved, the call leaves both values unchanged.
		menu.GetNextLevel(ref diff, ref num);
		Assert.Equal(Difficulty.HARD, diff);
		Assert.Equal(5, num);
	}

	[Fact]
	public void LevelPathsAndNumbers()
	{
		Load("Menus");
		MenuBehavior menu = Cam<MenuBehavior>();
		// Normal maps to 6x and Very Hard to 10x; the number is read after "Level" and is 0 when
		// that part is missing.
		Assert.Equal("6xLevel/Level12", menu.GetLevelToLoad(Difficulty.NORMAL, 12));
		Assert.Equal("10xLevel/Level40", menu.GetLevelToLoad(Difficulty.VERY_HARD, 40));
		Assert.Equal(10, menu.GetLevelNumFromString("4xLevel/Level10"));
		Assert.Equal(0, menu.GetLevelNumFromString("4xLevel"));
		Assert.Equal("LEVEL-Hard-3-Solved", menu.GetSolvedKey(Difficulty.HARD, 3));
	}

	[Fact]
	public void SavedIslandsLoadAsWaterInAGameAndAsLandInATutorial()
	{
		PlayLevel("4xLevel/Level1", 4);
		Case c = Cells(4).First(t => t.mType == CaseType.WATER);
		// The clicked water cell becomes land; the wait of over a second lets that settle before
		// the save.
		c.SendMessage("OnLeftClick");
		Host.Wait(1.1f);
		new PlanetSerializer(Planet.planet).SaveData("TutoLevel/Saved.xml");
		PlanetData.RawCase[] saved = ReadLevel("TutoLevel/Saved");
		Assert.Equal(Cells(4).Select(t => (int)t.mType), saved.Select(r => r.mCaseType));

		PlanetSerializer ps = new PlanetSerializer(null);
		// Loading with false brings saved islands in as flat water, and with true as raised land.
		ps.LoadLevel("TutoLevel/Saved", Planet.cube, false);
		Host.Wait(0.1f);
		Assert.Equal(CaseType.WATER, c.mType);
		Assert.False(Raised(c));
		ps.LoadLevel("TutoLevel/Saved", Planet.cube, true);
		Host.Wait(0.1f);
		Assert.Equal(CaseType.ISLE, c.mType);
		Assert.True(Raised(c));
	}

	[Fact]
	public void CornersAndEdgesRiseWithTheirIslands()
	{
		Case tile = new GameObject("Tile").AddComponent<Case>();
		List<CaseVertex> Around(params bool[] islands)
		{
			return islands.Select(i =>
			{
				Case c = new GameObject("Tile").AddComponent<Case>();
				c.isIsland = i;
				return new CaseVertex { theCase = c };
			}).ToList();
		}
		// Each height is 1 + 0.5 times the share of island tiles around: 1 of 4 gives 1.125, 3 of
		// 3 gives 1.5, and an edge with 1 of 2 gives 1.25.
		Assert.Equal(1f, tile.CalculateHeihtCorner(Around(false, false, false, false)));
		Assert.Equal(1.125f, tile.CalculateHeihtCorner(Around(true, false, false, false)));
		Assert.Equal(1.25f, tile.CalculateHeihtCorner(Around(true, true, false, false)));
		Assert.Equal(1.5f, tile.CalculateHeihtCorner(Around(true, true, true, true)));
		Assert.Equal(1.5f, tile.CalculateHeihtCorner(Around(true, true, true)));
		Assert.Equal(1f, tile.CalculateHeightEdge(Around(false, false)));
		Assert.Equal(1.25f, tile.CalculateHeightEdge(Around(true, false)));
		Assert.Equal(1.5f, tile.CalculateHeightEdge(Around(true, true)));
	}
}
