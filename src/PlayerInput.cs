/*
 * Turns one player's Rewired actions into C# events that other components subscribe to, and keeps
 * the latest movement and camera axes for polling. Initialize must run first: it finds the Rewired
 * player, disables its control maps and registers one handler per action. Most button handlers
 * raise their event only while the player is alive. On gamepad layouts, the camera handler also
 * turns a strong sideways stick push into target-switch events. OnDestroy removes the same
 * handlers that Initialize registered.
 */
using System;
using UnityEngine;
using Rewired;

public class PlayerInput : MonoBehaviour
{
    // Rewired
    public const int RewiredKeyboardId = 9999999;

    // Events
    public Action onPressWeaponLeft;
    /// <summary>
    /// Press events fire on the update a button goes down and release events on the update it comes
    /// up; subscribers get no arguments and must read any axes from the properties.
    /// </summary>
    public Action onReleaseWeaponLeft;
    public Action onPressWeaponLeftSpecial;
    public Action onReleaseWeaponLeftSpecial;
    public Action onPressWeaponRight;
    public Action onReleaseWeaponRight;
    public Action onPressWeaponRightSpecial;
    public Action onReleaseWeaponRightSpecial;
    public Action onPressWeaponShoulder;
    public Action onReleaseWeaponShoulder;
    public Action onPressWeaponBack;
    public Action onReleaseWeaponBack;
    public Action onQuickboost;
    public Action onBoostStart;
    public Action onBoostEnd;
    public Action onLockOn;
    public Action onPrevTarget;
    public Action onNextTarget;
    public Action onOpenMenu;

    public float MovementX
    {
        get { return movement.x; }
    }

    /// <summary>
    /// Comes from the second component of movement, which the MoveZ axis sets.
    /// </summary>
    public float MovementZ
    {
        get { return movement.y; }
    }

    public float CameraX
    {
        get { return camera.x; }
    }

    public float CameraY
    {
        get { return camera.y; }
    }

    protected Vector2 movement;
    protected Vector2 camera;
    /// <summary>
    /// Previous camera x, kept so a target switch fires only when the stick crosses
    /// cameraThreshold, not on every update it stays past it.
    /// </summary>
    protected Vector2 cameraLast;
    [HideInInspector]
    public Player rewiredPlayer;

    PlayerMovement playerMovement;
    PlayerHealth playerHealth;

    public float cameraThreshold = 0.8f;

    /// <summary>
    /// Stays 1 until Initialize sets it; SetEnabled and OnCheckCamera use it to look up the control
    /// layout.
    /// </summary>
    private int playerNumber = 1;

    public virtual void Initialize(int playerNumber)
    {
        this.playerNumber = playerNumber;
        playerMovement = GetComponent<PlayerMovement>();
        playerHealth = GetComponent<PlayerHealth>();

        // With no Rewired player nothing is registered, and SetEnabled and OnDestroy return
        // without doing anything.
        rewiredPlayer = GameSession.Instance.GetRewiredPlayer(this.playerNumber);
        if (rewiredPlayer == null)
        {
            return;
        }

        // Maps are disabled before the handlers are registered, so no action fires until
        // SetEnabled(true) is called.
        SetEnabled(false);

        rewiredPlayer.AddInputEventDelegate(OnPressWeaponLeft, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "UseWeaponLeft");
        rewiredPlayer.AddInputEventDelegate(OnReleaseWeaponLeft, UpdateLoopType.Update, InputActionEventType.ButtonJustReleased, "UseWeaponLeft");

        rewiredPlayer.AddInputEventDelegate(OnPressWeaponLeftSpecial, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "UseWeaponLeftSpecial");
        rewiredPlayer.AddInputEventDelegate(OnReleaseWeaponLeftSpecial, UpdateLoopType.Update, InputActionEventType.ButtonJustReleased, "UseWeaponLeftSpecial");

        rewiredPlayer.AddInputEventDelegate(OnPressWeaponRight, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "UseWeaponRight");
        rewiredPlayer.AddInputEventDelegate(OnReleaseWeaponRight, UpdateLoopType.Update, InputActionEventType.ButtonJustReleased, "UseWeaponRight");

        rewiredPlayer.AddInputEventDelegate(OnPressWeaponRightSpecial, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "UseWeaponRightSpecial");
        rewiredPlayer.AddInputEventDelegate(OnReleaseWeaponRightSpecial, UpdateLoopType.Update, InputActionEventType.ButtonJustReleased, "UseWeaponRightSpecial");

        rewiredPlayer.AddInputEventDelegate(OnPressWeaponShoulder, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "UseWeaponShoulder");
        rewiredPlayer.AddInputEventDelegate(OnReleaseWeaponShoulder, UpdateLoopType.Update, InputActionEventType.ButtonJustReleased, "UseWeaponShoulder");

        rewiredPlayer.AddInputEventDelegate(OnPressWeaponBack, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "UseWeaponBack");
        rewiredPlayer.AddInputEventDelegate(OnReleaseWeaponBack, UpdateLoopType.Update, InputActionEventType.ButtonJustReleased, "UseWeaponBack");

        rewiredPlayer.AddInputEventDelegate(OnLockOn, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "LockOn");
        rewiredPlayer.AddInputEventDelegate(OnPrevTarget, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "PrevTarget");
        rewiredPlayer.AddInputEventDelegate(OnNextTarget, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "NextTarget");

        rewiredPlayer.AddInputEventDelegate(OnOpenMenu, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "OpenMenu");

        // Boost start listens for ButtonPressed, the held state, rather than ButtonJustPressed, so
        // onBoostStart can be raised on each update while Boost is held; only the release fires
        // once.
        rewiredPlayer.AddInputEventDelegate(OnBoostStart, UpdateLoopType.Update, InputActionEventType.ButtonPressed, "Boost");
        rewiredPlayer.AddInputEventDelegate(OnBoostEnd, UpdateLoopType.Update, InputActionEventType.ButtonJustReleased, "Boost");

        // Both movement axes share one handler, which tells them apart by action name; the camera
        // axes do the same.
        rewiredPlayer.AddInputEventDelegate(OnCheckMovement, UpdateLoopType.Update, "MoveX");
        rewiredPlayer.AddInputEventDelegate(OnCheckMovement, UpdateLoopType.Update, "MoveZ");

        rewiredPlayer.AddInputEventDelegate(OnCheckCamera, UpdateLoopType.Update, "PanCameraX");
        rewiredPlayer.AddInputEventDelegate(OnCheckCamera, UpdateLoopType.Update, "PanCameraY");
    }

