/*
 * Map window that, when shown, writes GameController.levelToLoad plus one as the level number, so
 * 0 shows "1".
 */
using UnityEngine;
using UnityEngine.UI;

public class MapWindowController : GameWindow
{
	public Text levelSign;
	
	public override void ShowWindow()
	{
		base.ShowWindow();
		levelSign.text = (GameController.levelToLoad+1).ToString();
	}

	public override void HideWindow()
	{
		base.HideWindow();
	}
}
