using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Selects its target whenever this object is enabled, so a panel opens with a focused control.
/// </summary>
public class FocusOnEnable : MonoBehaviour
{
    public GameObject target;
    public EventSystem eventSystem;

    void OnEnable()
    {
        // The event system is handed in by OptionsManager; without one the current one is used.
        if (eventSystem != null)
        {
            Utility.SelectButton(target, eventSystem);
        }
        else
        {
            Utility.SelectButton(target);
        }
    }
}
