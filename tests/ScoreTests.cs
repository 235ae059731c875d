/*
 * Tests for score posting and the leaderboard table. The first test finishes games, then checks
 * the local table, the saved local highscore file, the remote best-scores list, analytics logging
 * and an achievement. It ends by pointing the remote fetch at a bad path. The other two tests
 * insert rows directly and check that an empty name is refused and how the record queries filter
 * and order.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ScoreTests : GameTest
{
	/// <summary>
	/// Starts a fetch and runs frames until Scores is non-null, so a request that never fills
	/// Scores blocks the caller inside RunUntil.
	/// </summary>
	private static LeaderboardManager.ScoreItem[] BestScores()
	{
		LeaderboardManager.Instance.GetBestScores();
		RunUntil(() => LeaderboardManager.Instance.Scores != null);
		return LeaderboardManager.Instance.Scores;
	}

	private Highscore LocalHighscore() => Saved<Highscore>(Path.Combine(folder, "localhighscore.dat"));

	[Fact]
	public void CompletedGamePostsItsScoreAndTheBestComeFirst()
	{
		StartGame();
		Player.health = 100;
		Player.attack = 10;
		Player.defense = 5;
		Player.experience = 50;
		Player.gold = 200;
		// The quote and backslash in this nickname let the later lookups by exact nick check that
		// the name comes back unchanged from both the local table and the remote list.
		GameController.userNick = "Ann \"the\" \\ Brave";
		Leaderboard board = Global.instance.leaderboard;
		board.QueryItemsByHighscore();
		int rows = board.highscores.Count;
		Game.GameCompleted("Battle Mage");
		board.QueryItemsByHighscore();
		// Completing as "Battle Mage" is expected to leave the row count unchanged.
		Assert.Equal(rows, board.highscores.Count);
		Game.GameCompleted("Vampires Lady");
		Highscore row = Assert.Single(board.highscores, h => h.username == GameController.userNick);
		Assert.NotNull(row.id);
		Assert.Equal(285, row.score);
		Assert.Equal(board.highscores.Select(h => h.score).OrderByDescending(s => s), board.highscores.Select(h => h.score));
		Assert.Equal(row.id, LocalHighscore().id);
		GameController.userNick = string.Empty;
		Game.GameCompleted("Vampires Lady");
		// With an empty nickname, the saved local highscore still carries the id of Ann's row.
		Assert.Equal(row.id, LocalHighscore().id);
		Player.gold = 300;
		Game.GameCompleted("Vampires Lady");
		Assert.Equal("Nameless", LocalHighscore().username);
		// Three rows are added, one for each "Vampires Lady" completion above, including both made
		// with an empty nickname.
		Assert.Equal(rows + 3, board.highscores.Count);

		// BestScores is re-run each frame until the row named "Nameless" shows up remotely, so the
		// later assertions see every posted score.
		RunUntil(() => BestScores().Any(s => s.nick == "Nameless"));
		LeaderboardManager.ScoreItem[] scores = BestScores();
		LeaderboardManager.ScoreItem mine = Assert.Single(scores, s => s.nick == "Ann \"the\" \\ Brave");
		Assert.Equal(285, mine.score);
		Assert.Equal(SystemInfo.deviceUniqueIdentifier, mine.deviceHash);
		Assert.Equal(scores.OrderByDescending(s => s.score).Select(s => s.score), scores.Select(s => s.score));
		Assert.True(Logged("Firebase event post_score(score=285)"));
		Assert.True(Logged("Firebase event game_completed"));
		Assert.Contains("ACHIEVEMENT_GAME_COMPLETE_ID", Achievements());

		// Sets the private URL field through reflection so the next fetch targets a path the test
		// server does not serve.
		typeof(LeaderboardManager).GetField("leaderboardURL", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(LeaderboardManager.Instance, Scenes.Server.Url + "missing");
		LeaderboardManager.Instance.GetBestScores();
		// Scores is still null straight after the call and again after 20 frames, so the failed
		// request leaves it unset.
		Assert.Null(LeaderboardManager.Instance.Scores);
		Run(20);
		Assert.Null(LeaderboardManager.Instance.Scores);
	}

	[Fact]
	public void InsertedHighscoreComesBackWithItsIdAndAnEmptyNameIsRefused()
	{
		StartGame();
		Leaderboard board = Global.instance.leaderboard;
		board.QueryItemsByHighscore();
		int rows = board.highscores.Count;

		Assert.True(board.InsertItem(new Highscore { username = "Tom", score = 300, time = 90 }));
		// Reads the private _score field to check that the accepted item is kept and was given an
		// id.
		var kept = (Highscore)typeof(Leaderboard).GetField("_score", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(board);
		Assert.Equal("Tom", kept.username);
		Assert.NotNull(kept.id);
		Assert.False(board.InsertItem(new Highscore { username = string.Empty, score = 1 }));
		board.QueryItemsByHighscore();
		// Only Tom's row is added, because the empty-name insert returned false.
		Assert.Equal(rows + 1, board.highscores.Count);
	}

	[Fact]
	public void RecordQueriesFilterAndOrderTheTable()
	{
		StartGame();
		Leaderboard board = Global.instance.leaderboard;
		board.InsertItem(new Highscore { username = "A", score = 1000, time = 500 });
		board.InsertItem(new Highscore { username = "B", score = 3000, time = 300 });
		board.InsertItem(new Highscore { username = "C", score = 2000, time = 700 });

		List<Highscore> better = null;
		// With true the query filters by score. Only rows scoring above 1500 come back, so of A, B
		// and C only B (3000) and C (2000) remain, in descending order.
		board.OpenNewRecordWindowIfSucces(new Highscore { score = 1500 }, true, response => better = response.Data);
		// Keeping single-letter names separates the rows inserted here from rows already in the
		// table.
		Assert.Equal(new[] { 3000, 2000 }, better.Where(h => h.username.Length == 1).Select(h => h.score));
		Assert.All(better, h => Assert.True(h.score > 1500));
		// With false the query filters by time. Rows with time above 400 are C (700) and A (500),
		// which are expected in that order, giving scores 2000 then 1000.
		board.OpenNewRecordWindowIfSucces(new Highscore { time = 400 }, false, response => better = response.Data);
		Assert.Equal(new[] { 2000, 1000 }, better.Where(h => h.username.Length == 1).Select(h => h.score));
		Assert.All(better, h => Assert.True(h.time > 400));

		board.QueryItemsByHighscore();
		Assert.Equal(board.highscores.Select(h => h.score).OrderByDescending(s => s), board.highscores.Select(h => h.score));
		board.QueryItemsByTime();
		Assert.Equal(board.highscores.Select(h => h.time).OrderBy(t => t), board.highscores.Select(h => h.time));
		// The table holds at least the three rows inserted here and no more than 101.
		Assert.InRange(board.highscores.Count, 3, 101);
	}
}
