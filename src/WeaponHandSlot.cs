/// <summary>
/// The hand a weapon is loaded into; None is used for back, shoulder and internal slots.
/// </summary>
public enum WeaponHandSlot
{
	None,
	LeftHand,
	RightHand
}
