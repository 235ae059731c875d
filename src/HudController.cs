/*
 * Copies the player's keys, gold, experience, health, attack and defense into text meshes every
 * frame. The player is found once in Start by its Player tag, so an object tagged Player must
 * exist by then.
 */
using UnityEngine;

public class HudController : MonoBehaviour
{
	private Player player;

	public TextMesh silverKeys;
	public TextMesh greenKeys;
	public TextMesh blueKeys;
	public TextMesh gold;
	public TextMesh experience;
	public TextMesh health;
	public TextMesh attack;
	public TextMesh defense;

	private void Start()
	{
		player = GameObject.FindWithTag("Player").GetComponent<Player>();
	}

	private void Update()
	{
		silverKeys.text = player.SilverKeys.ToString();
		greenKeys.text = player.GreenKeys.ToString();
		blueKeys.text = player.BlueKeys.ToString();
		gold.text = player.gold.ToString();
		experience.text = player.experience.ToString();
		health.text = player.health.ToString();
		attack.text = player.attack.ToString();
		defense.text = player.defense.ToString();
	}
}
