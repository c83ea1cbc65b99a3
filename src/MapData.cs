using UnityEngine;

/// <summary>
/// One arena: the scene that holds it, the scene that shows an arcade result after it, and how it
/// is shown in the menus. An entry whose sceneName is "RANDOM" stands for a random map.
/// </summary>
public class MapData : ScriptableObject
{
	public string displayName;
	public Sprite previewSprite;

	[Header("Scenes")]
	public string sceneName;
	[Tooltip("Loaded after an arcade match on this map.")]
	public string postGameSceneName;

	[Header("Physics")]
	public Vector3 gravity = new Vector3(0f, -9.81f, 0f);
}
