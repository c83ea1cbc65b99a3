/*
 * Prompt shown while a key is being captured. The message is defaultMessage formatted with the
 * action name, and a timer bar shrinks with the mapper's remaining time.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupPollForInput : MonoBehaviour
{
    public Text textMessage;
    public RectTransform timer;
    public ControlSettingsKeyboard keyboardSettings;

    public string defaultMessage;

    #region Panel Controls
    public void Show(string actionName)
    {
        textMessage.text = string.Format(defaultMessage, actionName);
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        // Hiding waits a tenth of a second, then puts the unformatted message back and deactivates
        // the popup.
        LeanTween.delayedCall(0.1F, () => {
            textMessage.text = defaultMessage;
            gameObject.SetActive(false);
        });
    }

    private void Update()
    {
        // Scale is the remaining time over the full timeout. Example: 2.5 seconds left of 5 gives
        // a bar at half width.
        float scale = (keyboardSettings.keyboardMapper.timeRemaining / keyboardSettings.inputPollTimeout);
        Vector3 s = timer.localScale;
        s.x = scale;
        timer.localScale = s;
    }
    #endregion
}
