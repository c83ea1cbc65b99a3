/*
 * One lobby seat that moves between a join panel, the settings panels and a ready panel, and holds
 * the player's data while occupied. Initialize binds the data and Rewired player, adds a
 * PlayerInputUI for slot-level actions (advanced page, cancel, ready), and lets both settings
 * panels hook their navigation into it. Refresh is where panel indices become player data, and the
 * panels call it before redrawing. Ready and the cancel steps tell the scene root to recheck
 * whether the game may start. Leaving the seat hands the data back to the root and destroys the
 * input.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class CustomGamePlayerSlot : MonoBehaviour
{
    [Header("Panels")]
    public GameObject panelJoin;
    /// <summary>
    /// Both panels share one PlayerInputUI; ToggleAdvancedSettings keeps exactly one of them
    /// active, and each ignores input while inactive.
    /// </summary>
    public CustomGamePlayerSettingPanel panelSettings;
    public CustomGamePlayerSettingAdvancedPanel panelSettingsAdv;
    public GameObject panelReady;

    [Header("Other Options")]
    public GameObject[] readyButtonHuman;
    public GameObject[] readyButtonComputer;

    [Header("Other")]
    public Image[] colorableImages;
    public SceneCustomGamePlayerConfig root;
    public RectTransform pointer;
    public MultiplayerPlayerSlot mechPreview;

    [HideInInspector]
    public CustomGamePlayerData playerData = null;
    [HideInInspector]
    public PlayerInputUI playerInput;

    public bool isOccupied
    {
        get
        {
            return playerData != null;
        }
    }

    public void Initialize(CustomGamePlayerData playerData, Rewired.Player rewiredPlayer, bool human)
    {
        // Order matters: a computer's controlIndex must be 1 before panelSettings.Initialize runs
        // Refresh, which derives isHuman from it, and RefreshMechPreview runs last so
        // playerData.mechProfile is already set.
        this.playerData = playerData;
        this.playerData.isJoined = true;
        this.playerData.SetRewiredPlayer(rewiredPlayer);
        // Initialize computer to be skipped when controlling
        if (!human)
        {
            panelSettings.controlIndex = 1;
        }
        InitializeInput();
        panelJoin.SetActive(false);
        panelReady.SetActive(false);
        panelSettings.Initialize();
        panelSettingsAdv.Initialize();
        RefreshMechPreview();
    }

    void InitializeInput()
    {
        // Do nothing if no player control is assigned
        if (playerData.rewiredPlayer == null)
        {
            // Slots without a Rewired player get no input component.
            return;
        }
        // Create unique input from old code (force init)
        playerInput = gameObject.AddComponent<PlayerInputUI>();
        playerInput.Initialize(playerData.rewiredPlayer);
        // Slot actions are wired here; the two panels then add their own navigation handlers to
        // the same input.
        playerInput.onMoreInfo += AdvancedSettings;
        playerInput.onCancel += Cancel;
        playerInput.onStart += Ready;
        panelSettings.InitializeInput(playerInput);
        panelSettingsAdv.InitializeInput(playerInput);
    }

    void AdvancedSettings()
    {
        // Mouse and keyboard presses of the more-info input are ignored; ToggleAdvancedSettings
        // stays public for direct calls.
        if(ReInput.controllers.GetLastActiveControllerType() == ControllerType.Mouse)
        {
            return;
        }

        if (ReInput.controllers.GetLastActiveControllerType() == ControllerType.Keyboard)
        {
            return;
        }
        ToggleAdvancedSettings();
    }

    public void ToggleAdvancedSettings()
    {
        if (panelSettingsAdv.gameObject.activeSelf)
        {
            panelSettingsAdv.gameObject.SetActive(false);
            panelSettings.gameObject.SetActive(true);
        }
        else
        {
            panelSettingsAdv.gameObject.SetActive(true);
            panelSettings.gameObject.SetActive(false);
        }
    }

    public void Ready()
    {
        // A computer slot keeps its settings view, but CheckStartGame still runs so the lobby
        // re-evaluates.
        if (playerData.isHuman)
        {
            panelJoin.SetActive(false);
            panelReady.SetActive(true);
            panelSettings.gameObject.SetActive(false);
            playerData.isReady = true;
        }
        root.CheckStartGame();
    }

    public void Cancel()
    {
        if(panelSettingsAdv.gameObject.activeSelf)
        {
            // Close advanced panel
            ToggleAdvancedSettings();
            return;
        }

        // A computer is unreadied and removed at once. A human steps back one stage: from ready to
        // settings, or from settings out of the seat.
        if(!playerData.isHuman)
        {
            CancelReady();
            CancelJoin();
        }
        else
        {
            if(playerData.isReady)
            {
                CancelReady();
            }
            else
            {
                CancelJoin();
            }
        }
    }

    void CancelReady()
    {
        panelJoin.SetActive(false);
        panelReady.SetActive(false);
        panelSettings.gameObject.SetActive(true);
        playerData.isReady = false;
        root.CheckStartGame();
    }

    void CancelJoin()
    {
        // RemovePlayer receives the data before Reset clears it and the reference is dropped;
        // afterwards isOccupied is false.
        root.RemovePlayer(playerData);
        playerData.Reset();
        playerData = null;
        panelSettings.Reset();
        ColorizeTeam(0);
        panelJoin.SetActive(true);
        panelReady.SetActive(false);
        panelSettings.gameObject.SetActive(false);
        mechPreview.gameObject.SetActive(false);
        // Slots joined without a Rewired player have no input; any other is released, as the next
        // join creates its own.
        if (playerInput != null)
        {
            playerInput.SetEnabled(false);
            Destroy(playerInput);
        }
        SetPointerTarget(null);
    }

    public void Refresh()
    {
        // controlIndex 0 is the human entry; for example, controlIndex 2 gives a computer with
        // computerLevel 1.
        playerData.isHuman = panelSettings.controlIndex == 0;
        playerData.teamId = panelSettings.teamIndex;
        playerData.computerLevel = panelSettings.difficultyIndex;
        playerData.mechProfile = root.mechProfiles[panelSettings.mechIndex];
        foreach (var item in readyButtonHuman)
        {
            item.SetActive(playerData.isHuman);
        }
        foreach (var item in readyButtonComputer)
        {
            item.SetActive(!playerData.isHuman);
        }
    }

    public void RefreshMechPreview()
    {
        mechPreview.gameObject.SetActive(true);
        mechPreview.CreatePreview(playerData.mechProfile);
    }

    public void SetControl()
    {
        // Unused; set control layout directly to playerData
    }

    public void SetPointerTarget(RectTransform target)
    {
        // Keyboard and mouse users see no pointer; otherwise the pointer copies the target's
        // anchoredPosition.
        if (ReInput.controllers.GetLastActiveControllerType() == ControllerType.Keyboard)
        {
            target = null;
        }

        if (ReInput.controllers.GetLastActiveControllerType() == ControllerType.Mouse)
        {
            target = null;
        }
        if (target == null)
        {
            pointer.gameObject.SetActive(false);
        }
        else
        {
            pointer.gameObject.SetActive(true);
            pointer.anchoredPosition = target.anchoredPosition;
        }
    }

    public void ColorizeTeam(int teamIndex)
    {
        foreach (var item in colorableImages)
        {
            // The team color keeps each image's own alpha, so an image at alpha 0.5 stays half
            // transparent; the advanced rows take the same color.
            Color colorAfterTeam = root.teamColors[teamIndex];
            colorAfterTeam.a = item.color.a; // Keep the alpha
            item.color = colorAfterTeam;
            panelSettingsAdv.ApplyTeamColor(root.teamColors[teamIndex]); // Color the advanced options by same team color.
        }
    }
}
