/*
 * Menu row that cycles through a fixed list of options and shows the current option's label. A
 * single selectedIndex addresses parallel arrays: displayValues for navigation and the label, and
 * the string, int or float arrays for the values written into settings. Highlighting recolors its
 * images. ApplyFromSetting and the ApplyToSetting methods move the index, or its value, between
 * the row and a stored setting.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomGameSetting : CustomGameMenuItem
{
    [Header("Values")]
    public ValueType valueType;
    public string valueKey;
    /// <summary>
    /// These arrays are read at the same selectedIndex, so each value array lines up entry by entry
    /// with displayValues.
    /// </summary>
    public string[] displayValues;
    public string[] stringValues;
    public int[] intValues;
    public float[] floatValues;

    [Header("User Interface")]
    public Text textDisplay;
    public Image[] colorableImages;

    [Header("Colors")]
    public Color colorDefault;
    public Color colorSelected;

    private int selectedIndex = 0;

    void Start()
    {
        // Shows the label for the current index once the row starts.
        Select();
    }

    public void Highlight()
    {
        foreach (var item in colorableImages)
        {
            Color colorAfterSelection = colorSelected;
            colorAfterSelection.a = item.color.a; // Keep the alpha
            item.color = colorAfterSelection;
        }
    }

    public void Unhighlight()
    {
        foreach (var item in colorableImages)
        {
            // Null images are skipped here.
            if (item == null)
                continue;
            Color colorAfterSelection = colorDefault;
            colorAfterSelection.a = item.color.a; // Keep the alpha
            item.color = colorAfterSelection;
        }
    }

    public override void NextItem()
    {
        selectedIndex++;
        // Wraps within displayValues: with 3 entries, index 2 goes to 0.
        if(selectedIndex >= displayValues.Length)
        {
            selectedIndex = 0;
        }
        textDisplay.text = displayValues[selectedIndex];
    }

    public override void PrevItem()
    {
        selectedIndex--;
        if(selectedIndex < 0)
        {
            selectedIndex = displayValues.Length - 1;
        }
        textDisplay.text = displayValues[selectedIndex];
    }

    public override void Select()
    {
        if (selectedIndex >= 0 && selectedIndex < displayValues.Length)
        {
            textDisplay.text = displayValues[selectedIndex];
        }
    }

    public string GetStringValue()
    {
        if (IsIndexValid(ValueType.String))
        {
            return stringValues[selectedIndex];
        }
        // The getters return null, -1 or -1f when selectedIndex lies outside the matching value
        // array, for example index 3 with only two floatValues.
        return null;
    }

    public int GetIntValue()
    {
        if (IsIndexValid(ValueType.Integer))
        {
            return intValues[selectedIndex];
        }
        return -1;
    }

    public float GetFloatValue()
    {
        if (IsIndexValid(ValueType.Float))
        {
            return floatValues[selectedIndex];
        }
        return -1f;
    }

    private bool IsIndexValid(ValueType type)
    {
        if (type == ValueType.String)
        {
            return selectedIndex >= 0 && selectedIndex < stringValues.Length;
        }
        else if (type == ValueType.Integer)
        {
            return selectedIndex >= 0 && selectedIndex < intValues.Length;
        }
        else if (type == ValueType.Float)
        {
            return selectedIndex >= 0 && selectedIndex < floatValues.Length;
        }
        // Any other type counts as invalid.
        return false;
    }

    public enum ValueType
    {
        String,
        Integer,
        Float
    }

    /// <summary>
    /// There is no range check, so settingIndex must lie within displayValues or the lookup throws
    /// IndexOutOfRangeException.
    /// </summary>
    public void ApplyFromSetting(int settingIndex)
    {
        selectedIndex = settingIndex;
        textDisplay.text = displayValues[selectedIndex];
    }

    public void ApplyFromSetting(ref int settingIndex)
    {
        selectedIndex = settingIndex;
        textDisplay.text = displayValues[selectedIndex];
    }

    public void ApplyToSetting(ref string settingValue)
    {
        settingValue = GetStringValue();
    }

    public void ApplyToSettingF(ref float settingValue)
    {
        settingValue = GetFloatValue();
    }

    public void ApplyToSettingI(ref int settingValue)
    {
        settingValue = GetIntValue();
    }
}
