/*
 * Shows one colour preset as a name and five tinted blocks and, on click, logs the choice to
 * analytics and applies the preset's colour profile through the garage evaluator. Initialize must
 * run before Click, since both read colorPreset, and selecting the button tells the scroll content
 * which child is current.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BasicColorButton : MonoBehaviour, ISelectHandler {
	
	[Header("Garage")]
	public GarageMechColorEvaluator colorEvaluator;
	
	[Header("User Interface")]
	public ScrollRectSelectableContent scrollRectContent;
	public Image colorBlock1;
	public Image colorBlock2;
	public Image colorBlock3;
	public Image colorBlock4;
	public Image colorBlock5;
	public Text colorName;
	[HideInInspector]
	public ColorPreset colorPreset;

	private int buttonIndex;
	
	public void Initialize (ColorPreset colorPreset) {
		this.colorPreset = colorPreset;
		Initialize ();
	}
	
	/// <summary>
	/// Redraws from whatever colorPreset already holds, which lets a row refresh buttons whose
	/// presets were set beforehand.
	/// </summary>
	public void Initialize () {
		transform.localScale = Vector3.one;
		colorName.text = colorPreset.name.ToUpper ();
		colorBlock1.color = colorPreset.colorProfile.primary;
		colorBlock2.color = colorPreset.colorProfile.secondary;
		colorBlock3.color = colorPreset.colorProfile.tertiary;
		colorBlock4.color = colorPreset.colorProfile.accent;
		colorBlock5.color = colorPreset.colorProfile.glow;
	}
	
	public void Click () {
		Analytics.Instance.Log_Garage_EquipBasicColor (colorPreset.name);
		colorEvaluator.ApplyColor (colorPreset.colorProfile);
	}
	
	public void OnSelect (BaseEventData eventData) {
		scrollRectContent.SetSelected (gameObject);
	}
}
