/*
 * Scales this RectTransform uniformly once at Start so it covers the target, using the larger of
 * the two size ratios times 1.5.
 */
using UnityEngine;

public class ScaleToParent : MonoBehaviour
{
    public RectTransform target;

    private void Start()
    {
        Scale();
    }

    private void Scale()
    {
        RectTransform rect = GetComponent<RectTransform>();
        float width = rect.sizeDelta.x;
        float height = rect.sizeDelta.y;

        float scaleX = target.sizeDelta.x / width;
        float scaleY = target.sizeDelta.y / height;

        Vector3 newScale = Vector3.one;
        // For example, own size 100x100 and target 200x150 give ratios 2 and 1.5, so both axes
        // scale by 3.
        newScale.x = Mathf.Max(scaleX, scaleY) * 1.5f;
        newScale.y = Mathf.Max(scaleX, scaleY) * 1.5f;
        rect.localScale = newScale;
    }
}
