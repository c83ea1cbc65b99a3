using UnityEngine;

public class WeaponLogicMegaLaser : WeaponLogicAutoMissile {
	[Header("Mega Laser")]
	public float heatPerTick = 5f;
	public float overheatThreshold = 100f;
	public float overheatCooldownPenalty = 0.5f;	
	private bool overheat = false;
	private float heat;
	private float realHeatPerTick;

	private WeaponUIText uiText;

	[Header("User Interface")]
	public Color colorOverheat = Color.red;

	public override void Initialize(WeaponBase baseWeapon) {
		base.Initialize(baseWeapon);
		realHeatPerTick = heatPerTick;
		var ui = this.Get<WeaponUI>();
		if (ui != null) {
			uiGauge = ui.GetElement<WeaponUIGauge>();
			uiText = ui.GetElement<WeaponUIText>();
		}
	}	

	public override bool CanTrigger() {
		if (!base.CanTrigger()) {
			return false;
		}
		if (overheat) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Heat rises while firing at heatPerTick per second and falls otherwise at realHeatPerTick
	/// (heatPerTick, times overheatCooldownPenalty while overheated), clamped to the range 0 to
	/// overheatThreshold; with defaults 5 and 100 a full overheat takes 20 seconds of firing.
	/// </summary>
	private void Tick() {
		if (isFiring) {
			heat += heatPerTick * Time.deltaTime;
		} else {
			heat -= realHeatPerTick * Time.deltaTime;
		}

		heat = Mathf.Clamp(heat, 0f, overheatThreshold);
	
		// Once overheated, the flag stays set until heat drains all the way back to zero, not just
		// below the threshold.
		if (!overheat && heat >= overheatThreshold) {
			overheat = true;
			realHeatPerTick = heatPerTick * overheatCooldownPenalty;
			// Kill the Laser
			TriggerRelease();
			PlayStow();
			this.Get<WeaponProjectile>().FireStop();			
		} else if (overheat && heat <= 0f) {
			realHeatPerTick = heatPerTick;
			overheat = false;
		}
	}

	private void Update() {
		if (!isInitialized) { return; }

		Tick();
		UpdateUI();
	}

	private void UpdateUI() {
		float progress = heat / overheatThreshold;

		if (uiGauge != null) {
			uiGauge.progress = progress;
			uiGauge.SetColor(Color.Lerp(colorDefault, colorOverheat, progress));
		}
	}
}
