/*
 * Drives the match options screen: four buttons open a submenu of generated option buttons for
 * mode, map, time limit or music. A picked option updates the current setting and the summary
 * text. menuPhase records which submenu is open, which decides how a picked option is read and
 * which main button gets focus back. Option buttons are named by their index, so modeOptions,
 * timeOptions and bgmOptions must line up with gameModes, timeLimits and bgms. Maps are matched by
 * their displayed name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class SceneCustomGameConfig : MonoBehaviour {
    [Header("Options Display")]
    public string[] modeOptions;
    public string[] timeOptions;
    public string[] bgmOptions;
    public Transform optionsRoot;
    public GameObject menuPanel;
    public GameObject optionsPanel;

    [Header("Options Value")]
    public GameMode[] gameModes;
    public float[] timeLimits;
    public AudioClip[] bgms;

    [Header("Buttons")]
    public Button buttonMode;
    public Button buttonMap;
    public Button buttonTime;
    public Button buttonMusic;
    public Button buttonContinue;
    public Button buttonBackMain;
    public Button buttonBackSub;
    public GameObject menuOptionPrefab;

    [Header("Game Info")]
    public Image mapPreview;
    public Text textGameMode;
    public Text textMapName;
    public Text textTimeLimit;

    [Header("Misc")]
	public SceneCustomGame root;
    public GameObject controlsDisplay;
    public EventSystem eventSystem;

    [HideInInspector]
    public GameMode currentGameMode = GameMode.Elimination;
    [HideInInspector]
    public float currentTimeLimit = 90;
    [HideInInspector]
    public MapData currentMap;
    [HideInInspector]
    public AudioClip currentBgm;
	private int mapIndex;
	private MenuPhase menuPhase;

	/// <summary>
	/// The defaults are the first map and the second music clip, so Maps.data must not be empty and
	/// bgms needs at least two entries.
	/// </summary>
	void Awake() {
		currentMap = Data.Instance.Maps.data[0];
        currentBgm = bgms[1];
    }

    void OnEnable() {
        buttonBackMain.gameObject.SetActive(true);
        buttonBackSub.gameObject.SetActive(false);
        controlsDisplay.SetActive(true);
        // Refreshes the summary every time the screen is shown, using whatever was last picked.
        UpdateGameInfo();
    }

    void OnDisable() {
        if(controlsDisplay != null)
            controlsDisplay.SetActive(false);
    }

    public void OpenMenuGameMode() {
		menuPhase = MenuPhase.GameMode;
        OpenMenu(modeOptions);
    }

	public void OpenMenuMap() {
		menuPhase = MenuPhase.Map;
		OpenMapMenu(Data.Instance.Maps.data);
	}

	public void OpenMenuTime() {
		menuPhase = MenuPhase.Time;
		OpenMenu(timeOptions);
	}

	public void OpenMenuMusic() {
		menuPhase = MenuPhase.Music;
		OpenMenu(bgmOptions);
	}

	/// <summary>
	/// Works like OpenMenu but labels each button with a map's displayName, and SelectOption later
	/// looks the map up again by that text.
	/// </summary>
	void OpenMapMenu(MapData[] options) {
		CloseCurrentMenu();
		menuPanel.SetActive(false);
		optionsPanel.SetActive(true);
		buttonContinue.gameObject.SetActive(false);
		buttonBackMain.gameObject.SetActive(false);
		buttonBackSub.gameObject.SetActive(true);
		GameObject firstSelectedObject = null;

		for (int i = 0; i < options.Length; i++) {
			string label = options[i].displayName;

			GameObject optObj = Instantiate(menuOptionPrefab);
			optObj.transform.SetParent(optionsRoot, false);
			optObj.SetActive(true);
			optObj.name = i.ToString();

			Text optText = optObj.GetComponentInChildren<Text>();
			if (optText != null)
				optText.text = label;

			if (firstSelectedObject == null)
				firstSelectedObject = optObj;
		}

		if (firstSelectedObject != null)
			Utility.SelectButton(firstSelectedObject, eventSystem);
	}

	void OpenMenu(string[] options) {
		// Clearing first removes buttons left from an earlier submenu; the focus that
		// CloseCurrentMenu sets is then replaced by the first new option.
		CloseCurrentMenu();
		menuPanel.SetActive(false);
		optionsPanel.SetActive(true);
        buttonContinue.gameObject.SetActive(false);
        buttonBackMain.gameObject.SetActive(false);
        buttonBackSub.gameObject.SetActive(true);
        GameObject firstSelectedObject = null;

		for (int i = 0; i < options.Length; i++) {
			string label = options[i];

			GameObject optObj = Instantiate(menuOptionPrefab);
			optObj.transform.SetParent(optionsRoot, false);
			optObj.SetActive(true);
			// SelectOption parses this index back out of the name to pick the matching value.
			optObj.name = i.ToString();

			Text optText = optObj.GetComponentInChildren<Text>();
			if (optText != null)
				optText.text = label;

			if (firstSelectedObject == null)
				firstSelectedObject = optObj;
		}

        // An empty options array creates no buttons and leaves focus where CloseCurrentMenu put
        // it.
        if (firstSelectedObject != null)
            Utility.SelectButton(firstSelectedObject, eventSystem);
    }

    public void CloseCurrentMenu() {
        menuPanel.SetActive(true);
	    optionsPanel.SetActive(false);
        buttonContinue.gameObject.SetActive(true);
        buttonBackMain.gameObject.SetActive(true);
        buttonBackSub.gameObject.SetActive(false);
        ResetFocus();
        // Destroy only takes effect at the end of the frame, so the children stay in place and the
        // indices stay valid during this loop; inactive children are kept.
        for (int i = 0; i < optionsRoot.childCount; i++) {
        	if (optionsRoot.GetChild(i).gameObject.activeSelf) {
	        	Destroy(optionsRoot.GetChild(i).gameObject);
	        }
        }
    }

	public void ResetMenuPhase() {
		menuPhase = MenuPhase.None;
	}

	/// <summary>
	/// Returns focus to the button that opened the submenu, or to the mode button when no submenu
	/// is recorded.
	/// </summary>
	void ResetFocus() {
		if (menuPhase == MenuPhase.GameMode) {
			Utility.SelectButton(buttonMode.gameObject, eventSystem);
		}
		else if (menuPhase == MenuPhase.Map) {
			Utility.SelectButton(buttonMap.gameObject, eventSystem);
		}
		else if (menuPhase == MenuPhase.Time) {
			Utility.SelectButton(buttonTime.gameObject, eventSystem);
		}
		else if (menuPhase == MenuPhase.Music) {
			Utility.SelectButton(buttonMusic.gameObject, eventSystem);
		}
		else {
			Utility.SelectButton(buttonMode.gameObject, eventSystem);
		}
	}

	/// <summary>
	/// Gets the picked option button, and menuPhase must still be set; with None, no setting
	/// changes but the menu still closes.
	/// </summary>
	public void SelectOption(GameObject selectedObject) {
		if (menuPhase == MenuPhase.GameMode) {
			currentGameMode = gameModes[int.Parse(selectedObject.name)];
		}
		else if (menuPhase == MenuPhase.Map) {
			string mapName = selectedObject.GetComponentInChildren<Text>().text;
			currentMap = Data.Instance.Maps.GetByName(mapName);
			UpdateMapPreview(currentMap);
		}
		else if (menuPhase == MenuPhase.Time) {
			currentTimeLimit = timeLimits[int.Parse(selectedObject.name)];
		}
		else if (menuPhase == MenuPhase.Music) {
			currentBgm = bgms[int.Parse(selectedObject.name)];
		}
		UpdateGameInfo();
		// Closing before menuPhase is reset lets ResetFocus send focus back to the button that
		// opened this submenu.
		CloseCurrentMenu();
		menuPhase = MenuPhase.None;
	}

    void UpdateGameInfo() {
        textGameMode.text = currentGameMode.ToString().ToUpper();
        textMapName.text = currentMap.displayName.ToUpper();
        // For example, 90 shows "90 SECONDS", while 0 or a negative limit shows "INFINITE".
        textTimeLimit.text = currentTimeLimit > 0 ? currentTimeLimit.ToString()+" SECONDS" : "INFINITE";
    }

    void UpdateMapPreview(MapData mapData) {
        mapPreview.sprite = mapData.previewSprite;
    }

	public void Continue() {
        root.OpenPlayerConfig();
    }

    public void Cancel() {
        // Runs whatever handlers are attached to the main back button.
        buttonBackMain.onClick.Invoke();
    }

    void Update() {
        // Cancel first closes an open submenu, and only on the main menu does it trigger the back
        // button.
        if (root.playerInput.rewiredPlayer.GetButtonDown("UICancel")) {
	        if (menuPhase != MenuPhase.None) {
	        	CloseCurrentMenu();
	        	menuPhase = MenuPhase.None;
	        }
	        else {
	        	Cancel();
	        }
        }
        // GetButton is true on every frame the button is held, so Continue is called on each of
        // those frames.
        if (root.playerInput.rewiredPlayer.GetButton("UIStart")) {
	        Continue();
        }
    }

	enum MenuPhase {
		None,
		GameMode,
		Map,
		Time,
		Music
	}
}
