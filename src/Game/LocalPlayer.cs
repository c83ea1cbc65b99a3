/*
 * Pairs a numeric id with a scene GameObject, forwards component lookups to that object, and sorts
 * players by ascending id.
 */
using System;
using UnityEngine;

namespace Game 
{
	public class LocalPlayer : IComparable<LocalPlayer>
	{
		#region Properties
		public int id;
		public GameObject gameObject;
		#endregion

		#region Methods
		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		int IComparable<LocalPlayer>.CompareTo(LocalPlayer other)
		{
			// A null other sorts before this player.
			if (other == null)
			{
				return 1;
			}

			return id.CompareTo(other.id);
		}
		#endregion
	}
}
