/*
 * Hides its GameObject on Awake, and again when Escape is pressed while it is active.
 */
using UnityEngine;

public class OptionWindowController : MonoBehaviour {

	public void Awake () {
        CloseWindow();
	}
	
	public void Update () {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CloseWindow();
        }
	}

    public void CloseWindow()
    {
        gameObject.SetActive(false);
    }
}
