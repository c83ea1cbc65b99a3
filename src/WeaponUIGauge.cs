/*
 * Setting progress writes straight to the fill image's fillAmount, which Unity reads as 0 to 1.
 * SetColor tints the fill.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WeaponUIGauge : WeaponUIElement
{
    public Image imageFill;

    private float _progress;
    public float progress
    {
        get { return _progress; }
        set
        {
            _progress = value;
            imageFill.fillAmount = _progress;
        }
    }
    
    public override void SetColor(Color color)
    {
        imageFill.color = color;
    }
}
