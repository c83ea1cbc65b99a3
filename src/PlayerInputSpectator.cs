/*
 * Turns button presses from one Rewired player's Spectator maps into the onX callbacks. Initialize
 * detaches the previous player, stores the new one, enables its Spectator maps and registers
 * OnButton once per action name. OnButton then maps the action name to its callback. SetEnabled
 * both sets a flag that OnButton checks and toggles the maps, and OnDestroy detaches the
 * delegates.
 */
using System;
using UnityEngine;
using Rewired;

/// <summary>
/// Bridges one Rewired player's spectator actions into C# events, like PlayerInput does for
/// gameplay. The actions live in the player's "Spectator" maps.
/// </summary>
public class PlayerInputSpectator : MonoBehaviour
{
    // Events
    public Action onSwitchTargetUp;
    public Action onSwitchTargetDown;
    public Action onSwitchTarget1;
    public Action onSwitchTarget2;
    public Action onSwitchTarget3;
    public Action onSwitchTarget4;
    public Action onSwitchCameraUp;
    public Action onSwitchCameraDown;
    public Action onSwitchCamera1;
    public Action onSwitchCamera2;
    public Action onSwitchCamera3;
    public Action onHideUI;
    public Action onPauseGame;

    [HideInInspector]
    public Player rewiredPlayer;

    /// <summary>
    /// Checked by OnButton on every event, in addition to the map toggle done in SetEnabled.
    /// </summary>
    private bool isEnabled;

    /// <summary>
    /// Input starts enabled; the pause menu turns it off and on through SetEnabled.
    /// </summary>
    public void Initialize(Player player)
    {
        // Must run before rewiredPlayer is replaced, because removal goes through the stored
        // player; otherwise the earlier player's delegates would stay attached.
        RemoveListeners();
        rewiredPlayer = player;
        if (rewiredPlayer == null)
        {
            // With a null player nothing is registered, and isEnabled keeps its previous value.
            return;
        }

        SetEnabled(true);

        // These names must match the cases in OnButton exactly. An action missing here never
        // reaches OnButton, and one missing there fires nothing.
        string[] actions =
        {
            "SpectatorTargetNext", "SpectatorTargetPrev",
            "SpectatorTarget1", "SpectatorTarget2", "SpectatorTarget3", "SpectatorTarget4",
            "SpectatorCameraNext", "SpectatorCameraPrev",
            "SpectatorCamera1", "SpectatorCamera2", "SpectatorCamera3",
            "SpectatorHideUI", "SpectatorPause"
        };
        foreach (string action in actions)
        {
            rewiredPlayer.AddInputEventDelegate(OnButton, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, action);
        }
    }

    public void SetEnabled(bool val)
    {
        isEnabled = val;
        if (rewiredPlayer != null)
        {
            // Only maps in the "Spectator" category are switched, so the player's other maps keep
            // their state.
            rewiredPlayer.controllers.maps.SetMapsEnabled(val, "Spectator");
        }
    }

    public void RemoveListeners()
    {
        if (rewiredPlayer != null)
        {
            rewiredPlayer.RemoveInputEventDelegate(OnButton);
        }
    }

    protected void OnButton(InputActionEventData data)
    {
        if (!isEnabled)
        {
            return;
        }

        // Next and Prev go to the Up and Down callbacks; any other name matches no case and does
        // nothing.
        switch (data.actionName)
        {
            case "SpectatorTargetNext": DoAction(onSwitchTargetUp); break;
            case "SpectatorTargetPrev": DoAction(onSwitchTargetDown); break;
            case "SpectatorTarget1": DoAction(onSwitchTarget1); break;
            case "SpectatorTarget2": DoAction(onSwitchTarget2); break;
            case "SpectatorTarget3": DoAction(onSwitchTarget3); break;
            case "SpectatorTarget4": DoAction(onSwitchTarget4); break;
            case "SpectatorCameraNext": DoAction(onSwitchCameraUp); break;
            case "SpectatorCameraPrev": DoAction(onSwitchCameraDown); break;
            case "SpectatorCamera1": DoAction(onSwitchCamera1); break;
            case "SpectatorCamera2": DoAction(onSwitchCamera2); break;
            case "SpectatorCamera3": DoAction(onSwitchCamera3); break;
            case "SpectatorHideUI": DoAction(onHideUI); break;
            case "SpectatorPause": DoAction(onPauseGame); break;
        }
    }

    private void DoAction(Action action)
    {
        // A callback nobody subscribed to is null, so a press without a listener is ignored.
        if (action != null)
        {
            action();
        }
    }

    private void OnDestroy()
    {
        RemoveListeners();
    }
}
