/*
 * Drives a gun that fires once per trigger. A bound control calls Trigger, which checks
 * CanTrigger, plays the trigger animation and starts the Cooldown coroutine. The shot itself comes
 * later, when the player animation raises OnProjectileFireEvent. Cooldown sets isOnCooldown and
 * fills the UI gauge up to the projectile's shotCooldown. CanTrigger reads that flag, and
 * StopCooldown clears it.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(WeaponBase))]
[RequireComponent(typeof(WeaponControl))]
[RequireComponent(typeof(WeaponAmmunition))]
[RequireComponent(typeof(WeaponColor))]
public class WeaponLogicGun : WeaponLogic {	
	public string triggerAnim;
	public string triggerAnimEmpty;
	[HideInInspector] public bool isOnCooldown;
	protected float cooldownTimer;
	/// <summary>
	/// Stays null when there is no WeaponUI or no gauge element, and UpdateCooldown then skips all
	/// gauge work.
	/// </summary>
	protected WeaponUIGauge uiGauge;

	[Header("User Interface")]
	public bool updateUIGauge = true;
	public Color colorDefault = Color.white;
	public Color colorCooldown = Color.yellow;	

	public override void Initialize(WeaponBase baseWeapon) {
		base.Initialize(baseWeapon);
		var ui = this.Get<WeaponUI>();
		if (ui != null) {
			uiGauge = ui.GetElement<WeaponUIGauge>();
		}
	}

	/// <summary>
	/// Only hold-and-release control has a pending release to run. In every mode the weapon ends
	/// idle.
	/// </summary>
	public override void ForceStop() {
		if (this.Get<WeaponControl>().controlType == WeaponControl.Type.HoldAndRelease) {
			TriggerRelease();
		}
		isIdle = true;
	}

	public override void BindControls() {
		this.Get<WeaponControl>().onNeutralAttack += Trigger;
	}

	protected virtual void Trigger() {
		if (CanTrigger()) {
			UI_Trigger();
			ToggleMirroring();
			// Trigger calls no Fire. The projectile fires from OnAnimationEvent when this
			// animation raises OnProjectileFireEvent.
			if (!string.IsNullOrEmpty(triggerAnim)) {
				playerAnimation.PlayAnimation(triggerAnim);
			}
			isIdle = false;
			StartCoroutine("Cooldown");
		} else {
			UI_TriggerError();
		}
	}

	protected virtual void TriggerRelease() {
		isIdle = true;
	}
		
	/// <summary>
	/// Waits one frame before each step. shotCooldown is re-read every frame. Example: with
	/// shotCooldown 0.5 and frames of about 0.0167 s, progress reaches 1 after about 30 frames. A
	/// zero shotCooldown ends the loop after the first frame.
	/// </summary>
	protected virtual IEnumerator Cooldown() {
		float progress = 0f;

		isOnCooldown = true;
		cooldownTimer = 0f;
		while (progress < 1f) {
			yield return null;
			cooldownTimer += Time.deltaTime;
			progress = cooldownTimer / this.Get<WeaponProjectile>().shotCooldown;
			UpdateCooldown(progress);
			if (onCooldownTick != null) {
				onCooldownTick(progress);
			}
		}
		UpdateCooldown(1f);
		isOnCooldown = false;
		if (onCooldownFinish != null) {
			// Listeners get the remaining ammunition, not the progress.
			onCooldownFinish(this.Get<WeaponAmmunition>().Remaining);
		}
	}

	public virtual void StopCooldown() {
		// Stops by method name, which only matches coroutines that were started by name, as Trigger
		// starts it.
		StopCoroutine("Cooldown");
		// A stopped coroutine never reaches its closing steps, so the flag and the gauge are reset
		// here instead.
		isOnCooldown = false;
		UpdateCooldown(1f);
	}

	public override void OnAnimationEvent(string eventName) {
		base.OnAnimationEvent(eventName);

		if (eventName == "OnProjectileFireEvent") {
			this.Get<WeaponProjectile>().Fire();
		}
		if (eventName == "OnEmptyFireEvent") {
			this.Get<WeaponProjectile>().audioSource.PlayOneShot(this.Get<WeaponProjectile>().sfxEmpty);
		}
	}
		
	/// <summary>
	/// Below 1 the gauge shows the cooldown color and fill. At 1 or above only the color is
	/// restored, and the fill keeps its last value.
	/// </summary>
	public void UpdateCooldown(float progress) {
		if (updateUIGauge && uiGauge != null) {
			if (progress < 1f) {
				uiGauge.SetColor(colorCooldown);
				uiGauge.progress = progress;
			} else {
				uiGauge.SetColor(colorDefault);
			}	
		}
	}

	public void OnEmptyFire() {
		this.Get<WeaponLogic>().ToggleMirroring();
		this.Get<WeaponProjectile>().PlayEmptySFX();
		playerAnimation.PlayAnimation(triggerAnimEmpty);
	}
		
	/// <summary>
	/// Checks run in order, and the first one that fails returns false. The empty-ammunition
	/// feedback plays only when animation, projectile and cooldown would all allow a shot.
	/// </summary>
	public override bool CanTrigger() {
		if (!playerAnimation.canBlendAnimations) {
			return false;
		}
		if (this.Get<WeaponProjectile>().isFiring) {
			return false;
		}
		if (isOnCooldown) {
			return false;
		}
		if (this.Get<WeaponAmmunition>().Empty) {
			OnEmptyFire();
			return false;
		}
		return true;
	}		
}
