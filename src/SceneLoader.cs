/*
 * Button handlers that load a scene by name through the Preloader, after first unhooking UI input
 * and telling SceneTracker a load is starting. The garage back button returns to the arcade scene
 * if that was the last level loaded, and otherwise to the title scene.
 */
using UnityEngine;

public class SceneLoader : MonoBehaviour
{
    public PlayerInputUI playerInput;
    public float defaultDelay = 0.2f;

    public void LoadScene(string sceneName)
    {
        LoadScene(sceneName, defaultDelay);
    }

    public void LoadScene(string sceneName, float delay)
    {
        // Stop listening for input, to avoid definitely avoid double-loadscene calls.
        if (playerInput != null)
        {
            playerInput.RemoveListeners();
        }

        SceneTracker.Instance.OnCallLoadNewLevel();
        Preloader.Instance.LoadScene(sceneName);
    }

    public void GarageBackButton()
    {
        GarageBackButton(defaultDelay);
    }

    public void GarageBackButton(float delay)
    {
        // Compared by exact scene name against SceneTracker's record of the last loaded level.
        bool previousSceneArcade = SceneTracker.Instance.lastLoadedLevel == "SceneArcade";

        if (previousSceneArcade)
        {
            LoadScene("SceneArcade", delay);
        }
        else
        {
            LoadScene("SceneTitle", delay);
        }
    }
}
