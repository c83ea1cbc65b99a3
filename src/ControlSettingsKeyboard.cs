using UnityEngine;
using Rewired;

/// <summary>
/// Keyboard and mouse rebinding. One row's PollForInput listens on the keyboard and the mouse map
/// at once; the first element pressed takes the action, and its old binding on the other device is
/// removed, so the action keeps a single binding.
/// </summary>
public class ControlSettingsKeyboard : MonoBehaviour
{
    public PopupPollForInput popupPollForInput;
    public float inputPollTimeout = 5f;

    // Read by the popup's countdown bar.
    public InputMapper keyboardMapper = new InputMapper();
    private InputMapper mouseMapper = new InputMapper();

    private OptionsTriggerKeyboard pollingTrigger;
    private InputMapper.Context keyboardContext;
    private InputMapper.Context mouseContext;

    /// <summary>
    /// The keyboard and mouse belong to the system player, in its Default maps.
    /// </summary>
    public ControllerMap keyboardMap
    {
        get { return ReInput.players.GetSystemPlayer().controllers.maps.GetMap(ControllerType.Keyboard, 0, "Default", "Default"); }
    }

    public ControllerMap mouseMap
    {
        get { return ReInput.players.GetSystemPlayer().controllers.maps.GetMap(ControllerType.Mouse, 0, "Default", "Default"); }
    }

    private void Awake()
    {
        keyboardMapper.InputMappedEvent += data => RemoveBinding(mouseMap, mouseContext);
        mouseMapper.InputMappedEvent += data => RemoveBinding(keyboardMap, keyboardContext);
        keyboardMapper.StoppedEvent += OnStopped;
        mouseMapper.StoppedEvent += OnStopped;
    }

    public void PollForInput(OptionsTriggerKeyboard trigger, InputMapper.Context keyboard, InputMapper.Context mouse)
    {
        keyboardMapper.Stop();
        mouseMapper.Stop();

        pollingTrigger = trigger;
        keyboardContext = keyboard;
        mouseContext = mouse;

        // Menu actions are off while listening, so the key pressed is not also read as a menu
        // command (Escape would leave the options).
        SetMenuMapsEnabled(false);

        keyboardMapper.options.timeout = inputPollTimeout;
        mouseMapper.options.timeout = inputPollTimeout;
        keyboardMapper.Start(keyboard);
        mouseMapper.Start(mouse);

        popupPollForInput.Show(trigger.textLabel.text);
    }

    private void RemoveBinding(ControllerMap map, InputMapper.Context context)
    {
        if (context.actionElementMapToReplace != null)
        {
            map.DeleteElementMap(context.actionElementMapToReplace.id);
        }
    }

    /// <summary>
    /// Whichever mapper stops first (mapped or timed out) ends the poll for both.
    /// </summary>
    private void OnStopped(InputMapper.StoppedEventData data)
    {
        if (pollingTrigger == null)
        {
            return;
        }

        OptionsTriggerKeyboard trigger = pollingTrigger;
        pollingTrigger = null;
        keyboardMapper.Stop();
        mouseMapper.Stop();

        // After this frame's input events, so the key just bound (Escape) is not also read as a menu command.
        LeanTween.delayedCall(0F, () => SetMenuMapsEnabled(true));
        trigger.UpdateUI();
        popupPollForInput.Hide();
    }

    private void SetMenuMapsEnabled(bool val)
    {
        foreach (Player player in ReInput.players.GetPlayers(true))
        {
            player.controllers.maps.SetMapsEnabled(val, "Menu");
        }
    }
}
