using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Lets the submit input click a button, but only while it is focused or hovered.
/// </summary>
public class OptionsTriggerButton : MonoBehaviour, ISelectHandler, IDeselectHandler, IPointerEnterHandler, IPointerExitHandler
{

    [Header("User Interface")]
    public Button button;

    [Header("Input")]
    public PlayerInputUI playerInputUI;

    private bool selected;
    private bool hovered;

    #region Subscriptions
    /// <summary>
    /// Select and pointer enter can both fire; the handler is removed first, so it is added once,
    /// and it stays until the button is neither selected nor hovered.
    /// </summary>
    private void Subscribe()
    {
        Unsubscribe();
        playerInputUI.onSubmit += Submit;
    }

    private void Unsubscribe()
    {
        playerInputUI.onSubmit -= Submit;
    }
    #endregion

    public void Submit()
    {
        button.onClick.Invoke();
    }

    #region Triggers
    // Called when selected (click or navigation).
    public void OnSelect(BaseEventData eventData)
    {
        selected = true;
        Subscribe();
    }

    // Called when unfocused.
    public void OnDeselect(BaseEventData eventData)
    {
        selected = false;
        if (!hovered) Unsubscribe();
    }

    // Called when the mouse cursor enters the selectable area.
    public void OnPointerEnter(PointerEventData eventData)
    {
        hovered = true;
        Subscribe();
    }

    // Called when the mouse cursor exits the selectable area.
    public void OnPointerExit(PointerEventData eventData)
    {
        hovered = false;
        if (!selected) Unsubscribe();
    }
    #endregion
}
