using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class HostTests : GameTest
{
	[Fact]
	public void EscapeLogsAndQuits()
	{
		StartGame();
		Host.Press(KeyCode.Escape);
		Run(1);

		// The stub's Application.Quit only raises this flag, so the test can go on after the quit.
		Assert.True(Host.QuitRequested);
		Assert.True(Logged("Firebase event game_escaped"));
	}

	[Fact]
	public void BackToMainMenuSavesFadesTheMusicAndKeepsOneGlobal()
	{
		StartGame();
		Run(15);
		Global global = Global.instance;

		Game.BackToMainMenu();
		// The save happens inside the call, before any frame runs; the scene change itself only
		// ends within RunUntil.
		Assert.True(File.Exists(SaveFile("PLAYER")));
		RunUntil(() => Host.ActiveScene == "MainMenu");
		Run(15);

		Assert.False(global.GetComponent<AudioSource>().isPlaying);
		Assert.Same(global, Global.instance);
		// The kept Global survives the load, and the MainMenu scene must not leave a second one
		// behind.
		Assert.Single(Host.Objects, o => o.GetComponent<Global>() != null);
	}

	[Fact]
	public void MusicKeepsItsTrackWithinASetAndFadesToTheNext()
	{
		StartGame();
		Run(12);
		MusicController music = Global.instance.musicController;
		AudioSource source = Global.instance.GetComponent<AudioSource>();

		GameController.levelToLoad = 3;
		music.PlayGameplayMusic(3);
		// Level 3 is still in set 0, the set of level 0, so the track does not change.
		Assert.True(Logged("Still in Same level set"));
		GameController.levelToLoad = 4;
		music.PlayGameplayMusic(4);
		// Level 4 starts set 1, but the old track keeps playing until the fade, which 25 frames
		// (2.5 s) complete, ending with Dungeon1 at full volume.
		Assert.Equal("Dungeon0", source.clip.name);
		Run(25);
		Assert.Equal("Dungeon1", source.clip.name);
		Assert.True(source.isPlaying && source.volume >= 1f);

		Global.instance.MusicOn = false;
		GameController.levelToLoad = 8;
		// With music off, the change to level 8's set only logs and keeps the current track.
		music.PlayGameplayMusic(8);
		Run(25);
		Assert.True(Logged("Music muted"));
		Assert.Equal("Dungeon1", source.clip.name);
	}

	[Fact]
	public void MusicToggleStoresThePreferenceThatTheMuterFollows()
	{
		OpenMainMenu();
		Assert.True(Find<Toggle>("MusicToggle").isOn);
		Assert.True(Global.instance.MusicOn);
		Assert.Equal(1f, Find<AudioSource>("MenuMusic").volume);

		// Turning the toggle off stores the preference; the next main menu reads it back, so the
		// toggle starts off and music stays muted.
		Find<MusicToggle>("MusicToggle").MuteSound(false);
		Run(1);
		Assert.False(Global.instance.MusicOn);
		Assert.Equal(0f, Find<AudioSource>("MenuMusic").volume);

		OpenMainMenu();
		Assert.False(Find<Toggle>("MusicToggle").isOn);
		Assert.False(Global.instance.MusicOn);
	}

	[Fact]
	public void OwnAdsNeverRepeatAndClose()
	{
		OpenMainMenu();
		var ads = Find<OwnAddManager>("OwnAds");
		// Starting at 0 also requires the very first ad shown not to be ad 0.
		int previous = 0;
		for (int i = 0; i < 30; i++)
		{
			ads.RandomAdd();
			// Exactly one of the seven ads may be active after each RandomAdd, and it must differ
			// from the one before.
			int shown = Assert.Single(Enumerable.Range(0, 7), j => ads.addsList[j].activeSelf);
			Assert.NotEqual(previous, shown);
			ads.CloseActiveAdd();
			Assert.DoesNotContain(ads.addsList, ad => ad.activeSelf);
			previous = shown;
		}
	}

	[Fact]
	public void ButtonClicksOnItsKeyOrAReleaseOverIt()
	{
		OpenMainMenu();
		var button = Find<Button>("PlayButton");
		// The clicked event hands on the button's tag, so the test sets one it can expect.
		button.gameObject.tag = "Play";
		var clicks = new List<string>();
		button.clicked += clicks.Add;

		Host.Press(KeyCode.Return);
		Run(1);
		button.SendMessage("OnMouseDown");
		Run(1);
		// While pressed the button is scaled to 1.1.
		Assert.Equal(1.1f, button.transform.localScale.x, 3);
		button.SendMessage("OnMouseUp");
		button.SendMessage("OnMouseDown");
		button.SendMessage("OnMouseExit");
		// A press that leaves the button before release is not a click, so only the Return key and
		// the first press and release count, each with its own click sound.
		button.SendMessage("OnMouseUp");

		Assert.Equal(new[] { "Play", "Play" }, clicks);
		Assert.Equal(2, Host.Log.Count(line => line == "AudioSource.PlayClipAtPoint: Click"));
	}

	[Fact]
	public void MenuBackgroundFollowsTheTiltAndTheOptionsCloseOnEscape()
	{
		OpenMainMenu();
		GameObject options = GameObject.Find("MenuCanvas").transform.Cast<Transform>().Single(t => t.name == "OptionsPanel").gameObject;
		Assert.False(options.activeSelf);

		Host.Tilt(new Vector3(0f, 0f, 1f));
		Run(40);
		// After 40 frames of full tilt the background is expected to settle near y = -1.7, within
		// two decimal places.
		Assert.Equal(-1.7f, Find<Background>("Background").transform.position.y, 2);
		options.SetActive(true);
		Run(1);
		Assert.True(options.activeSelf);
		// Escape here closes the open options panel.
		Host.Press(KeyCode.Escape);
		Run(1);
		Assert.False(options.activeSelf);
	}

	[Fact]
	public void MapMarkerFollowsThePlayerAndTheSiteOpens()
	{
		StartGame();
		Settle();
		GameWindowsController windows = Game.gameWindowsController;
		windows.ShowWindow(windows.mapWindow);
		Run(14);
		Player.transform.position = new Vector3(4f, -3f);
		Run(1);

		// One frame is enough for the marker to follow the player's new position.
		Assert.Equal(new Vector3(4f, -3f), Find<RectTransform>("PlayerMarker").position);
		windows.GoToDrasaViaSite();
		// The stub's OpenURL only logs, so the link is checked in the log.
		Assert.True(Logged("Application.OpenURL: http://games-studio.example"));
	}
}
