/*
 * Fires on weapon-animation events while a target is locked. Trigger plays a start animation, and
 * its finish calls PlayLoop. Each FireOne event raised during the loop fires the projectile
 * through OnFire. canFire is the busy flag: Trigger clears it, and a release while idle or OnStow
 * after the end animation sets it again. The inherited OnAnimationEvent is replaced by an empty
 * method.
 */
using UnityEngine;

[RequireComponent(typeof(WeaponProjectileHitscan))]
public class WeaponLogicHitscan : WeaponLogicGun {
	public string triggerAnimStart;
	public string triggerAnimEnd;

	[Header("Auto Missile")]
	public Animation animation;		
	public const string OnAutoMissileFire = "FireOne";

	[Header("Weapon Animation")]
	public string animWeaponStart;
	public string animWeaponLoop;
	public string animWeaponEnd;

	private bool isInitialized = false;
	private bool isFiring = false;
	/// <summary>
	/// False from Trigger until release or stow. PlayLoop reads it to choose between looping and
	/// stowing.
	/// </summary>
	private bool canFire = true;
	private WeaponProjectile weaponProjectile;
	public ParticleSystem prefireFX;

	public override void BindControls() {
		if (this.Get<WeaponControl>().controlType == WeaponControl.Type.HoldAndRelease) {
			this.Get<WeaponControl>().onHoldAttack += Trigger;
			this.Get<WeaponControl>().onReleaseAttack += TriggerRelease;
		} else {
			this.Get<WeaponControl>().onNeutralAttack += Trigger;
		}
	}

	public override void Initialize(WeaponBase baseWeapon) {
		base.Initialize(baseWeapon);
		weaponProjectile = this.Get<WeaponProjectile>();
		isInitialized = true;

		weaponAnimation.onAnimationEvent += OnFire;
	}

	public override void OnAnimationEvent(string eventName) {}

	protected override void Trigger() {
		// Lock-on is checked before ammunition, so a press without a lock plays no empty sound.
		if (!isLockedOn) { return; }

		if (this.Get<WeaponAmmunition>().Empty) {
			this.Get<WeaponProjectile>().audioSource.PlayOneShot(this.Get<WeaponProjectile>().sfxEmpty);
			return;
		}

		if (!canFire) { return; }
		if (!playerAnimation.canBlendAnimations) { return; }
		if (this.Get<WeaponProjectile>().isFiring) { return; }

		// Cleared before the animations start, so further triggers return at the canFire check
		// until the weapon is re-armed.
		canFire = false;

		PlayReady();
	}

	protected override void TriggerRelease() {
		// The loop animation fires a burst on each of its events, so a release between two bursts
		// also stows.
		if (this.Get<WeaponProjectile>().isFiring || weaponAnimation.animation.IsPlaying(animWeaponLoop)) {
			base.TriggerRelease();
			PlayStow();
			this.Get<WeaponProjectile>().FireStop();
		} else {
			// A release during the start animation only re-arms canFire. PlayLoop then sees it and
			// stows instead of looping.
			canFire = true;
		}
	}
		
	public override void ForceStop() {
		TriggerRelease();
	}

	private void PlayReady() {
		playerAnimation.DisableAnimation();
		playerAnimation.PlayAnimation(triggerAnimStart);

		// PlayLoop stays subscribed after it runs, so each finish of the loop animation plays the
		// loop again while canFire is false, until PlayStow unsubscribes it.
		weaponAnimation.onAnimationFinish += PlayLoop;
		weaponAnimation.PlayAnimation(animWeaponStart);
	}

	private void PlayLoop() {
		if (!canFire) {
			prefireFX.Play();
			weaponAnimation.PlayAnimation(animWeaponLoop);
		} else {
			PlayStow();
		}
	}

	private void PlayStow() {
		playerAnimation.PlayAnimation(triggerAnimEnd);
		playerAnimation.EnableAnimation();

		// A stow that cuts the start animation short also drops its pending PlayLoop.
		weaponAnimation.onAnimationFinish -= PlayLoop;
		weaponAnimation.onAnimationFinish += OnStow;
		weaponAnimation.PlayAnimation(animWeaponEnd);
	}

	/// <summary>
	/// Any weapon-animation event stows the weapon once the lock target is gone, which ends the
	/// burst.
	/// </summary>
	public void OnFire(string eventName) {
		if (lockTarget == null) {
			PlayStow();
			return;
		}
		if (eventName == OnAutoMissileFire) {				
			weaponProjectile.Fire();
		}
	}

	private void OnStow() {
		canFire = true;
	}
}
