/*
 * Copies the tagged player's stats and key counts into the character window's Text fields as
 * decimal strings.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Writes the player's stats into the character window.
/// </summary>
public class CharacterStatsInformationDisplayer : MonoBehaviour
{
	public Text healthText;
	public Text attackText;
	public Text defenseText;
	public Text experienceText;
	public Text goldText;
	public Text silverKeysText;
	public Text greenKeysText;
	public Text blueKeysText;

	public void UpdateTexts()
	{
		// The player is looked up on every call, so the window shows whoever holds the tag at that
		// moment. If none does, FindWithTag returns null and the call throws.
		Player player = GameObject.FindWithTag("Player").GetComponent<Player>();
		healthText.text = player.health.ToString();
		attackText.text = player.attack.ToString();
		defenseText.text = player.defense.ToString();
		experienceText.text = player.experience.ToString();
		goldText.text = player.gold.ToString();
		silverKeysText.text = player.SilverKeys.ToString();
		greenKeysText.text = player.GreenKeys.ToString();
		blueKeysText.text = player.BlueKeys.ToString();
	}
}
