/*
 * A clickable swatch whose colour and click handler are set by Initialize; a click clears
 * indicators through the preset picker, applies this colour, reloads the colour menu and marks
 * this swatch.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorSwatch : MonoBehaviour {
	
	[Header ("Garage")]
	public GarageMechColorMenu colorMenu;
	
	[Header ("")]
	public PresetPicker presetPicker;
	public Image image;
	[SerializeField] private GameObject selectedIndicator;
	
	public void Initialize (Color colorToSet) {
		image = GetComponent <Image> ();
		image.color = colorToSet;
		GetComponent <Button> ().onClick.AddListener (OnClick);
	}
	
	public void Deselect () {
		selectedIndicator.SetActive (false);
	}
	
	public void Select () {
		selectedIndicator.SetActive (true);
	}
	
	public void OnClick () {
		// Clearing first and selecting last keeps this swatch lit after the reset.
		presetPicker.OnSwatchClicked ();
		colorMenu.colorEvaluator.ApplyColor (image.color);
		colorMenu.LoadColor ();
		Select ();
	}
}
