// The options: the popup (title and pause menu) and the tabbed screen (demo title), each with the gameplay, graphics,
// sound and controls panels. Buttons use PersistentClick so their wiring survives Instantiate of the pause prefab.
using System;
using Rewired;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static class OptionsPrefabs
	{
		/// <summary>
		/// Display labels indexed in step with ZeroOne below: "OFF" is stored as 0 and "ON" as 1.
		/// </summary>
		static readonly string[] OffOn = { "OFF", "ON" };
		static readonly int[] ZeroOne = { 0, 1 };

		/// <summary>The options popup under parent, hidden; with no parent, a prefab asset (UIPausePopup.prefabOptions).</summary>
		public static GameObject OptionsPopup(Transform parent)
		{
			// Without a parent, the popup is a prefab asset and needs its RectTransform added
			// here. With a parent, UI.Rect makes the object under it.
			GameObject root = parent == null ? EngineLoop.NewPrefab("OptionsPopup") : UI.Rect("OptionsPopup", parent);
			if (parent == null) root.AddComponent<RectTransform>();
			// Starts hidden in both cases.
			root.SetActive(false);
			OptionsPopup p = root.AddComponent<OptionsPopup>();
			p.playerInput = root.AddComponent<PlayerInputUI>();
			AudioSource sfx = UI.New<AudioSource>("Sfx", root.transform);
			sfx.gameObject.AddComponent<AudioSourceControlled>();
			// Short blank clips, shared by every menu button through the one Sfx source.
			AudioClip select = UI.BlankClip("select", 0.1f), click = UI.BlankClip("click", 0.1f);
			Transform menu = UI.Rect("Menu", root.transform).transform;
			// Each button's click is bound by method name through PersistentClick, so an
			// instantiated copy of the pause prefab still calls its own popup p.
			GameObject MenuButton(string name, string method)
			{
				Button b = PersistentClick.Add(menu, name, p, method);
				UI.Add<ButtonSounds>(b.gameObject, s => { s.audioSource = sfx; s.sfxOnSelect = select; s.sfxOnClick = click; });
				return b.gameObject;
			}
			p.buttonGameplay = MenuButton("Gameplay", "ShowGameplayPanel");
			p.buttonGraphics = MenuButton("Graphics", "ShowGraphicsPanel");
			p.buttonSounds = MenuButton("Sound", "ShowSoundsPanel");
			p.buttonControls = MenuButton("Controls", "ShowControlsPanel");
			// MenuButton returns the GameObject, so the Button is fetched again for buttonBack.
			p.buttonBack = MenuButton("Back", "Hide").GetComponent<Button>();
			// The true includes inactive children, so all five menu buttons are passed even while
			// the popup is hidden.
			UI.Chain(false, menu.GetComponentsInChildren<Button>(true));
			// Panels always returns gameplay, graphics, sound, controls in that order, and the
			// four fields rely on it.
			GameObject[] panels = Panels(root.transform, p.playerInput);
			p.panelGameplay = panels[0];
			p.panelGraphics = panels[1];
			p.panelSounds = panels[2];
			p.panelControls = panels[3];
			return root;
		}

		/// <summary>The tabbed options screen, hidden until OpenOptions; it hides the given objects while open.</summary>
		public static OptionsManager OptionsScreen(Transform parent, PlayerInputUI input, params GameObject[] hide)
		{
			GameObject root = UI.Rect("Options", parent, false);
			OptionsManager m = root.AddComponent<OptionsManager>();
			m.playerInputUI = input;
			GameObject[] panels = Panels(root.transform, input);
			// Only the first panel starts visible, matching tab 0, the only tab made interactable
			// and with its pointer shown.
			panels[0].SetActive(true);
			var tabs = new NavigationTab[panels.Length];
			// Back sits at y -200. The tabs sit at y 200, 200 apart from x -300, so the four land
			// at -300, -100, 100 and 300.
			Button back = UI.Button(root.transform, "Back", m.CloseOptions, "BACK");
			back.transform.localPosition = new Vector3(0f, -200f, 0f);
			for (int i = 0; i < tabs.Length; i++)
			{
				// Copied to a per-iteration local: the loop's i is one shared variable, so a
				// lambda capturing it would see its final value.
				GameObject panel = panels[i];
				Button b = UI.Button(root.transform, panel.name + "Tab", () => m.EnablePanel(panel), panel.name.ToUpper());
				b.transform.localPosition = new Vector3(200f * i - 300f, 200f, 0f);
				b.interactable = i == 0;
				tabs[i] = UI.Add<NavigationTab>(b.gameObject, t => t.pointerIndicator = UI.Image(b.transform, "Pointer", i == 0).gameObject);
				// The panel's rows lead up to its tab (and back down) and down (past Apply, if there) to Back.
				Selectable[] rows = Array.FindAll(panel.GetComponentsInChildren<Selectable>(true), r => r.navigation.mode == Navigation.Mode.Explicit);
				Selectable top = rows[0], end = rows[rows.Length - 1];
				// On the graphics panel the last row links down to Apply, so end moves to Apply
				// and Back is stacked below it.
				end = end.navigation.selectOnDown ?? end;
				UI.Stack(b, top);
				UI.Stack(end, back, true);
			}
			// These are non-public fields. Their names must match OptionsManager's exactly, or Set
			// throws MissingFieldException.
			PlayerPrefab.Set(m, "panels", panels);
			PlayerPrefab.Set(m, "navTabs", tabs);
			PlayerPrefab.Set(m, "backButton", back);
			PlayerPrefab.Set(m, "tempDisable", hide);
			PlayerPrefab.Set(m, "gameplaySettings", panels[0].GetComponent<GameplaySettings>());
			// The true is needed because the panels are still hidden at this point.
			PlayerPrefab.Set(m, "focusChildren", root.GetComponentsInChildren<FocusOnEnable>(true));
			PlayerPrefab.Set(m, "optionTriggers", root.GetComponentsInChildren<OptionsTrigger>(true));
			return m;
		}

		/// <summary>Gameplay, graphics, sound and controls panels (hidden) under root; their popups go to root too. A panel's
		/// first row focuses itself on enable (on the panel, it would run before the row can take the select event).</summary>
		static GameObject[] Panels(Transform root, PlayerInputUI input)
		{
			// Local helper: each panel is a hidden rect directly under root.
			Transform Panel(string name) { return UI.Rect(name, root, false).transform; }

			Transform t = Panel("Gameplay");
			GameplaySettings gp = t.gameObject.AddComponent<GameplaySettings>();
			gp.optionSubtitles = Trigger(t, "SUBTITLES", input, OffOn, ZeroOne);
			gp.optionSkipIntros = Trigger(t, "SKIP INTROS", input, OffOn, ZeroOne);
			gp.optionAutoLockOnStart = Trigger(t, "AUTO LOCK-ON AT START", input, OffOn, ZeroOne);
			gp.optionAlternateCameraOffset = Trigger(t, "ALTERNATE CAMERA OFFSET", input, OffOn, ZeroOne);
			gp.optionCameraSmoothingLook = Trigger(t, "CAMERA SMOOTHING (LOOK)", input, OffOn, ZeroOne);
			gp.optionCameraSmoothingFollow = Trigger(t, "CAMERA SMOOTHING (FOLLOW)", input, OffOn, ZeroOne);
			UI.Add<FocusOnEnable>(gp.optionSubtitles.gameObject, f => f.target = f.gameObject);

			Transform g = Panel("Graphics");
			GraphicsSettings gs = g.gameObject.AddComponent<GraphicsSettings>();
			gs.supportedResolutions = new[] { new Vector2(1280, 720), new Vector2(1600, 900), new Vector2(1920, 1080), new Vector2(2560, 1440) };
			// Per preset: textures, filtering, shadows, shadow resolution, shadow distance, anti-aliasing, vsync, soft particles.
			int[][] q = { new[] { 2, 0, 0, 0, 0, 0, 0, 0 }, new[] { 1, 0, 1, 0, 1, 0, 1, 0 }, new[] { 0, 1, 1, 1, 1, 1, 1, 1 },
				new[] { 0, 1, 2, 2, 2, 2, 1, 1 }, new[] { 0, 2, 2, 3, 3, 3, 1, 1 } };
			string[] presetNames = { "VERY LOW", "LOW", "MEDIUM", "HIGH", "ULTRA", "CUSTOM" };
			gs.presets = new GraphicsSettingsIndex[q.Length];
			for (int i = 0; i < q.Length; i++)
			{
				var x = gs.presets[i] = ScriptableObject.CreateInstance<GraphicsSettingsIndex>();
				x.name = presetNames[i];
				x.indexPreset = i;
				x.indexTexture = q[i][0]; x.indexAnisotropicFiltering = q[i][1]; x.indexShadows = q[i][2]; x.indexShadowResolution = q[i][3];
				x.indexShadowDistance = q[i][4]; x.indexAntiAliasing = q[i][5]; x.indexVsync = q[i][6]; x.indexSoftParticles = q[i][7];
			}
			// HIGH is the default.
			gs.defaultSetting = gs.presets[3];
			gs.optionPreset = Trigger(g, "PRESET", input, presetNames, new[] { 0, 1, 2, 3, 4, 5 });
			// Labels are built from the vector components, such as "1920 X 1080", and the stored
			// values are indexes 0..3 into supportedResolutions.
			gs.optionResolution = Trigger(g, "RESOLUTION", input, Array.ConvertAll(gs.supportedResolutions, r => r.x + " X " + r.y), new[] { 0, 1, 2, 3 });
			gs.optionFullscreen = Trigger(g, "FULL SCREEN", input, OffOn, ZeroOne);
			gs.optionTexture = Trigger(g, "TEXTURES", input, new[] { "FULL", "HALF", "QUARTER" }, new[] { 0, 1, 2 });
			gs.optionAnisotropicFiltering = Trigger(g, "TEXTURE FILTERING", input, new[] { "OFF", "ON", "FORCED" }, new[] { 0, 1, 2 });
			gs.optionShadows = Trigger(g, "SHADOWS", input, new[] { "OFF", "HARD", "SOFT" }, new[] { 0, 1, 2 });
			gs.optionShadowResolution = Trigger(g, "SHADOW RESOLUTION", input, new[] { "LOW", "MEDIUM", "HIGH", "VERY HIGH" }, new[] { 0, 1, 2, 3 });
			// Unlike most triggers, shadow distance and anti-aliasing store the shown numbers
			// (20..150, 0/2/4/8) rather than positions.
			gs.optionShadowDistance = Trigger(g, "SHADOW DISTANCE", input, new[] { "20", "40", "80", "150" }, new[] { 20, 40, 80, 150 });
			gs.optionAntiAliasing = Trigger(g, "ANTI-ALIASING", input, new[] { "OFF", "2X", "4X", "8X" }, new[] { 0, 2, 4, 8 });
			gs.optionVsync = Trigger(g, "VSYNC", input, OffOn, ZeroOne);
			gs.optionSoftParticles = Trigger(g, "SOFT PARTICLES", input, OffOn, ZeroOne);
			gs.buttonApply = UI.Rect("ApplyPanel", root, false);
			Button apply = PersistentClick.Add(gs.buttonApply.transform, "Apply", gs, "ApplySettings");
			gs.selectableApply = apply.gameObject;
			// Puts Apply below SOFT PARTICLES. OptionsScreen follows this down-link when it stacks
			// Back.
			UI.Stack(gs.optionSoftParticles.GetComponent<Selectable>(), apply);
			gs.panelSaveChanges = UI.Rect("SavingChanges", root, false);
			UI.Text(gs.panelSaveChanges.transform, "Message", "SAVING CHANGES...");
			gs.panelNeedsRestart = UI.Rect("NeedsRestart", root, false);
			UI.Text(gs.panelNeedsRestart.transform, "Message", "RESTART THE GAME TO APPLY THE CHANGES");
			Button restart = PersistentClick.Add(gs.panelNeedsRestart.transform, "Restart", gs, "RestartApplication");
			UI.Chain(false, restart);
			// The restart button focuses itself, the only choice on that popup.
			UI.Focus(restart.gameObject, restart);

			Transform s = Panel("Sound");
			SoundSettings ss = s.gameObject.AddComponent<SoundSettings>();
			ss.sliderMaster = Combo(s, "MASTER", input);
			ss.sliderMusic = Combo(s, "MUSIC", input);
			ss.sliderEffects = Combo(s, "EFFECTS", input);
			ss.sliderVoice = Combo(s, "VOICE", input);
			UI.Add<FocusOnEnable>(ss.sliderMaster.gameObject, f => f.target = f.gameObject);

			Transform c = Panel("Controls");
			ControlSettings cs = c.gameObject.AddComponent<ControlSettings>();
			cs.optionGamepadLayout = Trigger(c, "GAMEPAD LAYOUT", input, new[] { "A", "B", "C" }, new[] { 0, 1, 2 });
			cs.optionMouseSensitivity = Trigger(c, "MOUSE SENSITIVITY", input, new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "10" },
				new[] { 2, 4, 6, 8, 10, 12, 14, 16, 18, 20 });
			UI.Add<FocusOnEnable>(cs.optionGamepadLayout.gameObject, f => f.target = f.gameObject);
			ControlSettingsKeyboard keys = c.gameObject.AddComponent<ControlSettingsKeyboard>();
			keys.popupPollForInput = UI.Add<PopupPollForInput>(UI.Rect("PollForInput", root, false), x =>
			{
				x.defaultMessage = "PRESS A KEY OR MOUSE BUTTON FOR {0}";
				x.textMessage = UI.Text(x.transform, "Message", x.defaultMessage);
				x.timer = (RectTransform)UI.Image(x.transform, "Countdown").transform;
				x.keyboardSettings = keys;
			});
			// Shorthand for the many positive ranges in the table below.
			var P = AxisRange.Positive;
			// Each entry is a label, a Rewired action name and an axis side. Forward and back
			// share MoveZ and differ only by range, as do left and right on MoveX.
			foreach (var (label, action, range) in new[] { ("MOVE FORWARD", "MoveZ", P), ("MOVE BACK", "MoveZ", AxisRange.Negative),
				("MOVE LEFT", "MoveX", AxisRange.Negative), ("MOVE RIGHT", "MoveX", P), ("BOOST", "Boost", P), ("LEFT WEAPON", "UseWeaponLeft", P),
				("RIGHT WEAPON", "UseWeaponRight", P), ("LEFT SPECIAL", "UseWeaponLeftSpecial", P), ("RIGHT SPECIAL", "UseWeaponRightSpecial", P),
				("SHOULDER WEAPON", "UseWeaponShoulder", P), ("BACK WEAPON", "UseWeaponBack", P), ("LOCK ON", "LockOn", P),
				("PREVIOUS TARGET", "PrevTarget", P), ("NEXT TARGET", "NextTarget", P) })
			{
				Button row = Row<Button>(c, label);
				OptionsTriggerKeyboard k = row.gameObject.AddComponent<OptionsTriggerKeyboard>();
				k.textLabel = row.GetComponentInChildren<Text>(true);
				k.textValue = UI.Text(row.transform, "Value");
				k.controlSettings = keys;
				// Looks the action up by name at build time, so Rewired must be running and the
				// name must exist in its mapping.
				k.actionId = ReInput.mapping.GetAction(action).id;
				k.axisRange = range;
				// A click is routed by name to k's PollForInput, the same PersistentClick pattern
				// as the menu buttons.
				PersistentClick pc = row.gameObject.AddComponent<PersistentClick>();
				pc.target = k;
				pc.method = "PollForInput";
				UI.Add<OptionsTriggerButton>(row.gameObject, b => { b.button = row; b.playerInputUI = input; });
			}
			return new[] { t.gameObject, g.gameObject, s.gameObject, c.gameObject };
		}

		/// <summary>A selectable row with its label; up/down navigation links it below the panel's previous row.</summary>
		static T Row<T>(Transform panel, string label) where T : Selectable
		{
			T row = UI.New<T>(label, panel);
			UI.Text(row.transform, "Label", label);
			// The new row is already the last child, so childCount-2 is the previous sibling. For
			// the first row there is none and above is null.
			Selectable above = panel.childCount > 1 ? panel.GetChild(panel.childCount - 2).GetComponent<Selectable>() : null;
			row.navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnUp = above };
			// Navigation is a struct, so a new value is assigned. It keeps above's up link and
			// adds the down link, leaving every row linked both ways.
			if (above != null) above.navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnUp = above.navigation.selectOnUp, selectOnDown = row };
			return row;
		}

		/// <summary>A left/right cycler row; its arrows are clickable but not navigable, so a click keeps the row selected.</summary>
		static OptionsTrigger Trigger(Transform panel, string label, PlayerInputUI input, string[] shown, int[] values)
		{
			Selectable row = Row<Selectable>(panel, label);
			OptionsTrigger t = row.gameObject.AddComponent<OptionsTrigger>();
			t.displayValues = shown;
			t.actualValues = values;
			t.playerInputUI = input;
			// Starts by showing the first label until OptionsTrigger sets its own value.
			t.text = UI.Text(row.transform, "Value", shown[0]);
			t.previous = PersistentClick.Add(row.transform, "Prev", t, "Prev");
			t.next = PersistentClick.Add(row.transform, "Next", t, "Next");
			// With None, the arrows never take keyboard or pad focus.
			t.previous.navigation = t.next.navigation = new Navigation { mode = Navigation.Mode.None };
			return t;
		}

		/// <summary>A volume row: slider 0..1 and a percentage field; left/right step it by a tenth while selected.</summary>
		static SliderInputFieldCombo Combo(Transform panel, string label, PlayerInputUI input)
		{
			Selectable row = Row<Selectable>(panel, label);
			SliderInputFieldCombo c = row.gameObject.AddComponent<SliderInputFieldCombo>();
			c.slider = UI.New<Slider>("Slider", row.transform);
			c.inputField = UI.New<InputField>(label + " Value", row.transform, f => f.textComponent = UI.Text(f.transform, "Text"));
			c.slider.navigation = c.inputField.navigation = new Navigation { mode = Navigation.Mode.None };
			c.useWholeNumbers = true;
			// With incrementValue 0.1, ten left or right steps cover the whole 0..1 slider range.
			c.incrementValue = 0.1f;
			c.playerInput = input;
			return c;
		}
	}
}
