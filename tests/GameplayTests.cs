/*
 * Plays the Gameplay scene through GameTest's helpers and checks what the game builds, saves and
 * shows. Tests either set things between Open and the first frame, so the scripts' Start methods
 * see them, or call StartGame and then Settle until the fade ends before acting as a player would.
 * Saves go to the test's own folder as SAVE_SLOT1 files, which the tests delete or read back with
 * Saved. Run counts frames of 0.1 s by default, so Run(14) is 1.4 s and Run(25) is 2.5 s, long
 * enough for window and fade transitions. The last test needs no scene, since it only reads the
 * static levelToLoad.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GameplayTests : GameTest
{
	[Fact]
	public void NewGameBuildsLevelZeroAndStartsItsServices()
	{
		Open();
		// Set before the first frame so the Start methods already read these preferences.
		PlayerPrefs.SetInt("Liked", 1);
		PlayerPrefs.SetInt("Rated", 1);
		Run(1);

		Assert.Equal(7, Game.map.width);
		Assert.Equal("stairs_down", Game.map.resourceNames[1, 1]);
		Assert.Equal(new Vector3(1f, -1f), Player.transform.position);
		Assert.True(Game.tutorialsController.movementTutorialWindow.isShowed);
		Assert.True(Logged("Handheld.PlayFullScreenMovie: intro.mp4"));
		Assert.Equal(500, Player.gold);
		Assert.Same(Player, Game.battleController.player);
		AudioSource music = Global.instance.GetComponent<AudioSource>();
		Assert.True(music.isPlaying);
		Assert.Equal("Dungeon0", music.clip.name);
		Assert.Contains("ACHIEVEMENT_BEGINNING_OF_JOURNEY_ID", Achievements());
		Assert.True(Logged("Firebase event level_start(NewGame_Premium=0)"));
	}

	[Fact]
	public void SavedGameContinuesWhereItWasLeft()
	{
		StartGame();
		Settle();
		// A fixed local time, so the saved and reloaded watchedAd can be compared exactly.
		var stamp = new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Local);
		Player.gold = 123;
		Player.SilverKeys = 2;
		Player.watchedAd = stamp;
		Player.transform.position = new Vector3(3f, -3f);
		// Level 0 starts with three objects (see the next test); removing the silver key leaves
		// the potion and the slime, which the save must keep.
		Game.map.GetState().Objects.RemoveAll(o => o.Name == "key_silver");
		// Pausing the application saves the player, level 0 and the bestiary without an explicit
		// SaveGame call.
		Host.Send("OnApplicationPause", true);
		Assert.True(File.Exists(SaveFile("PLAYER")) && File.Exists(SaveFile("L0")) && File.Exists(SaveFile("BESTIARY")));

		StartGame(continueGame: true);

		Assert.Equal(new Vector3(3f, -3f), Player.transform.position);
		Assert.Equal(new[] { 123, 2 }, new[] { Player.gold, Player.SilverKeys });
		Assert.Equal(stamp, Player.watchedAd);
		Assert.Equal(new[] { "inv_potion", "enemy_slime" }, Game.map.GetState().Objects.Select(o => o.Name));
		// Filling a fresh PlayerState reads back the flags that the continued game restored.
		Assert.True(Game.cutsceneController.GetCutsceneStates(new PlayerState()).cutSceneData.IntroScenePlayed);
		Assert.True(Game.tutorialsController.GetTutorialStates(new PlayerState()).tutorialData.MovementTutorialShown);
		Assert.True(Logged("Gold=123"));
	}

	[Fact]
	public void ContinueWithoutASavedMapOrPlayerBuildsThemFresh()
	{
		StartGame();
		Settle();
		Game.SaveGame();
		// With only the level file gone, the continue keeps the saved player but rebuilds level 0
		// with its three starting objects.
		File.Delete(SaveFile("L0"));

		StartGame(continueGame: true);

		Assert.Equal(3, Game.map.GetState().Objects.Count);
		// The tutorial stays hidden because the restored player state says it was already shown.
		Assert.False(Game.tutorialsController.movementTutorialWindow.isShowed);
		Assert.Contains("ACHIEVEMENT_BEGINNING_OF_JOURNEY_ID", Achievements());

		// Without the player file as well, the player starts on the start cell and the battle
		// controller must point at that new player.
		File.Delete(SaveFile("PLAYER"));
		StartGame(continueGame: true);
		Assert.Equal(new Vector3(1f, -1f), Player.transform.position);
		Assert.Same(Player, Game.battleController.player);
	}

	[Fact]
	public void StairsLeadBetweenLevelsAndKeepTheLevelLeft()
	{
		StartGame();
		Settle();
		// Dropping one of the three objects marks level 0, so the later count of 2 shows that the
		// level left behind was kept rather than rebuilt.
		Game.map.GetState().Objects.RemoveAt(0);

		Game.GoToLevelUp();
		Settle();
		Assert.Equal(1, GameController.levelToLoad);
		Assert.Equal(new Vector3(1f, -1f), Player.transform.position);
		Assert.False(Game.tutorialsController.movementTutorialWindow.isShowed);
		// Level 1 is now the current level, and the call is expected to return false for it.
		Assert.False(Game.GoToLevel(1));

		Game.GoToLevelDown();
		Settle();
		Assert.Equal(0, GameController.levelToLoad);
		// Coming back to a lower level puts the player at (5, -1); going to a higher one puts them
		// at (1, -1), as the jumps below check again.
		Assert.Equal(new Vector3(5f, -1f), Player.transform.position);
		Assert.Equal(2, Game.map.GetState().Objects.Count);

		Assert.True(Game.GoToLevel(3));
		Settle();
		Assert.Equal(new Vector3(1f, -1f), Player.transform.position);
		Assert.True(Game.GoToLevel(2));
		Settle();
		Assert.Equal(new Vector3(5f, -1f), Player.transform.position);
		var saved = Saved<PlayerState>(SaveFile("PLAYER"));
		// The player file written during the moves holds the current level 2 and the highest level
		// reached, 3.
		Assert.Equal(new[] { 2, 3 }, new[] { saved.ActualMapLevel, saved.MapLevelReached });
	}

	[Fact]
	public void PopupsShowTheirValuesForASecond()
	{
		StartGame();
		var potion = new GameObject("Potion").AddComponent<Inventory>();
		potion.item = Items.Health;
		potion.value = 50;

		Game.ShowPopups(Items.Gold, 500);
		Game.ShowPopups(Key.Type.Silver, 1);
		Game.ShowInformationPopup("The door is locked");
		// The potion is only a bare Inventory component with an item and a value, enough for
		// ShowPopups to read.
		Game.ShowPopups(potion);
		Game.ShowBattleResoultPopups(-30, 10, 5, 1);
		Run(1);

		// Bubbles appear in call order; the battle result gives four of them, one each for health,
		// gold, experience and attack.
		Assert.Equal(new[] { "+500 Gold", "+1 Silver Key", "The door is locked", "+50 Health", "-30 Health", "+10 Gold", "+5 Experience", "+1 Attack" }, Bubbles());
		// Eleven more frames bring the total to 1.2 s, past the one second that the bubbles last.
		Run(11);
		Assert.Empty(Bubbles());
	}

	[Fact]
	public void MenuOpensTheOptionsAndEachWindowReturnsToThem()
	{
		StartGame();
		Settle();
		GameWindowsController windows = Game.gameWindowsController;
		// The Menu button toggles the options window: one press opens it, the next closes it.
		Host.PressButton("Menu");
		Run(1);
		Assert.True(windows.optionWindow.isShowed);
		Host.PressButton("Menu");
		Run(1);
		Assert.False(windows.optionWindow.isShowed);

		// Set before the windows open so the character window's gold text shows it.
		Player.gold = 77;
		foreach (GameWindow window in new[] { windows.characterWindow, windows.bestiaryWindow, windows.mapWindow, windows.teleportWindow })
		{
			Host.PressButton("Menu");
			Run(1);
			windows.ShowWindow(window);
			Run(14);
			// Showing a window from the options replaces them; Menu then returns to the options,
			// and the third press closes them before the next round.
			Assert.True(window.isShowed && !windows.optionWindow.isShowed);
			Host.PressButton("Menu");
			Run(14);
			Assert.True(windows.optionWindow.isShowed && !window.isShowed);
			Host.PressButton("Menu");
			Run(1);
		}
		Assert.Equal("77", windows.GetComponent<CharacterStatsInformationDisplayer>().goldText.text);
		// Level 0 is shown to the player as "1".
		Assert.Equal("1", ((MapWindowController)windows.mapWindow).levelSign.text);
	}

	[Fact]
	public void UnlockedCardShowsOnce()
	{
		Open();
		PlayerPrefs.SetInt("sawKnightCard", 0);
		PlayerPrefs.SetInt("sawQueenCard", 0);
		// Both cards start unseen; only the knight card shows on the first load and only its flag
		// is set, so the queen card waits for the next load.
		Run(25);

		Assert.True(Game.gameWindowsController.knightCardWindow.isShowed);
		Assert.False(Game.gameWindowsController.queenCardWindow.isShowed);
		Assert.Equal(1, PlayerPrefs.GetInt("sawKnightCard"));
		Assert.Equal(0, PlayerPrefs.GetInt("sawQueenCard"));

		SceneManager.LoadScene("Gameplay");
		Run(25);
		Assert.True(Game.gameWindowsController.queenCardWindow.isShowed);
		Assert.False(Game.gameWindowsController.knightCardWindow.isShowed);
		Assert.Equal(1, PlayerPrefs.GetInt("sawQueenCard"));
	}

	[Fact]
	public void MiniMapDrawsTheLevelAndFollowsItsState()
	{
		StartGame(level: 2);
		Run(1);
		MiniMap miniMap = Find<MiniMap>("MiniMap");
		// Lists the names of the minimap's direct children, one per drawn tile or marker.
		string[] Tiles() => miniMap.transform.Cast<Transform>().Select(t => t.name).ToArray();

		Assert.Equal(22, Tiles().Count(n => n == "MiniMapTile(Clone)"));
		Assert.Equal(2, Tiles().Count(n => n == "miniMapGate"));
		Assert.Contains("miniMapDoors", Tiles());
		Assert.Equal(new Vector2(-16f, -8f), Find<RectTransform>("miniMapMerchant").anchoredPosition);
		Assert.Equal(new Vector2(-40f, 24f), Find<RectTransform>("miniMapPlayer").anchoredPosition);
		Assert.Equal(new Vector2(-8f, 24f), Find<RectTransform>("key_blue").anchoredPosition);
		Assert.Contains("inv_shield", Tiles());
		Assert.Contains("enemy_slime", Tiles());

		Game.map.GetState().Objects.RemoveAll(o => o.Name == "key_blue");
		miniMap.UpdateMiniMap();
		Run(1);
		// Removing the key from the level state and updating, then running a frame, drops its tile
		// while the slime stays.
		Assert.DoesNotContain("key_blue", Tiles());
		Assert.Contains("enemy_slime", Tiles());

		// An enemy on the door's cell: the door tile survives two updates.
		Game.map.GetState().Objects.Add(new MapState.MapObject { Name = "enemy_bat", PositionX = 3, PositionY = 2 });
		miniMap.UpdateMiniMap();
		Run(1);
		miniMap.UpdateMiniMap();
		Run(1);
		Assert.Contains("miniMapDoors", Tiles());
	}

	[Fact]
	public void HudShowsThePlayersStats()
	{
		StartGame();
		Player.gold = 42;
		Player.BlueKeys = 3;
		Run(1);

		Assert.Equal("42", Find<TextMesh>("HudGold").text);
		Assert.Equal("3", Find<TextMesh>("HudBlueKeys").text);
		// Health is not set by the test, so 1000 is the new player's value.
		Assert.Equal("1000", Find<TextMesh>("HudHealth").text);
	}

	[Fact]
	public void BestiaryKeepsTheMonstersMetPerSlot()
	{
		StartGame();
		Settle();
		Game.AddMonsterTooListIfNotDefeated("Slime");
		Game.AddMonsterTooListIfNotDefeated("Battle Mage");
		// The second Slime is not listed again; the list keeps first-met order and is saved with
		// the slot.
		Game.AddMonsterTooListIfNotDefeated("Slime");
		Game.SaveGame();

		StartGame(continueGame: true);
		Settle();
		Game.gameWindowsController.ShowWindow(Game.bestiaryWindowController);
		Run(14);

		MonsterDisplayInformation[] entries = Host.Objects.Select(o => o.GetComponent<MonsterDisplayInformation>()).Where(e => e != null).ToArray();
		Assert.Equal(new[] { "Slime", "Battle Mage" }, entries.Select(e => e.nameText.text));
		// The second entry is the Battle Mage, whose life is shown as 600.
		Assert.Equal("600", entries[1].lifeText.text);
	}

	[Fact]
	public void PlayerMovesOnlyOnceTheFadeEnds()
	{
		StartGame();
		// Right after the first frame the fade is still running, so movement is refused until
		// Settle.
		Assert.False(Game.CanPlayerMove());
		Settle();
		Assert.True(Game.CanPlayerMove());
	}

	/// <summary>
	/// Levels group into sets: 3 is still set 0, 4 starts set 1, 11 is in set 2, 14 in set 3, 15 in
	/// set 4, and 16 gives set 0 again; the suffix is a space and the index, or empty for set 0.
	/// </summary>
	[Theory]
	[InlineData(3, 0, "")]
	[InlineData(4, 1, " 1")]
	[InlineData(11, 2, " 2")]
	[InlineData(14, 3, " 3")]
	[InlineData(15, 4, " 4")]
	[InlineData(16, 0, "")]
	public void LevelsComeInSets(int level, int index, string suffix)
	{
		// Both methods read only the static levelToLoad, so no scene is loaded here.
		GameController.levelToLoad = level;
		Assert.Equal(index, GameController.GetLevelsSetIntIndex());
		Assert.Equal(suffix, GameController.GetLevelsSetIndex());
	}
}
