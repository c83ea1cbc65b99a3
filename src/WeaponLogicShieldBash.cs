/*
 * Drives a shield bash on the special attack control. Trigger sets the collider's damage, plays
 * the wind-up sound and the attack animation, and starts a cooldown that fills the UI gauge over
 * cooldown seconds. The animation's collider events switch the single WeaponCollider on and off,
 * and a connecting hit plays the hit sound. Animation blending and isOnCooldown are the only
 * guards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WeaponLogicShieldBash : WeaponLogic {
	[Header("Shield Bash")]
	public float cooldown = 1f;
	public AudioClip windUpSFX;
	public AudioClip hitSFX;

	private bool isOnCooldown;
	private float cooldownTimer;

	private AudioSource audioSource;
	private WeaponDamage weaponDamage;
	private WeaponUIGauge uiGauge;

	[Header("User Interface")]
	public Color colorDefault = Color.white;
	public Color colorCooldown = Color.yellow;	

	public override void Initialize(WeaponBase baseWeapon) {
		base.Initialize(baseWeapon);
		weaponDamage = Get<WeaponDamage>();
		audioSource = Get<AudioSource>();

		var weaponCollider = Get<WeaponCollider>();
		if (weaponCollider != null) {
			weaponCollider.onAttackConnect += OnAttackConnect;
		}
		var ui = Get<WeaponUI>();
		if (ui != null) {
			uiGauge = ui.GetElement<WeaponUIGauge>();
		}
	}

	public override void BindControls() {
		this.Get<WeaponControl>().onSpecialAttack += Trigger;
	}

	private void Trigger() {
		if (CanFire()) {
			UI_Trigger();
			SetDamage();
			ToggleMirroring();
			audioSource.PlayOneShot(windUpSFX);
			playerAnimation.PlayAnimation(weaponDamage.neutralAttack.attackAnim);
			// Started from the enumerator rather than by name, and nothing here stops it early.
			StartCoroutine(Cooldown());
		} else {
			UI_TriggerError();
		}
	}

	private void SetDamage() {
		var weaponCollider = Get<WeaponCollider>();
		weaponCollider.SetDamage(this.weaponDamage.neutralAttack);
	}
		
	private bool CanFire() {
		if (!playerAnimation.canBlendAnimations) {
			return false;
		} else if (isOnCooldown) {
			return false;
		} else {
			return true;
		}
	}

	/// <summary>
	/// Waits for the end of each frame before adding deltaTime. Example: with cooldown 1 and frames
	/// of 0.02 s, progress reaches 1 after 50 frames. A zero cooldown ends after the first frame.
	/// </summary>
	protected virtual IEnumerator Cooldown() {
		float progress = 0f;

		isOnCooldown = true;
		cooldownTimer = 0f;
		while (progress < 1f) {
			yield return new WaitForEndOfFrame();
			cooldownTimer += Time.deltaTime;
			progress = cooldownTimer / cooldown;
			UpdateCooldown(progress);
		}
		UpdateCooldown(1f);
		isOnCooldown = false;
	}

	/// <summary>
	/// Below 1 it shows the cooldown color and fill. At 1 or above it restores colorDefault and
	/// leaves the fill as it was.
	/// </summary>
	private void UpdateCooldown(float progress) {
		if (uiGauge != null) {
			if (progress < 1f) {
				uiGauge.SetColor(colorCooldown);
				uiGauge.progress = progress;
			} else {
				uiGauge.SetColor(colorDefault);
			}
		}
	}

	public override void OnAnimationEvent(string eventName) {
		base.OnAnimationEvent(eventName);

		if (eventName == WeaponLogicMelee.OnEnableCollider) {
			this.Get<WeaponCollider>().EnableCollider();
		}
		if (eventName == WeaponLogicMelee.OnDisableCollider) {
			this.Get<WeaponCollider>().DisableCollider();
		}
	}

	/// <summary>
	/// Only plays the hit sound. The damage values are not used.
	/// </summary>
	private void OnAttackConnect(float healthDamage, float stabDamage, float knockback) {
		audioSource.PlayOneShot(hitSFX);
	}
}
