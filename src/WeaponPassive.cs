/*
 * Data-only passive bonus: a type plus absolute and relative amounts; the Range attribute limits
 * relativeBonus only in the Inspector.
 */
using UnityEngine;

public class WeaponPassive : MonoBehaviour
{
    public enum Type { Ammo, Health, Stability, Boost, FowardMovement, BackwardMovement, SidewardMovement, QuickBoostStrength, JumpBoostStrength, Invulnerability, InfiniteAmmo, Defelction }

    public Type type;

    public float absoluteBonus;

    [Range(-5, 5)]
    public float relativeBonus;
}
