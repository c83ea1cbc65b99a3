/*
 * Moves the warning panel under the horizontal or vertical parent when the split-screen layout
 * changes; any string other than "horizontal" or "vertical" leaves it where it is.
 */
using UnityEngine;

public class SplitScreenUIObjects : MonoBehaviour
{
    public GameObject warningPanel;

    public GameObject HorizontalParent;
    public GameObject VerticalParent;

    public void OnSplitRelocate(string split)
    {
        switch (split)
        {
            case "horizontal":
                RelocateHorizontal();
                break;
            case "vertical":
                RelocateVertical();
                break;
        }
    }

    public void RelocateHorizontal()
    {
        warningPanel.transform.SetParent(HorizontalParent.transform);
        warningPanel.transform.position = HorizontalParent.transform.position;
        warningPanel.transform.rotation = HorizontalParent.transform.rotation;
        // SetParent keeps world scale by adjusting local scale, so the scale is reset to one to
        // match the new parent.
        warningPanel.transform.localScale = Vector3.one;
        // First sibling puts the panel at the start of the parent's child order, so later siblings
        // draw over it.
        warningPanel.transform.SetAsFirstSibling();

    }

    public void RelocateVertical()
    {
        warningPanel.transform.SetParent(VerticalParent.transform);
        warningPanel.transform.position = VerticalParent.transform.position;
        warningPanel.transform.rotation = VerticalParent.transform.rotation;
        warningPanel.transform.localScale = Vector3.one;
        warningPanel.transform.SetAsFirstSibling();
    }
}
