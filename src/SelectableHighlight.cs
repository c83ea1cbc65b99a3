/*
 * Tints a selectable's images while it is selected or hovered and restores their colors when it is
 * deselected or the pointer leaves. It also reports the highlight to the scroll view tracker when
 * one is set. Either event alone changes the tint, so the pointer leaving unhighlights an item
 * that is still selected.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SelectableHighlight : MonoBehaviour, ISelectHandler, IDeselectHandler, IPointerEnterHandler, IPointerExitHandler
{
	public ScrollRectSelectableContent scrollRectContent;

	[Header("Colors")]
	public Image[] colorableImages;
	public Color colorDefault = Color.white;
	public Color colorSelected = Color.white;

    public void Highlight()
    {
        if ( scrollRectContent != null )
        {
            scrollRectContent.SetSelected( gameObject );
        }

        foreach ( Image image in colorableImages )
        {
			if ( image == null ) 
			{
				continue;
			}

			Color newCol = colorSelected;
			// Keeps each image's own alpha, so only the color changes, not the transparency.
			newCol.a = image.color.a;
			image.color = newCol;
        }
    }

    public void Unhighlight()
    {
		foreach ( Image image in colorableImages )
        {
			if ( image == null ) 
			{
				continue;
			}

			Color newCol = colorDefault;
			newCol.a = image.color.a;
			image.color = newCol;
        }
    }

    public void OnSelect( BaseEventData eventData )
    {
		Highlight();
    }

	public void OnDeselect( BaseEventData eventData )
	{
		Unhighlight();
	}

	public void OnPointerEnter( PointerEventData eventData )
	{
		Highlight();
	}

	public void OnPointerExit( PointerEventData eventData )
	{
		Unhighlight();
	}
}
