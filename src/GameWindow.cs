using UnityEngine;

/// <summary>
/// A window that shows or hides its children; its own object stays active, so coroutines can run on it
/// while it is hidden.
/// </summary>
public class GameWindow : MonoBehaviour
{
	public bool isShowed;

	public virtual void ShowWindow()
	{
		SetChildrenActive(true);
	}

	public virtual void HideWindow()
	{
		SetChildrenActive(false);
	}

	private void SetChildrenActive(bool show)
	{
		isShowed = show;
		foreach (Transform child in transform)
			child.gameObject.SetActive(show);
	}
}
