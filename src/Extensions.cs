using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Array and dictionary helpers used across the game.
/// </summary>
public static class Extensions
{
	/// <summary>
	/// A random element; the array must not be empty.
	/// </summary>
	public static T RandomElement<T>(this T[] array)
	{
		return array[Random.Range(0, array.Length)];
	}

	public static int RandomIndex<T>(this T[] array)
	{
		return Random.Range(0, array.Length);
	}

	public static bool IsValidIndex<T>(this T[] array, int index)
	{
		return index >= 0 && index < array.Length;
	}

	public static int LastIndex<T>(this T[] array)
	{
		return array.Length - 1;
	}

	public static T Last<T>(this T[] array)
	{
		return array[array.Length - 1];
	}

	/// <summary>
	/// Adds the value to the key's count, starting the count when the key is new.
	/// </summary>
	public static void TryAddValue<TKey>(this Dictionary<TKey, int> dictionary, TKey key, int value)
	{
		int current;
		dictionary.TryGetValue(key, out current);
		dictionary[key] = current + value;
	}
}
