/*
 * Tracks a regenerating poise value that hits drain, and uses it to decide how the character
 * reacts to each hit. ApplyDamage computes the new value and pushes it through UpdateValue to the
 * change listeners. It then reports the raw damage and picks a reaction on PlayerMovement: a light
 * hit, a stagger below threshold, or a knockback once depleted. A hit switches regeneration off
 * until AllowRegen is called, and FixedUpdate adds a per-step amount back up to maxValue.
 */
using UnityEngine;
using System;

public class PlayerPoise : MonoBehaviour
{
	[Tooltip("Maximum value for this entity.")]
	public float maxValue;
	[Tooltip("Regenerated value per second.")]
	public float regenRate;
	[Tooltip("Used during certain attacks.")]
	public bool isHyperArmorActive;

	public Action<float> OnValueChanged;
	public Action<float,float> OnValueChangedWithDelta;
	public Action<float, Vector3> OnValueChangedWithDirection;

	[HideInInspector] public float threshold;
	[HideInInspector] public bool canRegen;

	private float currentValue;

	private PlayerWeapon playerWeapon;

	public float Current { get { return currentValue; } private set { currentValue = value; } }
	public float CurrentPercent { get { return Mathf.Clamp01(currentValue / maxValue); } }
	public string CurrentPercentString { get { return string.Format ("{0:0%}", CurrentPercent); } }
	public bool Depleted { get { return Current <= 0f; } }

	public void Start ()
	{
		Reset();
		canRegen = true;

		playerWeapon = Utility.GetComponent<PlayerWeapon>( this.gameObject );
		// Converts the per-second rate into a per-physics-step amount, because FixedUpdate adds it
		// once per step: 10 per second with a 0.02 s step gives 0.2. Running this again would
		// shrink it further.
		regenRate = regenRate / (1f/Time.fixedDeltaTime);
	}

	public void Reset ()
	{
		UpdateValue(maxValue, Vector3.zero);
	}

	public void AllowRegen ()
	{
		canRegen = true;
	}

	/// <summary>
	/// Blocking with the active weapon, or hyper armor, turns the hit into zero, and negative
	/// damage is clamped to zero so it cannot raise the value. There is no lower bound: Current 50
	/// and damage 70 returns -20, which reads as Depleted.
	/// </summary>
	public float CalculateResult ( float damage )
	{
		float result = damage;

		if(playerWeapon.GetActiveWeapon() != null)
		{
			WeaponBlocking block = playerWeapon.GetActiveWeapon().Get<WeaponBlocking>();
			if(block != null && block.isBlocking)
			{
				result = 0f;
			}
		}

		if(isHyperArmorActive)
		{
			result = 0f;
		}

		result = Mathf.Clamp(result, 0f, float.PositiveInfinity);
		return Current - result;
	}

	public void UpdateValue ( float value, Vector3 direction )
	{
		Current = value;
		if(OnValueChanged != null) OnValueChanged.Invoke( Current );
		if(OnValueChangedWithDirection != null) OnValueChangedWithDirection.Invoke( Current, direction );
	}

	public void ApplyDamage ( GameObject originObject, float damage, float knockback, Vector3 direction )
	{
		UpdateValue( CalculateResult(damage), direction );
		// Listeners receive the damage as passed in, not the amount left after blocking or armor.
		if(OnValueChangedWithDelta != null) OnValueChangedWithDelta.Invoke( Current, damage );
		ApplyEffects( originObject, damage, knockback, direction );
	}

	public void ApplyBonus ( float absoluteBonus, float relativeBonus )
	{
		// The relative bonus applies before the absolute one and the result is floored: 100 with
		// 0.1 and 5.5 gives 115.5, then 115. Current is filled to the new maximum without firing
		// any listener.
		maxValue = maxValue * (1f+relativeBonus);
		maxValue = maxValue + absoluteBonus;
		maxValue = Mathf.Floor(maxValue);
		Current = maxValue;
	}

	private void ApplyEffects ( GameObject originObject, float damage, float knockback, Vector3 direction)
	{
		PlayerMovement movement = GetComponent<PlayerMovement>();
		if(movement != null)
		{
			canRegen = false;

			if(Current > 0f)
			{
				if(Current < threshold)
				{
					if(playerWeapon.GetActiveWeapon() != null)
					{
						WeaponBlocking block = playerWeapon.GetActiveWeapon().Get<WeaponBlocking>();
						if(block != null && block.isBlocking)
						{
							return;
						}
					}

					movement.Stagger( originObject, direction, knockback ); //KNOCKBACK, STAGGER

					movement.PlayFXHitHeavy();
				}
				else
				{
					movement.Damage();
					if(GetComponent<PlayerHealth>().isGuardFraming)
					{
						movement.PlayFXBlock();
					}
					else movement.PlayFXHit();
				}
			}
			else // DEPLETED
			{
				movement.Knockback( originObject, direction, knockback );//KNOCKBACK

				movement.PlayFXHitBreak();
			}
		}
	}

	private void FixedUpdate ()
	{
		if(!canRegen) return;
		if(currentValue >= maxValue) return;

		currentValue += regenRate;
		currentValue = Mathf.Clamp(currentValue, 0f, maxValue);

		if(OnValueChanged != null) OnValueChanged.Invoke( Current );
	}
}
