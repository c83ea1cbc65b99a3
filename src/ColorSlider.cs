/*
 * Shows a colour slider's 0 to 1 value as a whole percentage and has the colour menu reapply its
 * colours.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorSlider : MonoBehaviour {
    public Text textValue;
    [Header("")]
    public GarageMechColorMenu colorMenu;
    public ChannelRGB channelRgb;

    public enum ChannelRGB {
        Red,
        Green,
        Blue
    }

	public void OnValueChanged(float value) {
        // For example, 0.456 becomes 45.6 and rounds to 46.
        textValue.text = Mathf.RoundToInt(value * 100).ToString();
        colorMenu.ApplyColor();
    }
}
