using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The item database: body parts, sorted into slots by their equipType, and weapons listed per
/// slot they fit. An item may appear in several weapon lists. Ids are unique across all items.
/// </summary>
public class EquippableList : ScriptableObject
{
	public List<EquippableBody> bodyParts = new List<EquippableBody>();
	public List<EquippableWeapon> armWeapons = new List<EquippableWeapon>();
	public List<EquippableWeapon> shoulderWeapons = new List<EquippableWeapon>();
	public List<EquippableWeapon> backWeapons = new List<EquippableWeapon>();
	public List<EquippableWeapon> internals = new List<EquippableWeapon>();

	/// <summary>
	/// The item of type T with this id, or null. Id 0 is what a missing PlayerPrefs key reads as,
	/// so it always means "no item".
	/// </summary>
	public T Get<T>(int id) where T : Equippable
	{
		if (id == 0)
		{
			return null;
		}
		T item = Find<T>(bodyParts, id);
		if (item == null) item = Find<T>(armWeapons, id);
		if (item == null) item = Find<T>(shoulderWeapons, id);
		if (item == null) item = Find<T>(backWeapons, id);
		if (item == null) item = Find<T>(internals, id);
		return item;
	}

	public List<EquippableBody> GetHeads() { return GetBodyParts(BodyEquipType.Head); }
	public List<EquippableBody> GetTorsos() { return GetBodyParts(BodyEquipType.Torso); }
	public List<EquippableBody> GetArms() { return GetBodyParts(BodyEquipType.Arms); }
	public List<EquippableBody> GetLegs() { return GetBodyParts(BodyEquipType.Legs); }

	public List<EquippableWeapon> GetArmWeapons() { return armWeapons; }
	public List<EquippableWeapon> GetShoulderWeapons() { return shoulderWeapons; }
	public List<EquippableWeapon> GetBackWeapons() { return backWeapons; }
	public List<EquippableWeapon> GetInternals() { return internals; }

	List<EquippableBody> GetBodyParts(BodyEquipType type)
	{
		return bodyParts.FindAll(part => part.equipType == type);
	}

	static T Find<T>(IEnumerable<Equippable> items, int id) where T : Equippable
	{
		foreach (Equippable item in items)
		{
			T found = item as T;
			if (found != null && found.id == id)
			{
				return found;
			}
		}
		return null;
	}
}
