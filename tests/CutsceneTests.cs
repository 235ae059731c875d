/*
 * Checks the cutscene window through GameTest's helpers: each test starts Gameplay at a level,
 * advances whole frames and reads whether the window shows and what its text says. A level's
 * cutscene opens by itself on the first visit and scrolls its text. Monster cutscenes are started
 * by hand, and which ones have played is kept through a save and a continue. Stopping the last
 * monster cutscene starts the credits, and the scene then goes back to MainMenu.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CutsceneTests : GameTest
{
	private static CutsceneController Cutscene => Game.cutsceneController;
	private static bool Showed => Cutscene.GetComponent<GameWindow>().isShowed;
	private static string Text => Cutscene.TextRectTransform.GetComponent<Text>().text;

	[Fact]
	public void FirstVisitOfLevelFourScrollsItsTextThenHides()
	{
		StartGame(level: 4);
		Vector3 start = Cutscene.TextRectTransform.localPosition;
		Assert.True(Showed);
		Assert.StartsWith("The first floors lie behind you.", Text);

		Run(10, 1f);
		Assert.True(Showed);
		// After ten one-second frames the text is expected to have risen 1400 × 9 / 14 = 900 units
		// from where it started, within one decimal place.
		Assert.Equal(start.y + 1400f * 9f / 14f, Cutscene.TextRectTransform.localPosition.y, 1);
		Run(8, 1f);
		Assert.False(Showed);
		// Once hidden, the text must be back at its starting position, ready for the next
		// cutscene.
		Assert.Equal(start, Cutscene.TextRectTransform.localPosition);
	}

	[Fact]
	public void StopCutsceneEndsItAtOnce()
	{
		StartGame(level: 8);
		Run(11);
		Cutscene.StopCutscene();
		Run(14);
		Assert.False(Showed);
		Assert.StartsWith("Bones rattle", Text);
	}

	[Fact]
	public void MonsterCutscenesPlayOnceAndTheLastEndsInTheCredits()
	{
		StartGame();
		Settle();
		Cutscene.PlayCutsceneByMonsterName("Battle Mage");
		Run(14);
		Assert.True(Showed);
		Assert.StartsWith("The Battle Mage", Text);
		Cutscene.StopCutscene();
		Run(14);
		Game.SaveGame();

		StartGame(continueGame: true);
		Settle();
		Cutscene.PlayCutsceneByMonsterName("Battle Mage");
		Run(14);
		// After the continue, the Battle Mage cutscene counts as played from the save, so asking
		// for it again shows nothing.
		Assert.False(Showed);
		Cutscene.PlayCutsceneByMonsterName("Vampires Lady");
		Run(14);
		Assert.StartsWith("The Vampires Lady", Text);
		Cutscene.StopCutscene();
		Assert.True(Global.instance.isShowingCredits);
		RunUntil(() => Host.ActiveScene == "MainMenu");
	}
}
