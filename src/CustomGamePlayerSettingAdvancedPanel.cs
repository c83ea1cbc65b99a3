/*
 * Per-player advanced options page inside a lobby slot, made of CustomGameSetting rows mirrored to
 * the player's AdvancedSetting in GameSession. Up and down move the highlight through the rows and
 * skip inactive ones; left, right and submit act on the highlighted row. ApplyFromSetting loads
 * each row from the stored indices and ApplyToSetting writes the chosen values back, both matching
 * rows by valueKey. The input handlers share the slot's PlayerInputUI with the basic settings
 * panel, act only while this panel's object is active, and are locked for a human who is ready.
 */
using UnityEngine;

public class CustomGamePlayerSettingAdvancedPanel : MonoBehaviour
{
    /// <summary>
    /// Keys matched against each row's valueKey to choose which AdvancedSetting field that row
    /// reads and writes.
    /// </summary>
    private const string ControlMapping = "ControlMapping";
    private const string HealthMultiplier = "HealthMultiplier";
    private const string BoostMultiplier = "BoostMultiplier";
    private const string AmmoMultiplier = "AmmoMultiplier";
    private const string ScaleMultiplier = "ScaleMultiplier";

    [Header("Advanced Options")]
    public CustomGameSetting[] menuItems;

    [Header("Misc")]
    public SceneCustomGamePlayerConfig root;
    public CustomGamePlayerSlot playerSlot;

    /// <summary>
    /// Index into menuItems of the highlighted row; activeMenuItem holds that row once SetSelected
    /// has run.
    /// </summary>
    private int menuIndex = 0;
    private CustomGameSetting activeMenuItem;

    public void Initialize()
    {
        foreach (var item in menuItems)
        {
            if (item.valueKey == ControlMapping)
            {
                // The control mapping row starts from the global gamepad control mode;
                // ApplyFromSetting later replaces it with this player's stored index.
                item.ApplyFromSetting(Settings.GamepadControlMode);
            }
        }
    }

    public void InitializeInput(PlayerInputUI playerInput)
    {
        // The basic settings panel subscribes to the same events, so the activeSelf checks in each
        // handler decide which panel reacts.
        playerInput.onSubmit += SelectMenuItem;
        playerInput.onMoveUp += PrevSetting;
        playerInput.onMoveDown += NextSetting;
        playerInput.onMoveLeft += PrevMenuItem;
        playerInput.onMoveRight += NextMenuItem;
    }

    void OnEnable()
    {
        SetSelected();
    }

    public void Refresh()
    {
        playerSlot.Refresh();
        // The slot copies panel indices into player data first, then the highlight is redrawn and
        // the rows reload from the stored indices.
        SetSelected();
        ApplyFromSetting();
    }

    public void Reset()
    {
        menuIndex = 0;
        activeMenuItem = null;
        // The stored advanced values are reset before the rows are refreshed from them, so the rows
        // show the defaults.
        AdvancedSetting advSetting = GameSession.Instance.GetAdvancedSetting(playerSlot.playerData.playerId);
        advSetting.Reset();
        ApplyFromSetting();
    }

    public void ApplyFromSetting()
    {
        // Each row takes its stored index as its selection; an index outside that row's
        // displayValues throws.
        AdvancedSetting advSetting = GameSession.Instance.GetAdvancedSetting(playerSlot.playerData.playerId);

        foreach (var item in menuItems)
        {
            if (item.valueKey == ControlMapping)
            {
                item.ApplyFromSetting(ref advSetting.indexControlMapping);
            }
            else if (item.valueKey == HealthMultiplier)
            {
                item.ApplyFromSetting(ref advSetting.indexHealthMultiplier);
            }
            else if (item.valueKey == BoostMultiplier)
            {
                item.ApplyFromSetting(ref advSetting.indexBoostMultiplier);
            }
            else if (item.valueKey == AmmoMultiplier)
            {
                item.ApplyFromSetting(ref advSetting.indexAmmoMultiplier);
            }
            else if (item.valueKey == ScaleMultiplier)
            {
                item.ApplyFromSetting(ref advSetting.indexScaleMultiplier);
            }
        }
    }

    public void ApplyToSetting()
    {
        AdvancedSetting advSetting = GameSession.Instance.GetAdvancedSetting(playerSlot.playerData.playerId);

        foreach (var item in menuItems)
        {
            if (item.valueKey == ControlMapping)
            {
                // Only gamepad layouts take the mapping row, and the chosen string becomes the
                // player's controlLayout, so a Keyboard layout is left as it is.
                if (playerSlot.playerData.controlLayout.Contains("Gamepad"))
                {
                    item.ApplyToSetting(ref advSetting.controlMap);
                    playerSlot.playerData.controlLayout = advSetting.controlMap;
                }
            }
            else if (item.valueKey == HealthMultiplier)
            {
                // Multipliers come from the row's floatValues; a selection outside that array
                // writes -1.
                item.ApplyToSettingF(ref advSetting.healthMultiplier);
            }
            else if (item.valueKey == BoostMultiplier)
            {
                item.ApplyToSettingF(ref advSetting.boostMultiplier);
            }
            else if (item.valueKey == AmmoMultiplier)
            {
                item.ApplyToSettingF(ref advSetting.ammoMultiplier);
            }
            else if (item.valueKey == ScaleMultiplier)
            {
                item.ApplyToSettingF(ref advSetting.scaleMultiplier);
            }
        }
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

        // Wraps: with 5 rows, index 4 goes to 0. The recursion below then keeps stepping until it
        // lands on a row whose object is active.
        menuIndex++;
        if (menuIndex >= menuItems.Length)
        {
            menuIndex = 0;
        }
        SetSelected();

        // No active menu item; just reset or skip if it not false
        if (activeMenuItem == null)
        {
            NextSetting();
        }
        else if (!activeMenuItem.gameObject.activeSelf) // Target menu item is inactive; skip!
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

        // Wraps the other way: with 5 rows, index 0 goes to 4, then inactive rows are skipped as
        // in NextSetting.
        menuIndex--;
        if (menuIndex < 0)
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
    }

    public void SetSelected()
    {
        // The previous row returns to colorDefault before the new row takes colorSelected.
        if (activeMenuItem != null)
        {
            activeMenuItem.Unhighlight();
        }
        activeMenuItem = menuItems[menuIndex];
        activeMenuItem.Highlight();
    }

    void NextMenuItem()
    {
        // Left, right and submit are passed to the highlighted row only while this page is
        // showing.
        if (gameObject.activeSelf)
        {
            activeMenuItem.NextItem();
        }
    }

    void PrevMenuItem()
    {
        if (gameObject.activeSelf)
        {
            activeMenuItem.PrevItem();
        }
    }

    void SelectMenuItem()
    {
        if (gameObject.activeSelf)
        {
            activeMenuItem.Select();
        }
    }

    /// <summary>
    /// Only the lobby's master input counts here; the basic panel's check also admits the keyboard
    /// player.
    /// </summary>
    public bool IsMasterControl()
    {
        return playerSlot.playerData.rewiredPlayer.id == root.masterInput.rewiredPlayer.id;
    }

    public void ApplyTeamColor(Color color)
    {
        // White is swapped for orange (1, 0.5, 0) as the highlight color. Rows that are already
        // highlighted change only on their next Highlight call.
        if (color == Color.white)
        {
            color = new Color(1f, 0.5f, 0f);
        }
        foreach (var item in menuItems)
        {
            item.colorSelected = color;
        }
    }
}
