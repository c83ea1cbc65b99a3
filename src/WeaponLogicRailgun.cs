/*
 * Fires a single locked-on railgun shot from a weapon-animation sequence. Trigger plays the
 * prefire effect and the start animation. Its finish starts the loop, and the FireOne event fires
 * the projectile and plays the end animation. Cooldown starts at the trigger, not at the shot.
 * Player animation is disabled at the trigger and enabled again by OnStow.
 */
using UnityEngine;

public class WeaponLogicRailgun : WeaponLogicGun {
	public const string OnRailgunFire = "FireOne";

	[Header("Animation")]
	public ParticleSystem particlePrefire;

	[Header("Weapon Animation")]
	public string animWeaponStart;
	public string animWeaponLoop;
	public string animWeaponEnd;

	public override void Initialize(WeaponBase baseWeapon) {
		base.Initialize(baseWeapon);
		this.weaponAnimation = this.Get<WeaponAnimation>();
		this.weaponAnimation.onAnimationEvent += OnFire;
	}

	protected override void Trigger() {
		if (CanTrigger()) {
			UI_Trigger();
			particlePrefire.Play();
			playerAnimation.PlayAnimation(triggerAnim);
			playerAnimation.DisableAnimation();

			weaponAnimation.onAnimationFinish += PlayLoop;
			weaponAnimation.PlayAnimation(animWeaponStart);

			StartCoroutine("Cooldown");
		} else {
			UI_TriggerError();
		}
	}

	public override bool CanTrigger() {
		if (!base.CanTrigger()) {
			return false;
		}
		if (!isLockedOn) {
			return false;
		}
		return true;
	}

	private void PlayLoop() {
		// Chains the finish handlers: the start animation's finish calls PlayLoop, the loop's
		// finish calls PlayStow, and the end animation's finish calls OnStow.
		weaponAnimation.onAnimationFinish += PlayStow;
		weaponAnimation.PlayAnimation(animWeaponLoop);
	}

	private void PlayStow() {
		playerAnimation.PlayAnimation(triggerAnimEmpty);

		weaponAnimation.onAnimationFinish += OnStow;
		weaponAnimation.PlayAnimation(animWeaponEnd);
	}

	private void OnStow() {
		playerAnimation.EnableAnimation();
	}

	public override void ForceStop() {
		weaponAnimation.StopAnimations();
	}

	public void OnFire(string eventName) {
		if (eventName == OnRailgunFire) {			
			PlayStow();
			this.Get<WeaponProjectile>().Fire();
		}
	}
		
	/// <summary>
	/// Does not call the base handler, so OnProjectileFireEvent fires nothing here. The shot comes
	/// only from OnFire.
	/// </summary>
	public override void OnAnimationEvent(string eventName) {
		if (eventName == OnCheckHit) {
			OnHit();
		}
		if (eventName == "OnEmptyFireEvent") {
			this.Get<WeaponProjectile>().audioSource.PlayOneShot(this.Get<WeaponProjectile>().sfxEmpty);
		}
	}
}
