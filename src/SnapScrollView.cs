/*
 * Moves the content panel vertically so a target item lines up with the scroll rect. It takes
 * their offset in the scroll rect's local space, zeroes the horizontal part and adjusts by 70% of
 * the target's height.
 */
using UnityEngine;
using UnityEngine.UI;

public class SnapScrollView : MonoBehaviour 
{
	public ScrollRect scrollRect;
    public RectTransform contentPanel;

	public void SnapTo( RectTransform target ) 
	{
        // Layout must be up to date before the positions are read.
        Canvas.ForceUpdateCanvases();
		Vector2 newPos = (Vector2)scrollRect.transform.InverseTransformPoint(contentPanel.position) - (Vector2)scrollRect.transform.InverseTransformPoint(target.position);
		newPos.x = 0f;
		newPos.y -= target.sizeDelta.y * 0.7f;
        contentPanel.anchoredPosition = newPos;
    }
}
