/*
 * Tracks the selected item in a scroll view and passes each new selection to onSelected listeners.
 * selectedRectTransform reads from that item, so it needs a selection first.
 */
using UnityEngine;
using System;

public class ScrollRectSelectableContent : MonoBehaviour 
{
    [HideInInspector]
    public GameObject selectedObject;

    public RectTransform selectedRectTransform
    {
        get
        {
            return selectedObject.GetComponent<RectTransform>();
        }

    }

    public Action<GameObject> onSelected;

    public void SetSelected( GameObject obj )
    {
        selectedObject = obj;

        if ( onSelected != null ) 
        {
            onSelected( selectedObject );
        }
    }
}
