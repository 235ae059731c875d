/*
 * Draws a full-screen black or white texture whose alpha fades out when a scene starts and fades
 * in before a scene change. FadeToScene only proceeds once the fade-in has finished and the state
 * is Normal. It then records the previous scene, waits the delay, and fades in. At full opacity it
 * loads the new scene, or quits the application if the scene name is null.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class FadeInOut : MonoBehaviour {
	public Texture blackTexture;
	public Texture whiteTexture;
	public float standardFadeTime;
	public float alternateFadeTime;

	private float alpha;

    public enum State
    {
        FadingIn,
        Normal,
        Waiting,
        FadingOut,
    }

	public State state = State.FadingIn;
	private Texture currentTexture;
	private float currentFadeTime;

	private string newScene;
	public string PreviousScene { get; private set; }

    void Start()
    {
        alpha = 1f;
        currentTexture = blackTexture;
        currentFadeTime = standardFadeTime;
    }

    public bool FadeToScene(string scene, float delay = 0f, bool alternateTransition = false) {
		// Returning false rejects a request while a fade or delay is already running.
		if (state != State.Normal) {
			return false;
		}

		PreviousScene = SceneManager.GetActiveScene().name;
		newScene = scene;

		currentTexture = alternateTransition ? whiteTexture : blackTexture;
		currentFadeTime = alternateTransition ? alternateFadeTime : standardFadeTime;

		state = State.Waiting;
		StartCoroutine("FadeToSceneCoroutine", delay);

		return true;
	}

	private IEnumerator FadeToSceneCoroutine(float delay) {
		yield return new WaitForSeconds(delay);
		state = State.FadingOut;
	}

	void Update() {
		if (state == State.FadingIn) {
			// With a fade time of 0.5 s, alpha drops by 2 per second and reaches 0 after half a
			// second.
			alpha -= Time.deltaTime / currentFadeTime;
			alpha = (alpha > 0f) ? alpha : 0f;

			if (alpha == 0f) {
				state = State.Normal;
			}
		}

		if (state == State.FadingOut) {
			alpha += Time.deltaTime / currentFadeTime;
			alpha = (alpha < 1f) ? alpha : 1f;

			if (alpha == 1f) {
				if (newScene != null) {
					SceneManager.LoadScene(newScene);
					state = State.FadingIn;
				}
				else {
					Application.Quit();
				}
			}
		}
	}

	void OnGUI() {
		if ((state == State.FadingIn) || (state == State.FadingOut)) {
			GUI.color = new Color(1f, 1f, 1f, alpha);
			GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), currentTexture);
		}
	}
}
