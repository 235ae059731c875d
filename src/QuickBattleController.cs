using UnityEngine;

/// <summary>
/// Runs the level's battles for the player that GameController spawned.
/// </summary>
public class QuickBattleController : MonoBehaviour
{
	public Player player { get; private set; }

	public void Initialize()
	{
		player = GameObject.FindWithTag("Player").GetComponent<Player>();
	}
}
