using UnityEngine;

/// <summary>
/// An item on the map: what it adds to, and how much.
/// </summary>
public class Inventory : MonoBehaviour
{
	public Items item;
	public int value;
}
