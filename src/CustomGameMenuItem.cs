/*
 * Base menu row that turns previous, next and select requests into clicks on its assigned buttons;
 * each request is skipped when its button is unassigned, and subclasses override all three.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomGameMenuItem : MonoBehaviour
{
    public RectTransform rectTransform;
    public Button prevButton;
    public Button nextButton;
    public Button selectButton;

    public virtual void PrevItem()
    {
        if (prevButton != null)
        {
            prevButton.onClick.Invoke();
        }
    }

    public virtual void NextItem()
    {
        if (nextButton != null)
        {
            nextButton.onClick.Invoke();
        }
    }

    public virtual void Select()
    {
        if (selectButton != null)
        {
            selectButton.onClick.Invoke();
        }
    }

}
