using UnityEngine;

/// <summary>
/// Controls options panel: gamepad layout (A, B or C) and mouse sensitivity. Outside a match the
/// layout is saved as the default for new games; from the pause menu it changes only the layout of
/// the player who opened the options.
/// </summary>
public class ControlSettings : MonoBehaviour
{
    public bool saveGamepadSettingsAsDefault = true;

    [Header("Options")]
    public OptionsTrigger optionGamepadLayout;      // actualValues 0, 1, 2 = GamepadA, B, C
    public OptionsTrigger optionMouseSensitivity;   // actualValues are the sensitivities

    private void Start()
    {
        optionGamepadLayout.onChangeValue += OnChangeGamepadLayout;
        optionMouseSensitivity.onChangeValue += OnChangeMouseSensitivity;
    }

    private void OnEnable()
    {
        LoadSettings();
    }

    public void LoadSettings()
    {
        int layoutIndex = Settings.GamepadControlMode;
        if (!saveGamepadSettingsAsDefault && GameSession.Started)
        {
            layoutIndex = Settings.GetGamepadControlIndex(GameSession.Instance.GetControlLayout(GetPlayerNumber()));
        }
        optionGamepadLayout.SetIndex(System.Array.IndexOf(optionGamepadLayout.actualValues, layoutIndex));

        // The cycler shows the listed sensitivity closest to the saved one.
        float sensitivity = Settings.MouseSensitivity;
        int[] values = optionMouseSensitivity.actualValues;
        int closest = 0;
        for (int i = 1; i < values.Length; i++)
        {
            if (Mathf.Abs(values[i] - sensitivity) < Mathf.Abs(values[closest] - sensitivity))
                closest = i;
        }
        optionMouseSensitivity.SetIndex(closest);
    }

    private void OnChangeGamepadLayout(int index, int value)
    {
        if (saveGamepadSettingsAsDefault)
        {
            PlayerPrefs.SetInt("Settings.indexControlMode", value);
            PlayerPrefs.Save();
        }
        else if (GameSession.Started)
        {
            // A keyboard player keeps its layout; the gamepad maps follow when controls come back.
            int playerNumber = GetPlayerNumber();
            if (GameSession.Instance.GetControlLayout(playerNumber) != "Keyboard")
                GameSession.Instance.SetControlLayout(playerNumber, Settings.GetGamepadControlName(value));
        }
    }

    private void OnChangeMouseSensitivity(int index, int value)
    {
        PlayerPrefs.SetFloat("Settings.mouseSensitivity", value);
        PlayerPrefs.Save();
    }

    private int GetPlayerNumber()
    {
        OptionsPopup popup = GetComponentInParent<OptionsPopup>();
        return popup != null ? popup.playerNumber : 1;
    }
}
