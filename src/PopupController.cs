/*
 * Turns gains and losses into BubbleText copies of one prefab. The overloads build a text, or take
 * the player's position, and pass it on to the text overload that instantiates. The multi-value
 * overloads stack their bubbles upward in rows spaced popupSpacing apart.
 */
using UnityEngine;

/// <summary>
/// Shows what the player gained or lost as bubble texts, one per value, stacked upward from the player or
/// the given position.
/// </summary>
public class PopupController : MonoBehaviour
{
	public BubbleText bubbleTextPrefab;
	public float popupSpacing = 0.5f;

	public void ShowPopup(Vector3 position, string text)
	{
		BubbleText bubbleText = Instantiate(bubbleTextPrefab, position, Quaternion.identity);
		bubbleText.Text = text;
	}

	/// <summary>
	/// 500 gold gives "+500 Gold", and -30 health "-30 Health".
	/// </summary>
	public void ShowPopup(Vector3 position, int value, Items item)
	{
		// A plus sign is added only when the value is not negative, so 0 shows as "+0 Gold".
		ShowPopup(position, (value < 0 ? "" : "+") + value + " " + item);
	}

	public void ShowPopups(Vector3 position, Key.Type key, int value)
	{
		ShowPopup(position, "+" + value + " " + key + " Key");
	}

	public void ShowPopups(Player player, Inventory inventory)
	{
		ShowPopup(player.transform.position, inventory.value, inventory.item);
	}

	public void ShowPopups(Player player, Key.Type key, int value)
	{
		ShowPopups(player.transform.position, key, value);
	}

	public void ShowPopups(Player player, string text)
	{
		ShowPopup(player.transform.position, text);
	}

	public void ShowPopups(Vector3 position, int gold, int keys)
	{
		ShowPopup(position, gold, Items.Gold);
		// The key popup sits one row above the gold and always names the Gold key, for example "+1
		// Gold Key".
		ShowPopups(Above(position, 1), Key.Type.Gold, keys);
	}

	public void ShowPopups(Vector3 position, int gold, int keys, int defense, int attack)
	{
		ShowPopups(position, gold, keys);
		ShowPopup(Above(position, 2), defense, Items.Defence);
		ShowPopup(Above(position, 3), attack, Items.Attack);
	}

	public void ShowBattleResoultPopups(Player player, int health, int gold, int experience, int attack)
	{
		Vector3 position = player.transform.position;
		ShowPopup(position, health, Items.Health);
		ShowPopup(Above(position, 1), gold, Items.Gold);
		ShowPopup(Above(position, 2), experience, Items.Experience);
		ShowPopup(Above(position, 3), attack, Items.Attack);
	}

	private Vector3 Above(Vector3 position, int row)
	{
		// Row 3 with the default spacing of 0.5 lifts the popup 1.5 units up.
		return position + new Vector3(0f, popupSpacing * row);
	}
}
