// The garage: pick a saved mech, build, paint and rename it, inspect it and test-drive it against a computer.
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandardAssets.Utility;

namespace Host
{
	public static class GarageScene
	{
		/// <summary>
		/// Index 0 is the whole mech and 1 to 9 the single parts; the equip headers use indices 1
		/// to 9 and the paint titles 0 to 8.
		/// </summary>
		static readonly string[] parts = { "OVERALL", "HEAD", "TORSO", "ARMS", "LEGS", "LEFT ARM", "RIGHT ARM", "SHOULDER", "BACK", "INTERNALS" };

		[Scene("SceneGarage")]
		static void Build()
		{
			UI.Preloader();
			var es = UI.EventSystem();
			// Everything wakes together once wired; components start in the order they are added, so SceneGarage comes last.
			Transform root = UI.Obj("Garage", null, false).transform;
			// Declared null here but captured by the button lambdas below as a variable, so clicks
			// see the SceneGarage assigned near the end of Build.
			SceneGarage s = null;
			var camera = UI.Obj("Camera", root).AddComponent<Camera>();
			var garageCamera = camera.gameObject.AddComponent<GarageCamera>();
			garageCamera.camera = camera;
			garageCamera.sidePerspectiveOffset = new Vector2(0.3f, 0f);
			var stand = UI.Obj("Stand", root).AddComponent<AutoMoveAndRotate>();
			// The stand turns 15 around y each second by this setting; the mech preview and the
			// controller both attach to it.
			stand.rotateDegreesPerSecond = new Vector3(0f, 15f, 0f);

			// One Logic object carries the evaluators, input, preview controller and loader, which
			// the menus below reference.
			GameObject logic = UI.Obj("Logic", root);
			var equip = logic.AddComponent<GarageMechEquipEvaluator>();
			var preview = logic.AddComponent<GarageMechPreview>();
			var colors = logic.AddComponent<GarageMechColorEvaluator>();
			var input = logic.AddComponent<PlayerInputUI>();
			var controller = logic.AddComponent<MechPreviewController>();
			var loader = logic.AddComponent<SceneLoader>();
			// The loader reads the same PlayerInputUI as every menu in the garage.
			loader.playerInput = input;
			// The mech model is parented to the stand, so it turns with it.
			preview.mechPreview = MechPreview.Create(stand.transform);
			preview.equipEvaluator = equip;

			Transform canvas = UI.Canvas("Canvas", root).transform;
			controller.playerInput = input;
			controller.targetTransform = stand.transform;
			controller.rotator = stand;
			controller.garageCamera = garageCamera;
			controller.garageCanvas = canvas.gameObject;
			// One name text and no input fields for the name display.
			var names = preview.nameDisplay = logic.AddComponent<GarageMechNameDisplay>();
			names.nameDisplay = new[] { UI.Text(canvas, "MechName") };
			names.nameInputs = new InputField[0];
			// Labels fills every Text or Image field left unset with a child of its own.
			var summary = preview.statsDisplay = Labels(Panel<GarageMechStatsSummary>("Summary", canvas));
			summary.mechPreview = preview;
			var controls = Panel<GarageControlDisplay>("Controls", canvas);
			// Each hint group shows its keyboard or pad text by the device used last, as the title's prompts do.
			var listener = logic.AddComponent<ControlListener>();
			// Builds one ControlDisplay under Controls, named after the keyboard text, holding one
			// keyboard and one pad text, all watching one ControlListener; it returns a
			// one-element array for the control groups.
			GameObject[] Hint(string keys, string pad)
			{
				return new[] { UI.New<ControlDisplay>(keys, controls.transform, d =>
				{
					d.controlListener = listener;
					d.displayKeyboard = new[] { UI.Text(d.transform, keys, keys).gameObject };
					d.displayGamepad = new[] { UI.Text(d.transform, pad, pad).gameObject };
				}).gameObject };
			}
			controls.controlsMechSelect = Hint("ENTER CUSTOMIZE  ESC BACK", "A CUSTOMIZE  B BACK");
			controls.controlsCustomize = Hint("Q/E MECH  ENTER SELECT  ESC BACK", "LB/RB MECH  A SELECT  B BACK");
			// Weapon and body-part customizing share one array and so the very same hint objects.
			controls.controlsCustomizeWeapon = controls.controlsCustomizeBodyPart = Hint("Q/E SLOT  TAB STATS  ESC BACK", "LB/RB SLOT  Y STATS  B BACK");
			controls.controlsColorBasic = Hint("TAB CUSTOM  ESC BACK", "Y CUSTOM  B BACK");
			controls.controlsColorAdvance = Hint("Q/E PART  TAB PRESETS  ESC BACK", "LB/RB PART  Y PRESETS  B BACK");

			// Mech select: one button per saved slot; the preview follows the highlight. It opens on its first slot (once
			// SceneGarage shows it).
			GameObject select = UI.Rect("MechSelect", canvas, false);
			// One select button per saved mech slot.
			var slots = new GarageMechSelectButton[Profile.MechSlots];
			var slotNames = new Text[slots.Length];
			for (int i = 0; i < slots.Length; i++)
			{
				// Every slot opens customize the same way; which mech is shown comes from the
				// slot's mechToHighlight.
				Button b = UI.Button(select.transform, "Mech" + i, () => s.ShowMenuMechCustomize());
				slotNames[i] = UI.Text(b.transform, "Label");
				slots[i] = b.gameObject.AddComponent<GarageMechSelectButton>();
				slots[i].mechToHighlight = i;
			}
			Button selectBack = UI.Button(select.transform, "Back", loader.GarageBackButton, "BACK");
			// The menu was created inactive, so includeInactive must be true or no buttons would
			// be found; the column takes the slot buttons and then Back in hierarchy order.
			UI.Column(0f, 0f, select.GetComponentsInChildren<Button>(true));
			UI.Focus(slots[0].gameObject, slots[0]);

			GameObject customize = UI.Rect("Customize", canvas, false);
			Transform c = customize.transform;
			Button armaments = UI.Button(c, "Armaments", () => s.ShowMenuArmaments(), "ARMAMENTS");
			Button body = UI.Button(c, "BodyParts", () => s.ShowMenuBodyParts(), "BODY");
			Button paint = UI.Button(c, "Paint", () => s.ShowMenuColor(), "PAINT");
			Button renameButton = UI.Button(c, "Rename", () => s.ShowMenuRename(), "RENAME");
			// The previous and next mech buttons have no label.
			Button prev = UI.Button(c, "PrevMech", preview.Prev), next = UI.Button(c, "NextMech", preview.Next);
			Button customizeBack = UI.Button(c, "Back", () => s.ShowMenuMechSelect(), "BACK");
			// A plain Selectable stands in the column for the test drive, carrying the test panel
			// and its own buttons.
			Selectable testDrive = UI.New<Selectable>("TestDrive", c);
			var test = Labels(testDrive.gameObject.AddComponent<GarageMechTestPanel>());
			test.playerInput = input;
			test.buttonSelect = UI.Button(test.transform, "Go", test.Select, "TEST");
			test.buttonPrev = UI.Button(test.transform, "Prev", test.Prev, "<");
			test.buttonNext = UI.Button(test.transform, "Next", test.Next, ">");
			// The mech and level arrows are for the mouse (the pad pages and steers the selected panel); left/right on the
			// test panel change its level.
			UI.Column(0f, 0f, armaments, body, paint, renameButton, testDrive, customizeBack);
			UI.Across(-300f, 0f, 600f, prev, next);
			// These five are reached only by the mouse.
			foreach (Button b in new[] { prev, next, test.buttonSelect, test.buttonPrev, test.buttonNext }) b.navigation = new Navigation { mode = Navigation.Mode.None };
			// Vertical-only navigation leaves left and right on the test panel to the panel
			// itself.
			testDrive.navigation = new Navigation { mode = Navigation.Mode.Vertical };
			// Customize opens on ARMAMENTS, from a slot and when the garage resumes after a test run.
			es.firstSelectedGameObject = armaments.gameObject;
			// Clicking a slot also selects ARMAMENTS on the customize menu.
			foreach (GarageMechSelectButton slot in slots) UI.SelectsOnClick(slot.GetComponent<Button>(), armaments);
			// Index 1 in buttonTexts is NORMAL, so the test level starts there.
			test.startingIndex = 1;
			test.buttonTexts = new[] { "EASY", "NORMAL", "HARD" };

			// Part and build stats shown while equipping.
			var stats = Panel<GarageMechStatsDisplay>("PartStats", canvas);
			var weaponStats = Labels(Panel<GarageMechStatsWeapon>("Weapon", stats.transform));
			var bodyStats = Labels(Panel<GarageMechStatsBodyPart>("BodyPart", stats.transform));
			var simple = Labels(Panel<GarageMechStatsSimple>("Build", stats.transform));
			var detailed = Labels(Panel<GarageMechStatsDetailed>("Detailed", stats.transform));
			// The stats display switches between these four panels through their GameObjects.
			stats.weaponStats = weaponStats.gameObject;
			stats.bodyPartStats = bodyStats.gameObject;
			stats.buildStats = simple.gameObject;
			stats.detailedStats = detailed.gameObject;
			simple.equipEvaluator = detailed.equipEvaluator = equip;
			// The build panel takes the first two load grade tables, one for stats and one for
			// weight.
			simple.gradeStats = Content.LoadGrades[0];
			simple.gradeWeight = Content.LoadGrades[1];

			// The equip menu starts active so its Start builds the first list before SceneGarage hides it.
			var equipMenu = Labels(Panel<GarageMechEquipMenu>("EquipMenu", canvas));
			Transform em = equipMenu.transform;
			equipMenu.controlDisplay = controls;
			equipMenu.equipEvaluator = equip;
			equipMenu.statsDisplay = stats;
			equipMenu.statsWeapon = weaponStats;
			equipMenu.statsBodyPart = bodyStats;
			equipMenu.statsSimple = simple;
			equipMenu.statsDetailed = detailed;
			equipMenu.previewController = controller;
			equipMenu.playerInput = input;
			equipMenu.scrollView = UI.New<ScrollRect>("Scroll", em);
			// The list root is also the scroll view's content, so the listed items scroll.
			equipMenu.listRoot = equipMenu.scrollView.content = (RectTransform)UI.Rect("List", equipMenu.scrollView.transform).transform;
			var itemContent = equipMenu.listRoot.gameObject.AddComponent<ScrollRectSelectableContent>();
			equipMenu.listRoot.gameObject.AddComponent<ListLayout>();
			// The item template stays inactive; equipMenu.itemPrefab points at it.
			Button item = Template(em, "Item");
			item.navigation = new Navigation { mode = Navigation.Mode.Vertical };
			var itemButton = Labels(item.gameObject.AddComponent<GarageItemButton>());
			itemButton.mechPreview = preview;
			itemButton.equipEvaluator = equip;
			itemButton.equipMenu = equipMenu;
			// The equipped marker starts hidden on the template.
			itemButton.equipIcon = UI.Image(item.transform, "Equipped", false).gameObject;
			itemButton.scrollRectContent = itemContent;
			equipMenu.itemPrefab = item.gameObject;
			equipMenu.buttonBack = UI.Button(em, "Back", () => s.ShowMenuMechCustomize(), "BACK");
			equipMenu.headerTitles = new string[9];
			// Copies parts[1..9] into the headers, HEAD through INTERNALS, skipping OVERALL.
			System.Array.Copy(parts, 1, equipMenu.headerTitles, 0, 9);
			equipMenu.tabBodyParts = UI.Rect("BodyTabs", em);
			equipMenu.tabWeapons = UI.Rect("WeaponTabs", em, false);
			equipMenu.tabs = new NavigationTab[9];
			for (int i = 0; i < 9; i++)
			{
				// Copied so each tab's lambda loads its own list type rather than the shared loop
				// variable's last value.
				int type = i;
				// Types 0 to 3 (HEAD, TORSO, ARMS, LEGS) go to the body tabs, types 4 to 8 to the
				// weapon tabs.
				equipMenu.tabs[i] = Tab((i < 4 ? equipMenu.tabBodyParts : equipMenu.tabWeapons).transform, parts[i + 1], () => equipMenu.LoadList(type));
				// x is 120 per position within its group minus 240: body tabs at -240, -120, 0 and
				// 120; weapon tabs from -240 to 240.
				equipMenu.tabs[i].transform.localPosition = new Vector3(120f * (i < 4 ? i : i - 4) - 240f, 0f, 0f);
			}
			// The slot tabs above the list, Back at their left.
			equipMenu.tabBodyParts.transform.localPosition = equipMenu.tabWeapons.transform.localPosition = new Vector3(0f, 120f, 0f);
			equipMenu.buttonBack.transform.localPosition = new Vector3(-400f, 120f, 0f);
			// One dot per equippable internal allowed by the data.
			equipMenu.internalDots = new Image[Content.Data.maxEquippableInternal];
			for (int i = 0; i < equipMenu.internalDots.Length; i++) equipMenu.internalDots[i] = UI.Image(em, "InternalDot" + i);
			// Both dot states get a blank sprite.
			equipMenu.internalDotOn = UI.BlankSprite();
			equipMenu.internalDotOff = UI.BlankSprite();

			// Paint: the preset list, and the custom menu with part and channel tabs, RGB sliders and swatches.
			var colorMenu = Labels(Panel<GarageMechColorMenu>("ColorMenu", canvas));
			Transform cm = colorMenu.transform;
			colorMenu.equipEvaluator = equip;
			colorMenu.colorEvaluator = colors;
			colorMenu.controlDisplay = controls;
			colorMenu.previewController = controller;
			colorMenu.playerInput = input;
			colorMenu.colorPresetList = Content.ColorPresets;
			colorMenu.colorMenuBasic = UI.Rect("Basic", cm);
			colorMenu.colorMenuAdvance = UI.Rect("Advanced", cm, false);
			Transform basic = colorMenu.colorMenuBasic.transform, advanced = colorMenu.colorMenuAdvance.transform;
			colorMenu.buttonBack = UI.Button(cm, "Back", () => s.ShowMenuMechCustomize(), "BACK");
			colorMenu.buttonToAdvance = UI.Button(basic, "ToAdvanced", colorMenu.ShowMenuAdvance, "CUSTOM");
			colorMenu.buttonToBasic = UI.Button(advanced, "ToBasic", colorMenu.ShowMenuBasic, "PRESETS");
			colorMenu.listRoot = UI.Rect("Presets", basic).transform;
			colorMenu.listRoot.gameObject.AddComponent<ListLayout>();
			var presetContent = colorMenu.listRoot.gameObject.AddComponent<ScrollRectSelectableContent>();
			Button preset = Template(cm, "Preset");
			var presetButton = Labels(preset.gameObject.AddComponent<BasicColorButton>());
			presetButton.colorEvaluator = colors;
			presetButton.scrollRectContent = presetContent;
			// PersistentClick is given the button component and the method name Click as a string.
			var click = preset.gameObject.AddComponent<PersistentClick>();
			click.target = presetButton;
			click.method = "Click";
			colorMenu.listItemPrefab = preset.gameObject;
			colorMenu.titleColorType = new string[9];
			// Copies parts[0..8], OVERALL through BACK, as the paint titles; INTERNALS has no
			// paint tab.
			System.Array.Copy(parts, colorMenu.titleColorType, 9);
			colorMenu.titleChannelType = new[] { "PRIMARY", "SECONDARY", "TERTIARY", "ACCENT", "GLOW" };
			colorMenu.partTabs = new NavigationTab[9];
			// One part tab per paint title, each with its own copied index.
			for (int i = 0; i < 9; i++) { int t = i; colorMenu.partTabs[i] = Tab(advanced, parts[i], () => colorMenu.SetColorType(t)); }
			colorMenu.channelTabs = new NavigationTab[5];
			for (int i = 0; i < 5; i++) { int t = i; colorMenu.channelTabs[i] = Tab(advanced, colorMenu.titleChannelType[i], () => colorMenu.SetChannelType(t)); }
			// Builds one RGB slider under the custom menu, named after its channel, with a value
			// text and a ColorSlider that receives every value change.
			Slider RGB(ColorSlider.ChannelRGB channel)
			{
				Slider slider = UI.New<Slider>(channel.ToString(), advanced);
				var cs = slider.gameObject.AddComponent<ColorSlider>();
				cs.textValue = UI.Text(slider.transform, "Value");
				cs.colorMenu = colorMenu;
				cs.channelRgb = channel;
				slider.onValueChanged.AddListener(cs.OnValueChanged);
				return slider;
			}
			colorMenu.sliderR = RGB(ColorSlider.ChannelRGB.Red);
			colorMenu.sliderG = RGB(ColorSlider.ChannelRGB.Green);
			colorMenu.sliderB = RGB(ColorSlider.ChannelRGB.Blue);
			var picker = colorMenu.presetPicker = Panel<PresetPicker>("Swatches", advanced);
			var rows = new ColorSwatchRow[2];
			// Row 0 runs from black to white, row 1 from red to blue.
			Color[,] gradients = { { Color.black, Color.white }, { Color.red, Color.blue } };
			for (int r = 0; r < rows.Length; r++)
			{
				// Two swatch rows of four swatches each, every swatch a Button on its own image
				// with an inactive Selected marker.
				rows[r] = Panel<ColorSwatchRow>("Row" + r, picker.transform);
				var swatches = new ColorSwatch[4];
				for (int i = 0; i < swatches.Length; i++)
				{
					Image image = UI.Image(rows[r].transform, "Swatch" + i);
					image.gameObject.AddComponent<Button>().targetGraphic = image;
					swatches[i] = image.gameObject.AddComponent<ColorSwatch>();
					swatches[i].colorMenu = colorMenu;
					swatches[i].presetPicker = picker;
					PlayerPrefab.Set(swatches[i], "selectedIndicator", UI.Image(image.transform, "Selected", false).gameObject);
				}
				PlayerPrefab.Set(rows[r], "colorA", gradients[r, 0]);
				PlayerPrefab.Set(rows[r], "colorB", gradients[r, 1]);
				PlayerPrefab.Set(rows[r], "subSwatches", swatches);
			}
			PlayerPrefab.Set(picker, "presetRows", rows);
			// Top down: Back, the other menu's button, (presets, or) part tabs, channel tabs, RGB sliders, swatches.
			UI.Column(0f, 240f, colorMenu.buttonBack, colorMenu.buttonToAdvance, colorMenu.listRoot);
			UI.Column(0f, 180f, colorMenu.buttonToBasic);
			UI.Across(-400f, 120f, 100f, colorMenu.partTabs);
			UI.Across(-200f, 60f, 100f, colorMenu.channelTabs);
			UI.Column(0f, 0f, colorMenu.sliderR, colorMenu.sliderG, colorMenu.sliderB, picker);
			UI.Column(0f, 0f, rows);
			// Each row's four swatches are spaced 100 apart.
			foreach (ColorSwatchRow row in rows) UI.Across(-150f, 0f, 100f, row.GetComponentsInChildren<Button>(true));

			// Rename: typed into the field, or on the on-screen keyboard when a gamepad was used last.
			var rename = UI.New<GarageMechRenameMenu>("RenameMenu", canvas, null, false);
			Transform rm = rename.transform;
			rename.mechPreview = preview;
			rename.playerInput = input;
			// Names are cut at 12 characters by the field.
			rename.nameInput = UI.New<InputField>("NameInput", rm, f => f.characterLimit = 12);
			rename.panelKeyboard = UI.Rect("Keyboard", rm);
			rename.panelButtons = UI.Rect("Buttons", rm);
			rename.buttonAccept = UI.Button(rename.panelButtons.transform, "Accept", () => { s.ApplyName(); s.ShowMenuMechCustomize(); }, "OK");
			rename.buttonCancel = UI.Button(rename.panelButtons.transform, "Cancel", () => s.ShowMenuMechCustomize(), "CANCEL");
			// Typing, the field takes the focus (Return and Escape accept and cancel; OK and CANCEL are for the mouse); the pad's
			// on-screen keys lie in rows below it and do not lead into the field, which would hold the pad's moves while editing.
			UI.Focus(rename.panelButtons, rename.nameInput);
			// None of the field, OK or CANCEL can be reached by navigation.
			foreach (Selectable x in new Selectable[] { rename.nameInput, rename.buttonAccept, rename.buttonCancel }) x.navigation = new Navigation { mode = Navigation.Mode.None };
			// Back on customize: from the equip menus on ARMAMENTS, from paint and rename on their button.
			UI.SelectsOnClick(equipMenu.buttonBack, armaments);
			UI.SelectsOnClick(colorMenu.buttonBack, paint);
			UI.SelectsOnClick(rename.buttonAccept, renameButton);
			UI.SelectsOnClick(rename.buttonCancel, renameButton);
			rename.nameInput.transform.localPosition = new Vector3(0f, 120f, 0f);
			UI.Across(-100f, 0f, 200f, rename.buttonAccept, rename.buttonCancel);
			// 26 letters, 10 digits and a space make 37 keys; with DEL and END there are 39, laid
			// out 10 per row in four rows.
			foreach (char ch in "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789 ")
			{
				string key = ch.ToString();
				Button k = UI.Button(rename.panelKeyboard.transform, "Key" + key, () => rename.AddCharacter(key), key);
				// The first key built, A, becomes the keyboard's first selection.
				if (rename.firstSelected == null) rename.firstSelected = k.gameObject;
			}
			UI.Button(rename.panelKeyboard.transform, "KeyDelete", rename.RemoveCharacter, "DEL");
			// END invokes the OK button's own click event, so it takes the same path as OK: apply
			// the name, then back to customize.
			UI.Button(rename.panelKeyboard.transform, "KeyEnd", rename.buttonAccept.onClick.Invoke, "END");
			rename.panelKeyboard.AddComponent<ListLayout>().columns = 10;
			rename.panelKeyboard.transform.localPosition = new Vector3(-270f, 0f, 0f);
			rename.audioSource = rename.gameObject.AddComponent<AudioSource>();
			rename.sfxDeleteChar = UI.BlankClip("delete", 0.1f);
			// The controller is given the rename menu's object as its popup.
			controller.renamePopup = rename.gameObject;

			// Added last so it starts after every other component; assigning s here is what the
			// earlier button lambdas read.
			s = UI.Obj("SceneGarage", root).AddComponent<SceneGarage>();
			foreach (GarageMechSelectButton b in slots) b.sceneGarage = s;
			test.sceneGarage = s;
			s.garageCamera = garageCamera;
			s.garageMechPreview = preview;
			s.garageMechNameDisplay = names;
			s.garageMechEquipMenu = equipMenu;
			s.garageMechColorMenu = colorMenu;
			s.garageMechRenameMenu = rename;
			s.garageMechEquipEvaluator = equip;
			s.garageControlDisplay = controls;
			s.mechPreviewController = controller;
			s.menuMechSelect = select;
			s.menuMechCustomize = customize;
			s.inputRename = rename.nameInput;
			s.statsDisplay = summary.gameObject;
			s.buttonMechSelectBack = selectBack;
			s.buttonCustomizeBack = customizeBack;
			s.buttonPreviewPrev = prev;
			s.buttonPreviewNext = next;
			s.mechButtonText = slotNames;
			s.playerInput = input;
			// Turning the root on wakes the whole garage at once.
			root.gameObject.SetActive(true);
		}

