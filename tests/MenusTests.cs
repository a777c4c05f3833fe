/*
 * Exercises the menu scene by loading "Menus" in each test, driving it with scripted commands and
 * stored preferences, and asserting on scene objects, PlayerPrefs and the loaded level name. It
 * covers default and toggled settings, the options checkboxes and background choice, the level
 * list labels built from solved and progress keys, a button that depends on screen size, starting
 * and resetting a level, and quitting on Escape.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenusTests : GameTest
{
	[Fact]
	public void SettingsGetDefaultsAndTogglesPersist()
	{
		Load("Menus");
		// On a fresh load the defaults are music and sound effects on, gyroscope and random
		// background off.
		Assert.Equal(1, PlayerPrefs.GetInt("MusicOn"));
		Assert.Equal(1, PlayerPrefs.GetInt("SFXOn"));
		Assert.Equal(0, PlayerPrefs.GetInt("GyroOn"));
		Assert.Equal(0, PlayerPrefs.GetInt("RandomBG"));
		AudioSource music = Cam<AudioSource>();
		music.Play();
		Run("send MainCamera OnMusicClicked");
		Assert.False(music.isPlaying);
		Run("send MainCamera OnSFXClicked", "send MainCamera OnGyroClicked", "send MainCamera OnRandomBGClicked");
		// The values are read back through PrefsFile before the asserts, so they check what the
		// toggle handlers saved.
		PlayerPrefs.Load(PrefsFile);
		Assert.Equal(0, PlayerPrefs.GetInt("MusicOn"));
		Assert.Equal(0, PlayerPrefs.GetInt("SFXOn"));
		Assert.Equal(1, PlayerPrefs.GetInt("GyroOn"));
		Assert.Equal(1, PlayerPrefs.GetInt("RandomBG"));
		// A second music click flips the setting back, so playback resumes and MusicOn returns to
		// 1.
		Run("send MainCamera OnMusicClicked");
		Assert.True(music.isPlaying);
		Assert.Equal(1, PlayerPrefs.GetInt("MusicOn"));
	}

	[Fact]
	public void OptionsSyncCheckboxesAndSelectBackground()
	{
		Load("Menus");
		// The prefs are set before opening options, so the checkboxes must take their start state
		// from them: music off, sound effects at their default on, random on.
		PlayerPrefs.SetInt("MusicOn", 0);
		PlayerPrefs.SetInt("RandomBG", 1);
		Run("send MainCamera GoToOptions", "wait 1");
		Assert.False(Obj("MusicCheckBox").GetComponent<UICheckbox>().startsChecked);
		Assert.True(Obj("SoundEffectCheckBox").GetComponent<UICheckbox>().startsChecked);
		Assert.True(Obj("RandomCheckBox").GetComponent<UICheckbox>().startsChecked);
		// GameObject.Find returns null here, so no gyroscope checkbox is active in this setup.
		Assert.Null(GameObject.Find("GyroscopeCheckBox"));

		Run("click Backgrounds/Background2");
		Assert.Equal(2, PlayerPrefs.GetInt("Background"));
		// Only the chosen background among 0, 1 and 2 keeps its Highlight active.
		bool[] lit = Enumerable.Range(0, 3).Select(i => Obj("Backgrounds/Background" + i + "/Highlight").activeSelf).ToArray();
		Assert.Equal(new[] { false, false, true }, lit);

		// Two frames after leaving, the panel is still active; it is gone only after a further
		// second.
		Run("send MainCamera LeaveOptions", "frames 2");
		Assert.True(Obj("Options").activeInHierarchy);
		Run("wait 1");
		Assert.False(Obj("Options").activeInHierarchy);
	}

	[Fact]
	public void LevelListShowsSolvedProgressAndLocks()
	{
		Load("Menus");
		Run("click Easy", "frames 2");
		Assert.Equal(40, Obj("UIGridLevelList").transform.childCount);
		// Entry #i stands for level i + 1, so with nothing solved levels 1 to 20 are playable and
		// level 21 is locked.
		Assert.Equal("Locked", Text("UIGridLevelList/#20/Play/Label"));
		Assert.Equal("Play", Text("UIGridLevelList/#19/Play/Label"));

		// Levels 1 and 3 to 21 are marked solved; level 2 stays unsolved but has saved progress.
		foreach (int level in Enumerable.Range(1, 21).Where(l => l != 2)) PlayerPrefs.SetInt("LEVEL-Easy-" + level + "-Solved", 1);
		PlayerPrefs.SetInt("LEVEL-Easy-1-TimeCompleted", 42);
		PlayerPrefs.SetInt("HasProgress_4xLevel/Level2", 1);
		Run("click Easy", "frames 2");
		Assert.Equal(40, Obj("UIGridLevelList").transform.childCount);
		// Level 1 shows its stored time of 42 as "Time : 42s" and offers Reset because it is
		// solved.
		Assert.Equal("Solved", Text("UIGridLevelList/#0/Solved"));
		Assert.Equal("Time : 42s", Text("UIGridLevelList/#0/Time"));
		Assert.Equal("Reset", Text("UIGridLevelList/#0/Play/Label"));
		// An unsolved level with progress offers Continue instead of Play.
		Assert.Equal("Continue", Text("UIGridLevelList/#1/Play/Label"));
		Assert.Equal("Reset", Text("UIGridLevelList/#20/Play/Label"));
		// Level 22, locked before any level was solved, now shows Play.
		Assert.Equal("Play", Text("UIGridLevelList/#21/Play/Label"));
	}

	[Fact]
	public void VeryHardButtonOnlyOnTablets()
	{
		Load("Menus");
		// One frame lets the scene's start-up logic decide whether the button appears.
		Host.Frame();
		Assert.Null(GameObject.Find("Very Hard"));
		// The scene is reloaded after switching to a 2048x1536 screen at 264 dpi, so the menu is
		// built for that screen.
		Commands.SetScreen("2048x1536@264");
		Load("Menus");
		Host.Frame();
		Assert.NotNull(GameObject.Find("Very Hard"));
	}

	[Fact]
	public void StartingALevelFadesIntoTheGame()
	{
		Load("Menus");
		// Entry #2 of the Normal list is level 3, giving the path "6xLevel/Level3" and a size of
		// 6.
		Run("click Normal", "frames 2", "click UIGridLevelList/#2/Play");
		Assert.Equal("6xLevel/Level3", PlayerPrefs.GetString("LevelToLoad"));
		Assert.Equal(6, PlayerPrefs.GetInt("SizeOfLevelToLoad"));
		Assert.True(Obj("Loading").activeInHierarchy);
		// The scene change waits on the loading screen: after 0.3 s the menu is still loaded, a
		// second later the game is.
		Run("wait 0.3");
		Assert.Equal("Menus", Application.loadedLevelName);
		Run("wait 1");
		Assert.Equal("Game", Application.loadedLevelName);
	}

	[Fact]
	public void ResetLevelClearsProgressAndTutorialStarts()
	{
		Load("Menus");
		// A solved level with progress shows Reset; clicking it clears the progress key and still
		// queues the level.
		PlayerPrefs.SetInt("LEVEL-Easy-1-Solved", 1);
		PlayerPrefs.SetInt("HasProgress_4xLevel/Level1", 1);
		Run("click Easy", "frames 2", "click UIGridLevelList/#0/Play");
		Assert.Equal(0, PlayerPrefs.GetInt("HasProgress_4xLevel/Level1"));
		Assert.Equal("4xLevel/Level1", PlayerPrefs.GetString("LevelToLoad"));

		Load("Menus");
		Run("send MainCamera StartTutorial", "wait 1");
		Assert.Equal("Tutorial", Application.loadedLevelName);
	}

	[Fact]
	public void EscapeQuitsFromTheMenus()
	{
		Load("Menus");
		// Escape asks the host to quit rather than loading another scene.
		Run("key Escape");
		Assert.True(Host.QuitRequested);
	}
}
