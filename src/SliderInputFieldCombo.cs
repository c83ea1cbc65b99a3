/*
 * Keeps a slider and a text field showing the same value and reports each change through
 * onChangeValue with the slider's value. Moving the slider rewrites the text, and a finished edit
 * parses the text back into the slider. While this control is selected, left and right player
 * input step the slider by incrementValue.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class SliderInputFieldCombo : MonoBehaviour, ISelectHandler, IDeselectHandler
{	
	public Slider slider;
	public InputField inputField;
	public bool useWholeNumbers;

	public float incrementValue = 10f;
	public PlayerInputUI playerInput;

	public Action<float> onChangeValue;

	void Start()
	{
		slider.onValueChanged.AddListener( OnSliderValueChanged );
		inputField.onEndEdit.AddListener( OnInputFieldValueChanged );
	}

	public void SetValue( float val )
	{
		slider.value = val;
        // In whole-number mode the slider holds a fraction that is shown as a percentage: 0.25
        // shows as 25.
        inputField.text = ( useWholeNumbers ) ? FormatWholeNumber( val ) : FormatValue( val );

		OnChangeValue();
	}

	void OnSliderValueChanged( float val ) 
	{
        inputField.text = ( useWholeNumbers ) ? FormatWholeNumber( val ) : FormatValue( val );

		OnChangeValue();
	}
	void OnInputFieldValueChanged( string val )
	{
		float f = 0;
		if ( val.Length > 0 ) 
		{
            // Text that is not a number reads as 0, as an empty field does; culture-dependent.
            float.TryParse( val, out f );
		}

		// In whole-number mode the text is read as a percentage, otherwise as the slider value.
		slider.value = ( useWholeNumbers ) ? f / 100f : f;
		// Uses FormatRaw, not FormatWholeNumber, because f is already the percentage: typing 25
		// shows 25 and sets the slider to 0.25.
		inputField.text = ( useWholeNumbers ) ? FormatRaw( f ) : FormatValue( f );

		OnChangeValue();
    }

	void OnChangeValue()
	{
		if ( onChangeValue != null )
		{
			onChangeValue( slider.value );
		}
	}

	string FormatValue( float val ) 
	{
		return string.Format("{0:F1}", val );
	}
    string FormatWholeNumber( float val )
    {
        return string.Format("{0:0}", val * 100f );
    }
    string FormatRaw( float val )
    {
        return string.Format("{0:0}", val );
    }

    void IncreaseValue()
    {
        // The slider clamps the result to its own min and max, and the change fires its
        // onValueChanged, which updates the text.
        slider.value += incrementValue;
    }
    void DecreaseValue()
    {
        slider.value -= incrementValue;
    }


	void Subscribe()
    {
        // Removing the handlers first stops a repeated OnSelect from adding them twice.
        Unsubscribe();

        if( playerInput != null ) 
        {
            playerInput.onMoveLeft += DecreaseValue;
            playerInput.onMoveRight += IncreaseValue;
        }
    }
    void Unsubscribe() 
    {
        if( playerInput != null ) 
        {
            playerInput.onMoveLeft -= DecreaseValue;
            playerInput.onMoveRight -= IncreaseValue;
        }
    }

    public void OnSelect( BaseEventData eventData )
	{
		Subscribe();
	}

	public void OnDeselect( BaseEventData eventData )
	{
		Unsubscribe();
	}
}
