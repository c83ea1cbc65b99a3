/*
 * Turns keyboard keys and controller input into menu events. Each frame Update polls a fixed set
 * of keys, the buttons named with the suffix 1 and the two d-pad axes. It invokes the matching
 * public Action fields, skipping any that are null. Every hit also raises onAnyKeyboard or
 * onAnyController so listeners can tell which device is in use, and onAnyKey fires on any key
 * down.
 */
using UnityEngine;

public class UIControllerHandler : MonoBehaviour
{
    /// <summary>
    /// Latches for the d-pad axes: each is set when its direction fires and cleared only when the
    /// axis reads exactly zero, so holding a direction raises its event once.
    /// </summary>
    bool isDpad_Left_Active = false;
    bool isDpad_Right_Active = false;
    bool isDpad_Up_Active = false;
    bool isDpad_Down_Active = false;
    
    /// <summary>
    /// Device hooks raised alongside each specific event; onAnyKey is driven only by
    /// Input.anyKeyDown.
    /// </summary>
    public System.Action onAnyKeyboard;
    public System.Action onAnyController;
    public System.Action onAnyKey;

    /// <summary>
    /// Button events are raised by both keyboard keys and controller buttons, so a listener cannot
    /// tell the source from these alone.
    /// </summary>
    public System.Action onPressA;
    public System.Action onPressB;
    public System.Action onPressX;
    public System.Action onPressY;
    public System.Action onPressLB;
    public System.Action onPressRB;
    public System.Action onPressStart;
    public System.Action onPressBack;

    public System.Action onDpad_Left;
    public System.Action onDpad_Right;
    public System.Action onDpad_Up;
    public System.Action onDpad_Down;

    void Get_Axis_Input(string axisName)
    {
        // Any non-zero reading counts as pressed, so these axes have no dead zone.
        if (Input.GetAxis(axisName) != 0)
        {
            #region Left and Right
            // On DpadX a negative reading is left and a positive one right; on DpadY below,
            // positive is up and negative down.
            if (axisName.Contains("DpadX"))
            {
                if (Input.GetAxis(axisName) < 0 && !isDpad_Left_Active)
                {
                    isDpad_Left_Active = true;
                    if (onDpad_Left != null)
                        onDpad_Left();

                    if (onAnyController != null)
                        onAnyController();
                }

                if (Input.GetAxis(axisName) > 0 && !isDpad_Right_Active)
                {
                    isDpad_Right_Active = true;
                    if (onDpad_Right != null)
                        onDpad_Right();

                    if (onAnyController != null)
                        onAnyController();
                }
            }
            #endregion

            #region Up and Down
            if (axisName.Contains("DpadY"))
            {
                if (Input.GetAxis(axisName) > 0 && !isDpad_Up_Active)
                {
                    isDpad_Up_Active = true;
                    if (onDpad_Up != null)
                        onDpad_Up();

                    if (onAnyController != null)
                        onAnyController();
                }

                if (Input.GetAxis(axisName) < 0 && !isDpad_Down_Active)
                {
                    isDpad_Down_Active = true;
                    if (onDpad_Down != null)
                        onDpad_Down();

                    if (onAnyController != null)
                        onAnyController();
                }
            }
            #endregion
        }
        else
        {
            #region Reset Axis Values
            // Both latches of an axis reset together, so once the pad returns to rest either
            // direction can fire again.
            if (axisName.Contains("DpadX"))
            {
                isDpad_Left_Active = false;
                isDpad_Right_Active = false;
            }

            if (axisName.Contains("DpadY"))
            {
                isDpad_Up_Active = false;
                isDpad_Down_Active = false;
            }
            #endregion
        }
    }

    void CheckKBMDPad(KeyCode dPadCode)
    {
        // GetKeyDown is true only on the frame the key goes down, so the arrow keys need no
        // latches; holding one raises its event once.
        if (Input.GetKeyDown(dPadCode))
        {
            switch (dPadCode)
            {
                case KeyCode.UpArrow:
                    if (onDpad_Up != null)
                        onDpad_Up();

                    if (onAnyKeyboard != null)
                        onAnyKeyboard();
                    break;
                case KeyCode.RightArrow:
                    if (onDpad_Right != null)
                        onDpad_Right();

                    if (onAnyKeyboard != null)
                        onAnyKeyboard();
                    break;
                case KeyCode.DownArrow:
                    if (onDpad_Down != null)
                        onDpad_Down();

                    if (onAnyKeyboard != null)
                        onAnyKeyboard();
                    break;
                case KeyCode.LeftArrow:
                    if (onDpad_Left != null)
                        onDpad_Left();

                    if (onAnyKeyboard != null)
                        onAnyKeyboard();
                    break;
            }
        }
    }

