using UnityEngine;

/// <summary>
/// A key on the map; doors of its colour open with it.
/// </summary>
public class Key : MonoBehaviour
{
	public enum Type
	{
		Silver,
		Green,
		Blue,
		Gold
	}
}
