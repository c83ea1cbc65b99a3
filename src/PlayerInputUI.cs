using System;
using UnityEngine;
using Rewired;

/// <summary>
/// Bridges one Rewired player's menu actions into C# events, the menu counterpart of PlayerInput.
/// Several menus may share one instance; each subscribes to the onX fields it needs.
/// </summary>
public class PlayerInputUI : MonoBehaviour
{
    // Player used by the default setup, before a session assigns players.
    public const int DefaultPlayerId = 1;

    // Events
    public Action onSubmit;
    public Action onCancel;
    public Action onStart;
    public Action onSelect;
    public Action onMoreInfo;
    public Action onPageUp;
    public Action onPageDown;
    public Action onMoveUp;
    public Action onMoveDown;
    public Action onMoveLeft;
    public Action onMoveRight;

    [HideInInspector]
    public Player rewiredPlayer;

    /// <summary>
    /// Axis value a move must cross to count as one step.
    /// </summary>
    public float moveThreshold = 0.5f;

    // Only a flag: the Rewired player (and its maps) may be shared with other inputs, e.g. the
    // custom game slots of computers use the master's player.
    private bool isEnabled = true;
    private Vector2 move;

    /// <summary>
    /// Default setup: keeps the current player if one was set (ChangePlayer may run before this),
    /// otherwise uses player 1.
    /// </summary>
    public void Initialize()
    {
        Initialize(rewiredPlayer != null ? rewiredPlayer : ReInput.players.GetPlayer(DefaultPlayerId));
    }

    /// <summary>
    /// Safe to call again: the delegates of the previous player are removed first.
    /// </summary>
    public void Initialize(Player player)
    {
        RemoveListeners();
        rewiredPlayer = player;
        move = Vector2.zero;
        if (rewiredPlayer == null)
        {
            return;
        }

        rewiredPlayer.controllers.maps.SetMapsEnabled(true, "Menu");

        rewiredPlayer.AddInputEventDelegate(OnButton, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "UISubmit");
        rewiredPlayer.AddInputEventDelegate(OnButton, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "UICancel");
        rewiredPlayer.AddInputEventDelegate(OnButton, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "UIStart");
        rewiredPlayer.AddInputEventDelegate(OnButton, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "UISelect");
        rewiredPlayer.AddInputEventDelegate(OnButton, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "UIMoreInfo");
        rewiredPlayer.AddInputEventDelegate(OnButton, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "UIPageUp");
        rewiredPlayer.AddInputEventDelegate(OnButton, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "UIPageDown");

        rewiredPlayer.AddInputEventDelegate(OnMove, UpdateLoopType.Update, "UIHorizontal");
        rewiredPlayer.AddInputEventDelegate(OnMove, UpdateLoopType.Update, "UIVertical");
    }

    public void ChangePlayer(int rewiredPlayerId)
    {
        Initialize(ReInput.players.GetPlayer(rewiredPlayerId));
    }

    public void SetEnabled(bool val)
    {
        isEnabled = val;
    }

    /// <summary>
    /// Stops listening to the Rewired player; subscribers of the onX fields are kept.
    /// </summary>
    public void RemoveListeners()
    {
        if (rewiredPlayer == null)
        {
            return;
        }

        rewiredPlayer.RemoveInputEventDelegate(OnButton);
        rewiredPlayer.RemoveInputEventDelegate(OnMove);
    }

    protected void OnButton(InputActionEventData data)
    {
        if (!isEnabled)
        {
            return;
        }

        switch (data.actionName)
        {
            case "UISubmit": DoAction(onSubmit); break;
            case "UICancel": DoAction(onCancel); break;
            case "UIStart": DoAction(onStart); break;
            case "UISelect": DoAction(onSelect); break;
            case "UIMoreInfo": DoAction(onMoreInfo); break;
            case "UIPageUp": DoAction(onPageUp); break;
            case "UIPageDown": DoAction(onPageDown); break;
        }
    }

    /// <summary>
    /// A move fires once, on the frame the axis crosses the threshold; holding does not repeat.
    /// </summary>
    protected void OnMove(InputActionEventData data)
    {
        float value = data.GetAxis();
        if (data.actionName == "UIHorizontal")
        {
            CheckMove(move.x, value, onMoveRight, onMoveLeft);
            move.x = value;
        }
        else
        {
            CheckMove(move.y, value, onMoveUp, onMoveDown);
            move.y = value;
        }
    }

    private void CheckMove(float last, float value, Action positive, Action negative)
    {
        if (!isEnabled)
        {
            return;
        }

        if (last < moveThreshold && value >= moveThreshold)
        {
            DoAction(positive);
        }
        else if (last > -moveThreshold && value <= -moveThreshold)
        {
            DoAction(negative);
        }
    }

    private void DoAction(Action action)
    {
        if (action != null)
        {
            action();
        }
    }

    /// <summary>
    /// The Rewired player outlives this component, so its delegates are removed here.
    /// </summary>
    private void OnDestroy()
    {
        RemoveListeners();
    }
}
