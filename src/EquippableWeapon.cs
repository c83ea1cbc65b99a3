using UnityEngine;

/// <summary>
/// A weapon item: hand, shoulder, back or internal. Its stats are read from the components on its
/// prefab, so the garage always shows what the weapon really does.
/// </summary>
public class EquippableWeapon : Equippable
{
	[Header("Weapon Values")]
	public float weight;

	[Header("Placement")]
	[Tooltip("Use rotationLeft / rotationRight instead of the prefab's own rotation.")]
	public bool forceOverrideRotation;
	public Vector3 rotationLeft;
	public Vector3 rotationRight;
	[Tooltip("Use positionLeft / positionRight instead of the prefab's own position.")]
	public bool forceOverridePosition;
	public Vector3 positionLeft;
	public Vector3 positionRight;

	[Header("Shoulder Weapons")]
	public GameObject shoulderObjectLeft;
	public GameObject shoulderObjectRight;

	/// <summary>
	/// Health damage of one hit: every melee attack direction and every projectile of the weapon.
	/// Entries of 0 are unused attacks and are left out.
	/// </summary>
	public StatRange GetDamageRange()
	{
		StatRange range = new StatRange();
		foreach (WeaponDamage damage in equippablePrefab.GetComponentsInChildren<WeaponDamage>())
		{
			range.Include(damage.neutralAttack.healthDamage);
			range.Include(damage.forwardAttack.healthDamage);
			range.Include(damage.backAttack.healthDamage);
			range.Include(damage.leftAttack.healthDamage);
			range.Include(damage.rightAttack.healthDamage);
		}
		foreach (WeaponProjectile projectile in equippablePrefab.GetComponentsInChildren<WeaponProjectile>())
		{
			range.Include(projectile.healthDamagePerProjectile);
		}
		return range;
	}

	public StatRange GetAmmunitionRange()
	{
		StatRange range = new StatRange();
		foreach (WeaponAmmunition ammunition in equippablePrefab.GetComponentsInChildren<WeaponAmmunition>())
		{
			range.Include(ammunition.ammoMax);
		}
		return range;
	}

	public StatRange GetDurabilityRange()
	{
		StatRange range = new StatRange();
		foreach (WeaponDurability durability in equippablePrefab.GetComponentsInChildren<WeaponDurability>())
		{
			range.Include(durability.maxValue);
		}
		return range;
	}

	/// <summary>
	/// Lowest and highest of the values included. Values of 0 or less count as absent, and an empty
	/// range shows as "--" with Max 0.
	/// </summary>
	public struct StatRange
	{
		public float Min;
		public float Max;
		public int Count;

		public void Include(float value)
		{
			if (value <= 0f)
			{
				return;
			}
			if (Count == 0 || value < Min)
			{
				Min = value;
			}
			if (Count == 0 || value > Max)
			{
				Max = value;
			}
			Count++;
		}

		/// <summary>
		/// Whole numbers: "40", or "10 - 40" when the values differ.
		/// </summary>
		public override string ToString()
		{
			if (Count == 0)
			{
				return "--";
			}
			if (Mathf.RoundToInt(Min) == Mathf.RoundToInt(Max))
			{
				return Mathf.RoundToInt(Max).ToString();
			}
			return Mathf.RoundToInt(Min) + " - " + Mathf.RoundToInt(Max);
		}
	}
}
