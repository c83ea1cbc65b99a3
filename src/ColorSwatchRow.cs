/*
 * Tints its swatches from colorA toward colorB at Start and clears their indicators on request.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorSwatchRow : MonoBehaviour {
	
	[SerializeField] private Color colorA;
	[SerializeField] private Color colorB;
	[SerializeField] private ColorSwatch[] subSwatches;

	public void Start () {
		for (int i=0; i<subSwatches.Length; i++) {
			// The step is i over the count, so with four swatches t runs 0, 0.25, 0.5 and 0.75,
			// and the last swatch stops short of colorB.
			float lerpStep = (float)i / (float)subSwatches.Length;
			subSwatches[i].Initialize (Color.Lerp (colorA,colorB,lerpStep));
		}
	}
	
	public void OnSwatchClicked () {
		for (int i=0; i<subSwatches.Length; i++) {
			subSwatches[i].Deselect ();
		}
	}
}
