using UnityEngine;

public class UIGamePlayerWeapons : MonoBehaviour
{
    public RectTransform weaponUIRoot;

    /// <summary>
    /// Takes the player's weapon but does not build any UI for it yet.
    /// </summary>
    public void Initialize(PlayerWeapon playerWeapon)
    {
    }
}
