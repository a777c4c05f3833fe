using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a fresh engine, empty PlayerPrefs and a copy of Resources, and
/// fails if the host caught an exception or an engine error.</summary>
public abstract class GameTest : IDisposable
{
	protected readonly string Data;
	protected readonly string PrefsFile;

	protected GameTest()
	{
		Host.Reset();
		Host.Echo = false;
		Host.FrameTime = 1f / 60f;
		Commands.SetScreen("1280x720@320");
		GameSettings.settings.Clear();
		Case.stackAction.Clear();
		Data = Path.Combine(Path.GetTempPath(), "planet-test-" + Guid.NewGuid().ToString("N"));
		string root = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(root, "Game.csproj"))) root = Path.GetDirectoryName(root);
		Copy(Path.Combine(root, "Resources"), Path.Combine(Data, "Resources"));
		PrefsFile = Path.Combine(Data, "prefs.txt");
		Commands.Start(null, Data, PrefsFile);
	}

	static void Copy(string from, string to)
	{
		Directory.CreateDirectory(to);
		foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
		foreach (string d in Directory.GetDirectories(from)) Copy(d, Path.Combine(to, Path.GetFileName(d)));
	}

	public void Dispose()
	{
		int errors = Host.Errors;
		Host.Reset();
		Directory.Delete(Data, true);
		Assert.Equal(0, errors);
	}

	protected void Load(string scene)
	{
		Host.LoadScene(scene);
		Host.Frame();
	}

	protected static void Run(params string[] lines) { foreach (string l in lines) Commands.Run(l); }
	protected static GameObject Obj(string path) { return Commands.Find(path); }
	protected static string Text(string path) { return Obj(path).GetComponent<UILabel>().text; }
	protected static T Cam<T>() where T : Component { return Camera.main.GetComponent<T>(); }
	protected static bool Logged(string text) { return Host.Log.Any(l => l.Contains(text)); }

	protected static CreatePlanet Planet { get { return Cam<UI>().cp; } }
	protected static Case Tile(int face, int x, int y) { return Planet.cube.tabFace[face].tabCase[x, y]; }

	/// <summary>As the player sees it: the tile's centre stands above the sphere.</summary>
	protected static bool Raised(Case c)
	{
		return Planet.GetComponent<MeshFilter>().mesh.vertices[c.parentIndex * 9 + 8].magnitude > 1.001f;
	}

	/// <summary>Starts a level behind the licence check, as the normal branch of GameBehavior does.</summary>
	protected void PlayLevel(string level, int size)
	{
		Load("Game");
		PlayerPrefs.SetString("LevelToLoad", level);
		PlayerPrefs.SetInt("SizeOfLevelToLoad", size);
		Cam<UI>().LoadLevel(level, size, false);
		Host.Wait(2f);
	}

	protected PlanetData.RawCase[] ReadLevel(string level)
	{
		using (FileStream f = File.OpenRead(Path.Combine(Data, "Resources", level + ".xml")))
			return ((PlanetData)new XmlSerializer(typeof(PlanetData)).Deserialize(f))._iData.mCases;
	}

	/// <summary>Visits the cells in the saved order: row, column, then faces 0 to 5.</summary>
	protected static IEnumerable<Case> Cells(int size)
	{
		for (int i = 0; i < size; i++)
			for (int j = 0; j < size; j++)
				for (int k = 0; k < 6; k++)
					yield return Tile(k, i, j);
	}

	/// <summary>Taps each tile through the click that ClickDetector sends, waiting for each
	/// island to rise.</summary>
	protected static void Click(IEnumerable<Case> tiles)
	{
		foreach (Case c in tiles.ToList())
		{
			c.SendMessage("OnLeftClick");
			Host.Wait(1.1f);
		}
	}

	/// <summary>Raises every plain island tile of the level's solution.</summary>
	protected void Solve(string level, int size)
	{
		PlanetData.RawCase[] cells = ReadLevel(level);
		Click(Cells(size).Where((c, i) => cells[i].mCaseType == (int)CaseType.ISLE));
	}
}