		static T Panel<T>(string name, Transform parent) where T : Component
		{
			return UI.Rect(name, parent).AddComponent<T>();
		}

		/// <summary>Gives each unset Text and Image field of c a child of its own.</summary>
		static T Labels<T>(T c) where T : Component
		{
			// Only public fields that are null and of exactly Text or Image are filled, each with
			// a child named after the field; fields already set are kept.
			foreach (FieldInfo f in typeof(T).GetFields())
				if (f.GetValue(c) == null && (f.FieldType == typeof(Text) || f.FieldType == typeof(Image)))
					f.SetValue(c, f.FieldType == typeof(Text) ? UI.Text(c.transform, f.Name) : UI.Image(c.transform, f.Name));
			return c;
		}

		/// <summary>An inactive button in the scene that the game copies for each list entry.</summary>
		static Button Template(Transform parent, string name)
		{
			// The template is named after the entry with Template appended and switched off at
			// once.
			Button b = UI.Button(parent, name + "Template");
			b.gameObject.SetActive(false);
			return b;
		}

		/// <summary>A tab button whose pointer shows the chosen tab.</summary>
		static NavigationTab Tab(Transform parent, string label, UnityAction onClick)
		{
			// The label serves as both the object's name and its text; the pointer image starts
			// inactive.
			Button b = UI.Button(parent, label, onClick, label);
			var tab = b.gameObject.AddComponent<NavigationTab>();
			tab.pointerIndicator = UI.Image(b.transform, "Pointer", false).gameObject;
			return tab;
		}
	}
}
