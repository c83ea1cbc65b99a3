using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Text part of a weapon display, e.g. ammo left, guard percentage or charge level.
/// </summary>
public class WeaponUIText : WeaponUIElement
{
    public Text text;

    public void SetText(string value)
    {
        text.text = value;
    }

    public override void SetColor(Color color)
    {
        text.color = color;
    }
}
