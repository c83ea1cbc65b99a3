using UnityEngine.SceneManagement;

/// <summary>
/// Remembers the scene that was left on the last load through a SceneLoader, so the garage's back
/// button can return to where the player came from.
/// </summary>
public class SceneTracker
{
	private static SceneTracker instance;

	public static SceneTracker Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new SceneTracker();
			}
			return instance;
		}
	}

	/// <summary>
	/// Null until the first tracked load.
	/// </summary>
	public string lastLoadedLevel;

	/// <summary>
	/// Called just before a new scene is requested, while the scene being left is still active.
	/// </summary>
	public void OnCallLoadNewLevel()
	{
		lastLoadedLevel = SceneManager.GetActiveScene().name;
	}
}
