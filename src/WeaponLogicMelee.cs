/*
 * Drives a melee weapon. Each attack direction picks a damage profile from WeaponDamage, plays its
 * animation and hands the profile to every collider. Animation events then enable and disable the
 * colliders and the trail, and hit callbacks play sounds and set hasHit. swinging blocks a new
 * attack until the player animation finishes, or until OnHit ends the swing early after a hit.
 * Neutral attacks step through a combo indexed by attackIndex, which Update resets after
 * attackResetTime passes without an attack.
 */
using UnityEngine;

[RequireComponent(typeof(WeaponBase))]
[RequireComponent(typeof(WeaponControl))]
[RequireComponent(typeof(WeaponColor))]
[RequireComponent(typeof(WeaponDamage))]
public class WeaponLogicMelee : WeaponLogic {	
	[Header("Combat")]
	public float attackResetTime;

	[Header("Physics")]
	public WeaponCollider[] colliders;
	
	[Header("Visuals")]
	public MeleeWeaponTrail weaponTrail;
		
	[Header("Audio")]
	public AudioSource audioSource;
	public AudioClip[] sfxSwing;
	public AudioClip[] sfxHitLight;
	public AudioClip[] sfxHitHeavy;
	public AudioClip[] sfxHitBlock;

	/// <summary>
	/// Index into the neutral attackAnims. Any successful attack advances it, and Update returns it
	/// to 0.
	/// </summary>
	protected int attackIndex;
	protected float resetTimer;
	protected bool swinging;
	/// <summary>
	/// Set by a landed hit or by a blocked power attack. OnHit reads it to cut the swing short.
	/// </summary>
	protected bool hasHit;

	protected WeaponDamage weaponDamage;
	protected WeaponDamage.Damage damageData;

	public const string OnEnableCollider = "OnEnableCollider";
	public const string OnDisableCollider = "OnDisableCollider";

	public override void Initialize(WeaponBase baseWeapon) {
		base.Initialize(baseWeapon);
		this.weaponDamage = GetComponent<WeaponDamage>();		

		foreach (var weaponCollider in this.colliders) {
			weaponCollider.Initialize(baseWeapon);
		}

		// Colliders start disabled, so they deal damage only between the animation's enable and
		// disable events.
		DisableColliders();
		// Binding here is harmless even if called again, because BindControls returns once any
		// neutral handler exists.
		BindControls();
	}

	public override void BindControls() {
		if (this.Get<WeaponControl>().onNeutralAttack != null) {
			return;
		}

		this.Get<WeaponControl>().onNeutralAttack += AttackNeutral;
		this.Get<WeaponControl>().onForwardAttack += AttackForward;
		this.Get<WeaponControl>().onBackAttack += AttackBack;

		// With mirrored animations the left and right controls are swapped.
		if (this.shouldMirrorAnimations) {
			this.Get<WeaponControl>().onLeftAttack += AttackRight;
			this.Get<WeaponControl>().onRightAttack += AttackLeft;
		} else {
			this.Get<WeaponControl>().onLeftAttack += AttackLeft;
			this.Get<WeaponControl>().onRightAttack += AttackRight;
		}
	}		

	void Update() {
		// Counts only while a combo is under way. Example: with attackResetTime 0.8, a 0.8 second
		// pause sends the next neutral attack back to its first animation.
		if (attackIndex > 0) {
			resetTimer += Time.deltaTime;
			if (resetTimer >= attackResetTime) {
				attackIndex = 0;
			}
		}
	}

	private void SetDamage(WeaponDamage.Damage damage) {
		this.damageData = damage;		
	}
		
	private void AttackNeutral() {
		SetDamage(this.weaponDamage.neutralAttack);
		// attackIndex is advanced by attacks in any direction, so a side attack also moves the
		// neutral combo forward.
		Attack(weaponDamage.neutralAttack.attackAnims[attackIndex]);
	}

