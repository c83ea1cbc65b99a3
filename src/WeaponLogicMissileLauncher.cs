/*
 * Fires the missile projectile only while locked on. Depending on the control type it fires once
 * per press or for as long as the hold lasts. Trigger fires at once instead of waiting for an
 * animation event, and a release stops the projectile.
 */
using UnityEngine;

[RequireComponent(typeof(WeaponProjectileBurstMissile))]
public class WeaponLogicMissileLauncher : WeaponLogicGun {
	public override void BindControls() {
		if (this.Get<WeaponControl>().controlType == WeaponControl.Type.HoldAndRelease) {
			this.Get<WeaponControl>().onHoldAttack += Trigger;
			this.Get<WeaponControl>().onReleaseAttack += TriggerRelease;
		} else {
			this.Get<WeaponControl>().onNeutralAttack += Trigger;
		}
	}

	public override void ForceStop() {
		if (this.Get<WeaponControl>().controlType == WeaponControl.Type.HoldAndRelease) {
			TriggerRelease();
		}
	}

	protected override void Trigger() {		
		if (CanTrigger()) {
			UI_Trigger();

			// Fired in both modes: in neutral mode the projectile stops by itself after its bursts.
			this.Get<WeaponProjectile>().Fire();
			isIdle = false;
			StartCoroutine("Cooldown");
		} else {
			UI_TriggerError();
		}
	}

	protected override void TriggerRelease() {
		this.Get<WeaponProjectile>().FireStop();
		isIdle = true;
	}

	/// <summary>
	/// Lock-on is checked after the base checks, so an empty magazine still plays the empty
	/// feedback without a lock.
	/// </summary>
	public override bool CanTrigger() {
		if (!base.CanTrigger()) {
			return false;
		}
		if (!isLockedOn) {
			return false;
		}
		return true;
	}
}
