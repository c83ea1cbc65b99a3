/*
 * Shows and rebinds one action's key. PollForInput builds two InputMapper contexts, one for
 * keyboard and one for mouse, each aimed at the binding to replace, and hands them to
 * ControlSettingsKeyboard to listen for input. UpdateUI shows the bound element's name, preferring
 * a mouse binding, then a keyboard binding, and otherwise "--".
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class OptionsTriggerKeyboard : MonoBehaviour
{
    [Header("User Interface")]
    public Text textLabel;
    public Text textValue;

    [Header("Input Mapping")]
    public ControlSettingsKeyboard controlSettings;
    public int actionId;
    /// <summary>
    /// The half of an axis action this row binds; only element maps that ShowInField accepts for
    /// this range are matched.
    /// </summary>
    public AxisRange axisRange = AxisRange.Positive;

    public void PollForInput()
    {
        var keyboardContext = new InputMapper.Context
        {
            actionId = actionId,
            actionRange = axisRange,
            controllerMap = controlSettings.keyboardMap,
            actionElementMapToReplace = GetElementMap(controlSettings.keyboardMap, actionId, axisRange)
        };

        var mouseContext = new InputMapper.Context
        {
            actionId = actionId,
            actionRange = axisRange,
            controllerMap = controlSettings.mouseMap,
            actionElementMapToReplace = GetElementMap(controlSettings.mouseMap, actionId, axisRange)
        };

        controlSettings.PollForInput(this, keyboardContext, mouseContext);
    }

    public void SetValue(string displayedValue)
    {
        textValue.text = displayedValue.ToUpper();
    }

    #region Mapping
    public void UpdateUI()
    {
        // The mouse map is checked first, so when both devices have a binding the mouse name is
        // the one shown.
        ActionElementMap mouseMap = GetElementMap(controlSettings.mouseMap, actionId, axisRange);
        if (mouseMap != null)
        {
            SetValue(mouseMap.elementIdentifierName);
            return;
        }

        ActionElementMap keyboardMap = GetElementMap(controlSettings.keyboardMap, actionId, axisRange);
        if (keyboardMap != null)
        {
            SetValue(keyboardMap.elementIdentifierName);
            return;
        }

        SetValue("--");
    }

    /// <summary>
    /// Returns the first element map for the action that ShowInField accepts for the range, or null
    /// if none match.
    /// </summary>
    private ActionElementMap GetElementMap(ControllerMap controllerMap, int actionId, AxisRange axisRange)
    {
        var maps = controllerMap.GetElementMapsWithAction(actionId);
        foreach (ActionElementMap map in maps)
        {
            if (map.ShowInField(axisRange))
            {
                return map;
            }
        }
        return null;
    }

    /// <summary>
    /// Refreshing each time the row is shown makes bindings changed elsewhere appear.
    /// </summary>
    private void OnEnable()
    {
        UpdateUI();
    }
    #endregion
}
