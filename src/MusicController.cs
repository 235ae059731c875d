/*
 * Plays one background clip per set of levels, chosen by GameController.GetLevelsSetIntIndex, and
 * changes clips by fading the volume out and back in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MusicController : MonoBehaviour
{	
	public float fadeTimeInSeconds;
	public AudioClip[] backgroundMusics;

	private AudioSource audioSource;
	private bool isFading;
	private bool fadingOut;

	public void Start()
	{
		audioSource = gameObject.GetComponent<AudioSource>();
	}

	public void PlayGameplayMusic(int level)
	{
		if (!Global.instance.MusicOn)
		{
			Debug.Log("Music muted");
			return;
		}

		// The same clip already playing means the level set has not changed, so nothing restarts.
		if (audioSource.isPlaying && audioSource.clip == backgroundMusics[GameController.GetLevelsSetIntIndex()])
		{
			Debug.Log("Still in Same level set no change to music");
			return;
		}

		if (!audioSource.isPlaying)
		{
			ChangeMusic(GameController.GetLevelsSetIntIndex());
			audioSource.volume = 0f;
			StartCoroutine(FadeIn());
		}
		else
		{
			StartCoroutine(FadeMusicInOut(GameController.GetLevelsSetIntIndex()));
		}
	}

	private IEnumerator FadeMusicInOut(int musicIndex)
	{
		// A request made during a running crossfade is dropped; isFading is cleared only after the
		// fade-in ends.
		if (!isFading)
		{
			isFading = true;

			yield return FadeOut();

			ChangeMusic(musicIndex);
			yield return FadeIn();

			isFading = false;
		}
	}

	private void ChangeMusic(int musicIndex)
	{
		audioSource.clip = backgroundMusics[musicIndex];
	}

	private IEnumerator FadeIn()
	{
		audioSource.Play();
		fadingOut = false;
		// Ends early once a fade-out starts, so the two never hold the volume between them.
		while(audioSource.volume < 1f && !fadingOut)
		{
			// Each frame the volume moves by deltaTime divided by fadeTimeInSeconds. With 2
			// seconds and 0.02-second frames that is 0.01 per frame, about 100 frames from 0 to 1.
			audioSource.volume += Time.deltaTime / fadeTimeInSeconds;
			yield return null;
		}
	}

	private IEnumerator FadeOut()
	{
		fadingOut = true;
		while (audioSource.volume > 0f)
		{
			audioSource.volume -= Time.deltaTime / fadeTimeInSeconds;
			yield return null;
		}
		audioSource.Stop();
	}

	public void TurnOffMusic()
	{
		StartCoroutine(FadeOut());
	}
}
