using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// A five-colour scheme. It is saved as one string, e.g. "1,1,1,1;0.5,0.5,0.5,1;...", the five
/// colours in the order primary, secondary, tertiary, accent, glow, each as r,g,b,a.
/// </summary>
[Serializable]
public class ColorProfile
{
	public Color primary = Color.white;
	public Color secondary = Color.gray;
	public Color tertiary = new Color(0.25f, 0.25f, 0.25f, 1f);
	public Color accent = Color.red;
	public Color glow = new Color(0f, 0.75f, 1f, 1f);

	/// <summary>
	/// A new array each time, in the order WeaponColor.Colorize reads it.
	/// </summary>
	public Color[] asArray
	{
		get { return new Color[] { primary, secondary, tertiary, accent, glow }; }
	}

	/// <summary>
	/// Anything other than five colours, such as the empty string of a missing PlayerPrefs key,
	/// gives the default colours.
	/// </summary>
	public static ColorProfile FromString(string text)
	{
		ColorProfile profile = new ColorProfile();
		string[] colors = text.Split(';');
		if (colors.Length == 5)
		{
			profile.primary = ParseColor(colors[0]);
			profile.secondary = ParseColor(colors[1]);
			profile.tertiary = ParseColor(colors[2]);
			profile.accent = ParseColor(colors[3]);
			profile.glow = ParseColor(colors[4]);
		}
		return profile;
	}

	public override string ToString()
	{
		return FormatColor(primary) + ";" + FormatColor(secondary) + ";" + FormatColor(tertiary) + ";" + FormatColor(accent) + ";" + FormatColor(glow);
	}

	static string FormatColor(Color color)
	{
		// "R" keeps every digit, so a colour reads back exactly as it was saved.
		return color.r.ToString("R", CultureInfo.InvariantCulture) + "," + color.g.ToString("R", CultureInfo.InvariantCulture) + "," +
			color.b.ToString("R", CultureInfo.InvariantCulture) + "," + color.a.ToString("R", CultureInfo.InvariantCulture);
	}

	static Color ParseColor(string text)
	{
		string[] v = text.Split(',');
		return new Color(float.Parse(v[0], CultureInfo.InvariantCulture), float.Parse(v[1], CultureInfo.InvariantCulture),
			float.Parse(v[2], CultureInfo.InvariantCulture), float.Parse(v[3], CultureInfo.InvariantCulture));
	}
}