	private void AttackForward() {
		SetDamage(this.weaponDamage.forwardAttack);
		Attack(weaponDamage.forwardAttack.attackAnim);
	}

	private void AttackBack() {
		SetDamage(this.weaponDamage.backAttack);
		Attack(weaponDamage.backAttack.attackAnim);
	}

	private void AttackLeft() {
		SetDamage(this.weaponDamage.leftAttack);
		Attack(weaponDamage.leftAttack.attackAnim);
	}

	private void AttackRight() {
		SetDamage(this.weaponDamage.rightAttack);
		Attack(weaponDamage.rightAttack.attackAnim);
	}

	private void Attack(string animationName) {
		if (!playerAnimation.canBlendAnimations) {
			UI_TriggerError();
			return;
		}
		if (swinging) {
			UI_TriggerError();
			return;
		}

		UI_Trigger();
		SetSwingingTrue();
		hasHit = false;

		playerAnimation.OnStartAnimation += playerAnimation.EnableTracking;
		// The swing ends with the player animation's finish event, or earlier through OnHit.
		playerAnimation.OnFinishAnimation += SetSwingingFalse;
		playerAnimation.OnFinishAnimation += playerAnimation.EnableTracking;

		ToggleMirroring();
		playerAnimation.PlayAnimation(animationName);

		IncrementAttackIndex();

		// Colliders get the profile now but stay disabled until the OnEnableCollider event.
		for(int i = 0; i < colliders.Length; i++) {
			colliders[i].SetDamage(this.damageData);
		}
	}

	/// <summary>
	/// Wraps on the neutral combo length. With 4 animations the index runs 0,1,2,3 then 1,2,3,
	/// skipping the opener. With 2 or fewer it returns to 0.
	/// </summary>
	private void IncrementAttackIndex() {
		resetTimer = 0f;
		attackIndex++;
		if (attackIndex >= weaponDamage.neutralAttack.attackAnimCount) {
			if (weaponDamage.neutralAttack.attackAnimCount > 2) {
				attackIndex = 1;	
			} else {
				attackIndex = 0;
			}				
		}
	}

	public void EnableColliders() {
		this.audioSource.PlayOneShot(sfxSwing.RandomElement());
		for(int i = 0; i < colliders.Length; i++) {
			colliders[i].EnableCollider();
		}
		EnableTrail();
	}

	public void DisableColliders() {
		for(int i = 0; i < colliders.Length; i++) {
			colliders[i].DisableCollider();
		}
		DisableTrail();
	}

	/// <summary>
	/// A blocked power attack still counts as a hit for OnHit. A blocked normal attack only hides
	/// the trail.
	/// </summary>
	public override void OnBlockedHit(bool powerAttack) {
		audioSource.PlayOneShot(sfxHitBlock.RandomElement());

		if (powerAttack) {
			hasHit = true;
		} else {
			DisableTrail();
		}
	}

	public override void OnSuccessfulHit() {
		if (this.damageData.isPowerAttack) {
			audioSource.PlayOneShot(sfxHitHeavy.RandomElement());
		} else {
			audioSource.PlayOneShot(sfxHitLight.RandomElement());
		}

		hasHit = true;
	}

	/// <summary>
	/// After a hit, ends the swing at once and overrides the player animation's restriction instead
	/// of waiting for the finish event.
	/// </summary>
	public override void OnHit() {
		if (hasHit) {
			SetSwingingFalse();
			playerAnimation.OverrideAnimationRestriction();
		}
	}

	public override void OnAnimationEvent(string eventName) {
		base.OnAnimationEvent(eventName);

		if (eventName == OnEnableCollider) {
			EnableColliders();
		}
		if (eventName == OnDisableCollider) {
			DisableColliders();
		}
	}

	private void SetSwingingTrue() {
		swinging = true;
	}

	private void SetSwingingFalse() {
		swinging = false;
	}

	private void EnableTrail() {
		this.weaponTrail.SetToOpaque();
	}

	private void DisableTrail() {
		weaponTrail.SetToClear();
	}
}
