/*
 * Shows the gamepad or the keyboard set of hint objects to match the control type reported by a
 * ControlListener, and hides both for any other type or while disabled. OnEnable applies the
 * listener's current type at once and Start subscribes for later switches; Unity runs the first
 * OnEnable before Start. Disable and Enable toggle the display without losing the last reported
 * type.
 */
using UnityEngine;
using Rewired;

public class ControlDisplay : MonoBehaviour {
	
	public ControlListener controlListener;

	public GameObject[] displayGamepad;
	public GameObject[] displayKeyboard;

	private ControllerType controlType;
	private bool disabled;
	
	void Start () {
		controlType = controlListener.controlType;
		controlListener.onSwitchControlType += OnSwitchControlType;
	}
	
	void OnEnable () {
		controlType = controlListener.controlType;
		OnSwitchControlType (controlType);
	}

	public void Disable () {
		disabled = true;
		if (displayGamepad != null) {
			SetActive (displayGamepad,false);
		}
		if (displayKeyboard != null) {
			SetActive (displayKeyboard,false);
		}
	}

	public void Enable () {
		disabled = false;
		OnSwitchControlType (controlType);
	}

	void OnSwitchControlType (ControllerType controlType) {
		// This runs on every switch, even while disabled.
		CursorControl.Activate ();
		this.controlType = controlType;
		// While disabled the type is kept for Enable, and both sets stay hidden.
		if (disabled) return;
		if (controlType == ControllerType.Joystick) {
			if (displayGamepad != null ) {
				SetActive (displayGamepad,true);
			}
			if (displayKeyboard != null) {
				SetActive (displayKeyboard,false);
			}
		}
		else if (controlType == ControllerType.Keyboard) {
			if (displayGamepad != null) {
				SetActive (displayGamepad,false);
			}
			if (displayKeyboard != null) {
				SetActive (displayKeyboard,true);
			}
		}
		else {
			if (displayGamepad != null) {
				SetActive (displayGamepad,false);
			}
			if (displayKeyboard != null) {
				SetActive (displayKeyboard,false);
			}
		}
	}

	/// <summary>
	/// Null entries in the array are skipped.
	/// </summary>
	void SetActive (GameObject[] objects, bool val) {
		foreach (GameObject obj in objects) {
			if (obj != null) {
				obj.SetActive (val);
			}
		}
	}
}
