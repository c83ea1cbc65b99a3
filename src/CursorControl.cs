/*
 * Shows or hides the system cursor depending on whether a gamepad or a mouse-style device was used
 * last, as reported by Rewired.
 */
using UnityEngine;
using Rewired;

public static class CursorControl
{
    public static void Activate()
    {
        bool isUsingMouse = true;
        // Only a joystick as the last active controller hides and locks the cursor; keyboard,
        // mouse and any other type leave it shown.
        if (ReInput.controllers.GetLastActiveControllerType() == ControllerType.Joystick)
        {
            isUsingMouse = false;
        }
        else if (ReInput.controllers.GetLastActiveControllerType() == ControllerType.Keyboard)
        {
            isUsingMouse = true;
        }
        else if (ReInput.controllers.GetLastActiveControllerType() == ControllerType.Mouse)
        {
            isUsingMouse = true;
        }

        Activate(isUsingMouse);
    }

    public static void Activate(bool enabled)
    {
        if (enabled)
        {
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }
        else
        {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
    }
}
