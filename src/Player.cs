using System;
using UnityEngine;

/// <summary>
/// The hero's stats and keys; the starting values come from the prefab.
/// </summary>
public class Player : MonoBehaviour
{
	public int gold;
	public int health;
	public int attack;
	public int defense;
	public int experience;
	public int SilverKeys;
	public int GreenKeys;
	public int BlueKeys;
	/// <summary>
	/// When the last reward ad was watched.
	/// </summary>
	public DateTime watchedAd;

	/// <summary>
	/// Kept from the restored state, so a save never lowers it.
	/// </summary>
	private int mapLevelReached;

	public PlayerState GetState()
	{
		return new PlayerState
		{
			Gold = gold,
			Health = health,
			Attack = attack,
			Defense = defense,
			Experience = experience,
			SilverKeys = SilverKeys,
			GreenKeys = GreenKeys,
			BlueKeys = BlueKeys,
			WatchedAd = watchedAd,
			MapLevelReached = mapLevelReached
		};
	}

	public void RestoreState(PlayerState playerState)
	{
		gold = playerState.Gold;
		health = playerState.Health;
		attack = playerState.Attack;
		defense = playerState.Defense;
		experience = playerState.Experience;
		SilverKeys = playerState.SilverKeys;
		GreenKeys = playerState.GreenKeys;
		BlueKeys = playerState.BlueKeys;
		watchedAd = playerState.WatchedAd;
		mapLevelReached = playerState.MapLevelReached;
	}
}
