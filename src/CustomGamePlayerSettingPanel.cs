/*
 * Basic options page of a lobby slot: control type, team and mech, each held as an index into
 * lists on the scene root. A change moves the index with wraparound and calls Refresh, which has
 * the slot copy the indices into its player data and then redraws the labels and team colors.
 * Navigation over menuItems goes through the shared PlayerInputUI and moves a pointer instead of
 * recoloring rows. It skips null or inactive rows, and also the control row for players without
 * master control. Input is ignored while the panel is inactive or a human is ready; left, right
 * and submit are also ignored after mouse or keyboard use.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class CustomGamePlayerSettingPanel : MonoBehaviour
{
    [Header("Control Option")]
    public Text controlText;
    public GameObject prevControlButton;
    public GameObject nextControlButton;

    [Header("Other Options")]
    public Text teamText;
    public Text mechText;

    [Header("Other")]
    public SceneCustomGamePlayerConfig root;
    public CustomGamePlayerSlot playerSlot;

    [HideInInspector]
    public int controlIndex = 0;
    [HideInInspector]
    public int teamIndex = 0;
    [HideInInspector]
    public int mechIndex = 0;

    [HideInInspector]
    public int menuIndex = 1;
    public CustomGameMenuItem[] menuItems;

    private CustomGameMenuItem activeMenuItem;

    public int difficultyIndex
    {
        get
        {
            // Control entries after the human one map to difficulties: controlIndex 1 gives 0 and
            // 3 gives 2, while a human (0) gives -1.
            return controlIndex - 1;
        }
    }

    public bool isRandomMech
    {
        get
        {
            // True for the first three entries of the mech list, indices 0, 1 and 2.
            return mechIndex >= 0 && mechIndex <= 2;
        }
    }

    public void Initialize()
    {
        gameObject.SetActive(true);
        Refresh();
        // A human without master control cannot change the control type, so its arrows are hidden
        // and the cursor moves from row 0 to the first row it may use.
        if(playerSlot.playerData.isHuman && !IsMasterControl())
        {
            prevControlButton.SetActive(false);
            nextControlButton.SetActive(false);
            menuIndex = 0;
            NextSetting();
        }
        else
        {
            prevControlButton.SetActive(true);
            nextControlButton.SetActive(true);
        }
    }

    public void InitializeInput(PlayerInputUI playerInput)
    {
        playerInput.onSubmit += SelectMenuItem;
        playerInput.onMoveUp += PrevSetting;
        playerInput.onMoveDown += NextSetting;
        playerInput.onMoveLeft += PrevMenuItem;
        playerInput.onMoveRight += NextMenuItem;
    }

    public void Refresh()
    {
        // The slot stores the current indices in playerData before the labels are rebuilt, so the
        // ready buttons and labels agree.
        playerSlot.Refresh();
        SetSelected();
        teamText.text = root.teamNames[teamIndex];
        playerSlot.ColorizeTeam(teamIndex);
        string mechName = root.mechProfiles[mechIndex].name;
        // A profile with an empty name is shown as MY MECH.
        if(string.IsNullOrEmpty(mechName))
        {
            mechName = "MY MECH";
        }
        mechText.text = mechName.ToUpper();
        controlText.text = root.controlNames[controlIndex];
        // Add player identification number if its control is being a human.
        if (playerSlot.playerData.isHuman)
        {
            controlText.text += " " + playerSlot.playerData.playerId;
        }
    }

    public void Reset()
    {
        menuIndex = 1;
        activeMenuItem = null;
        controlIndex = 0;
        teamIndex = 0;
        mechIndex = 0;
    }

    public void NextControl()
    {
        // Wraps: with 4 control names, index 3 goes to 0 (human), and Refresh then turns the slot
        // human.
        controlIndex++;
        if(controlIndex >= root.controlNames.Length)
        {
            controlIndex = 0;
        }
        playerSlot.SetControl();
        Refresh();
    }

    public void PrevControl()
    {
        controlIndex--;
        if(controlIndex < 0)
        {
            controlIndex = root.controlNames.Length - 1;
        }
        playerSlot.SetControl();
        Refresh();
    }

    public void NextTeam()
    {
        teamIndex++;
        if(teamIndex >= root.teamNames.Length)
        {
            teamIndex = 0;
        }
        Refresh();
    }

    public void PrevTeam()
    {
        teamIndex--;
        if(teamIndex < 0)
        {
            teamIndex = root.teamNames.Length - 1;
        }
        Refresh();
    }

    public void NextMech()
    {
        mechIndex++;
        if (mechIndex >= root.mechProfiles.Count)
        {
            mechIndex = 0;
        }
        // Refresh stores the new profile in playerData before the preview is rebuilt from it, so
        // this order matters.
        Refresh();
        playerSlot.RefreshMechPreview();
    }

    public void PrevMech()
    {
        mechIndex--;
        if (mechIndex < 0)
        {
            mechIndex = root.mechProfiles.Count - 1;
        }
        Refresh();
        playerSlot.RefreshMechPreview();
    }

    void NextSetting()
    {
        // Not active (outside menu)
        if (!gameObject.activeSelf)
        {
            return;
        }

        // Unable to use when ready
        if (playerSlot.playerData.isReady && playerSlot.playerData.isHuman)
        {
            return;
        }

        menuIndex++;
        if(menuIndex >= menuItems.Length)
        {
            menuIndex = 0;
        }
        SetSelected();

        // No active menu item; just reset or skip if it not false
        if(activeMenuItem == null)
        {
            NextSetting();
        }
        else if(!activeMenuItem.gameObject.activeSelf) // Target menu item is inactive; skip!
        {
            NextSetting();
        }
        else if(menuIndex == 0 && !IsMasterControl()) // Don't allow control selection if not master player
        {
            NextSetting();
        }
    }

    void PrevSetting()
    {
        // Not active (outside menu)
        if (!gameObject.activeSelf)
        {
            return;
        }

        // Unable to use when ready
        if (playerSlot.playerData.isReady && playerSlot.playerData.isHuman)
        {
            return;
        }

        menuIndex--;
        if(menuIndex < 0)
        {
            menuIndex = menuItems.Length - 1;
        }
        SetSelected();

        // No active menu item; just reset or skip if it not false
        if (activeMenuItem == null)
        {
            PrevSetting();
        }
        else if (!activeMenuItem.gameObject.activeSelf) // Target menu item is inactive; skip!
        {
            PrevSetting();
        }
        else if (menuIndex == 0 && !IsMasterControl()) // Don't allow control selection if not master player
        {
            PrevSetting();
        }
    }

    public void SetSelected()
    {
        // Null entries get no pointer move; activeMenuItem becomes null, and NextSetting or
        // PrevSetting step past it.
        if (menuItems[menuIndex] != null)
        {
            playerSlot.SetPointerTarget(menuItems[menuIndex].rectTransform);
        }
        activeMenuItem = menuItems[menuIndex];
    }

    void NextMenuItem()
    {
        // Mouse and keyboard input is ignored here, so only other controller types change a row
        // through these handlers.
        if(ReInput.controllers.GetLastActiveControllerType() == ControllerType.Mouse)
        {
            return;
        }

        if(ReInput.controllers.GetLastActiveControllerType() == ControllerType.Keyboard)
        {
            return;
        }

        if (!gameObject.activeSelf)
        {
            return;
        }
        activeMenuItem.NextItem();
    }

    void PrevMenuItem()
    {
        if (ReInput.controllers.GetLastActiveControllerType() == ControllerType.Mouse)
        {
            return;
        }

        if (ReInput.controllers.GetLastActiveControllerType() == ControllerType.Keyboard)
        {
            return;
        }

        if (!gameObject.activeSelf)
        {
            return;
        }
        activeMenuItem.PrevItem();
    }

    void SelectMenuItem()
    {
        if (ReInput.controllers.GetLastActiveControllerType() == ControllerType.Mouse)
        {
            return;
        }

        if (ReInput.controllers.GetLastActiveControllerType() == ControllerType.Keyboard)
        {
            return;
        }

        if (!gameObject.activeSelf)
        {
            return;
        }
        activeMenuItem.Select();
    } 

    public void ForceComputer()
    {
        // Index 1 is the first computer entry, so Refresh makes the slot a computer with
        // difficulty 0.
        controlIndex = 1;
        Refresh();
    }

    public bool IsMasterControl()
    {
        // Besides the lobby's master input, the keyboard's Rewired player also counts as master.
        return playerSlot.playerData.rewiredPlayer.id == root.masterInput.rewiredPlayer.id || playerSlot.playerData.rewiredPlayer.id == PlayerInput.RewiredKeyboardId;
    }
}
