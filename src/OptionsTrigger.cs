using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Cycles through a fixed list of options; displayValues and actualValues are parallel and must
/// have equal length.
/// </summary>
public class OptionsTrigger : MonoBehaviour, ISelectHandler, IDeselectHandler, IPointerEnterHandler, IPointerExitHandler
{

    [Header("Data")]
    public string[] displayValues;
    public int[] actualValues;

    [Header("User Interface")]
    public Text text;
    public Button next;
    public Button previous;

    [Header("Input")]
    public PlayerInputUI playerInputUI;

    /// <summary>
    /// Passes the list index and the mapped value, in that order.
    /// </summary>
    public System.Action<int, int> onChangeValue;

    private int selectedIndex;
    private bool selected;
    private bool hovered;

    /// <summary>
    /// Engine value for the current choice, not the list position.
    /// </summary>
    public int Value
    {
        get { return actualValues[selectedIndex]; }
    }

    #region Subscriptions
    private void Subscribe()
    {
        // Left/right input is tied to the buttons only while this control is selected or hovered,
        // so one move never changes several options. Removed first, so a control both selected
        // and hovered is tied once.
        Unsubscribe();
        if (previous != null) playerInputUI.onMoveLeft += previous.onClick.Invoke;
        if (next != null) playerInputUI.onMoveRight += next.onClick.Invoke;
    }

    private void Unsubscribe()
    {
        if (previous != null) playerInputUI.onMoveLeft -= previous.onClick.Invoke;
        if (next != null) playerInputUI.onMoveRight -= next.onClick.Invoke;
    }
    #endregion

    /// <summary>
    /// Clamps out-of-range input, e.g. -1 becomes 0, and does not raise onChangeValue, so loading
    /// state never marks a preset as Custom.
    /// </summary>
    public void SetIndex(int index)
    {
        selectedIndex = index;

        if (selectedIndex < 0)
            selectedIndex = 0;

        if (selectedIndex >= displayValues.Length)
            selectedIndex = displayValues.Length - 1;

        text.text = displayValues[selectedIndex];
    }

    #region Triggers
    public void Prev()
    {
        // Wraps past the first entry to the last.
        selectedIndex--;
        if (selectedIndex < 0)
            selectedIndex = displayValues.Length - 1;

        SetSelected();
    }

    public void Next()
    {
        selectedIndex++;
        if (selectedIndex >= displayValues.Length)
            selectedIndex = 0;

        SetSelected();
    }

    private void SetSelected()
    {
        text.text = displayValues[selectedIndex];
        if (onChangeValue != null)
            onChangeValue(selectedIndex, actualValues[selectedIndex]);
    }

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
