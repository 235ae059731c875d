using UnityEngine;

/// <summary>
/// Shows each tutorial window once and keeps which ones were seen, so saves can restore them.
/// </summary>
public class TutorialsController : MonoBehaviour
{
	public GameWindow movementTutorialWindow;

	private PlayerState.TutorialData tutorialData = new PlayerState.TutorialData();

	public void OpenMovementTutorialWindow()
	{
		if (!tutorialData.MovementTutorialShown)
		{
			tutorialData.MovementTutorialShown = true;
			movementTutorialWindow.ShowWindow();
		}
	}

	/// <summary>
	/// Copies the flags into the given state, creating its record if missing.
	/// </summary>
	public PlayerState GetTutorialStates(PlayerState playerState)
	{
		if (playerState.tutorialData == null)
		{
			playerState.tutorialData = new PlayerState.TutorialData();
		}
		playerState.tutorialData.MovementTutorialShown = tutorialData.MovementTutorialShown;
		return playerState;
	}

	public void RestoreTutorialStates(PlayerState playerState)
	{
		// Old saves without a tutorial record leave the current flags untouched.
		if (playerState.tutorialData == null)
		{
			return;
		}
		tutorialData.MovementTutorialShown = playerState.tutorialData.MovementTutorialShown;
	}

	/// <summary>
	/// Hides a tutorial window that was already seen.
	/// </summary>
	public void CheckTutorialWindows()
	{
		if (tutorialData.MovementTutorialShown && movementTutorialWindow.isShowed)
		{
			movementTutorialWindow.HideWindow();
		}
	}
}
