/*
 * Shows the weapon's icon, keeping the image's height and scaling the width to the icon's aspect
 * ratio.
 */
using UnityEngine;

using UnityEngine.UI;

public class WeaponUISprite : WeaponUIElement
{
    public Image image;

    public override void Initialize(WeaponUI weaponUI)
    {
        base.Initialize(weaponUI);

        // A 200x100 icon in a 50-high image gives a scale of 0.5 and a size of 100x50.
        float scale = image.rectTransform.sizeDelta.y / baseWeaponUI.baseWeapon.icon.rect.size.y;
        Vector2 sizeDelta = Vector2.zero;
        sizeDelta.x = baseWeaponUI.baseWeapon.icon.rect.size.x * scale;
        sizeDelta.y = baseWeaponUI.baseWeapon.icon.rect.size.y * scale;

        image.sprite = baseWeaponUI.baseWeapon.icon;
        image.rectTransform.sizeDelta = sizeDelta;
    }

    public override void SetColor(Color color)
    {
        image.color = color;
    }
}
