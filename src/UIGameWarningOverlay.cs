/*
 * Shows one large message over the game: each Flash method puts its inspector-set text into the
 * message and activates root, replacing any message already shown, until RemoveFlash hides the
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGameWarningOverlay : MonoBehaviour
{
	[Header("Ring Out")]
	public string ringInMessage;
    public string ringOutMessage;

	[Header("Hazard")]
    public string hazardMessage;	

	[Header("UI Elements")]
    public GameObject root;
    public Text textBigMessage;

    private float timeOut;
    private float timeOutTimer;
    private bool runTimer;

    public void FlashRingOut()
    {
        textBigMessage.text = ringOutMessage;
        root.SetActive(true);
    }

    public void FlashRingIn()
    {
        textBigMessage.text = ringInMessage;
        root.SetActive(true);
    }

    public void FlashHazard()
    {
        textBigMessage.text = hazardMessage;
        root.SetActive(true);
    }

    public void RemoveFlash()
    {
        root.SetActive(false);
    }
}
