/*
 * Asset wrapping a list of color presets. Get reads by index and throws outside 0 to Count minus
 * one.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName="Archangel/Data/Color Preset List")]
public class ColorPresetList : ScriptableObject
{
    public List<ColorPreset> data;

    public int Count { get { return data.Count; } }
    public ColorPreset Get(int index) { return data[index]; }
}