    /// <summary>
    /// A map is enabled only when val is true and the session's layout name matches it, so at most
    /// one gamepad layout is on, and passing false turns all of them off. Only the player's first
    /// joystick is configured, and joystick maps are skipped when none is assigned.
    /// </summary>
    public void SetEnabled(bool val)
    {
        if (rewiredPlayer != null)
        {
            string controlLayout = GameSession.Instance.GetControlLayout(playerNumber);

            if (rewiredPlayer.controllers.joystickCount > 0)
            {
                Joystick joystickController = rewiredPlayer.controllers.Joysticks[0];
                rewiredPlayer.controllers.maps.GetMap(ControllerType.Joystick, joystickController.id, "Default", "GamepadA").enabled = val && controlLayout == "GamepadA";
                rewiredPlayer.controllers.maps.GetMap(ControllerType.Joystick, joystickController.id, "Default", "GamepadB").enabled = val && controlLayout == "GamepadB";
                rewiredPlayer.controllers.maps.GetMap(ControllerType.Joystick, joystickController.id, "Default", "GamepadC").enabled = val && controlLayout == "GamepadC";
            }

            rewiredPlayer.controllers.maps.GetMap(ControllerType.Keyboard, 0, "Default", "Default").enabled = val && controlLayout == "Keyboard";
            rewiredPlayer.controllers.maps.GetMap(ControllerType.Mouse, 0, "Default", "Default").enabled = val && controlLayout == "Keyboard";
        }
    }

    /// <summary>
    /// Input is ignored while the player is dead, so movement keeps the value it had when health
    /// ran out.
    /// </summary>
    protected void OnCheckMovement(InputActionEventData data)
    {
        if (!playerHealth.Alive)
        {
            return;
        }

        if (data.actionName == "MoveX")
        {
            movement.x = data.GetAxis();
        }
        else if (data.actionName == "MoveZ")
        {
            movement.y = data.GetAxis();
        }
    }

    /// <summary>
    /// Stores the camera axes and, on layouts other than Keyboard, raises target switches. With
    /// threshold 0.8, moving X from 0.5 to 0.85 raises next-target once. Holding it at 0.9 raises
    /// nothing more until X drops below 0.8 and crosses again. Moving X from -0.5 to -0.85 raises
    /// previous-target.
    /// </summary>
    protected void OnCheckCamera(InputActionEventData data)
    {
        if (data.actionName == "PanCameraX")
        {
            camera.x = data.GetAxis();

            if (GameSession.Instance.GetControlLayout(playerNumber) != "Keyboard")
            {
                if (cameraLast.x < cameraThreshold && camera.x >= cameraThreshold)
                {
                    OnNextTarget(data);
                }
                else if (cameraLast.x > -cameraThreshold && camera.x <= -cameraThreshold)
                {
                    OnPrevTarget(data);
                }
                // cameraLast changes only on gamepad layouts, because only there is it read.
                cameraLast.x = camera.x;
            }
        }
        else if (data.actionName == "PanCameraY")
        {
            camera.y = data.GetAxis();
        }
    }

    /// <summary>
    /// Every gated button handler below has this shape: the subscribed Action runs only while
    /// health is above zero.
    /// </summary>
    protected void OnBoostStart(InputActionEventData data)
    {
        if (playerHealth.Alive)
        {
            DoAction(onBoostStart);
        }
    }

    protected void OnBoostEnd(InputActionEventData data)
    {
        if (playerHealth.Alive)
        {
            DoAction(onBoostEnd);
        }
    }

