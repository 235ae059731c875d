/*
 * Turns a scene object into a button that raises clicked with the object's tag and plays the click
 * sound. This happens when the mouse is pressed and released over it, or when its key is pressed
 * while not disabled. While pressed and hovered, the button grows toward 1.1 times its start
 * scale, and it shrinks back otherwise.
 */
using UnityEngine;

public class Button : MonoBehaviour {
	public bool disabled;
	public KeyCode key;
	public AudioClip clickSound;

	public event System.Action<string> clicked;

	public static Button Find(string name) {
		return GameObject.Find(name).GetComponent<Button>();
	}

	protected enum State {
		Idle,
		Active,
		PressingOver
	}

	protected State state;

	private Vector3 startScale;
	private const float maxScale = 1.1f;
	private float scale = 1f;

	void OnEnable() {
		// Skips the reset before Start has captured the scale, since OnEnable runs first and
		// startScale is still zero then.
		if (startScale.magnitude != 0) {
			scale = 1f;
			transform.localScale = startScale * scale;
		}
	}

	protected virtual void Start() {
		startScale = transform.localScale;
	}

	void Update() {
		// Scale changes by one unit per second, so at 60 fps growing from 1 to 1.1 takes about six
		// frames.
		float tmpScale = (state == State.PressingOver) ? scale + Time.deltaTime : scale - Time.deltaTime;
		scale = Mathf.Clamp(tmpScale, 1f, maxScale);
		transform.localScale = startScale * scale;

		if (!disabled && Input.GetKeyDown(key)) {
			if (clicked != null) {
				clicked(this.tag);
			}

			if (clickSound != null) {
				AudioSource.PlayClipAtPoint(clickSound, Vector3.zero);
			}
		}
	}

	void OnMouseEnter() {
		if (state == State.Active) {
			state = State.PressingOver;
		}
	}
	void OnMouseExit() {
		if (state == State.PressingOver) {
			state = State.Active;
		}
	}
	void OnMouseDown() {
		if (!disabled && state == State.Idle) {
			state = State.PressingOver;
		}
	}

	protected virtual void OnMouseUp() {
		if (state == State.PressingOver) {
			if (clicked != null) {
				clicked(this.tag);
			}

			if (clickSound != null) {
				AudioSource.PlayClipAtPoint(clickSound, Vector3.zero);
			}
		}
		state = State.Idle;
	}
}
