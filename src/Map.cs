using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One level read from Resources/levels: a line a row, cells split by spaces, "#" a wall, "." floor and any
/// other word a resource name. Cell (i, j) stands at world (i, -j).
/// </summary>
public class Map : MonoBehaviour
{
	public int width;
	public int height;
	public bool[,] walls;
	public string[,] resourceNames;
	/// <summary>
	/// The stairs_down cell, where one arrives going up; spawnPointOut is the stairs_up cell.
	/// </summary>
	public Vector3 spawnPointIn;
	public Vector3 spawnPointOut;

	private MapState mapState;

	/// <summary>
	/// A fresh load makes the level's keys, items and enemies the map's objects; otherwise RestoreState
	/// brings them.
	/// </summary>
	public void LoadLevel(int level, bool fresh)
	{
		string[] rows = Resources.Load<TextAsset>("levels/level" + level).text.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
		height = rows.Length;
		width = rows[0].Split(' ').Length;
		walls = new bool[width, height];
		resourceNames = new string[width, height];
		mapState = new MapState { Objects = new List<MapState.MapObject>() };

		for (int j = 0; j < height; j++)
		{
			string[] cells = rows[j].Split(' ');
			for (int i = 0; i < width; i++)
			{
				string name = cells[i];
				walls[i, j] = name == "#";
				if (name == "#" || name == ".")
					continue;

				resourceNames[i, j] = name;
				var position = new Vector3(i, -j);
				if (name == "stairs_down")
					spawnPointIn = position;
				else if (name == "stairs_up")
					spawnPointOut = position;
				else if (name == "merchant")
					new GameObject("Merchant") { tag = "Merchant" }.transform.position = position;
				else if (fresh && (name.StartsWith("key") || name.StartsWith("inv") || name.StartsWith("enemy")))
					mapState.Objects.Add(new MapState.MapObject { Name = name, PositionX = i, PositionY = j });
			}
		}
	}

	public MapState GetState()
	{
		return mapState;
	}

	public void RestoreState(MapState state)
	{
		mapState = state;
	}
}
