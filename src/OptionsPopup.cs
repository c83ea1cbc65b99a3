/*
 * Controls an options popup with four panels behind a list of main buttons, serving one player at
 * a time. Show binds input, subscribes to start and cancel, and raises onShow. Hide deactivates
 * the popup, which removes the handlers through OnDisable, and raises onHide. Cancel steps back
 * from an open panel to the button list, or presses the back button when the list has focus. Start
 * applies pending graphics changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsPopup : MonoBehaviour
{

    public PlayerInputUI playerInput;

    [HideInInspector]
    public int playerNumber;

    [Header("Panels")]
    public GameObject panelGameplay;
    public GameObject panelGraphics;
    public GameObject panelSounds;
    public GameObject panelControls;

    [Header("Buttons")]
    public GameObject buttonGameplay;
    public GameObject buttonGraphics;
    public GameObject buttonSounds;
    public GameObject buttonControls;
    public Button buttonBack;

    public System.Action<OptionsPopup> onShow;
    public System.Action<OptionsPopup> onHide;

    /// <summary>
    /// The button to focus again when cancel leaves a panel. Each Show*Panel method sets it.
    /// </summary>
    private GameObject lastSelectedButton;
    /// <summary>
    /// True while the button list, rather than a panel, has focus; it decides what cancel does.
    /// </summary>
    private bool inMainMenu = true;


    private void Start()
    {
        Utility.SelectButton(buttonGameplay);
    }

    #region Panel Controls
    public void Show(int playerNumber)
    {
        this.playerNumber = playerNumber;
        // During a session input follows that player's Rewired id; before it, or for a number with
        // no device (focus loss pauses as player 0), the default setup is used.
        if (GameSession.Started && GameSession.Instance.GetRewiredPlayer(playerNumber) != null)
            playerInput.ChangePlayer(GameSession.Instance.GetRewiredPlayer(playerNumber).id);
        else
            playerInput.Initialize();
        Subscribe();
        inMainMenu = true;
        gameObject.SetActive(true);
        Utility.SelectButton(buttonGameplay);
        if (onShow != null)
            onShow(this);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        if (onHide != null)
            onHide(this);
    }

    /// <summary>
    /// Clearing the selection first keeps focus from staying on a control inside a panel that is
    /// being hidden.
    /// </summary>
    public void HideAllPanels()
    {
        Utility.SelectButton(null);
        panelGameplay.SetActive(false);
        panelGraphics.SetActive(false);
        panelSounds.SetActive(false);
        panelControls.SetActive(false);
    }

    public void ShowGameplayPanel()
    {
        HideAllPanels();
        panelGameplay.SetActive(true);
        lastSelectedButton = buttonGameplay;
        inMainMenu = false;
    }

    public void ShowGraphicsPanel()
    {
        HideAllPanels();
        panelGraphics.SetActive(true);
        lastSelectedButton = buttonGraphics;
        inMainMenu = false;
    }

    public void ShowSoundsPanel()
    {
        HideAllPanels();
        panelSounds.SetActive(true);
        lastSelectedButton = buttonSounds;
        inMainMenu = false;
    }

    public void ShowControlsPanel()
    {
        HideAllPanels();
        panelControls.SetActive(true);
        lastSelectedButton = buttonControls;
        inMainMenu = false;
    }
    #endregion

    /// <summary>
    /// LoadSettings runs before ApplySettings because the apply reads the scratch settings that
    /// LoadSettings fills. LoadSettings creates that object when it is null, so this works even
    /// before the graphics panel's Start has run.
    /// </summary>
    public void ApplySettings()
    {
        GraphicsSettings gSettings = panelGraphics.GetComponent<GraphicsSettings>();
        gSettings.LoadSettings();
        gSettings.ApplySettings();

        SoundSettings sSettings = panelSounds.GetComponent<SoundSettings>();
        sSettings.LoadSettings();
    }

    #region Subscription
    /// <summary>
    /// Removing before adding keeps each handler attached only once when Show runs again while the
    /// popup is visible.
    /// </summary>
    private void Subscribe()
    {
        Unsubscribe();
        playerInput.onStart += OnApplyChanges;
        playerInput.onCancel += OnCancel;
    }

    private void Unsubscribe()
    {
        playerInput.onStart -= OnApplyChanges;
        playerInput.onCancel -= OnCancel;
    }

    private void OnDisable()
    {
        Unsubscribe();
    }

    /// <summary>
    /// Start does nothing unless the graphics panel is showing. The half-second delay keeps the
    /// saving panel on screen before the apply runs.
    /// </summary>
    private void OnApplyChanges()
    {
        if (panelGraphics.activeSelf)
            panelGraphics.GetComponent<GraphicsSettings>().ApplySettingsDelayed(0.5F);
    }

    private void OnCancel()
    {
        // Example: cancel inside the Sounds panel hides the panels, focuses the Sounds button and
        // sets inMainMenu; a second cancel then presses the back button.
        if (inMainMenu)
        {
            buttonBack.onClick.Invoke();
        }
        else
        {
            HideAllPanels();
            Utility.SelectButton(lastSelectedButton);
            inMainMenu = true;
        }
    }
    #endregion
}