    void CheckKBM_A()
    {
        // Return stands in for the A button.
        if (Input.GetKeyDown(KeyCode.Return))
        {
            if (onPressA != null)
                onPressA();

            if (onAnyKeyboard != null)
                onAnyKeyboard();
        }
    }

    void CheckKBM_B()
    {
        // Escape is also checked by CheckKBMStart, so one press raises both onPressB and
        // onPressStart, and onAnyKeyboard twice.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (onPressB != null)
                onPressB();

            if (onAnyKeyboard != null)
                onAnyKeyboard();
        }
    }

    void CheckKBM_Y()
    {
        // Tab stands in for the Y button.
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            if (onPressY != null)
                onPressY();

            if (onAnyKeyboard != null)
                onAnyKeyboard();
        }
    }

    void CheckKBM_X()
    {
        // Backspace stands in for the X button.
        if (Input.GetKeyDown(KeyCode.Backspace))
        {
            if (onPressX != null)
                onPressX();

            if (onAnyKeyboard != null)
                onAnyKeyboard();
        }
    }

    void CheckKBMStart()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (onPressStart != null)
                onPressStart();

            if (onAnyKeyboard != null)
                onAnyKeyboard();
        }
    }

    void Get_Button_Input(string buttonName)
    {
        // Names are matched by substring, and the length test keeps the face buttons to one letter
        // plus a one-digit suffix. "A1" matches its case. "Back1", "LeftBumper1" and
        // "RightBumper1" contain a capital B but are longer, so they skip the B case.
        if (Input.GetButtonDown(buttonName))
        {
            //-----------------------------------------
            //----------NORMAL CONTROLLER INPUT--------
            //-----------------------------------------
            if (buttonName.Contains("A") && buttonName.Length == 2)
            {
                if (onPressA != null)
                    onPressA();

                if (onAnyController != null)
                    onAnyController();
            }
            if (buttonName.Contains("B") && buttonName.Length == 2)
            {
                if (onPressB != null)
                    onPressB();

                if (onAnyController != null)
                    onAnyController();
            }

            if (buttonName.Contains("Y") && buttonName.Length == 2)
            {
                if (onPressY != null)
                    onPressY();

                if (onAnyController != null)
                    onAnyController();
            }
            if (buttonName.Contains("X") && buttonName.Length == 2)
            {
                if (onPressX != null)
                    onPressX();

                if (onAnyController != null)
                    onAnyController();
            }
            // Back, Start and the bumpers are matched by substring alone, with no length test.
            if (buttonName.Contains("Back"))
            {
                if (onPressBack != null)
                    onPressBack();

                if (onAnyController != null)
                    onAnyController();
            }
            if (buttonName.Contains("Start"))
            {
                if (onPressStart != null)
                    onPressStart();

                if (onAnyController != null)
                    onAnyController();
            }
            //------------BUMPERS--------------
            if (buttonName.Contains("LeftBumper"))
            {
                if (onPressLB != null)
                    onPressLB();

                if (onAnyController != null)
                    onAnyController();
            }
            if (buttonName.Contains("RightBumper"))
            {
                if (onPressRB != null)
                    onPressRB();

                if (onAnyController != null)
                    onAnyController();
            }
        }
    }

    void CheckAnyKey()
    {
        if (Input.anyKeyDown)
        {
            if (onAnyKey != null)
                onAnyKey();
        }
    }

    void Update()
    {
        //-------KEYBOARD-------
        CheckKBM_A();
        CheckKBM_B();
        CheckKBM_X();
        CheckKBM_Y();
        CheckKBMStart();
        CheckKBMDPad(KeyCode.LeftArrow);
        CheckKBMDPad(KeyCode.RightArrow);
        CheckKBMDPad(KeyCode.UpArrow);
        CheckKBMDPad(KeyCode.DownArrow);

        //-------CONTROLLER-------
        //-----Check Individual Buttons-----
        Get_Button_Input("A1");
        // Only names ending in 1 are polled; the length test on the face buttons depends on that
        // one-character suffix.
        Get_Button_Input("B1");
        Get_Button_Input("X1");
        Get_Button_Input("Y1");
        Get_Button_Input("Back1");
        Get_Button_Input("Start1");
        Get_Button_Input("LeftBumper1");
        Get_Button_Input("RightBumper1");

        //--DPAD--
        Get_Axis_Input("DpadX1");
        // The axes are read after the arrow keys, so an arrow key and the pad pushed in the same
        // direction on one frame raise that direction's event twice.
        Get_Axis_Input("DpadY1");

        // onAnyKey is raised last, after the specific handlers for that frame.
        CheckAnyKey();
    }
}
