/*
 * Keeps a UI Toggle in step with the stored Music preference, where 1 is on and 0 is off, and with
 * the global MusicOn flag. MuteSound stores a new choice and saves it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MusicToggle : MonoBehaviour 
{  
	private Toggle toggleButton;
	void Start ()
	{
		toggleButton = GetComponent<Toggle>();

		if (PlayerPrefs.HasKey ("Music")) {
			if (PlayerPrefs.GetInt ("Music") == 1) {
				toggleButton.isOn = true;
				Global.instance.MusicOn = true;
			}
			else {
				toggleButton.isOn = false;
				Global.instance.MusicOn = false;
			}
		}
		else {
			// With no saved key, music defaults to on and that default is stored.
			PlayerPrefs.SetInt ("Music", 1);
			toggleButton.isOn = true;
			Global.instance.MusicOn = true;
		}
	}

	public void MuteSound(bool value)
	{
		if (value) {
			PlayerPrefs.SetInt ("Music", 1);
			Global.instance.MusicOn = true;
		}
		else {
			PlayerPrefs.SetInt ("Music", 0);
			Global.instance.MusicOn = false;
		}
		
		PlayerPrefs.Save ();
	}
}
