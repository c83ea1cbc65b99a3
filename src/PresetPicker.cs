/*
 * Keeps the most recently awakened instance in _Instance and, on a swatch click, clears the
 * indicators in every listed row.
 */
using UnityEngine;

public class PresetPicker : MonoBehaviour {

	[SerializeField] private ColorSwatchRow[] presetRows;

	public static PresetPicker _Instance;

	void Awake () {
		_Instance = this;
	}

	public void OnSwatchClicked () {
		for (int i=0; i<presetRows.Length; i++) {
			presetRows[i].OnSwatchClicked ();
		}
	}
}
