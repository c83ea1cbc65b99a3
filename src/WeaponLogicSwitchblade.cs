/*
 * Transformable weapon with a gun mode. Entering the mode at gunIndex refills gunAmmunition, and
 * every transform clears the gun logic's cooldown.
 */
using UnityEngine;

public class WeaponLogicSwitchblade : WeaponLogicTransformable {
	[Header("Switchblade")]
	public int gunIndex;
	public WeaponAmmunition gunAmmunition;
	public WeaponLogicGun gunLogic;
	
	public override void Initialize(WeaponBase baseWeapon) {
		base.Initialize(baseWeapon);
		this.onTransform += this.gunLogic.StopCooldown;
	}

	public override void SwitchModes() {
		base.SwitchModes();
		if (activeIndex == gunIndex) {
			gunAmmunition.RestoreAmmo();
		}
	}
}
