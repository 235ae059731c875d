// The host's part, as Unity would do it from the scene files: builds the MainMenu and Gameplay scenes out
// of the game's real components, wired as the scenes wire them, and starts the stand-in score server.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
	private static readonly List<GameObject> roots = new List<GameObject>();
	private static readonly List<GameWindow> hiddenWindows = new List<GameWindow>();

	public static ScoreServer Server { get; private set; }

	/// <summary>
	/// A fresh start of the game on the save slot, going on from its save when continueGame is set.
	/// </summary>
	public static void Start(string persistentDataPath, string saveSlot, bool continueGame)
	{
		// The null-coalescing assignment creates the ScoreServer only on the first Start and
		// reuses it on later starts, so the leaderboard URLs that AddGlobalInstantizer builds from
		// Server.Url stay the same across restarts.
		Server = Server ?? new ScoreServer();
		Host.Reset(persistentDataPath);
		// Each scene name is tied to its builder before the load at the end asks for Gameplay.
		Host.RegisterScene("MainMenu", BuildMainMenu);
		Host.RegisterScene("Gameplay", BuildGameplay);
		// These statics must be set before the load, because the scene's objects read them as they
		// wake. For example, BestiaryWindowController builds its file path from
		// GameController.saveSlot in Awake.
		GameController.saveSlot = saveSlot;
		GameController.LoadGame = continueGame;
		GameController.levelToLoad = 0;
		GameController.spawnPoint = "in";
		GameController.userNick = string.Empty;
		SceneManager.LoadScene("Gameplay");
	}

	/// <summary>
	/// The menu is built in two phases. The global objects are built and activated first, then the
	/// menu objects, which all wake together in the final ActivateRoots.
	/// </summary>
	private static void BuildMainMenu()
	{
		AddGlobalInstantizer();
		Add<Background>("Background");
		Add<MusicToggle>("MusicToggle", null, typeof(Toggle));
		Add<MusicMuter>("MenuMusic", null, typeof(AudioSource));
		// The seven labels are children of OwnAds, so they are never roots. They are switched off
		// at once and stay off when their parent wakes.
		var ads = Add<OwnAddManager>("OwnAds");
		ads.addsList = Enumerable.Range(0, 7).Select(i => Label("Ad" + i, ads.transform, "Own ad " + i).gameObject).ToList();
		ads.addsList.ForEach(ad => ad.SetActive(false));
		// This Button has key and clickSound fields, so it is not the UnityEngine.UI.Button that
		// BuildGameplay names in full.
		var play = Add<Button>("PlayButton");
		play.key = KeyCode.Return;
		play.clickSound = new AudioClip { name = "Click" };
		Label("Caption", play.transform, "Play");
		// The canvas is a parentless root, so it wakes in ActivateRoots. OptionsPanel below is its
		// child and wakes with it.
		Transform canvas = Obj("MenuCanvas", null, typeof(RectTransform)).transform;
		var options = Add<OptionWindowController>("OptionsPanel", canvas);
		Label("Caption", options.transform, "Options");
		Add<NewAdManager>("NewAdManager");
		ActivateRoots();
	}

	/// <summary>
	/// The canvas is made first because most windows and UI parts are parented to it.
	/// </summary>
	private static void BuildGameplay()
	{
		AddGlobalInstantizer();
		Transform canvas = Obj("Canvas", null, typeof(RectTransform)).transform;
		var game = Add<GameController>("GameController");
		// The tag is set on the prefab so copies made from it carry it.
		// CharacterStatsInformationDisplayer and QuickBattleController find the player with
		// FindWithTag("Player"). The stats below are starting values that Player.RestoreState
		// overwrites when a save is restored.
		game.playerPrefab = Host.Prefab("Player", null, typeof(Player)).GetComponent<Player>();
		game.playerPrefab.gameObject.tag = "Player";
		game.playerPrefab.health = 1000;
		game.playerPrefab.attack = 10;
		game.playerPrefab.defense = 10;
		game.map = Add<Map>("Map");
		game.battleController = Add<QuickBattleController>("BattleController");
		game.tutorialsController = Add<TutorialsController>("Tutorials");
		game.tutorialsController.movementTutorialWindow = Window<GameWindow>("MovementTutorialWindow", canvas, "Swipe to move through the dungeon");

		game.popupController = Add<PopupController>("Popups");
		// BubbleText and its TextMesh share one object, and the text mesh is wired to that
		// sibling. PopupController instantiates copies of this prefab.
		GameObject bubble = Host.Prefab("BubbleText", null, typeof(TextMesh), typeof(BubbleText));
		game.popupController.bubbleTextPrefab = bubble.GetComponent<BubbleText>();
		game.popupController.bubbleTextPrefab.textMesh = bubble.GetComponent<TextMesh>();

		// The GameWindows object also carries the stats displayer. It is fetched back below and
		// again in BuildShop for the purchase controller.
		var windows = Add<GameWindowsController>("GameWindows", null, typeof(CharacterStatsInformationDisplayer));
		game.gameWindowsController = windows;
		windows.fadeTimeInSeconds = 0.5f;
		// The fade image starts fully transparent (alpha 0). raycastTarget is false so it does not
		// catch clicks meant for the controls under it.
		windows.fadeImage = Add<Image>("Fade", canvas);
		windows.fadeImage.color = new Color(0f, 0f, 0f, 0f);
		windows.fadeImage.raycastTarget = false;
		windows.characterWindow = Window<GameWindow>("CharacterWindow", canvas, "Character");
		var stats = windows.GetComponent<CharacterStatsInformationDisplayer>();
		Transform sheet = windows.characterWindow.transform;
		// Each stat label is a child of the character window, so ActivateRoots hides it at start
		// and GameWindow.ShowWindow shows it.
		stats.healthText = Label("Health", sheet);
		stats.attackText = Label("Attack", sheet);
		stats.defenseText = Label("Defense", sheet);
		stats.experienceText = Label("Experience", sheet);
		stats.goldText = Label("Gold", sheet);
		stats.silverKeysText = Label("SilverKeys", sheet);
		stats.greenKeysText = Label("GreenKeys", sheet);
		stats.blueKeysText = Label("BlueKeys", sheet);

		// The same bestiary component is handed to both GameController and GameWindowsController.
		var bestiary = Window<BestiaryWindowController>("BestiaryWindow", canvas, "Bestiary");
		game.bestiaryWindowController = bestiary;
		windows.bestiaryWindow = bestiary;
		bestiary.monstersTextAsset = Resources.Load<TextAsset>("monsters");
		// Entries is a child of the bestiary window, so it is hidden and shown along with the
		// window. BestiaryWindowController.ShowWindow destroys its children and adds fresh entries
		// each time the window opens.
		bestiary.entriesParent = Obj("Entries", bestiary.transform, typeof(RectTransform)).transform;
		bestiary.monsterEntryPrefab = MonsterEntryPrefab();

		var mapWindow = Window<MapWindowController>("MapWindow", canvas, "Map");
		windows.mapWindow = mapWindow;
		mapWindow.levelSign = Label("LevelSign", mapWindow.transform);
		Add<GUIObjectFallowPlayerTag>("PlayerMarker", mapWindow.transform, typeof(RectTransform));
		windows.teleportWindow = Window<GameWindow>("TeleportWindow", canvas, "Teleport");
		windows.alchemyWindow = Window<GameWindow>("AlchemyWindow", canvas, "Alchemy");
		windows.optionWindow = Window<GameWindow>("OptionWindow", canvas, "Options");
		windows.pauseWindow = Window<GameWindow>("PauseWindow", canvas, "Pause");
		windows.knightCardWindow = Window<GameWindow>("KnightCardWindow", canvas, "The Knight card is yours");
		windows.queenCardWindow = Window<GameWindow>("QueenCardWindow", canvas, "The Queen card is yours");
		windows.smsWindow = Window<GameWindow>("SmsWindow", canvas, "Buy by SMS");
		// The price label is filled by SmsCanvasController.UpdateSmsData as the PLN text plus
		// "PLN".
		windows.smsWindow.gameObject.AddComponent<SmsCanvasController>().priceText = Label("SmsPrice", windows.smsWindow.transform);
		windows.shopWindow = Window<GameWindow>("ShopWindow", canvas, "Shop");
		// BuildShop reads windows.smsWindow and windows.shopWindow, so it must run after both are
		// set.
		BuildShop(game, windows);

		// No title is passed, so the window gets no title label. CutsceneController is added
		// beside the GameWindow on the same object, which is already in hiddenWindows.
		var cutscene = Window<GameWindow>("CutsceneWindow", canvas).gameObject.AddComponent<CutsceneController>();
		game.cutsceneController = cutscene;
		cutscene.gameController = game;
		cutscene.gameWindowsController = windows;
		cutscene.textSpeed = 100f;
		cutscene.cutsceneStartDelay = 1f;
		cutscene.cutsceneMovieName = "intro.mp4";
		cutscene.cutsceneTextAsset = Resources.Load<TextAsset>("cutscenes");
		// Each array holds five new Sprite objects.
		cutscene.cutsceneSprites = Enumerable.Range(0, 5).Select(i => new Sprite()).ToArray();
		cutscene.cutsceneFrontHalfSprites = Enumerable.Range(0, 5).Select(i => new Sprite()).ToArray();
		cutscene.cutsceneImage = Add<Image>("CutsceneImage", cutscene.transform);
		cutscene.cutsceneImageFrontHalf = Add<Image>("CutsceneImageFrontHalf", cutscene.transform);
		// The frame is sized 600×600, and the text rect inside it is then resized to 600×800 after
		// Label has made it.
		Transform frame = Obj("TextFrame", cutscene.transform, typeof(RectTransform)).transform;
		((RectTransform)frame).sizeDelta = new Vector2(600f, 600f);
		cutscene.TextRectTransform = (RectTransform)Label("CutsceneText", frame).transform;
		cutscene.TextRectTransform.sizeDelta = new Vector2(600f, 800f);

		// The HUD TextMeshes are children of the Hud root, not of the canvas.
		var hud = Add<HudController>("Hud");
		hud.silverKeys = Add<TextMesh>("HudSilverKeys", hud.transform);
		hud.greenKeys = Add<TextMesh>("HudGreenKeys", hud.transform);
		hud.blueKeys = Add<TextMesh>("HudBlueKeys", hud.transform);
		hud.gold = Add<TextMesh>("HudGold", hud.transform);
		hud.experience = Add<TextMesh>("HudExperience", hud.transform);
		hud.health = Add<TextMesh>("HudHealth", hud.transform);
		hud.attack = Add<TextMesh>("HudAttack", hud.transform);
		hud.defense = Add<TextMesh>("HudDefense", hud.transform);

		// MiniMap gets the same Map component that GameController holds.
		var miniMap = Add<MiniMap>("MiniMap", canvas, typeof(RectTransform));
		miniMap.map = game.map;
		GameObject tile = Host.Prefab("MiniMapTile", null, typeof(RectTransform), typeof(Image));
		((RectTransform)tile.transform).sizeDelta = new Vector2(16f, 16f);
		miniMap.miniMapTilePrefab = tile;
		miniMap.gateSprite = new Sprite { name = "gate" };
		miniMap.doorsSprite = new Sprite { name = "doors" };
		miniMap.playerSprite = new Sprite { name = "player" };
		miniMap.merchantSprite = new Sprite { name = "merchant" };

		game.adManager = Add<AdManager>("AdManager");
		game.adManager.gameController = game;
		game.adManager.countingToAd = Label("CountingToAd", game.adManager.transform);
		// The full name picks the Unity UI button over the other Button type used in the main
		// menu.
		game.adButton = Add<UnityEngine.UI.Button>("AdButton", canvas);
		Label("Caption", game.adButton.transform, "Watch an ad for 100 gold");
		game.adButton2 = Obj("AdButton2", null);
		Add<SpriteRenderer>("Tv", game.adButton2.transform);
		(game.noInternetText = Label("NoInternetText", canvas, "No internet connection")).gameObject.SetActive(false);
		game.waitForAdText = Label("WaitForAdText", canvas);
		// This wakes the gameplay roots, after the global objects woke at the start.
		ActivateRoots();
	}

	/// <summary>
	/// The shop window's nine packs, each a button with its USD and PLN prices.
	/// </summary>
	private static void BuildShop(GameController game, GameWindowsController windows)
	{
		// Both controllers sit on the shop window's object. The store controller passes each
		// bought product ID to the purchase controller through PurchaseItem.
		GameWindow shop = windows.shopWindow;
		var store = shop.gameObject.AddComponent<PurchaseStoreController>();
		var purchases = shop.gameObject.AddComponent<InAppPurchaseController>();
		store.inAppPurchaseController = purchases;
		purchases.gameController = game;
		purchases.characterStatsInformationDisplayer = windows.GetComponent<CharacterStatsInformationDisplayer>();
		purchases.smsWindow = windows.smsWindow;
		purchases.inAppModeText = Label("InAppMode", shop.transform, "Kup SMS-em");
		purchases.buyWithSmsButton = Label("BuyWithSmsButton", shop.transform, "SMS").gameObject;
		// Each button carries its USD and PLN price texts. For example, "0.99" and "4.92" give a
		// price label of "0.99$".
		purchases.Button500Gold = ShopButton(shop, "Button500Gold", "0.99", "4.92");
		purchases.Button1200Gold = ShopButton(shop, "Button1200Gold", "1.99", "9.84");
		purchases.ButtonGoldKey = ShopButton(shop, "ButtonGoldKey", "0.99", "4.92");
		purchases.Button2000Gold = ShopButton(shop, "Button2000Gold", "2.99", "14.76");
		purchases.Button3000Gold = ShopButton(shop, "Button3000Gold", "3.99", "19.68");
		purchases.Button4500GoldAndKey = ShopButton(shop, "Button4500GoldAndKey", "5.99", "24.60");
		purchases.Button100Defense = ShopButton(shop, "Button100Defense", "2.99", "14.76");
		purchases.Button100Attack = ShopButton(shop, "Button100Attack", "2.99", "14.76");
		purchases.Button5000GoldAndKeyAnd100DefenseAnd100Attack = ShopButton(shop, "ButtonMegaPack", "9.99", "49.20");
	}

	private static InAppButton ShopButton(GameWindow shop, string name, string usd, string pln)
	{
		// Obj adds SmsInAppData first and InAppButton last, so the price component already exists
		// when the button is added.
		var button = Add<InAppButton>(name, shop.transform, typeof(SmsInAppData));
		button.GetComponent<SmsInAppData>().priceUSDText = usd;
		button.GetComponent<SmsInAppData>().pricePLNText = pln;
		// The label shows the USD price with a dollar sign. The PLN price is read only by
		// SmsCanvasController.UpdateSmsData.
		button.priceText = Label("Price", button.transform, usd + "$");
		return button;
	}

	/// <summary>
	/// Global with its fader, music, leaderboards and their URL settings, kept across scenes.
	/// </summary>
	private static void AddGlobalInstantizer()
	{
		// One object carries every global component, so the fader, music and leaderboards can find
		// one another with GetComponent.
		GameObject global = Host.Prefab("Global", null, typeof(AudioSource), typeof(Global), typeof(FadeInOut), typeof(MusicController), typeof(Leaderboard), typeof(LeaderboardManager));
		var settings = global.GetComponent<Global>();
		settings.fader = global.GetComponent<FadeInOut>();
		settings.MusicOn = true;
		settings.SoundOn = true;
		settings.fader.blackTexture = new Texture();
		settings.fader.whiteTexture = new Texture();
		settings.fader.standardFadeTime = 0.5f;
		settings.fader.alternateFadeTime = 1f;
		var music = global.GetComponent<MusicController>();
		music.fadeTimeInSeconds = 1f;
		music.backgroundMusics = Enumerable.Range(0, 5).Select(i => new AudioClip { name = "Dungeon" + i }).ToArray();
		// These are private fields, so they are written by reflection. The app URL is Server.Url,
		// and the manager's URL is Server.Url with "highscores" appended.
		SetField(global.GetComponent<Leaderboard>(), "_appUrl", Server.Url);
		SetField(global.GetComponent<Leaderboard>(), "_tableName", "Highscore");
		SetField(global.GetComponent<LeaderboardManager>(), "leaderboardURL", Server.Url + "highscores");

		// GlobalInstantizer is given the Global prefab's transform.
		Add<GlobalInstantizer>("GlobalInstantizer").globalPrefab = global.transform;
		// Activated before the rest of the scene is made, so Global's Starts come first.
		ActivateRoots();
	}

	private static MonsterDisplayInformation MonsterEntryPrefab()
	{
		// Each text and the photo are made as children of the entry, so every copy of the entry
		// brings its own children.
		GameObject entry = Host.Prefab("MonsterEntry", null, typeof(RectTransform), typeof(MonsterDisplayInformation));
		var display = entry.GetComponent<MonsterDisplayInformation>();
		display.monsterPhoto = new Sprite { name = "monster" };
		display.nameText = Host.Prefab("Name", entry.transform, typeof(Text)).GetComponent<Text>();
		display.descriptionText = Host.Prefab("Description", entry.transform, typeof(Text)).GetComponent<Text>();
		display.lifeText = Host.Prefab("Life", entry.transform, typeof(Text)).GetComponent<Text>();
		display.attackText = Host.Prefab("Attack", entry.transform, typeof(Text)).GetComponent<Text>();
		display.defenceText = Host.Prefab("Defence", entry.transform, typeof(Text)).GetComponent<Text>();
		display.monsterImage = Host.Prefab("Photo", entry.transform, typeof(Image)).GetComponent<Image>();
		return display;
	}

	/// <summary>
	/// A window with a title; its children start hidden, as the scene has them.
	/// </summary>
	private static T Window<T>(string name, Transform parent, string title = null) where T : GameWindow
	{
		var window = Add<T>(name, parent);
		// Registering the window lets ActivateRoots hide its children, its title label included,
		// before the scene wakes.
		hiddenWindows.Add(window);
		if (title != null)
			Label(name + "Title", window.transform, title);
		return window;
	}

	private static Text Label(string name, Transform parent, string text = "")
	{
		// Labels always get a RectTransform, and their text defaults to the empty string.
		var label = Add<Text>(name, parent, typeof(RectTransform));
		label.text = text;
		return label;
	}

	private static T Add<T>(string name, Transform parent = null, params Type[] components) where T : Component
	{
		// T is appended after the extra types, so it is added last. For example,
		// Add<InAppButton>(name, parent, typeof(SmsInAppData)) adds SmsInAppData and then
		// InAppButton.
		return Obj(name, parent, components.Append(typeof(T)).ToArray()).GetComponent<T>();
	}

	/// <summary>
	/// An object of the scene. One without a parent is made inactive and activated with the others
	/// once the scene is wired, as Unity wakes a loaded scene.
	/// </summary>
	private static GameObject Obj(string name, Transform parent, params Type[] components)
	{
		// RectTransform has to go into the constructor to replace the plain Transform. Every other
		// type is added afterwards in the loop below.
		var go = new GameObject(name, components.Where(t => t == typeof(RectTransform)).ToArray());
		// A parentless object is switched off before its components are added. Unity then holds
		// back their Awake until ActivateRoots, and children made under it wait as well.
		if (parent == null)
		{
			go.SetActive(false);
			roots.Add(go);
		}
		// A null parent leaves the object at the top of the scene.
		go.transform.SetParent(parent);
		foreach (Type type in components.Where(t => t != typeof(RectTransform)))
			go.AddComponent(type);
		return go;
	}

	private static void ActivateRoots()
	{
		// Window children are switched off before any root wakes, so they start hidden.
		foreach (GameWindow window in hiddenWindows)
			foreach (Transform child in window.transform)
				child.gameObject.SetActive(false);
		roots.ForEach(r => r.SetActive(true));
		// Both lists are emptied so the next phase starts fresh. This lets the global objects and
		// the rest of a scene each be activated on their own.
		roots.Clear();
		hiddenWindows.Clear();
	}

	private static void SetField(object target, string field, object value)
	{
		// Only private or protected instance fields are found. If the name is not found, GetField
		// returns null and SetValue throws a NullReferenceException.
		target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
	}
}
