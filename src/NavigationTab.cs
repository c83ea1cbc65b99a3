/*
 * Shows a tab's pointer indicator only when TogglePointer has switched it on and the tab is
 * neither selected nor hovered. Selecting or hovering hides it. Leaving either state restores the
 * wanted state unless the other state still holds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class NavigationTab : MonoBehaviour, ISelectHandler, IDeselectHandler, IPointerEnterHandler, IPointerExitHandler
{
	public GameObject pointerIndicator;
	bool currentState;
	bool selected;
	bool hovered;

	public Button button
	{
		get
		{
			// Looked up on each access rather than cached.
			return GetComponent<Button>();
		}
	}

	public void TogglePointer( bool val )
	{
		if ( pointerIndicator == null )
		{
			return;
		}

		pointerIndicator.SetActive( val );
		currentState = val;
	}

    public void OnSelect( BaseEventData eventData )
    {
		selected = true;
		if (pointerIndicator != null) 
		{
			pointerIndicator.SetActive( false );
		}
    }

	public void OnDeselect( BaseEventData eventData )
	{
		selected = false;
		if ( pointerIndicator != null )
		{
			pointerIndicator.SetActive( currentState && !hovered );
		}
	}

	public void OnPointerEnter( PointerEventData eventData )
	{
		hovered = true;
		if ( pointerIndicator != null )
		{
			pointerIndicator.SetActive( false );
		}
	}

	public void OnPointerExit( PointerEventData eventData )
	{
		hovered = false;
		if ( pointerIndicator != null )
		{
			pointerIndicator.SetActive( currentState && !selected );
		}
	}
}
