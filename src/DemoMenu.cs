/*
 * Switches between menu panels, loads scenes by name, and wipes all PlayerPrefs, including the
 * lobby's saved address, before returning to the title scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DemoMenu : MonoBehaviour {
	
	public GameObject[] menuObjects;
	public Button[] menuButtons;
	
	public void Open (GameObject obj) {
		// Panels and buttons pair by index: the open panel's button is made non-interactable and
		// all the others are enabled.
		for (int i=0; i<menuObjects.Length; i++) {
			if (menuObjects[i] != obj) {
				menuObjects[i].SetActive (false);
				menuButtons[i].interactable = true;
			}
			else {
				menuObjects[i].SetActive (true);
				menuButtons[i].interactable = false;
			}
		}
	}

	public void ShowScene (string sceneName) {
		SceneManager.LoadScene (sceneName);
	}

	public void ResetPrefs () {
		PlayerPrefs.DeleteAll ();
		SceneManager.LoadScene ("SceneDemoTitle");
	}
}
