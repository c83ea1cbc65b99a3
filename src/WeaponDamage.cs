/*
 * Holds attack settings for the five directions, each with animation names, health and stability
 * damage, knockback, hit lag and a power-attack flag.
 */
using System;
using UnityEngine;

public class WeaponDamage : WeaponComponent
{
    [Serializable]
    public struct Damage
    {
        public string[] attackAnims;
        public float healthDamage;
        public float stabilityDamage;
        public float knockback;
        public float hitLag;
        public bool isPowerAttack;

        public int attackAnimCount { get => attackAnims.Length; }
        /// <summary>
        /// Throws on an empty or null array.
        /// </summary>
        public string attackAnim { get => attackAnims[0]; }
    }

    public Damage neutralAttack;
    public Damage forwardAttack;
    public Damage backAttack;
    public Damage leftAttack;
    public Damage rightAttack;
}
