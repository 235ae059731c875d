using UnityEngine;

/// <summary>
/// Whether the player liked or rated the game, kept as PlayerPrefs flags (1 = yes).
/// </summary>
public static class LikeAndRateFlags
{
	public static bool IsLiked()
	{
		return PlayerPrefs.GetInt("Liked") == 1;
	}

	public static bool IsRated()
	{
		return PlayerPrefs.GetInt("Rated") == 1;
	}
}
