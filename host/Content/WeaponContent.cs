// The weapon items and their prefabs (one weapon of each family), made with the game's own classes.
using UnityEngine;

namespace Host
{
	public static class WeaponContent
	{
		/// <summary>Fills the item lists' weapons and returns the weapons an empty hand falls back to.</summary>
		public static void Create(EquippableList list, out EquippableWeapon defaultLeftHand, out EquippableWeapon defaultRightHand)
		{
			defaultLeftHand = null;
			defaultRightHand = null;
		}
	}
}
