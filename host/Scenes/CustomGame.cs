// The custom game scene: the rules panel, then four join slots with their settings and advanced panels.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
	public static class CustomGameScene
	{
		/// <summary>The editor's wiring of the option prefab's button: it passes its own object to SelectOption.</summary>
		class OptionButton : MonoBehaviour
		{
			/// <summary>
			/// Read only when the button is clicked, because the listener captures this component
			/// rather than the value, so assigning config after AddComponent is still seen.
			/// </summary>
			public SceneCustomGameConfig config;
			/// <summary>
			/// Each copy of the option passes its own GameObject, letting SelectOption tell which
			/// entry was chosen.
			/// </summary>
			void Awake() { GetComponent<Button>().onClick.AddListener(() => config.SelectOption(gameObject)); }
		}

		[Scene("SceneCustomGame")]
		static void Build()
		{
			UI.Preloader();
			var es = UI.EventSystem();
			GameObject rootGo = UI.Canvas("Canvas").gameObject;
			// The canvas root is switched off before any component is added, so none of them wakes
			// until it is turned on again at the end of Build.
			rootGo.SetActive(false);
			Transform canvas = rootGo.transform;
			var s = rootGo.AddComponent<SceneCustomGame>();
			s.eventSystem = es;
			s.playerInput = UI.New<PlayerInputUI>("Input", canvas);
			s.controlsGameConfig = UI.Rect("ControlsGameConfig", canvas);
			// The player-slot controls start hidden; only the rules controls show first.
			s.controlsPlayerconfig = UI.Rect("ControlsPlayerConfig", canvas, false);

			var c = s.panelGameConfig = UI.Rect("GameConfig", canvas).AddComponent<SceneCustomGameConfig>();
			Transform cp = c.transform;
			c.root = s;
			c.eventSystem = es;
			c.controlsDisplay = UI.Rect("ControlsDisplay", cp);
			// Each options array runs in parallel with its values array: label i pairs with value
			// i, so "INFINITE" maps to 0f and "RANDOM" to a null clip.
			c.modeOptions = new[] { "ELIMINATION" };
			c.gameModes = new[] { GameMode.Elimination };
			c.timeOptions = new[] { "60 SECONDS", "90 SECONDS", "180 SECONDS", "INFINITE" };
			c.timeLimits = new[] { 60f, 90f, 180f, 0f };
			c.bgmOptions = new[] { "RANDOM", "TRACK 1", "TRACK 2", "TRACK 3" };
			c.bgms = new[] { null, UI.BlankClip("bgm1"), UI.BlankClip("bgm2"), UI.BlankClip("bgm3") };
			c.menuPanel = UI.Rect("Menu", cp);
			c.optionsPanel = UI.Rect("Options", cp, false);
			c.optionsRoot = c.optionsPanel.transform;
			Transform menu = c.menuPanel.transform;
			c.buttonMode = UI.Button(menu, "Mode", c.OpenMenuGameMode, "MODE");
			c.buttonMap = UI.Button(menu, "Map", c.OpenMenuMap, "MAP");
			c.buttonTime = UI.Button(menu, "Time", c.OpenMenuTime, "TIME");
			c.buttonMusic = UI.Button(menu, "Music", c.OpenMenuMusic, "MUSIC");
			c.buttonContinue = UI.Button(cp, "Continue", c.Continue, "CONTINUE");
			c.buttonBackMain = UI.Button(cp, "Back", s.Cancel, "BACK");
			// Closes the open option list and returns the menu to its first phase before the rules
			// menu shows again.
			c.buttonBackSub = UI.Button(cp, "BackSub", () => { c.CloseCurrentMenu(); c.ResetMenuPhase(); }, "BACK");
			// The rules menu (open again on MODE when back from the players) or an option list above CONTINUE and BACK.
			UI.Column(0f, 0f, c.buttonMode, c.buttonMap, c.buttonTime, c.buttonMusic);
			// CONTINUE and BACK form a second column 300 below the rules buttons.
			UI.Column(0f, -300f, c.buttonContinue, c.buttonBackMain);
			// BackSub is placed exactly over the main BACK.
			c.buttonBackSub.transform.localPosition = c.buttonBackMain.transform.localPosition;
			c.optionsPanel.AddComponent<ListLayout>();
			UI.Focus(c.buttonMode.gameObject, c.buttonMode);
			// The option entry template is assembled by hand: a RectTransform, a Button, a Label
			// text, and an OptionButton wired back to the rules panel.
			GameObject option = StandIn.EngineLoop.NewPrefab("MenuOption");
			option.AddComponent<RectTransform>();
			option.AddComponent<Button>();
			UI.Text(option.transform, "Label");
			option.AddComponent<OptionButton>().config = c;
			c.menuOptionPrefab = option;
			c.mapPreview = UI.Image(cp, "MapPreview");
			c.textGameMode = UI.Text(cp, "GameMode");
			c.textMapName = UI.Text(cp, "MapName");
			c.textTimeLimit = UI.Text(cp, "TimeLimit");
			es.firstSelectedGameObject = c.buttonMode.gameObject;

			// The player panel starts hidden until the rules are confirmed.
			var p = s.panelPlayerConfig = UI.Rect("PlayerConfig", canvas, false).AddComponent<SceneCustomGamePlayerConfig>();
			// Each player steers their own slot: the menu selection is cleared, the slots' buttons are for the mouse.
			UI.Focus(p.gameObject, null);
			Transform pp = p.transform;
			p.root = s;
			p.masterInput = s.playerInput;
			// Team names and colors are parallel by index; index 0 is NO TEAM in white, then TEAM
			// 1 to 4 in red, blue, green and yellow.
			p.teamNames = new[] { "NO TEAM", "TEAM 1", "TEAM 2", "TEAM 3", "TEAM 4" };
			p.teamColors = new[] { Color.white, Color.red, Color.blue, Color.green, Color.yellow };
			p.controlNames = new[] { "PLAYER", "CPU EASY", "CPU NORMAL", "CPU HARD" };
			p.startGamePanel = UI.Rect("StartGame", pp, false);
			p.startTimerLabel = UI.Text(p.startGamePanel.transform, "Timer");
			// Countdown value for the start timer shown in StartGame.
			p.timeToStart = 3f;
			p.promptStartGame = UI.Text(pp, "PromptStart", "PRESS START WHEN READY").gameObject;
			p.promptOnePlayer = UI.Text(pp, "PromptOnePlayer", "NEEDS AT LEAST TWO PLAYERS").gameObject;
			p.promptOneTeam = UI.Text(pp, "PromptOneTeam", "NEEDS AT LEAST TWO TEAMS").gameObject;
			// All three prompts start hidden.
			foreach (var g in new[] { p.promptStartGame, p.promptOnePlayer, p.promptOneTeam }) g.SetActive(false);
			p.continuePanel = UI.Rect("Continue", pp, false);
			p.buttonStartGame = UI.Button(p.continuePanel.transform, "StartGame", p.ForceStartGame, "START GAME");
			Button cancel = UI.Button(p.continuePanel.transform, "Cancel", p.ForceCancel, "CANCEL");
			UI.Across(-100f, -400f, 200f, p.buttonStartGame, cancel);
			UI.Chain(true, p.buttonStartGame, cancel);
			UI.Focus(cancel.gameObject, cancel);
			// Three renamed copies of the first mech preset stand for the random choices in the
			// mech list.
			p.presetRandomAll = RandomPreset("RANDOM");
			p.presetRandomGarage = RandomPreset("RANDOM GARAGE");
			p.presetRandomNpc = RandomPreset("RANDOM PRESET");
			p.pointer = (RectTransform)UI.Rect("Pointer", pp).transform;
			// Four fixed slots, one per possible player.
			p.playerSlots = new CustomGamePlayerSlot[4];
			for (int i = 0; i < 4; i++) p.playerSlots[i] = Slot(i, p);
			rootGo.SetActive(true);
		}

		/// <summary>
		/// Object.Instantiate makes a copy, so changing displayName here leaves the shared first
		/// preset asset untouched.
		/// </summary>
		static MechProfilePreset RandomPreset(string name)
		{
			// Shows the first preset's mech as the silhouette until the pick is made at start.
			MechProfilePreset preset = Object.Instantiate(Data.Instance.MechPresets.data[0]);
			preset.displayName = name;
			return preset;
		}

		static CustomGamePlayerSlot Slot(int i, SceneCustomGamePlayerConfig root)
		{
			GameObject go = UI.Rect("Slot" + (i + 1), root.transform);
			((RectTransform)go.transform).anchoredPosition = new Vector2(i * 480f, 0f);
			var slot = go.AddComponent<CustomGamePlayerSlot>();
			Transform t = go.transform;
			slot.root = root;
			slot.pointer = (RectTransform)UI.Rect("Pointer", t, false).transform;
			// The join button is mouse-only and passes its own slot to OnAddPlayerClick.
			slot.panelJoin = Mouse(UI.Button(t, "Join", () => root.OnAddPlayerClick(slot), "PRESS TO JOIN")).gameObject;
			slot.panelReady = UI.Text(t, "Ready", "READY").gameObject;
			slot.panelReady.SetActive(false);
			slot.colorableImages = new[] { UI.Image(t, "Frame") };

			var ps = slot.panelSettings = UI.Rect("Settings", t, false).AddComponent<CustomGamePlayerSettingPanel>();
			ps.root = root;
			ps.playerSlot = slot;
			Transform st = ps.transform;
			// Control, Team and Mech rows get only prev and next arrows, since their select action
			// is null.
			CustomGameMenuItem control = Row(st, "Control", 0, ps.PrevControl, ps.NextControl, null);
			ps.controlText = UI.Text(control.transform, "Value");
			ps.prevControlButton = control.prevButton.gameObject;
			ps.nextControlButton = control.nextButton.gameObject;
			CustomGameMenuItem team = Row(st, "Team", 1, ps.PrevTeam, ps.NextTeam, null);
			ps.teamText = UI.Text(team.transform, "Value");
			CustomGameMenuItem mech = Row(st, "Mech", 2, ps.PrevMech, ps.NextMech, null);
			ps.mechText = UI.Text(mech.transform, "Value");
			// Both ready rows sit at row 3, one over the other; they are kept in separate arrays
			// on the slot as the human and computer versions, and both call slot.Ready.
			CustomGameMenuItem readyHuman = Row(st, "Ready", 3, null, null, slot.Ready);
			CustomGameMenuItem readyComputer = Row(st, "Done", 3, null, null, slot.Ready);
			// The panel's item order is control, team, mech, then the two ready rows.
			ps.menuItems = new[] { control, team, mech, readyHuman, readyComputer };
			slot.readyButtonHuman = new[] { readyHuman.gameObject };
			slot.readyButtonComputer = new[] { readyComputer.gameObject };

			var adv = slot.panelSettingsAdv = UI.Rect("Advanced", t, false).AddComponent<CustomGamePlayerSettingAdvancedPanel>();
			adv.root = root;
			adv.playerSlot = slot;
			Transform at = adv.transform;
			// Each row's labels pair by index with its values; ControlMapping is the only row
			// given strings, so it is the only String-typed setting.
			adv.menuItems = new[]
			{
				Setting(at, 0, "ControlMapping", new[] { "LAYOUT A", "LAYOUT B", "LAYOUT C" }, null, new[] { "GamepadA", "GamepadB", "GamepadC" }),
				Setting(at, 1, "HealthMultiplier", new[] { "100%", "150%", "200%", "50%" }, new[] { 1f, 1.5f, 2f, 0.5f }),
				Setting(at, 2, "BoostMultiplier", new[] { "100%", "150%", "200%", "50%" }, new[] { 1f, 1.5f, 2f, 0.5f }),
				Setting(at, 3, "AmmoMultiplier", new[] { "100%", "200%", "50%" }, new[] { 1f, 2f, 0.5f }),
				Setting(at, 4, "ScaleMultiplier", new[] { "100%", "125%", "150%", "75%" }, new[] { 1f, 1.25f, 1.5f, 0.75f }),
			};

			// Each slot gets its own preview world offset by 100 along x and 100 below the origin,
			// so Slot1's sits at (100, -100, 0) and Slot4's at (400, -100, 0), each seen by its
			// own camera.
			var mp = slot.mechPreview = UI.Rect("MechPreview", t, false).AddComponent<MultiplayerPlayerSlot>();
			mp.targetImage = UI.New<RawImage>("Image", mp.transform);
			mp.targetRectTransform = (RectTransform)mp.targetImage.transform;
			mp.targetRectTransform.sizeDelta = new Vector2(400f, 400f);
			mp.worldRoot = UI.Obj("PreviewWorld" + (i + 1)).transform;
			mp.worldRoot.position = new Vector3(100f * (i + 1), -100f, 0f);
			DummyMechPreview preview = MechPreview.Create(mp.worldRoot);
			UI.New<Camera>("Camera", preview.transform);
			mp.previewObject = preview.gameObject;
			return slot;
		}

		static CustomGameMenuItem Row(Transform parent, string name, int y, UnityAction prev, UnityAction next, UnityAction select)
		{
			GameObject go = UI.Rect(name, parent);
			var row = go.AddComponent<CustomGameMenuItem>();
			row.rectTransform = (RectTransform)go.transform;
			// Rows step 60 down per index, so row 3 sits at y -180.
			row.rectTransform.anchoredPosition = new Vector2(0f, -60f * y);
			// A button is created only for a non-null action, so rows without arrows or select
			// keep those fields unset.
			if (prev != null) row.prevButton = Mouse(UI.Button(go.transform, "Prev", prev, "<"));
			if (next != null) row.nextButton = Mouse(UI.Button(go.transform, "Next", next, ">"));
			if (select != null) row.selectButton = Mouse(UI.Button(go.transform, "Select", select, name.ToUpper()));
			return row;
		}

		/// <summary>A slot's button for the mouse, out of menu navigation.</summary>
		static Button Mouse(Button b)
		{
			// With navigation off, pad and keyboard moves never land on the button and it can only
			// be clicked.
			b.navigation = new Navigation { mode = Navigation.Mode.None };
			return b;
		}

		static CustomGameSetting Setting(Transform parent, int y, string key, string[] display, float[] floats, string[] strings = null)
		{
			GameObject go = UI.Rect(key, parent);
			var row = go.AddComponent<CustomGameSetting>();
			row.rectTransform = (RectTransform)go.transform;
			row.rectTransform.anchoredPosition = new Vector2(0f, -60f * y);
			row.valueKey = key;
			// The type is chosen by whether strings were given: HealthMultiplier passes floats
			// only and is Float, ControlMapping passes null floats and strings and is String.
			row.valueType = strings != null ? CustomGameSetting.ValueType.String : CustomGameSetting.ValueType.Float;
			row.displayValues = display;
			// Missing value arrays become empty ones, and intValues is always empty.
			row.floatValues = floats ?? new float[0];
			row.stringValues = strings ?? new string[0];
			row.intValues = new int[0];
			row.textDisplay = UI.Text(go.transform, "Value");
			row.colorableImages = new[] { UI.Image(go.transform, "Background") };
			row.colorDefault = Color.white;
			row.colorSelected = Color.white;
			return row;
		}
	}
}
