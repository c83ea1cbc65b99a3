/*
 * Transformable weapon in which the transform control cannot leave the locked mode. Only a hit
 * from the locked-mode collider switches modes, playing a hit effect and sound.
 */
using UnityEngine;

public class WeaponLogicPilebunker : WeaponLogicTransformable {
	public WeaponCollider lockedModeCollider;
	public ParticleSystem hitFX;
	public AudioClip audioHitSFX;
	[Header("Pilebunker")]
	public int lockedIndex = 1;

	public override void Initialize(WeaponBase baseWeapon) {
		base.Initialize(baseWeapon);
		lockedModeCollider.onAttackConnect += OnAttackConnect;
	}

	protected override void TriggerTransform() {
		if (CanTransform() && activeIndex != lockedIndex) {
			ForceTriggerTransform();
		}
	}
		
	private void OnAttackConnect(float healthDamge, float stabilityDamage, float knockback) {
		if (activeIndex != lockedIndex) { return; }

		hitFX.Play();
		audioSource.PlayOneShot(audioHitSFX);
		SwitchModes();
	}
}
