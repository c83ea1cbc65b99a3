/*
 * Builds one button per preset under buttonRoot in Awake, then, when an event system is set, gives
 * focus to the first button created, and again on every enable.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BasicColorInitializer : MonoBehaviour {
	
	public GameObject buttonPrefab;
	public ColorPresetList colorPresetList;
	public Transform buttonRoot;
	public EventSystem eventSystem;

	private GameObject firstItem;

	void Awake () {
		for (int i=0; i<colorPresetList.Count; i++) {
			GameObject newButton = Instantiate (buttonPrefab);
			// SetParent keeps the world transform and so can change local scale, which is why the
			// button's Initialize resets the scale to one.
			newButton.transform.SetParent (buttonRoot);
			newButton.SetActive (true);
			
			BasicColorButton button = newButton.GetComponent <BasicColorButton> ();
			button.Initialize (colorPresetList.Get (i));

			if (firstItem == null) {
				firstItem = newButton;
			}
		}

		if (eventSystem != null) {
			Utility.SelectButton (firstItem,eventSystem);
		}
	}

	void OnEnable () {
		if (eventSystem != null) {
			Utility.SelectButton (firstItem,eventSystem);
		}
	}
}
