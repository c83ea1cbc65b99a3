using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scrolls vertically so that the selected item is visible.
/// </summary>
public class ScrollRectAutoMove : MonoBehaviour
{
    public float scrollMargin;
    public ScrollRect scrollRect;
    public ScrollRectSelectableContent scrollRectContent;

    void Awake()
    {
        scrollRectContent.onSelected += OnSelected;
    }

    public void OnSelected( GameObject selectedObject )
    {
        // This is the rect of the item stored by SetSelected, which should be the same object
        // passed in.
        RectTransform rectTransform = scrollRectContent.selectedRectTransform;

        // scroll content height 
        var contentHeight = scrollRect.content.rect.height;
        // scroll viewport height
        var viewportHeight = scrollRect.viewport.rect.height;
        // selected item y position
        var selectedItemY = selectedObject.transform.localPosition.y;
        
        // get selected item top and bottom edge in terms of localPosition
        var selectedTop = selectedItemY + rectTransform.rect.height / 2f;
        // Working out the edges as centre ± half the height assumes a middle pivot.
        var selectedBottom = selectedItemY - rectTransform.rect.height / 2f;

        // the content area is larger than the viewport
        // and we have to calculate the position based on the y value of normalized scroll position. 
        // ( take into account the empty space above/below the viewport-visible section of the content area )

        // full formula = (contentHeight - viewportHeight) * scrollValue - contentHeight
        var viewportSize = (contentHeight - viewportHeight);
        
        var viewportPosY = viewportSize * scrollRect.normalizedPosition.y;
        
        var viewportBot = viewportPosY - contentHeight;        
        var viewportTop = viewportBot + viewportHeight;

        if ( selectedTop > viewportTop)
        {
            // if the top edge is higher than the viewport top, reveal it
            var diff = (selectedTop - viewportHeight) + (rectTransform.rect.height * scrollMargin);

            var normalValue = ( diff + contentHeight ) / viewportSize;
            // Setting x to 0 also resets any horizontal scroll.
            scrollRect.normalizedPosition = new Vector2(0f, Mathf.Clamp01( normalValue ) );
        }
        else if ( selectedBottom < viewportBot )
        {
            // if the bottom edge is lower than the viewport bottom, reveal it
            var diff = selectedBottom - (rectTransform.rect.height * scrollMargin);

            var normalValue = ( diff + contentHeight ) / viewportSize;
            scrollRect.normalizedPosition = new Vector2(0f, Mathf.Clamp01( normalValue ) );
        }
    }
}