    protected void OnPressWeaponLeft(InputActionEventData data)
    {
        if (playerHealth.Alive)
        {
            DoAction(onPressWeaponLeft);
        }
    }

    protected void OnReleaseWeaponLeft(InputActionEventData data)
    {
        if (playerHealth.Alive)
        {
            DoAction(onReleaseWeaponLeft);
        }
    }

    protected void OnPressWeaponLeftSpecial(InputActionEventData data)
    {
        if (playerHealth.Alive)
        {
            DoAction(onPressWeaponLeftSpecial);
        }
    }

    protected void OnReleaseWeaponLeftSpecial(InputActionEventData data)
    {
        if (playerHealth.Alive)
        {
            DoAction(onReleaseWeaponLeftSpecial);
        }
    }

    protected void OnPressWeaponRight(InputActionEventData data)
    {
        if (playerHealth.Alive)
        {
            DoAction(onPressWeaponRight);
        }
    }

    protected void OnReleaseWeaponRight(InputActionEventData data)
    {
        if (playerHealth.Alive)
        {
            DoAction(onReleaseWeaponRight);
        }
    }

    protected void OnPressWeaponRightSpecial(InputActionEventData data)
    {
        if (playerHealth.Alive)
        {
            DoAction(onPressWeaponRightSpecial);
        }
    }

    protected void OnReleaseWeaponRightSpecial(InputActionEventData data)
    {
        if (playerHealth.Alive)
        {
            DoAction(onReleaseWeaponRightSpecial);
        }
    }

    protected void OnPressWeaponShoulder(InputActionEventData data)
    {
        if (playerHealth.Alive)
        {
            DoAction(onPressWeaponShoulder);
        }
    }

    protected void OnReleaseWeaponShoulder(InputActionEventData data)
    {
        if (playerHealth.Alive)
        {
            DoAction(onReleaseWeaponShoulder);
        }
    }

    protected void OnPressWeaponBack(InputActionEventData data)
    {
        if (playerHealth.Alive)
        {
            DoAction(onPressWeaponBack);
        }
    }

    protected void OnReleaseWeaponBack(InputActionEventData data)
    {
        if (playerHealth.Alive)
        {
            DoAction(onReleaseWeaponBack);
        }
    }

    /// <summary>
    /// Lock-on and the two target-switch handlers are not gated on being alive, unlike the other
    /// buttons.
    /// </summary>
    protected void OnLockOn(InputActionEventData data)
    {
        DoAction(onLockOn);
    }

    protected void OnPrevTarget(InputActionEventData data)
    {
        DoAction(onPrevTarget);
    }

    protected void OnNextTarget(InputActionEventData data)
    {
        DoAction(onNextTarget);
    }

    protected void OnOpenMenu(InputActionEventData data)
    {
        if (playerHealth.Alive)
        {
            DoAction(onOpenMenu);
        }
    }

    /// <summary>
    /// A null delegate means nobody subscribed, so the action is skipped.
    /// </summary>
    private void DoAction(Action action)
    {
        if (action != null)
        {
            action();
        }
    }

    /// <summary>
    /// Removes each handler by method, matching what Initialize added, so the Rewired player keeps
    /// no handlers of this destroyed component.
    /// </summary>
    private void OnDestroy()
    {
        if (rewiredPlayer == null)
        {
            return;
        }

        rewiredPlayer.RemoveInputEventDelegate(OnCheckMovement);

        rewiredPlayer.RemoveInputEventDelegate(OnCheckCamera);

        rewiredPlayer.RemoveInputEventDelegate(OnBoostStart);
        rewiredPlayer.RemoveInputEventDelegate(OnBoostEnd);

        rewiredPlayer.RemoveInputEventDelegate(OnPressWeaponLeft);
        rewiredPlayer.RemoveInputEventDelegate(OnReleaseWeaponLeft);
        rewiredPlayer.RemoveInputEventDelegate(OnPressWeaponLeftSpecial);
        rewiredPlayer.RemoveInputEventDelegate(OnReleaseWeaponLeftSpecial);
        rewiredPlayer.RemoveInputEventDelegate(OnPressWeaponRight);
        rewiredPlayer.RemoveInputEventDelegate(OnReleaseWeaponRight);
        rewiredPlayer.RemoveInputEventDelegate(OnPressWeaponRightSpecial);
        rewiredPlayer.RemoveInputEventDelegate(OnReleaseWeaponRightSpecial);
        rewiredPlayer.RemoveInputEventDelegate(OnPressWeaponShoulder);
        rewiredPlayer.RemoveInputEventDelegate(OnReleaseWeaponShoulder);
        rewiredPlayer.RemoveInputEventDelegate(OnPressWeaponBack);
        rewiredPlayer.RemoveInputEventDelegate(OnReleaseWeaponBack);
        rewiredPlayer.RemoveInputEventDelegate(OnLockOn);
        rewiredPlayer.RemoveInputEventDelegate(OnPrevTarget);
        rewiredPlayer.RemoveInputEventDelegate(OnNextTarget);
        rewiredPlayer.RemoveInputEventDelegate(OnOpenMenu);
    }
}
