using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Every map the menus offer, in menu order.
/// </summary>
public class MapDataList : ScriptableObject
{
	public const string RandomSceneName = "RANDOM";

	public MapData[] data;

	/// <summary>
	/// Any real map; the "RANDOM" placeholder entry is never returned.
	/// </summary>
	public MapData GetRandom()
	{
		List<MapData> maps = new List<MapData>();
		foreach (MapData map in data)
		{
			if (map.sceneName != RandomSceneName)
			{
				maps.Add(map);
			}
		}
		return maps[Random.Range(0, maps.Count)];
	}

	/// <summary>
	/// Looks a map up by the label the menu shows, its displayName; null when none matches.
	/// </summary>
	public MapData GetByName(string displayName)
	{
		foreach (MapData map in data)
		{
			if (map.displayName == displayName)
			{
				return map;
			}
		}
		return null;
	}
}
