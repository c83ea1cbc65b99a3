/*
 * Holds the process-wide input mode in a static field, which starts as Controller.
 */
using UnityEngine;

public class InputSettings
{
    public enum InputMode
    {
        KBM,
        Controller
    }

    public static InputMode inputMode = InputMode.Controller;

    public static InputMode GetInputMode()
    {
        return inputMode;
    }

}
