using UnityEngine;

/// <summary>
/// A named colour scheme offered in the garage's basic colour menu; the asset name is the label.
/// </summary>
public class ColorPreset : ScriptableObject
{
	public ColorProfile colorProfile;
}
