/// <summary>
/// The body slot an EquippableBody fits; the equippables database sorts body parts by it.
/// </summary>
public enum BodyEquipType
{
	Head,
	Torso,
	Arms,
	Legs
}
