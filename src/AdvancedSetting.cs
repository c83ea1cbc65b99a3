/// <summary>
/// One player's handicap options in a custom game. The menu rows store their selected index here
/// and write the values behind them on start; index 0 is each row's first entry. Fields, not
/// properties, because the menu rows take them by ref.
/// </summary>
public class AdvancedSetting
{
	public int indexControlMapping;
	public int indexHealthMultiplier;
	public int indexBoostMultiplier;
	public int indexAmmoMultiplier;
	public int indexScaleMultiplier;

	public string controlMap;
	public float healthMultiplier;
	public float boostMultiplier;
	public float ammoMultiplier;
	public float scaleMultiplier;

	public AdvancedSetting()
	{
		Reset();
	}

	/// <summary>
	/// The gamepad layout chosen in the options, and no handicap.
	/// </summary>
	public void Reset()
	{
		indexControlMapping = Settings.GamepadControlMode;
		controlMap = Settings.GamepadControlName;
		indexHealthMultiplier = 0;
		indexBoostMultiplier = 0;
		indexAmmoMultiplier = 0;
		indexScaleMultiplier = 0;
		healthMultiplier = 1f;
		boostMultiplier = 1f;
		ammoMultiplier = 1f;
		scaleMultiplier = 1f;
	}
}
