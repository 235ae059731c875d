/*
 * Keeps this UI element at the player's world position every frame, but only while the GameWindow
 * on its parent is shown.
 */
using UnityEngine;

public class GUIObjectFallowPlayerTag : MonoBehaviour {

    private GameObject playerGameObject;
    private RectTransform rectTransform;
    private GameWindow gameWindow;

	void Start () {
        gameWindow = transform.parent.GetComponent<GameWindow>();
        rectTransform = GetComponent<RectTransform>();
        // The player is looked up by tag only once, so if none exists at Start the element never
        // moves.
        playerGameObject = GameObject.FindGameObjectWithTag("Player");
	}
	
	void Update () {
	    if (gameWindow.isShowed && playerGameObject != null)
	    {
	        rectTransform.position = playerGameObject.transform.position;
	    }
	}
}
