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

    #region Subscriptions
    /// <summary>
    /// Select and pointer enter can both fire, each adding one handler; the matching exits remove
    /// them one at a time.
    /// </summary>
    private void Subscribe()
    {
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
        Subscribe();
    }

    // Called when unfocused.
    public void OnDeselect(BaseEventData eventData)
    {
        Unsubscribe();
    }

    // Called when the mouse cursor enters the selectable area.
    public void OnPointerEnter(PointerEventData eventData)
    {
        Subscribe();
    }

    // Called when the mouse cursor exits the selectable area.
    public void OnPointerExit(PointerEventData eventData)
    {
        Unsubscribe();
    }
    #endregion
}
