/*
 * Every frame sets its AudioSource volume to full or to zero from the global MusicOn flag.
 */
using UnityEngine;

public class MusicMuter : MonoBehaviour {
	AudioSource audioSource;

	void Start () {
		audioSource = GetComponent<AudioSource>();
	}

	void Update () {
		if (Global.instance.MusicOn)
			audioSource.volume = 1;
		else
			audioSource.volume = 0;
	}
}
