/*
 * Routes a mech's weapon input, from player buttons or AI calls, to the weapons in its four slots,
 * and tracks which slot is active. Initialize caches sibling components, builds the type pools
 * from the slots and subscribes to the input events; it must run before any press arrives. Presses
 * pass shared guards and the input buffer before a slot is activated and its WeaponControl
 * triggered. The AI methods pick a weapon from a pool and send it down the same press path, while
 * lock targets and ammo bonuses fan out to each filled slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game;

public class PlayerWeapon : MonoBehaviour 
{
	public enum ActiveWeapon { Left, Right, Back, Shoulder, Internal, None }

	[HideInInspector] public WeaponBase weaponLeft;
	[HideInInspector] public WeaponBase weaponRight;
	[HideInInspector] public WeaponBase weaponShoulder;
	[HideInInspector] public WeaponBase weaponBack;
	/// <summary>
	/// These weapons are not in weaponPool or any type pool, so no AI selection, lock-on or ammo
	/// bonus here reaches them.
	/// </summary>
	[HideInInspector] public List<WeaponBase> weaponInternal;
	[HideInInspector] public MechProfile mechProfile;

	private PlayerInput playerInput;
	private PlayerInputBuffer playerInputBuffer;
	private PlayerHealth playerHealth;
	private PlayerAnimation playerAnim;

	public ActiveWeapon activeWeapon;
	/// <summary>
	/// Only SetActiveWeapon writes this; GetActiveWeaponRoot reads the enum, not this field.
	/// </summary>
	public WeaponBase activeWeaponBase;
	public Transform lockTarget;
	[SerializeField]private bool allowInput;

	/// <summary>
	/// Initialize rebuilds this from the four slots in the order left, right, shoulder, back, with
	/// empty slots kept as null entries.
	/// </summary>
	[SerializeField] public List<WeaponBase> weaponPool;
	[SerializeField] public List<WeaponBase> meleeWeaponPool;
	[SerializeField] public List<WeaponBase> rangedWeaponPool;
	[SerializeField] public List<WeaponBase> blockWeaponPool;
	[SerializeField] public List<WeaponBase> parryWeaponPool;

	private bool cheatInfiniteAmmo;

	public void Initialize ()
	{
		playerInput = Utility.GetComponent<PlayerInput>( this.gameObject );
		playerInputBuffer = Utility.GetComponent<PlayerInputBuffer>( this.gameObject );
		playerHealth = Utility.GetComponent<PlayerHealth>( this.gameObject );
		playerAnim = Utility.GetComponent<PlayerAnimation>( this.gameObject );
		
		SortWeaponPools();
		
		BindControls();

		allowInput = true;
	}

	private void SortWeaponPools ()
	{
		weaponPool = new List<WeaponBase>();
		weaponPool.Add(weaponLeft);
		weaponPool.Add(weaponRight);
		weaponPool.Add(weaponShoulder);
		weaponPool.Add(weaponBack);

		// Ranged and Missile results are joined, and duplicates are removed only within one call.
		// A weapon typed Ranged on one axis and Missile on the other therefore appears twice and
		// is twice as likely to be picked by AI_UseRangedWeapon.
		rangedWeaponPool = SortWeaponPool(WeaponBase.WeaponType.Ranged);
		rangedWeaponPool.AddRange(SortWeaponPool(WeaponBase.WeaponType.Missile));

		meleeWeaponPool = SortWeaponPool(WeaponBase.WeaponType.Melee);
		blockWeaponPool = SortWeaponPool(WeaponBase.WeaponType.Blocking);
		parryWeaponPool = SortWeaponPool(WeaponBase.WeaponType.Parrying);
	}

	/// <summary>
	/// Collects the weapons whose main or secondary type matches, skipping empty slots and weapons
	/// already added, so one weapon mounted in two slots is listed once.
	/// </summary>
	private List<WeaponBase> SortWeaponPool ( WeaponBase.WeaponType targetType )
	{
		List<WeaponBase> list = new List<WeaponBase>();
		for(int i = 0; i < weaponPool.Count; i++)
		{
			WeaponBase target = weaponPool[i];
			if(target != null && !list.Contains(target))
			{
				if(target.mainWeaponType == targetType || target.secondaryWeaponType == targetType )
				{
					list.Add( target );
				}
			}
		}
		return list;
	}
	
	/// <summary>
	/// The checks are not exclusive: if one weapon sits in several slots, the last match wins,
	/// shoulder over back over left over right. A weapon in no slot leaves activeWeapon unchanged
	/// but still replaces activeWeaponBase.
	/// </summary>
	public void SetActiveWeapon ( WeaponBase weapon )
	{
		activeWeaponBase = weapon;

		if(weapon == weaponRight)
			activeWeapon = ActiveWeapon.Right;
		if(weapon == weaponLeft )
			activeWeapon = ActiveWeapon.Left;
		if(weapon == weaponBack )
			activeWeapon = ActiveWeapon.Back;
		if(weapon == weaponShoulder )
			activeWeapon = ActiveWeapon.Shoulder;
	}
	
	/// <summary>
	/// Returns the weapon that actually acts: the active slot's weapon or, when it is
	/// transformable, its current mode.
	/// </summary>
	public WeaponBase GetActiveWeapon ()
	{
		return GetActiveWeapon( GetActiveWeaponRoot() );
	}

	/// <summary>
	/// The player's clip events arrive on the Animator's object; they go to the active weapon's
	/// animation, which passes them on to its components (and a transformable's active mode).
	/// </summary>
	private void OnAnimationEvent ( string eventName )
	{
		WeaponBase weapon = GetActiveWeaponRoot();
		if(weapon != null && weapon.Get<WeaponAnimation>() != null)
			weapon.Get<WeaponAnimation>().OnAnimationEvent(eventName);
	}

	public WeaponBase GetActiveWeaponRoot ()
	{
		if(activeWeapon == ActiveWeapon.Left)
			return weaponLeft;
		
		if(activeWeapon == ActiveWeapon.Right )
			return weaponRight;
		
		if(activeWeapon == ActiveWeapon.Back )
			return weaponBack;
		
		if(activeWeapon == ActiveWeapon.Shoulder )
			return weaponShoulder;
		
		// None and Internal both end here, so an internal weapon never counts as active.
		return null;
	}

	private WeaponBase GetActiveWeapon ( WeaponBase rootWeapon )
	{
		if(rootWeapon == null) return null;
		
		if(rootWeapon.Get<WeaponLogicTransformable>( ) != null)
			return rootWeapon.Get<WeaponLogicTransformable>( ).activeMode;
		else return rootWeapon;
	}

	/// <summary>
	/// Negative infinity for both bonuses is the value the per-weapon overload reads as a signal to
	/// set ammo drain to zero instead of applying a bonus.
	/// </summary>
	public void ApplyAmmoCheat ( float absoluteBonus, float relativeBonus )
	{
		ApplyAmmoBonus( weaponLeft, float.NegativeInfinity, float.NegativeInfinity );
		ApplyAmmoBonus( weaponRight, float.NegativeInfinity, float.NegativeInfinity );
		ApplyAmmoBonus( weaponBack, float.NegativeInfinity, float.NegativeInfinity );
		ApplyAmmoBonus( weaponShoulder, float.NegativeInfinity, float.NegativeInfinity );
	}

	public void ApplyAmmoBonus ( float multiplier )
	{
		ApplyAmmoBonus( weaponLeft, multiplier );
		ApplyAmmoBonus( weaponRight, multiplier );
		ApplyAmmoBonus( weaponBack, multiplier );
		ApplyAmmoBonus( weaponShoulder, multiplier );
	}

	public void ApplyAmmoBonus ( float absoluteBonus, float relativeBonus )
	{
		ApplyAmmoBonus( weaponLeft, absoluteBonus, relativeBonus );
		ApplyAmmoBonus( weaponRight, absoluteBonus, relativeBonus );
		ApplyAmmoBonus( weaponBack, absoluteBonus, relativeBonus );
		ApplyAmmoBonus( weaponShoulder, absoluteBonus, relativeBonus );
	}

	private void ApplyAmmoBonus ( WeaponBase weapon, float multiplier )
	{
		if(weapon == null) return;

		WeaponAmmunition ammo = weapon.Get<WeaponAmmunition>();
		if(ammo != null)
		{
			ammo.ApplyBonus(multiplier);
		}
	}

	private void ApplyAmmoBonus ( WeaponBase weapon, float absoluteBonus, float relativeBonus )
	{
		if(weapon == null) return;

		WeaponAmmunition ammo = weapon.Get<WeaponAmmunition>();
		if(ammo != null)
		{
			// Either bonus at negative infinity takes the drain-to-zero branch, so that value
			// cannot act as a real bonus.
			if(absoluteBonus != float.NegativeInfinity && relativeBonus != float.NegativeInfinity) 
			{
				ammo.ApplyBonus(absoluteBonus, relativeBonus);
			}
			else
			{
				ammo.ammoDrain = 0;
			}
		}
	}

	private void BindControls ()	
	{
		// Handlers are added with += and nothing here removes them, so a second Initialize would
		// run each handler twice per press.
		playerInput.onPressWeaponLeft += OnPressWeaponLeft;
		playerInput.onReleaseWeaponLeft += OnReleaseWeaponLeft;
		playerInput.onPressWeaponLeftSpecial += OnPressWeaponLeftTrick;

		playerInput.onPressWeaponRight += OnPressWeaponRight;
		playerInput.onReleaseWeaponRight += OnReleaseWeaponRight;
		playerInput.onPressWeaponRightSpecial += OnPressWeaponRightTrick;
		
		playerInput.onPressWeaponShoulder += OnPressWeaponShoulder;
		playerInput.onReleaseWeaponShoulder += OnReleaseWeaponShoulder;

		playerInput.onPressWeaponBack += OnPressWeaponBack;
		playerInput.onReleaseWeaponBack += OnReleaseWeaponBack;
	}

	/// <summary>
	/// Only the left and right slots receive the direction, and each filled one must carry a
	/// WeaponControl.
	/// </summary>
	public void UpdateWeapons ( Vector3 direction )
	{
		if(weaponLeft != null)
			weaponLeft.Get<WeaponControl>().movementDirection = direction;
		if(weaponRight != null)
			weaponRight.Get<WeaponControl>().movementDirection = direction;
	}

	/// <summary>
	/// A null target clears the lock on every slot; any other target is set on every slot that has
	/// WeaponLogic.
	/// </summary>
	public void SetLockTarget ( Transform target )
	{
		if(target == null)
		{
			DeactivateLockOn();
		}
		else
		{
			ActivateLockOn(target);
		}
	}
	
	public void ActivateLockOn ( Transform target )
	{
		if(weaponLeft != null && weaponLeft.Get<WeaponLogic>() != null)
		{
			weaponLeft.Get<WeaponLogic>().SetTarget (target);
		}
		if(weaponRight != null && weaponRight.Get<WeaponLogic>() != null)
		{
			weaponRight.Get<WeaponLogic>().SetTarget (target);
		}
		if(weaponShoulder != null && weaponShoulder.Get<WeaponLogic>() != null)
		{
			weaponShoulder.Get<WeaponLogic>().SetTarget (target);
		}
		if(weaponBack != null && weaponBack.Get<WeaponLogic>() != null)
		{
			weaponBack.Get<WeaponLogic>().SetTarget (target);
		}
		
		lockTarget = target;
	}
	
	public void DeactivateLockOn ()
	{
		if(weaponLeft != null &&  weaponLeft.Get<WeaponLogic>() != null)
		{
			weaponLeft.Get<WeaponLogic>().SetTarget (null);
		}
		if(weaponRight != null && weaponRight.Get<WeaponLogic>() != null)
		{
			weaponRight.Get<WeaponLogic>().SetTarget (null);
		}
		if(weaponShoulder != null && weaponShoulder.Get<WeaponLogic>() != null)
		{
			weaponShoulder.Get<WeaponLogic>().SetTarget (null);
		}
		if(weaponBack != null && weaponBack.Get<WeaponLogic>() != null)
		{
			weaponBack.Get<WeaponLogic>().SetTarget (null);
		}
		
		lockTarget = null;
	}

	public void ForceWeaponLeft ()
	{
		ForceWeapon(weaponLeft, ActiveWeapon.Left);
	}

	private void OnPressWeaponLeft ()
	{
		OnPressWeapon(weaponLeft, ActiveWeapon.Left);
	}
	
	private void OnPressWeaponLeftTrick ()
	{
		OnPressWeaponTrick(weaponLeft, ActiveWeapon.Left);
	}

	public void ForceWeaponRight ()
	{
		ForceWeapon(weaponRight, ActiveWeapon.Right);
	}
	
	private void OnPressWeaponRight ()
	{
		OnPressWeapon(weaponRight, ActiveWeapon.Right);
	}
	
	private void OnPressWeaponRightTrick ()
	{
		OnPressWeaponTrick(weaponRight, ActiveWeapon.Right);
	}

	public void ForceWeaponShoulder ()
	{
		ForceWeapon(weaponShoulder, ActiveWeapon.Shoulder);
	}

	private void OnPressWeaponShoulder ()
	{
		OnPressWeapon(weaponShoulder, ActiveWeapon.Shoulder);
	}

	public void ForceWeaponBack ()
	{
		ForceWeapon(weaponBack, ActiveWeapon.Back);
	}
	
	private void OnPressWeaponBack ()
	{
		OnPressWeapon(weaponBack, ActiveWeapon.Back);
	}

	private void OnReleaseWeaponLeft ()
	{
		OnReleaseWeapon(weaponLeft, ActiveWeapon.Left);
	}
	
	private void OnReleaseWeaponRight ()
	{
		OnReleaseWeapon(weaponRight, ActiveWeapon.Right);
	}

	private void OnReleaseWeaponShoulder ()
	{
		OnReleaseWeapon(weaponShoulder, ActiveWeapon.Shoulder);
	}
	
	private void OnReleaseWeaponBack ()
	{
		OnReleaseWeapon(weaponBack, ActiveWeapon.Back);
	}

	public void ForceStopWeapons ()
	{
		if(weaponLeft != null)
		{
			ForceStopWeapon(weaponLeft);
		}
		if(weaponRight != null)
		{
			ForceStopWeapon(weaponRight);
		}
		if(weaponBack != null )
		{
			ForceStopWeapon(weaponBack);
		}
		if(weaponShoulder != null)
		{
			ForceStopWeapon(weaponShoulder);
		}
	}

	private void ForceStopWeapon ( WeaponBase weapon )
	{
		if(weapon == null) return;
		WeaponLogic logic = weapon.GetComponent<WeaponLogic>();
		if(logic != null)
		{
			logic.ForceStop();
		}
	}

	/// <summary>
	/// Switches the active slot without triggering anything, under the same input, health and
	/// animation-blend guards as the AI calls.
	/// </summary>
	private void ForceWeapon ( WeaponBase weapon, ActiveWeapon active )
	{
		if(!allowInput) return;
		if(playerHealth.Depleted) return;
		if(!playerAnim.canBlendAnimations) return; // Wait until animations transition allows action input
		
		activeWeapon = active;
	}

	private void ForceWeaponTrick ( WeaponBase weapon, ActiveWeapon active )
	{
		if(!allowInput) return;
		if(playerHealth.Depleted) return;
		if(!playerAnim.canBlendAnimations) return; // Wait until animations transition allows action input
		
		activeWeapon = active;
	}

	public void OnPressWeapon ( WeaponBase weapon, ActiveWeapon active )
	{
		if(weapon == null) return;
		if(weapon.Get<WeaponControl>() == null) return;

		if(!allowInput) return;
		if(playerHealth.Depleted) return;
		// A hold-and-release weapon that is still busy blocks new presses from every slot. This
		// reads the current active weapon, not the one pressed; an active slot with no weapon blocks nothing.
		if(GetActiveWeapon() != null && GetActiveWeapon().Get<WeaponControl>().controlType == WeaponControl.Type.HoldAndRelease)
			if(!GetActiveWeapon().Get<WeaponLogic>().isIdle) return;

		// When the buffer does not take the press, the slot becomes active and its WeaponControl
		// fires at once. A buffered press leaves the active slot as it was.
		bool buffer = playerInputBuffer.BufferPress(weapon, active);
		if(!buffer)
		{
			activeWeapon = active;
			weapon.Get<WeaponControl>().Trigger();
		}
	}

	/// <summary>
	/// Unlike OnPressWeapon, this path has no busy-weapon check, and it goes through BufferTrick
	/// and TriggerSpecial.
	/// </summary>
	public void OnPressWeaponTrick ( WeaponBase weapon, ActiveWeapon active )
	{
		if(weapon == null) return;
		if(!allowInput) return;
		if(playerHealth.Depleted) return;

		bool buffer = playerInputBuffer.BufferTrick(weapon, active);
		if(!buffer)
		{
			activeWeapon = active;
			weapon.Get<WeaponControl>().TriggerSpecial();
		}
	}
	
	/// <summary>
	/// A release counts only when its slot is the active one and its weapon is hold-and-release;
	/// releases from other slots are dropped. A counted release goes to the buffer before
	/// TriggerRelease.
	/// </summary>
	public void OnReleaseWeapon ( WeaponBase weapon, ActiveWeapon active )
	{
		if(weapon == null) return;
		if(weapon.Get<WeaponControl>() == null) return;
		
		if(activeWeapon == active)
		if(weapon.Get<WeaponControl>().controlType == WeaponControl.Type.HoldAndRelease)
		{
			activeWeapon = active;
			playerInputBuffer.BufferRelease(weapon, active);
			weapon.Get<WeaponControl>().TriggerRelease();
		}
	}

	/// <summary>
	/// Picks among all four slots, empty ones included. With two of four filled, half the calls
	/// land on an empty slot, which can move activeWeapon to that empty slot but presses nothing.
	/// </summary>
	public void AI_UseRandomWeapon ()
	{
		if(!allowInput) return;
		if(playerHealth.Depleted) return;
		if(!playerAnim.canBlendAnimations) return; // Wait until animations transition allows action input

		int index = UnityEngine.Random.Range( 0, weaponPool.Count );
		SetActiveWeapon( weaponPool[index] );
		OnPressWeapon(weaponPool[index], activeWeapon);
	}

	public void AI_UseRandomTrick ()
	{
		if(!allowInput) return;
		if(playerHealth.Depleted) return;
		if(!playerAnim.canBlendAnimations) return; // Wait until animations transition allows action input

		// Tricks go only to the left or right slot. With both filled, a coin flip picks one, since
		// Random.Range with ints excludes the upper bound and returns 0 or 1.
		if(weaponRight != null && weaponLeft == null)
			OnPressWeaponRightTrick();
		else if(weaponRight == null && weaponLeft != null)
			OnPressWeaponLeftTrick();
		else if(weaponRight != null && weaponLeft != null)
		{
			int trick = UnityEngine.Random.Range(0, 2);
			switch(trick)
			{
			case 0:
				OnPressWeaponRightTrick();
				break;
			case 1:
				OnPressWeaponLeftTrick();
				break;
			}
		}
	}

	/// <summary>
	/// Picks a melee weapon at random and sends it as a normal press, so only OnPressWeapon's
	/// guards apply, without the animation-blend check.
	/// </summary>
	public void AI_UseMeleeWeapon ()
	{
		if(!AI_HasMeleeWeapon()) return;

		int index = UnityEngine.Random.Range(0, meleeWeaponPool.Count);
		SetActiveWeapon ( meleeWeaponPool[index] );
		OnPressWeapon(meleeWeaponPool[index], activeWeapon);
	}

	public void AI_UseRangedWeapon ()
	{
		// This only proves that one usable ranged weapon exists; the random pick below covers the
		// whole pool and can land on an empty one.
		if(!AI_HasAnyAmmoLeft()) return;
		
		int index = UnityEngine.Random.Range(0, rangedWeaponPool.Count);
		// Weapons with control type Any are pressed once, and hold-and-release ones are held by a
		// coroutine; any other control type makes the call do nothing.
		if(rangedWeaponPool[index].GetComponent<WeaponControl>().controlType == WeaponControl.Type.Any)
		{
			SetActiveWeapon ( rangedWeaponPool[index] );
			OnPressWeapon(rangedWeaponPool[index], activeWeapon);
		}
		else
		if(rangedWeaponPool[index].GetComponent<WeaponControl>().controlType == WeaponControl.Type.HoldAndRelease)
		{
			StartCoroutine( AI_UseHeldWeapon( rangedWeaponPool[index] ) );
		}
	}

	/// <summary>
	/// Holds the press for three seconds, then releases. Passing activeWeapon as read at that
	/// moment makes the slot check in OnReleaseWeapon always match, so the release reaches this
	/// weapon even if another slot was activated during the wait.
	/// </summary>
	public IEnumerator AI_UseHeldWeapon ( WeaponBase  weapon )
	{
		SetActiveWeapon( weapon );
		OnPressWeapon(weapon, activeWeapon);

		yield return new WaitForSeconds(3f);
		OnReleaseWeapon(weapon, activeWeapon);
	}

	public void AI_UseParry ()
	{
		if(!AI_HasParryWeapon()) return;
		
		int index = UnityEngine.Random.Range(0, parryWeaponPool.Count);
		SetActiveWeapon ( parryWeaponPool[index] );
		// Parrying is sent as a trick press, while blocking below uses the normal press.
		OnPressWeaponTrick(parryWeaponPool[index], activeWeapon);
	}

	public void AI_UseBlock ()
	{
		if(!AI_HasBlockWeapon()) return;
		
		int index = UnityEngine.Random.Range(0, blockWeaponPool.Count);
		SetActiveWeapon ( blockWeaponPool[index] );
		OnPressWeapon(blockWeaponPool[index], activeWeapon);		
	}

	/// <summary>
	/// These has-checks read pool sizes fixed at Initialize, so they do not reflect ammo or weapon
	/// state.
	/// </summary>
	public bool AI_HasMeleeWeapon ()
	{
		bool result = false;
		if(meleeWeaponPool.Count > 0) result = true;
		return result;
	}

	/// <summary>
	/// True when at least one hand slot is filled, which matches the slots AI_UseRandomTrick can
	/// use.
	/// </summary>
	public bool AI_HasTrickWeapon ()
	{
		bool result = false;
		if(weaponRight != null || weaponLeft != null) result = true;
		return result;
	}

	/// <summary>
	/// A ranged weapon with no WeaponAmmunition counts as having ammo here, as the next method
	/// counts it as usable.
	/// </summary>
	public bool AI_HasAnyAmmoLeft ()
	{
		bool result = false;
		for(int i = 0; i < rangedWeaponPool.Count; i++)
		{
			if(rangedWeaponPool[i].GetComponent<WeaponAmmunition>() == null ||
				!rangedWeaponPool[i].GetComponent<WeaponAmmunition>().Empty)
				result = true;
		}
		return result;
	}

	/// <summary>
	/// Returns an index into rangedWeaponPool, not a slot, picked at random among weapons that have
	/// ammo or no ammunition component. It returns -1 when there are none, including when the pool
	/// is empty.
	/// </summary>
	public int AI_RangedWeaponWithAmmoLeft ()
	{
		List<int> list = new List<int>();
		for(int i = 0; i < rangedWeaponPool.Count; i++)
		{
			WeaponAmmunition ammo = rangedWeaponPool[i].GetComponent<WeaponAmmunition>();
			if(ammo != null)
			{
				if(!ammo.Empty)
					list.Add( i );
			}else list.Add( i ); 
		}
		if(list.Count == 0) return -1;

		return list[UnityEngine.Random.Range(0, list.Count )];
	}
	
	/// <summary>
	/// Uses the same selection as the ranged version over meleeWeaponPool; melee weapons without
	/// WeaponAmmunition count as available.
	/// </summary>
	public int AI_MeleeWeaponWithAmmoLeft ()
	{
		List<int> list = new List<int>();
		for(int i = 0; i < meleeWeaponPool.Count; i++)
		{
			WeaponAmmunition ammo = meleeWeaponPool[i].GetComponent<WeaponAmmunition>();
			if(ammo != null)
			{
				if(!ammo.Empty)
					list.Add( i );
			}else list.Add( i ); 
		}
		if(list.Count == 0) return -1;
		
		return list[UnityEngine.Random.Range(0, list.Count )];

	}

	public bool AI_HasParryWeapon ()
	{
		bool result = false;
		if(parryWeaponPool.Count > 0) result = true;
		return result;
	}

	public bool AI_HasBlockWeapon ()
	{
		bool result = false;
		if(blockWeaponPool.Count > 0) result = true;
		return result;
	}

	/// <summary>
	/// Repeats a press on the active weapon, resolved to a transformable's current mode, under the
	/// active slot. With no active slot this resolves to null and OnPressWeapon does nothing.
	/// </summary>
	public void AI_ReuseLastWeapon ()
	{
		if(!allowInput) return;
		if(playerHealth.Depleted) return;
		if(!playerAnim.canBlendAnimations) return; // Wait until animations transition allows action input
		
		OnPressWeapon(GetActiveWeapon (), activeWeapon);
	}
}
