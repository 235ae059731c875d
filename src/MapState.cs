using System;
using System.Collections.Generic;

/// <summary>
/// The keys, items and enemies still on a level, each at its grid cell.
/// </summary>
[Serializable]
public class MapState
{
	public List<MapObject> Objects { get; set; }

	[Serializable]
	public class MapObject
	{
		public string Name { get; set; }
		public int PositionX { get; set; }
		public int PositionY { get; set; }
	}
}
