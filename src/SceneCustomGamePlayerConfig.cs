/*
 * Runs the player setup screen of a custom match. It keeps one record per player id, from 1 to
 * GameSession.MaxPlayers, binds these records to on-screen slots as humans or computers, and
 * decides when the match may start. The master input moves between slots and adds players, while
 * other Rewired players join the first free slot by pressing submit. controlsUsed and keyboardUsed
 * stop one controller from being bound twice. Human joins and leaves call CheckStartGame, which
 * sets the prompts and the start panel, and Update counts down while that panel is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using UnityEngine.UI;
using UnityEngine.Events;

public class SceneCustomGamePlayerConfig : MonoBehaviour {
    [Header("Team Settings")]
    public string[] teamNames;
    public Color[] teamColors;

    [Header("Computer Settings")]
    public string[] controlNames;
    public string[] difficultyNames;

	[Header("Input")]
    public PlayerInputUI masterInput;

    [Header("Popups")]
    public GameObject startGamePanel;
    public GameObject promptStartGame;
    public GameObject promptOnePlayer;
    public GameObject promptOneTeam;

	[Header("Continue Menu")]
    public GameObject continuePanel;
    public Button buttonStartGame;

    [Header("Random Mech Presets")]
    public MechProfilePreset presetRandomAll;
    public MechProfilePreset presetRandomGarage;
    public MechProfilePreset presetRandomNpc;

    [Header("Start Match Timer")]
    public float timeToStart;
    public Text startTimerLabel;

	[Header("Others")]
    public SceneCustomGame root;
    public RectTransform pointer;
    public CustomGamePlayerSlot[] playerSlots;

    /// <summary>
    /// Indices 0 to 2 hold the random presets for all, garage and npc, in that order; saved and
    /// built-in mechs follow from index 3.
    /// </summary>
    [HideInInspector]
    public List<MechProfile> mechProfiles;
	[HideInInspector]
	public List<CustomGamePlayerData> playerData;
	private int slotIndex;
	private CustomGamePlayerSlot slotActive;
	private CustomGamePlayerSlot slotMaster;
	/// <summary>
	/// Holds the Rewired player ids already bound to a joined human.
	/// </summary>
	private List<int> controlsUsed;
	private float startTimer;
    private bool keyboardUsed;
    /// <summary>
    /// Cleared once no slot is free and set again by RemovePlayer; while it is false, other
    /// controllers cannot join.
    /// </summary>
    private bool shouldWaitForPlayers = true;

	void Start() {
        startTimer = timeToStart;
		controlsUsed = new List<int>();

		// Initialize player data
		playerData = new List<CustomGamePlayerData>();
		for (int i = 1; i <= GameSession.MaxPlayers; i++) {
			CustomGamePlayerData playerData = new CustomGamePlayerData();
			playerData.Reset();
			playerData.playerId = i;
			this.playerData.Add(playerData);
		}

		// Initialize mech profiles
		mechProfiles = new List<MechProfile>();
        // These three must come first, because SetRandomMechs draws from index 3 onward to skip
        // them.
        mechProfiles.Add(presetRandomAll.ToMechProfile());
        mechProfiles.Add(presetRandomGarage.ToMechProfile());
        mechProfiles.Add(presetRandomNpc.ToMechProfile());
        foreach (MechProfile profile in Profile.Instance.mechProfiles) {
			if (profile != null)
				mechProfiles.Add(profile);
		}
		foreach (MechProfilePreset presetProfile in Data.Instance.MechPresets.data) {
			mechProfiles.Add(presetProfile.ToMechProfile());
		}

        InitializeInput();
        StartCoroutine(LateStart());
	}

    void InitializeInput() {
        masterInput.onSubmit += AddPlayerOrComputer;
        masterInput.onStart += StartGame;
        masterInput.onCancel += Cancel;
        masterInput.onPageUp += PrevSlot;
        masterInput.onPageDown += NextSlot;
        masterInput.onMoreInfo += OpenContinueMenu;
        foreach (Rewired.Player player in ReInput.players.GetPlayers()) {
            player.controllers.maps.SetMapsEnabled(true, "Menu");
        }
    }

    IEnumerator LateStart() {
        yield return new WaitForEndOfFrame();
        SelectSlot();
    }

    void OpenContinueMenu() {
        // The toggle is ignored while a gamepad was the last controller used.
        if (ReInput.controllers.GetLastActiveControllerType() == ControllerType.Joystick) {
            return;
        }

        continuePanel.SetActive(!continuePanel.activeInHierarchy);
        // Start can only be clicked when every human is ready or all players are computers.
        buttonStartGame.interactable = (IsAllReady() || IsAllComputer());
    }

	void Update() {
        if (shouldWaitForPlayers) {
            WaitForPlayers();
        }
        CountdownToStart();
	}

    void WaitForPlayers() {
        // The master player is skipped because masterInput handles its submit through
        // AddPlayerOrComputer.
        foreach (Rewired.Player player in ReInput.players.GetPlayers()) {
            if (player.id == masterInput.rewiredPlayer.id) {
                continue;
            }

            if (player.GetButtonDown("UISubmit")) {
                CustomGamePlayerSlot freeSlot = GetFreeSlot();
                // A controller already in controlsUsed is ignored, so pressing the same pad again
                // adds nothing.
                if (freeSlot != null && !controlsUsed.Contains(player.id)) {
                    AddPlayer(freeSlot, player);
                }
            }
        }
    }

	public void OnAddPlayerClick(CustomGamePlayerSlot slot) {
        // The first click binds the keyboard, the Rewired system player, to the lowest free player
        // id. Once the keyboard is taken, later clicks add a computer instead.
        if (keyboardUsed) {
            AddComputer(slot);
        }
        else {
            AddPlayer(GetFreePlayer(), slot, ReInput.players.GetSystemPlayer(), "Keyboard");
            keyboardUsed = true;
        }
    }

    void AddPlayerOrComputer() {
        if (!slotActive.isOccupied) {
            // Once the master's controller has a slot, submit on an empty slot adds a computer
            // there.
            if (controlsUsed.Contains(masterInput.rewiredPlayer.id)) {
                AddComputer(slotActive);
            }
            else {
                AddPlayer(GetFreePlayer(), slotActive, masterInput.rewiredPlayer, "GamepadA");
            }
        }
    }

    void AddPlayer(CustomGamePlayerSlot slot, Rewired.Player rewiredPlayer) {
        AddPlayer(GetFreePlayer(), slot, rewiredPlayer, "GamepadA");
    }

    void AddPlayer(CustomGamePlayerData player, CustomGamePlayerSlot slot, Rewired.Player rewiredPlayer, string controlLayout) {
        // Whichever slot receives player id 1 becomes the master slot that SwitchMasterControl
        // works from.
        if (player.playerId == 1) {
			slotMaster = slot;
        }

        slot.Initialize(player, rewiredPlayer, true);
        player.controlLayout = controlLayout;

        // Go to the next slot if this slot isn't the master control slot
        if (!slot.panelSettings.IsMasterControl()) {
            // Moving on leaves the new human's slot, which the master cursor is not allowed to
            // rest on (see NextSlot).
            if (slotActive == slot) {
                NextSlot();
            }
        }
        
        // Stop accepting new players
        if (GetFreeSlot() == null) {
            shouldWaitForPlayers = false;
        }

        // The id is read from the player data after Initialize, and RemovePlayer later releases
        // the same id.
        controlsUsed.Add(player.rewiredPlayer.id);
        CheckStartGame();
    }

    void AddComputer(CustomGamePlayerSlot slot) {
        AddComputer(GetFreePlayer(), slot);
    }

    void AddComputer(CustomGamePlayerData player, CustomGamePlayerSlot slot) {
        // A computer is driven through the master's Rewired player and is not added to
        // controlsUsed.
        slot.Initialize(player, masterInput.rewiredPlayer, false);
    }

    public void RemovePlayer(CustomGamePlayerData playerData) {
        // Any removal reopens joining; only a human removal releases the controller and the
        // keyboard flag and checks the start state again.
        shouldWaitForPlayers = true;
        if (playerData.isHuman) {
            if (controlsUsed.Contains(playerData.rewiredPlayer.id)) {
                controlsUsed.Remove(playerData.rewiredPlayer.id);
            }
            if (playerData.rewiredPlayer.id == PlayerInput.RewiredKeyboardId) {
                keyboardUsed = false;
            }
            CheckStartGame();
        }
    }

    bool IsAllComputer() {
        return GetHumanPlayersCount() == 0 && GetComputerPlayersCount() > 0;
    }

    bool IsAllReady() {
        int readyCount = 0;
        foreach (CustomGamePlayerSlot slot in playerSlots) {
            if (slot.isOccupied && slot.playerData.isHuman && slot.playerData.isReady) {
                readyCount++;
            }
        }
        // Computers are not counted: two humans with one ready gives false, and having no humans
        // at all also gives false.
        return GetHumanPlayersCount() > 0 && readyCount == GetHumanPlayersCount();
    }

    public int GetHumanPlayersCount() {
        int count = 0;
        foreach (CustomGamePlayerSlot slot in playerSlots) {
            if (slot.isOccupied && slot.playerData.isHuman) {
                count++;
            }
        }
        return count;
    }

    public int GetComputerPlayersCount() {
        int count = 0;
        foreach (CustomGamePlayerSlot slot in playerSlots) {
            if (slot.isOccupied && !slot.playerData.isHuman) {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Returns the lowest of teams 1 to 4 that no record uses, including records that have not
    /// joined. With teams 1 and 3 taken it returns 2, and it returns 0 if all four are used.
    /// </summary>
    public int GetFreeTeam() {
        int freeTeam = 0;
        for (int i = 1; i <= 4; i++) {
            bool isTeamUsed = false;
            foreach (CustomGamePlayerData player in playerData) {
                if (player.teamId == i) {
                    isTeamUsed = true;
                }
            }
            if (isTeamUsed) {
                continue;
            }
            else {
                freeTeam = i;
                break;
            }
        }
        return freeTeam;
    }

    /// <summary>
    /// Counts the distinct team ids of joined players, so teams 1, 1 and 2 give 2. When every
    /// joined player is on team 0, it returns the value stored for key 0 instead.
    /// </summary>
    public int GetTeamCount() {
        Dictionary<int, int> teamsUsed = new Dictionary<int, int>();
        foreach (CustomGamePlayerData player in playerData) {
            if (player.isJoined) {
                teamsUsed.TryAddValue(player.teamId, 1);
            }
        }

        if (teamsUsed.Count == 1 && teamsUsed.ContainsKey(0)) {
            return teamsUsed[0];
        }

        return teamsUsed.Count;
    }

	CustomGamePlayerData GetPlayer(int playerId) {
		CustomGamePlayerData result = null;
        foreach (CustomGamePlayerData player in playerData) {
            if (player.playerId == playerId) {
                result = player;
                break;
            }
        }
		return result;
	}

	/// <summary>
	/// Returns the first record that has not joined, which is the lowest free player id, or null
	/// when every record has joined.
	/// </summary>
	CustomGamePlayerData GetFreePlayer() {
		CustomGamePlayerData result = null;
        foreach (CustomGamePlayerData player in playerData) {
            if (!player.isJoined) {
                result = player;
                break;
            }
        }
		return result;
	}

	CustomGamePlayerData GetLastFreePlayer() {
		CustomGamePlayerData result = null;
        for (int i = playerData.Count - 1; i >= 0; i--) {
            CustomGamePlayerData player = playerData[i];
            if (!player.isJoined) {
                result = player;
                break;
            }
        }
		return result;
	}

    /// <summary>
    /// A slot is free only when it has no player data, which is a different test from isOccupied.
    /// </summary>
    CustomGamePlayerSlot GetFreeSlot() {
        CustomGamePlayerSlot result = null;
        foreach (CustomGamePlayerSlot slot in playerSlots) {
            if (slot.playerData == null) {
                result = slot;
                break;
            }
        }
        return result;
    }

	/// <summary>
	/// Wraps around, so with four slots index 3 moves to 0. It then keeps stepping past human slots
	/// that are not under master control.
	/// </summary>
	void NextSlot() {
        slotIndex++;
        if (slotIndex >= playerSlots.Length) {
            slotIndex = 0;
        }
        SelectSlot();

        // Only allow master control to switch between human and computer
        if (slotActive.isOccupied && slotActive.playerData.isHuman && !slotActive.panelSettings.IsMasterControl()) {
        	NextSlot();
        }
    }

	void PrevSlot() {
        slotIndex--;
        if (slotIndex < 0) {
            slotIndex = playerSlots.Length - 1;
        }
        SelectSlot();

        // Only allow master control to switch between human and computer
        if (slotActive.isOccupied && slotActive.playerData.isHuman && !slotActive.panelSettings.IsMasterControl()) {
        	PrevSlot();
        }
    }

	void SelectSlot() {
        int index = 0;

        // Unselect previous slot
        if (slotActive != null && slotActive.playerInput != null && slotActive.isOccupied) {
            // The old slot's input is switched off only if the master was driving it. Its menu row
            // index is carried over so the same setting stays highlighted on the new slot.
            if (!slotActive.playerData.isHuman || slotActive.panelSettings.IsMasterControl()) {
                slotActive.playerInput.SetEnabled(false);
            	index = slotActive.panelSettings.menuIndex;
                slotActive.SetPointerTarget(null);
            }
        }

        // Select new slot
        slotActive = playerSlots[slotIndex];
        RectTransform rectTransform = slotActive.transform as RectTransform;
        // The pointer moves even to an empty slot, but the slot's input is turned on only after a
        // player has joined it.
        pointer.anchoredPosition = rectTransform.anchoredPosition;
        if (slotActive != null && slotActive.playerInput != null && slotActive.playerData != null && slotActive.playerData.isJoined) {
            slotActive.playerInput.SetEnabled(true);
            slotActive.panelSettings.menuIndex = index;
    		slotActive.panelSettings.SetSelected();
        }
    }

    void CountdownToStart() {
        // While the panel is hidden the timer stays full, so each time the panel appears a fresh
        // countdown starts.
        if (!startGamePanel.activeSelf) {
            startTimer = timeToStart;
            return;
        }

        startTimer -= Time.deltaTime;
        // Adding 1 before truncating shows 3 when 2.3 seconds are left and 1 when 0.4 seconds are
        // left.
        startTimerLabel.text = "GAME STARTS IN " + ((int)(startTimer + 1)).ToString();
        // Checking every frame hides the panel if a player stops being ready, and the timer then
        // resets on the next frame.
        CheckStartGame();

        if (startTimer <= 0) {
            startTimer = timeToStart;
            StartGame();

			// Turn off start game panel to avoid moving to
			// game start before gameplay scene unloads
            startGamePanel.SetActive(false);
        }
    }

    public void SwitchMasterControl(CustomGamePlayerSlot slotMasterNew) {
        if (slotMaster == slotMasterNew) {
            return;
        }

        if (slotMaster != null) {
            // The old master slot takes the new slot's player data and is forced to computer, and
            // the new slot receives player 1.
            slotMaster.playerData = slotMasterNew.playerData;
            slotMaster.panelSettings.ForceComputer();
        }
        slotMaster = slotMasterNew;
        slotMaster.playerData = GetPlayer(1);
        slotMaster.panelSettings.Refresh();
    }

    public void CheckStartGame() {
        // One human alone or one computer alone shows the one-player prompt, and a single team
        // shows the one-team prompt. Otherwise the start prompt is shown.
        if (GetHumanPlayersCount() == 1 && GetComputerPlayersCount() == 0) {
            promptStartGame.SetActive(false);
            promptOnePlayer.SetActive(true);
            promptOneTeam.SetActive(false);
        }
        else if (GetHumanPlayersCount() == 0 && GetComputerPlayersCount() == 1) {
            promptStartGame.SetActive(false);
            promptOnePlayer.SetActive(true);
            promptOneTeam.SetActive(false);
        }
        else if (GetTeamCount() == 1) {
            promptStartGame.SetActive(false);
            promptOnePlayer.SetActive(false);
            promptOneTeam.SetActive(true);
        }
        else {
            promptStartGame.SetActive(true);
            promptOnePlayer.SetActive(false);
            promptOneTeam.SetActive(false);
        }

        if (IsAllComputer()) {
            startGamePanel.SetActive(true);
        }
        else if (IsAllReady()) {
            startGamePanel.SetActive(true);
        }
        else {
            startGamePanel.SetActive(false);
        }
    }

    /// <summary>
    /// Each joined player still on team 0 gets the lowest free team. Because the team is stored
    /// before the next lookup, three such players get teams 1, 2 and 3 if no team was in use.
    /// </summary>
    public void SetAutoTeams() {
		foreach (CustomGamePlayerData player in playerData) {
			if (player.isJoined && player.teamId == 0) {
				player.teamId = GetFreeTeam();
			}
		}
    }

    public void SetRandomMechs() {
        foreach (CustomGamePlayerSlot slot in playerSlots) {
            if (!slot.isOccupied) {
                continue;
            }

            // mechIndex 0 draws from all entries after the three random presets, 1 from the saved
            // profiles and 2 from the built-in presets. Any other index keeps the mech that was
            // chosen.
            if (slot.panelSettings.mechIndex == 0) {
                slot.playerData.mechProfile = mechProfiles[UnityEngine.Random.Range(3, mechProfiles.Count)];
            }
            else if (slot.panelSettings.mechIndex == 1) {
                slot.playerData.mechProfile = Profile.Instance.mechProfiles[UnityEngine.Random.Range(0, Profile.Instance.mechProfiles.Count)]; 
            }
            else if (slot.panelSettings.mechIndex == 2) {
            slot.playerData.mechProfile = Data.Instance.MechPresets.GetRandom().ToMechProfile();    
            }
        }
    }

    public void SetAdvancedSettings() {
        foreach (CustomGamePlayerSlot slot in playerSlots) {
            if (!slot.isOccupied) {
                continue;
            }

            slot.panelSettingsAdv.ApplyToSetting();
        }
    }

    /// <summary>
    /// Disabling turns off every slot's input. Enabling turns on each human's input, and a computer
    /// slot's input only when it is the active slot.
    /// </summary>
    public void SetInputsEnabled (bool val) {
        if (!val) {
            foreach (CustomGamePlayerSlot slot in playerSlots) {
                if (slot.playerInput != null) {
                    slot.playerInput.SetEnabled(false);
                }
            }
            return;
        }

        foreach (CustomGamePlayerSlot slot in playerSlots) {
            if (slot.playerInput != null && slot.isOccupied) {
                if (slot.playerData.isHuman) {
                    slot.playerInput.SetEnabled(true);
                }
                if (slotActive == slot) {
                    if (!slot.playerData.isHuman) {
                        slot.playerInput.SetEnabled(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// This does not start the match itself; it refreshes the prompts and the panel so the
    /// countdown can take over.
    /// </summary>
    public void ForceStartGame() {
        CheckStartGame();
        continuePanel.SetActive(false);
    }

    public void ForceCancel() {
        continuePanel.SetActive(false);
	    root.OpenGameConfig();
    }

	void StartGame() {
        // Both the start prompt and the start panel must be visible, so a one-player or one-team
        // lineup never starts from here.
        if (promptStartGame.activeInHierarchy && startGamePanel.activeInHierarchy) {
            if (GetHumanPlayersCount() == 0 && GetComputerPlayersCount() > 0) {
                root.StartGame();
            }
            else if (IsAllReady()) {
                root.StartGame();
            }
        }
	}

    void Cancel() {
        // Goes back to the game config only when the cursor is on an empty slot.
        if (!slotActive.isOccupied) {
            root.OpenGameConfig();
        }
    }

    public void DestroyInputs() {
        // Removes every PlayerInputUI component found on active objects, but leaves their
        // GameObjects in place.
        PlayerInputUI[] inputs = FindObjectsOfType<PlayerInputUI>();
        foreach (PlayerInputUI input in inputs) {
            Destroy(input);
        }
    }
}
