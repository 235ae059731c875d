using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game afresh through the example's scenes, with a save folder of its own.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string folder = Directory.CreateTempSubdirectory("dungeon").FullName;

	protected static GameController Game => Find<GameController>("GameController");
	protected static Player Player => Game.player;

	/// <summary>
	/// Loads Gameplay at the level; its Starts run with the first frame.
	/// </summary>
	protected void Open(int level = 0, bool continueGame = false)
	{
		Scenes.Start(folder, "SAVE_SLOT1", continueGame);
		GameController.levelToLoad = level;
	}

	protected void StartGame(int level = 0, bool continueGame = false)
	{
		Open(level, continueGame);
		Run(1);
	}

	protected void OpenMainMenu()
	{
		StartGame();
		SceneManager.LoadScene("MainMenu");
		Run(1);
	}

	protected string SaveFile(string name) => Path.Combine(folder, "SAVE_SLOT1_" + name + ".dat");

	/// <summary>
	/// Reads a file that the game wrote through Global.CreateSharpSerializer.
	/// </summary>
	protected static T Saved<T>(string path)
	{
		using (FileStream file = File.OpenRead(path))
			return (T)Global.CreateSharpSerializer().Deserialize(file);
	}

	protected static void Run(int frames, float deltaTime = 0.1f)
	{
		for (int i = 0; i < frames; i++)
			Host.Frame(deltaTime);
	}

	/// <summary>
	/// Runs frames until the condition holds, giving network answers time to arrive.
	/// </summary>
	protected static void RunUntil(Func<bool> condition)
	{
		for (int i = 0; i < 500 && !condition(); i++)
		{
			Host.Frame(0.1f);
			Thread.Sleep(2);
		}
		Assert.True(condition());
	}

	/// <summary>
	/// Waits for the scene's fade-in to end, when play and level changes can start.
	/// </summary>
	protected static void Settle() => RunUntil(() => Global.instance.fader.state == FadeInOut.State.Normal);

	protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
	protected static bool Logged(string text) => Host.Log.Any(line => line != null && line.Contains(text));
	protected static string[] Achievements()
	{
		string[] achievements = null;
		Social.LoadAchievements(a => achievements = a.Select(x => x.id).ToArray());
		return achievements;
	}

	protected static string[] Bubbles() => Host.Objects.Select(o => o.GetComponent<BubbleText>()).Where(b => b != null).Select(b => b.textMesh.text).ToArray();

	public void Dispose() => Directory.Delete(folder, true);
}
