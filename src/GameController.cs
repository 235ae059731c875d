/*
 * Runs a gameplay session. When the scene starts, it picks the level, restores the saved map or
 * loads the level fresh, spawns the player and restores saved stats, tutorials and cutscene flags.
 * Level changes, the return to the main menu, pause and quit all save the map and player to
 * per-slot files under the persistent data path; level changes then reload the Gameplay scene
 * through the fader. The static fields carry the hand-off across those reloads, since the next
 * Start reads levelToLoad, spawnPoint, LoadGame and saveSlot. It also drives the ad button,
 * analytics events and, after the final boss, score submission.
 */
using System.IO;
using Firebase.Analytics;
using GameAnalyticsSDK;
using Polenter.Serialization;
using RestSharp;
using Parameter = Firebase.Analytics.Parameter;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour                 
{
	/// <summary>
	/// Static, so the value survives the scene reload done by the level-change methods; the
	/// level-set helpers read it too.
	/// </summary>
	public static int levelToLoad;
	/// <summary>
	/// "out" spawns at the map's spawnPointOut; any other value uses spawnPointIn.
	/// </summary>
	public static string spawnPoint = "in";
	/// <summary>
	/// When set, the next Start resumes the saved slot and then clears the flag, so later reloads
	/// take the normal path.
	/// </summary>
	public static bool LoadGame;
	public static string saveSlot = "SAVE_SLOT1";

	public static string userNick = string.Empty;

	public Player playerPrefab;
	public Player player;
	public Map map;
	public QuickBattleController battleController;
	public TutorialsController tutorialsController;
	public PopupController popupController;
	public BestiaryWindowController bestiaryWindowController;
	public GameWindowsController gameWindowsController;
	public CutsceneController cutsceneController;

	private float playTimeInSeconds;
	private string persistentPath;

	public AdManager adManager;
	public UnityEngine.UI.Button adButton;

	public GameObject adButton2;

	//watch ad
	private System.TimeSpan timeToWait;

    public Text noInternetText;
    public Text waitForAdText;

	/// <summary>
	/// A missing player file is reported as a new game; otherwise the saved stats go out as one
	/// Firebase event and as one GameAnalytics design event per stat.
	/// </summary>
	private void SendData()
    {
        string version = "Premium";
        PlayerState state = LoadPlayerState();
        if (state == null)
        {
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelStart, "NewGame_" + version, levelToLoad);
            GameAnalytics.NewDesignEvent("statistics:" + version + ":NewGame");
        }
        else
        {
			FirebaseAnalytics.LogEvent(
				FirebaseAnalytics.EventSelectContent,
				new Parameter(FirebaseAnalytics.EventLevelStart, levelToLoad),
				new Parameter("Level_Loaded", levelToLoad),
				new Parameter("SilverKey", state.SilverKeys),
				new Parameter("GreenKey", state.GreenKeys),
				new Parameter("BlueKey", state.BlueKeys),
				new Parameter("Attack", state.Attack),
				new Parameter("Defense", state.Defense),
				new Parameter("Experience", state.Experience),
				new Parameter("Gold", state.Gold),
				new Parameter("Health", state.Health),
				new Parameter("Version", version)
			);

			GameAnalytics.NewDesignEvent("statistics:" + version + ":Level_Loaded", levelToLoad);
			GameAnalytics.NewDesignEvent("statistics:" + version + ":SilverKey", state.SilverKeys);
			GameAnalytics.NewDesignEvent("statistics:" + version + ":GreenKey", state.GreenKeys);
			GameAnalytics.NewDesignEvent("statistics:" + version + ":BlueKey", state.BlueKeys);
			GameAnalytics.NewDesignEvent("statistics:" + version + ":Attack", state.Attack);
			GameAnalytics.NewDesignEvent("statistics:" + version + ":Defense", state.Defense);
			GameAnalytics.NewDesignEvent("statistics:" + version + ":Experience", state.Experience);
			GameAnalytics.NewDesignEvent("statistics:" + version + ":Gold", state.Gold);
			GameAnalytics.NewDesignEvent("statistics:" + version + ":Health", state.Health);
		}
    }

    public void Start()
	{
        persistentPath = Application.persistentDataPath;
		playTimeInSeconds = 0;

        SendData();

        PlayerState playerState = LoadPlayerState();
        // Resume path: the level comes from the player file when there is one; otherwise the
        // current levelToLoad is kept.
        if (LoadGame)
		{
			LoadGame = false;				
			if(playerState != null)
				levelToLoad = playerState.ActualMapLevel;				
			var mapState = LoadMapState(levelToLoad);
			if (mapState != null)
			{
				map.LoadLevel(levelToLoad, false);
				map.RestoreState(mapState);
			}	
			else
			{
				if (levelToLoad == 0)
					Global.ReportAchievement("ACHIEVEMENT_BEGINNING_OF_JOURNEY_ID");
				map.LoadLevel(levelToLoad, true);													
			}	
			// Restoring a game puts the player at the saved position, not at a spawn point; a slot
			// without a player file spawns at the level's spawn point.
			if (playerState != null)
				SpawnPlayer(playerState);
			else
				SpawnPlayer();
			// On the null branch, SpawnPlayer() has already tried the same file and this call does
			// nothing, so stats are restored at most once on either branch.
			RestorePlayerStates(playerState);
			if(mapState == null)
				tutorialsController.OpenMovementTutorialWindow();
			battleController.Initialize();
		}
		else
		{
            // Normal path after a level change: a null map state means this slot has no save for
            // the level yet, and that gates the cutscene, the tutorial and the start bonuses
            // below.
            var mapState = LoadMapState(levelToLoad);
            if (mapState != null)
            {
                map.LoadLevel(levelToLoad, false);
                map.RestoreState(mapState);
            }
            else
            {
				if (levelToLoad == 0)
					Global.ReportAchievement("ACHIEVEMENT_BEGINNING_OF_JOURNEY_ID");
				map.LoadLevel(levelToLoad, true);
			}							
			SpawnPlayer();

			if(mapState == null)
				cutsceneController.PlayCutsceneByLevel(levelToLoad);

			if (mapState == null)
            {
                tutorialsController.OpenMovementTutorialWindow();
            }

			// A first start on level 0 adds 250 gold for a like and 250 more for a rating, up to
			// 500.
			if (levelToLoad == 0 && mapState == null && LikeAndRateFlags.IsLiked())
				player.gold += 250;

            if (levelToLoad == 0 && mapState == null && LikeAndRateFlags.IsRated())
                player.gold += 250;

            battleController.Initialize();
		}
		Global.instance.musicController.PlayGameplayMusic(levelToLoad);
	}

	public void Update()
	{       
		// SavePlayer stores this truncated to whole seconds, and RestorePlayerStates reloads it.
		playTimeInSeconds += Time.deltaTime;

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			FirebaseAnalytics.LogEvent("game_escaped", "time", playTimeInSeconds);
			Application.Quit();
		}

		// Time since the last watched ad; under 24 hours the ad buttons are hidden and a countdown
		// is shown.
		timeToWait = System.DateTime.Now.Subtract(player.watchedAd);

		if (timeToWait.TotalHours < 24)
		{
            // Hours left are 25 minus the hours elapsed, truncated: after 3.5 hours, 21.5 becomes
            // "21".
            string hourLeft = ((int)((timeToWait.TotalHours) * -1 + 25)).ToString();

            adButton.gameObject.SetActive(false);
			adButton2.SetActive(false);
			waitForAdText.text = "Waiting for\nnext ad\n(" + hourLeft + "h remained)...";
			waitForAdText.gameObject.SetActive(true);
		}
		else
		{
			adButton.gameObject.SetActive(true);
			adButton2.SetActive(true);
			waitForAdText.gameObject.SetActive(false);

			// With no connection the buttons stay visible, but the first is disabled and the
			// second is dimmed to half alpha.
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				adButton.interactable = false;
                adButton2.GetComponentInChildren<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.5f);
				noInternetText.gameObject.SetActive(true);

            }
			else
			{
				adButton.interactable = true;
                adButton2.GetComponentInChildren<SpriteRenderer>().color = Color.white;
                noInternetText.gameObject.SetActive(false);
			}
		}


		
    }

	public void GoToLevelUp()
	{
		// The map is saved under the current level before the increment, while SavePlayer runs
		// after it, so the player file records the new level.
		SaveMap();
		bestiaryWindowController.SaveDefeatedMonsters();
		spawnPoint = "in";
		levelToLoad++;
		SavePlayer();
		Global.instance.musicController.PlayGameplayMusic(levelToLoad);
		Global.instance.fader.FadeToScene("Gameplay", 0f, false);
    }

    public bool GoToLevel(int levelSelectedToLoad)
    {
        // Returns false without saving when the target is the current level; otherwise returns
        // true once the reload has started.
        if (levelSelectedToLoad == levelToLoad)
        {
            return false;
        }

        // Moving up enters the new level at its in point; moving down enters at its out point.
        if (levelSelectedToLoad > levelToLoad)
        {
            SaveMap();
            bestiaryWindowController.SaveDefeatedMonsters();
            spawnPoint = "in";
        }
        else
        {
            SaveMap();
            bestiaryWindowController.SaveDefeatedMonsters();
            spawnPoint = "out";
        }

        levelToLoad = levelSelectedToLoad;
        SavePlayer();
        Global.instance.musicController.PlayGameplayMusic(levelToLoad);
        Global.instance.fader.FadeToScene("Gameplay", 0f, false);
        return true;
    }

	public void SaveGame()
	{
		SaveMap();
		SavePlayer();
		bestiaryWindowController.SaveDefeatedMonsters();
		Debug.Log("Saving Game");
	}

	private void SaveMap()
	{
		if (map == null || player == null)
			return;
		SaveMapState(map.GetState(), levelToLoad);
	}

	private void SavePlayer()
	{
		if (map == null || player == null)
			return;
		PlayerState playerState = player.GetState();

		playerState = tutorialsController.GetTutorialStates(playerState);
		playerState = cutsceneController.GetCutsceneStates(playerState);
        // MapLevelReached only grows: if level 7 was reached and the player is now on 5, it stays
        // 7; on 9 it becomes 9.
        playerState.MapLevelReached = levelToLoad > playerState.MapLevelReached ? levelToLoad : playerState.MapLevelReached;
        playerState.ActualMapLevel = levelToLoad;
		// Positions are cast to int, which truncates toward zero: (3.8, -2.4) is stored as (3,
		// -2), and SpawnPlayer(PlayerState) respawns the player there.
		playerState.PositionX = (int)player.transform.position.x;
		playerState.PositionY = (int)player.transform.position.y;
		playerState.PlayTimeInSeconds = (int)playTimeInSeconds;

        SavePlayerState(playerState);
    }

	public void GoToLevelDown()
    {
        // SaveGame runs before the decrement, so both the map and player files are written with
        // the level being left.
        SaveGame();
        spawnPoint = "out";
        levelToLoad--;
		Global.instance.musicController.PlayGameplayMusic(levelToLoad);
        Global.instance.fader.FadeToScene("Gameplay", 0f, false);
    }

	private void SpawnPlayer()
	{
		if(spawnPoint == "out")
			player = Instantiate(playerPrefab, map.spawnPointOut, Quaternion.identity);
		else
			player = Instantiate(playerPrefab, map.spawnPointIn, Quaternion.identity);
		// After spawning at a spawn point, stats are restored from the slot's player file if there
		// is one.
		LoadPlayer();
	}

	private void SpawnPlayer(PlayerState playerState)
	{		
		player = Instantiate(playerPrefab, new Vector3(playerState.PositionX, playerState.PositionY), Quaternion.identity);
	}

	private void LoadPlayer()
	{
        PlayerState playerState = LoadPlayerState();
        RestorePlayerStates(playerState);
    }

    private void RestorePlayerStates(PlayerState playerState)
    {
        if (playerState != null)
        {
            player.RestoreState(playerState);
            tutorialsController.RestoreTutorialStates(playerState);
            cutsceneController.RestoreCutsceneStates(playerState);
            tutorialsController.CheckTutorialWindows();
            playTimeInSeconds = playerState.PlayTimeInSeconds;
        }
    }

	private MapState LoadMapState(int level)
	{
		// There is one file per slot and level, such as SAVE_SLOT1_L3.dat. A stored object that is
		// not a MapState comes back as null, and Start treats that as no save.
		if (File.Exists(Application.persistentDataPath + "/" + saveSlot + "_L" + level + ".dat"))
		{
			using var file = File.Open(Application.persistentDataPath + "/" + saveSlot + "_L" + level + ".dat", FileMode.Open);
			var serializer = Global.CreateSharpSerializer();			
			MapState mapState = serializer.Deserialize(file) as MapState;
			file.Close();
			return mapState;
		}
		return null;
	}

	private void SaveMapState(MapState mapState, int level)
	{
		var file = File.Create(Application.persistentDataPath + "/" + saveSlot + "_L" + level + ".dat");
		var serializer = Global.CreateSharpSerializer();
		serializer.Serialize(mapState, file);		
		file.Close();
	}

	private PlayerState LoadPlayerState()
	{
		if (File.Exists(Application.persistentDataPath + "/" + saveSlot + "_PLAYER.dat"))
		{
			using var file = File.Open(Application.persistentDataPath + "/" + saveSlot + "_PLAYER.dat", FileMode.Open);         
			var serializer = Global.CreateSharpSerializer();
			// Unlike LoadMapState, this uses a direct cast, which throws if the file holds another
			// type.
			PlayerState playerState = (PlayerState)serializer.Deserialize(file);
			file.Close();		   
			return playerState;
		}
		return null;
	}

	private void SavePlayerState(PlayerState playerState)
	{
		var file = File.Create(Application.persistentDataPath + "/" + saveSlot + "_PLAYER.dat");
		var serializer = Global.CreateSharpSerializer();
		serializer.Serialize(playerState, file);
		file.Close();
	}

	public void ShowPopups(Inventory inventory)
	{
		popupController.ShowPopups(player, inventory);
	}

	public void ShowPopups(Key.Type key, int value)
	{
		popupController.ShowPopups(player, key, value);
	}

	public void ShowPopups(Items item, int value)
	{
		popupController.ShowPopup(player.transform.position, value, item);
	}

	public void ShowBattleResoultPopups(int health, int gold, int experience, int attack)
	{
		popupController.ShowBattleResoultPopups(player, health, gold, experience, attack);
	} 
	
	public void ShowInformationPopup(string text)
	{
		popupController.ShowPopups(player, text);
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		// Runs on every change of pause status, pausing and resuming alike, because pauseStatus is
		// not checked.
		SaveGame();
	}

	private void OnApplicationQuit()
	{
		SaveGame();
	}

	public void BackToMainMenu()
	{
		SaveGame();
		Global.instance.musicController.TurnOffMusic();
		Global.instance.fader.FadeToScene("MainMenu", 0f, false);
	}

	public void AddMonsterTooListIfNotDefeated(string monsterName)
	{
		bestiaryWindowController.AddMonsterTooListIfNotDefeated(monsterName);
	}

	public bool CanPlayerMove()
	{
		// Movement is allowed only while the fader is Normal, never during a fade.
		return Global.instance.fader.state == FadeInOut.State.Normal;
	}

	public void OpenShopWindow()
	{
		// Opens the shop only when it is neither marked as shown nor active, so repeated calls
		// don't open it twice.
		if (!gameWindowsController.shopWindow.isShowed && !gameWindowsController.IsWindowActive(gameWindowsController.shopWindow))
		{
			gameWindowsController.ShowWindow(gameWindowsController.shopWindow);
		}
	}

	//For ENDGAME
	public static string GetLevelsSetIndex()
	{
		// Maps the level to its set of four. Levels 0 to 3 give an empty suffix, 4 to 7 give " 1",
		// 8 to 11 give " 2", 12 to 14 give " 3", and 15 gives " 4"; anything else is empty. For
		// example, level 9 gives " 2".
		if (levelToLoad >= 0 && levelToLoad < 4)
			return string.Empty;
		else if (levelToLoad >= 4 && levelToLoad < 8)
			return " 1";
		else if (levelToLoad >= 8 && levelToLoad < 12)
			return " 2";
		else if (levelToLoad >= 12 && levelToLoad < 15)
			return " 3";
		else if (levelToLoad == 15)
			return " 4";
		return string.Empty;
	}

	public static int GetLevelsSetIntIndex()
	{
		// Uses the same ranges as GetLevelsSetIndex but returns numbers 0 to 4, which
		// MusicController uses as an index into its clips; out-of-range levels fall back to 0.
		if (levelToLoad >= 0 && levelToLoad < 4)
			return 0;
		else if (levelToLoad >= 4 && levelToLoad < 8)
			return 1;
		else if (levelToLoad >= 8 && levelToLoad < 12)
			return 2;
		else if (levelToLoad >= 12 && levelToLoad < 15)
			return 3;
		else if (levelToLoad == 15)
			return 4;
		return 0;
	}
	
	public void GameCompleted(string enemyName)
	{
		// Only a win against Vampires Lady completes the game; any other name does nothing.
		if (enemyName == "Vampires Lady")
		{
			Global.ReportAchievement("ACHIEVEMENT_GAME_COMPLETE_ID");
			Highscore highscore = new Highscore();
			highscore.score = CalculateScore();
			highscore.time = (int)playTimeInSeconds;

			if (userNick == string.Empty)
				userNick = "Nameless";
			highscore.username = userNick;
			// The leaderboard insert reports back through OnInsertItemCompleted, and
			// LeaderboardManager receives the same score and time separately.
			Global.instance.leaderboard.InsertItem(highscore, OnInsertItemCompleted);

			LeaderboardManager.Instance.SendScore(highscore.score, (int)playTimeInSeconds);

			FirebaseAnalytics.LogEvent(
				FirebaseAnalytics.EventPostScore,
				FirebaseAnalytics.ParameterScore,
				highscore.score
			);

			FirebaseAnalytics.LogEvent("game_completed", "time", playTimeInSeconds);

		}
	}

	private void OnInsertItemCompleted(IRestResponse<Highscore> response)
	{
		if (response.StatusCode == System.Net.HttpStatusCode.Created)
		{
			Debug.Log("OnInsertItemCompleted: " + response.Data);
			Highscore highscore = response.Data;

			// If the highscore value is higher than our recorded
			// highscore, or the time is lower.  Then save it as our
			// highscore.
			Highscore localHighscore = LoadHighscore();
			// The returned entry replaces the local record when there is none, when its score is
			// higher, or when its time is lower; either condition alone is enough.
			if (localHighscore == null || localHighscore.score < highscore.score || localHighscore.time > highscore.time)
			{
				SaveHighscore(highscore);
			}
			Global.instance.leaderboard.QueryItemsByHighscore();
		}
		else
		{
			string errorMsg =
				"Error Status:" + response.StatusCode + " " +
				"Uri: " + response.ResponseUri;

			Debug.Log(errorMsg);
		}
	}

	private Highscore LoadHighscore()
	{
		// Reads through persistentPath, which Start fills in, unlike the map and player methods
		// that call Application.persistentDataPath directly.
		if (File.Exists(persistentPath + "/localhighscore.dat"))
		{
			using var file = File.Open(persistentPath + "/localhighscore.dat", FileMode.Open);
			var serializer = Global.CreateSharpSerializer();
			Highscore h = (Highscore)serializer.Deserialize(file);
			file.Close();
			return h;
		}
		return null;
	}

	private void SaveHighscore(Highscore highscore)
	{
		var file = File.Create(persistentPath + "/localhighscore.dat");
		var serializer = Global.CreateSharpSerializer();
		serializer.Serialize(highscore, file);
		file.Close();
	}

	private int CalculateScore()
	{
		// Health counts at a fifth and the other stats count in full, and the sum is truncated.
		// For example, health 500, attack 40, defense 30, experience 200 and gold 130 give
		// 100+40+30+200+130 = 500.
		return (int)(player.health * 0.2f + player.attack + player.defense + player.experience + player.gold);
	}

	
	public void WatchAd()
	{
		adManager.ShowAd();
	}
}
