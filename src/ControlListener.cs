/*
 * Polls Rewired each frame for the last active controller type, counts mouse as keyboard, and
 * stores the result in controlType. The onSwitchControlType event fires only when that stored type
 * changes, so listeners get one call per switch rather than one per frame.
 */
using System;
using UnityEngine;
using Rewired;

public class ControlListener : MonoBehaviour {

	public ControllerType controlType;
	public Action<ControllerType> onSwitchControlType;
	public bool listenToMouseMovement = true;

	void Update () {

		// Keyboard input check.
		if (isKeyboard ()) {
			if (controlType != ControllerType.Keyboard) {
				controlType = ControllerType.Keyboard;

				if (onSwitchControlType != null) {
					onSwitchControlType (controlType);
				}
			}
		}
		// Gamepad input check.
		else if (isGamepad ()) {
			if (controlType != ControllerType.Joystick) {
				controlType = ControllerType.Joystick;

				if (onSwitchControlType != null) {
					onSwitchControlType (controlType);
				}
			}
		}
	}

	public bool isKeyboard () {
		if (ReInput.controllers.GetLastActiveControllerType () == ControllerType.Keyboard) {
			return true;
		}
		// Mouse input counts as keyboard, so moving the mouse switches the prompts to keyboard.
		if (ReInput.controllers.GetLastActiveControllerType () == ControllerType.Mouse) {
			return true;
		}
		return false;
	}

	public bool isGamepad () {
		if (ReInput.controllers.GetLastActiveControllerType () == ControllerType.Joystick) {
			return true;
		}
		return false;
	}
}
