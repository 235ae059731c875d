using System;

/// <summary>
/// What a save slot keeps of the player: stats, keys, where the player stands, the last ad time and the
/// cutscene and tutorial flags.
/// </summary>
[Serializable]
public class PlayerState
{
	public int Gold { get; set; }
	public int Health { get; set; }
	public int Attack { get; set; }
	public int Defense { get; set; }
	public int Experience { get; set; }
	public int SilverKeys { get; set; }
	public int GreenKeys { get; set; }
	public int BlueKeys { get; set; }
	public int ActualMapLevel { get; set; }
	public int MapLevelReached { get; set; }
	public int PositionX { get; set; }
	public int PositionY { get; set; }
	public int PlayTimeInSeconds { get; set; }
	public DateTime WatchedAd { get; set; }
	public CutSceneData cutSceneData { get; set; }
	public TutorialData tutorialData { get; set; }

	[Serializable]
	public class CutSceneData
	{
		public bool IntroScenePlayed { get; set; }
		public bool Scene1Played { get; set; }
		public bool Scene2Played { get; set; }
		public bool Scene3Played { get; set; }
		public bool Scene4Played { get; set; }
		public bool Scene5Played { get; set; }
	}

	[Serializable]
	public class TutorialData
	{
		public bool MovementTutorialShown { get; set; }
	}
}
