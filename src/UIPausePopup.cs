using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Rewired;
using Rewired.Integration.UnityUI;

public class UIPausePopup : MonoBehaviour
{
    public GameObject panelMenu;
    public GameObject panelQuitConfirm;

    [Header("Control Indicator")]
    public GameObject controlIndicator;
    public Text textControlIndicator;

    [Header("Prefabs")]
    public GameObject prefabOptions;

    [Header("Input")]
    public PlayerInputUI playerInput;
    public EventSystem eventSystem;
    public RewiredStandaloneInputModule inputModule;

    public System.Action<UIPausePopup> onShow;
    public System.Action<UIPausePopup> onHide;

    private GameObject optionPopupObj;

    protected int playerNumber;
    protected int controlNumber = 1;

    public void Start()
    {
        playerInput.Initialize();
    }

    public void SetPlayerNumber(int playerNumber)
    {
        this.playerNumber = playerNumber;

        if(GameSession.Started == true && GameSession.Instance.GetRewiredPlayer(playerNumber) != null)
        {
            controlNumber = GameSession.Instance.GetRewiredPlayer(playerNumber).id;
        }

#if UNITY_STANDALONE || UNITY_WEBPLAYER || UNITY_WII || UNITY_IPHONE || UNITY_ANDROID || UNITY_BLACKBERRY || UNITY_WINRT
        if(playerNumber > 0 && ReInput.players.GetPlayer(playerNumber) != null)
        {
            textControlIndicator.text = playerNumber.ToString();

            playerInput.ChangePlayer(controlNumber);

            controlIndicator.SetActive(true);
            Subscribe();
        }
        else
        {
            playerInput.RemoveListeners();
            controlIndicator.SetActive(false);
        }
#endif
    }

    public void Show()
    {
        ShowPauseMenu();

        AudioSourceControlled.GetBGMSource().audioSource.Pause();

        // Disable all other player input
        foreach(Player player in ReInput.players.GetPlayers(true))
        {
            if(player.id == controlNumber)
            {
                // Ignore the current player
                continue;
            }

            foreach(Controller controller in player.controllers.Controllers)
            {
                // The keyboard and mouse may be held by the current player too
                controller.enabled = ReInput.players.GetPlayer(controlNumber).controllers.ContainsController(controller);
            }
        }

        if(onShow != null)
        {
            onShow(this);
        }
    }

    public void ShowPauseMenu()
    {
        panelQuitConfirm.SetActive(false);
        panelMenu.SetActive(true);
    }

    public void ShowQuitConfirm()
    {
        panelQuitConfirm.SetActive(true);
        panelMenu.SetActive(false);
    }

    public void ShowOptions()
    {
        // Using Rewired input, we need to assume the player is not using
        // the other gui inputs at the same time.
        Unsubscribe();

        // Hide this popup
        panelQuitConfirm.SetActive(false);
        panelMenu.SetActive(false);

        // Spawn options popup
        SpawnOptionsPopup();
    }

    public void ResumeGame()
    {
        GameMain.Instance.UnpauseGame();
        AudioSourceControlled.GetBGMSource().audioSource.UnPause();
        Hide();
    }

    public void RematchGame()
    {
        GameMain.Instance.RematchGame();
        AudioSourceControlled.GetBGMSource().audioSource.UnPause();
        Hide();
    }

    public void QuitGame()
    {
        GameMain.Instance.QuitGame();
        AudioSourceControlled.GetBGMSource().audioSource.UnPause();
        Hide();
    }

    private void Hide()
    {
        // Enable all other player input
        foreach(Player player in ReInput.players.GetPlayers(true))
        {
            foreach(Controller controller in player.controllers.Controllers)
            {
                controller.enabled = true;
            }
        }

        if(onHide != null)
        {
            onHide(this);
        }
    }

    private void SpawnOptionsPopup()
    {
        if(optionPopupObj == null)
        {
            GameObject optionPopup = Instantiate(prefabOptions);
            optionPopup.SetActive(true);
            optionPopup.transform.SetParent(null);
            OptionsPopup optionsScript = optionPopup.GetComponent<OptionsPopup>();
            optionsScript.onHide += HideOptions;
            optionsScript.Show(playerNumber);
            ControlSettings controlSettings = optionsScript.panelControls.GetComponent<ControlSettings>();
            controlSettings.saveGamepadSettingsAsDefault = false;
            optionPopupObj = optionPopup;
        }
        else
        {
            optionPopupObj.GetComponent<OptionsPopup>().Show(playerNumber);
        }
    }

    private void HideOptions(OptionsPopup popup)
    {
        optionPopupObj.SetActive(false);
        Subscribe();
        ShowPauseMenu();
    }

    private void Subscribe()
    {
        Unsubscribe();

        playerInput.onStart += ResumeGame;
        playerInput.onCancel += ResumeGame;
    }

    private void Unsubscribe()
    {
        playerInput.onStart -= ResumeGame;
        playerInput.onCancel -= ResumeGame;
    }
}
