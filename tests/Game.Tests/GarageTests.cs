/*
 * Drives the garage scene end to end through its real UI: each test opens a fresh game with Open,
 * then clicks, hovers, taps keys or pad buttons and checks on-screen text, colours and the
 * PlayerPrefs keys the garage saves to. Expected values come from the loaded profile and content
 * through Mech, Items and MechStatsCalculator, so the tests hold for whatever content ships. Click
 * waits two frames after every press so that handlers and redraws have run before an assert. The
 * helpers share static state with the game, so each test starts by clearing the test-run resume.
 */
using System.Linq;
using Game;
using Host;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The shared engine collection makes xUnit run these tests one at a time with the lobby tests,
	/// since all of them drive one engine, its statics and its PlayerPrefs.
	/// </summary>
	[Collection("engine")]
	public class GarageTests
	{
		/// <summary>A fresh game (the test-run resume is static, as in the game) at the garage, on a slot's customize menu if given.</summary>
		static SceneGarage Open(int slot = -1, string from = null, bool restart = false)
		{
			// These statics outlive a scene; the test-drive test shows a set resume reopening the
			// garage on that slot's customize menu, so they are cleared before every start.
			SceneGarage.WasTestingMech = false;
			SceneGarage.TestMechIndex = -1;
			if (from == null) TestGame.StartAt("SceneGarage", restart);
			else
			{
				// Entering through SceneLoader from another scene lets the garage know where Back
				// should return to, which the leave test checks.
				TestGame.StartAt(from);
				TestGame.Find<SceneLoader>().LoadScene("SceneGarage");
				TestGame.WaitForScene("SceneGarage");
			}
			SceneGarage g = TestGame.Find<SceneGarage>();
			// The slot button is the parent of its label text, so clicking the parent selects that
			// slot and opens its customize menu.
			if (slot >= 0) Click(g.mechButtonText[slot].transform.parent);
			return g;
		}

		static void Click(Component c) { UIInput.Click(c.gameObject); TestGame.Frames(2); }
		/// <summary>
		/// Customize buttons are found by child name, so renaming a button in the menu breaks these
		/// lookups.
		/// </summary>
		static void Click(SceneGarage g, string button) { Click(g.menuMechCustomize.transform.Find(button)); }
		static MechProfile Mech(int i) { return Profile.Instance.mechProfiles[i]; }
		static EquippableList Items { get { return Data.Instance.Equippables; } }

		static GarageItemButton[] Listed(SceneGarage g) { return g.garageMechEquipMenu.listRoot.GetComponentsInChildren<GarageItemButton>(); }
		/// <summary>
		/// Items are matched by upper-cased display name; First throws when the item is not listed,
		/// which fails the test.
		/// </summary>
		static GarageItemButton Listed(SceneGarage g, Equippable e) { return Listed(g).First(b => b.itemName.text == e.displayName.ToUpper()); }
		/// <summary>
		/// The equip icon is the only mark of the equipped item that these checks read.
		/// </summary>
		static bool Marked(GarageItemButton b) { return b.equipIcon.activeSelf; }

		[Fact]
		public void PickSlot_ShowsItsSummary_OverweightInRed_AndPagesThroughMechs()
		{
			SceneGarage g = Open();
			GarageMechStatsSummary summary = g.garageMechPreview.statsDisplay;
			Assert.Equal(Mech(0).name.ToUpper(), summary.textName.text);
			Assert.Equal(Mech(0).name.ToUpper(), g.mechButtonText[0].text);
			// Overloads mech 1 in memory with the heaviest arm weapon on both arms, the heaviest
			// back weapon and internals up to the cap, so its stats are overweight.
			MechProfileWeapon w = Mech(1).weapons;
			w.left = w.right = Items.armWeapons.OrderBy(x => x.weight).Last();
			w.back = Items.backWeapons.OrderBy(x => x.weight).Last();
			// When the mech already holds the cap, Take gets zero and nothing is added.
			w.internals.AddRange(Items.internals.Take(Data.Instance.maxEquippableInternal - w.internalsCount));
			var stats = MechStatsCalculator.CalculateStats(Mech(1));
			Assert.True(stats.overweight);

			// Hover alone shows a slot's summary, without selecting it.
			UIInput.Hover(g.mechButtonText[1].transform.parent.gameObject);
			Assert.Equal(Mech(1).name.ToUpper(), summary.textName.text);
			Assert.Equal(string.Format("{0:0}", stats.speedTotal), summary.textSpeed.text);
			Assert.Equal(string.Format("{0:0}", stats.armorTotal), summary.textArmor.text);
			Assert.Equal(stats.deflectionPercentString, summary.textDeflection.text);
			Assert.Equal(stats.weightPercentString, summary.textWeight.text);
			// No damage bonus shows as "+0%".
			Assert.Equal("+0%", summary.textDamageBonus.text);
			// Overweight turns both the weight and the speed red.
			Assert.Equal(Color.red, summary.textWeight.color);
			Assert.Equal(Color.red, summary.textSpeed.color);
			// Clicking a slot opens its customize menu, and the summary weight is white again for
			// mech 2.
			Click(g.mechButtonText[2].transform.parent);
			Assert.True(g.menuMechCustomize.activeSelf);
			Assert.Equal(Mech(2).name.ToUpper(), g.garageMechNameDisplay.nameDisplay[0].text);
			Assert.Equal(Color.white, summary.textWeight.color);
			// E pages to the next mech, from slot 2 to slot 3.
			TestGame.Tap(KeyCode.E);
			Assert.Equal(3, g.garageMechEquipEvaluator.targetMechIndex);
			// E then Q goes to slot 4 and back, so slot 3 is shown and targeted again.
			TestGame.Tap(KeyCode.E);
			TestGame.Tap(KeyCode.Q);
			Assert.Equal(Mech(3).name.ToUpper(), summary.textName.text);
			Assert.Equal(3, g.garageMechEquipEvaluator.targetMechIndex);
		}

		[Fact]
		public void BodyParts_EquipSaves_PageMovesBetweenSlots()
		{
			SceneGarage g = Open(0);
			Click(g, "BodyParts");
			GarageMechEquipMenu menu = g.garageMechEquipMenu;
			Assert.Equal("HEAD", menu.headerText.text);
			Assert.Equal(Items.GetHeads().Count, Listed(g).Length);
			// Any head other than the one worn, so the equip is a real change.
			EquippableBody head = Items.GetHeads().First(h => !h.Equals(Mech(0).body.head));
			Click(Listed(g, head));
			// Body parts save under a key ending in the slot index, here 0.
			Assert.Equal(head.id, PlayerPrefs.GetInt("mechBodyHead0"));
			Assert.True(Marked(Listed(g, head)));
			// Exactly one listed head is marked equipped after the change.
			Assert.Single(Listed(g), Marked);
			// Q on the first part stays on HEAD rather than wrapping round.
			TestGame.Tap(KeyCode.Q);
			Assert.Equal("HEAD", menu.headerText.text);
			// E walks TORSO, ARMS, LEGS, then stays on LEGS at the end.
			foreach (string slot in new[] { "TORSO", "ARMS", "LEGS", "LEGS" })
			{
				TestGame.Tap(KeyCode.E);
				Assert.Equal(slot, menu.headerText.text);
			}
			EquippableBody legs = Items.GetLegs().First(h => !h.Equals(Mech(0).body.legs));
			Click(Listed(g, legs));
			// A second click on the equipped legs keeps them equipped; body parts do not toggle
			// off as weapons do.
			Click(Listed(g, legs));
			Assert.Equal(legs.id, PlayerPrefs.GetInt("mechBodyLegs0"));
			TestGame.Tap(KeyCode.Escape);
			Assert.True(g.menuMechCustomize.activeSelf);
			Assert.False(menu.gameObject.activeSelf);
			// BODY opened on another slot lists that slot's parts
			Click(g, "BodyParts");
			// Escape, then E twice, moves the customize menu from slot 0 to slot 2.
			TestGame.Tap(KeyCode.Escape);
			TestGame.Tap(KeyCode.E);
			TestGame.Tap(KeyCode.E);
			Click(g, "BodyParts");
			Assert.True(Marked(Listed(g, Mech(2).body.head)));
		}

		[Fact]
		public void Weapons_PickingTheEquippedOneEmptiesTheSlot_InternalsToggleUpToTheCap()
		{
			SceneGarage g = Open(0);
			Click(g, "Armaments");
			GarageMechEquipMenu menu = g.garageMechEquipMenu;
			Assert.Equal("LEFT ARM", menu.headerText.text);
			// Clicking the equipped weapon unequips it, empties the slot and deletes its key.
			Click(Listed(g).Single(Marked));
			Assert.Null(Mech(0).weapons.left);
			Assert.False(PlayerPrefs.HasKey("mechWeaponLeft0"));
			Assert.DoesNotContain(Listed(g), Marked);
			EquippableWeapon gun = Items.armWeapons.Last();
			Click(Listed(g, gun));
			Assert.Equal(gun.id, PlayerPrefs.GetInt("mechWeaponLeft0"));

			// Four E presses page from LEFT ARM to INTERNALS.
			for (int i = 0; i < 4; i++) TestGame.Tap(KeyCode.E);
			Assert.Equal("INTERNALS", menu.headerText.text);
			int max = Data.Instance.maxEquippableInternal;
			// Without more internals than the cap the cap could never be reached, so the content
			// is checked first.
			Assert.True(Items.internals.Count > max, "content needs more internals than the cap");
			// ToArray takes the list before any click changes it; clicks stop once the mech holds
			// the cap.
			foreach (GarageItemButton b in Listed(g).Where(b => !Marked(b)).ToArray())
				if (Mech(0).weapons.internalsCount < max) Click(b);
			Assert.Equal(max, Mech(0).weapons.internalsCount);
			// Internals save under keys numbered 0 to count - 1, so the last one is max - 1.
			Assert.True(PlayerPrefs.HasKey("mechWeaponInternal0-" + (max - 1)));
			// At the cap only equipped internals stay clickable, so the player can only remove
			// one.
			Assert.All(Listed(g), b => Assert.Equal(Marked(b), b.GetComponent<Button>().interactable));
			Assert.All(menu.internalDots, d => Assert.Same(menu.internalDotOn, d.overrideSprite));
			// Removing one frees the last numbered key and makes every item clickable again.
			Click(Listed(g).First(Marked));
			Assert.Equal(max - 1, Mech(0).weapons.internalsCount);
			Assert.False(PlayerPrefs.HasKey("mechWeaponInternal0-" + (max - 1)));
			Assert.All(Listed(g), b => Assert.True(b.GetComponent<Button>().interactable));
			// The dot row shows one dot off per free internal place.
			Assert.Same(menu.internalDotOff, menu.internalDots[max - 1].overrideSprite);
			// ARMAMENTS opened on another slot shows its weapon equipped and its internals
			for (int i = 0; i < 4; i++) TestGame.Tap(KeyCode.Q);
			TestGame.Tap(KeyCode.Escape);
			TestGame.Tap(KeyCode.E);
			Click(g, "Armaments");
			Assert.True(Marked(Listed(g, Mech(1).weapons.left)));
			Assert.Equal(Mech(1).weapons.internalsCount, menu.internalDots.Count(d => d.overrideSprite == menu.internalDotOn));
		}

		[Fact]
		public void Stats_ComparePartWithEquipped_ThenGrades_ThenDetailed()
		{
			SceneGarage g = Open(0);
			Click(g, "BodyParts");
			GarageMechEquipMenu menu = g.garageMechEquipMenu;
			// Compares a head that is not worn against the worn one.
			EquippableBody worn = Mech(0).body.head, other = Items.GetHeads().First(h => !h.Equals(worn));
			var before = MechStatsCalculator.CalculateStats(Mech(0));
			UIInput.Hover(Listed(g, other).gameObject);
			GarageMechStatsBodyPart part = menu.statsBodyPart;
			Assert.True(part.gameObject.activeInHierarchy);
			Assert.Equal(other.displayName.ToUpper(), part.textName.text);
			Assert.Equal(other.baseHealth.ToString(), part.textArmor.text);
			// Green when the hovered part's value is higher than the worn part's, red when lower,
			// white when equal.
			Color Better(float now, float was) { return now > was ? Color.green : now < was ? Color.red : Color.white; }
			Assert.Equal(Better(other.baseHealth, worn.baseHealth), part.textArmor.color);
			Assert.Equal(Better(other.baseSpeed, worn.baseSpeed), part.textSpeed.color);
			Assert.Equal(Better(other.baseStrength, worn.baseStrength), part.textStrength.color);
			// every head's speed shows as a plain number
			foreach (EquippableBody head in Items.GetHeads())
			{
				UIInput.Hover(Listed(g, head).gameObject);
				Assert.Matches("^[0-9]+$", part.textSpeed.text);
			}

			// Tab moves from the part comparison to the simple grade view.
			TestGame.Tap(KeyCode.Tab);
			Assert.False(part.gameObject.activeInHierarchy);
			Assert.True(menu.statsSimple.gameObject.activeInHierarchy);
			// Armor is graded from total armor with the first grade table; load is graded from
			// weight over base strength with the second, e.g. weight 60 on strength 100 grades
			// 0.6.
			Assert.Equal(Content.LoadGrades[0].GetGradeLetter(before.armorTotal), menu.statsSimple.textArmor.text);
			Assert.Equal(Content.LoadGrades[1].GetGradeLetter(before.weight / before.strengthBase), menu.statsSimple.textLoad.text);

			TestGame.Tap(KeyCode.Escape);
			Click(g, "Armaments");
			// Tab from the simple view in the armaments menu opens the detailed view.
			TestGame.Tap(KeyCode.Tab);
			Assert.True(menu.statsDetailed.gameObject.activeInHierarchy);
			// Unequipping the left weapon lightens the mech, so weight and melee bonus turn green
			// while unchanged base strength stays white.
			Click(Listed(g).Single(Marked));
			var after = MechStatsCalculator.CalculateStats(Mech(0));
			Assert.Equal(after.weightPercentString, menu.statsDetailed.textWeight.text);
			Assert.Equal(Color.green, menu.statsDetailed.textWeight.color);
			Assert.Equal(Color.green, menu.statsDetailed.textMeleeBonusDamage.color);
			Assert.Equal(Color.white, menu.statsDetailed.textBaseStrength.color);
			// A further Tab shows the weapon stats view.
			TestGame.Tap(KeyCode.Tab);
			Assert.True(menu.statsWeapon.gameObject.activeInHierarchy);
			// the item's ranges are read from its weapon prefab
			Assert.Matches("^[0-9]", menu.statsWeapon.textDamage.text);
		}

		[Fact]
		public void Paint_FromPreset_ColoursEveryPart_AndRecordsThePreset()
		{
			SceneGarage g = Open(1);
			Click(g, "Paint");
			GarageMechColorMenu menu = g.garageMechColorMenu;
			Assert.True(menu.colorMenuBasic.activeInHierarchy);
			BasicColorButton[] buttons = menu.listRoot.GetComponentsInChildren<BasicColorButton>();
			// One button per colour preset, named after its preset in upper case.
			Assert.Equal(Content.ColorPresets.Count, buttons.Length);
			BasicColorButton jade = buttons[2];
			Assert.Equal(jade.colorPreset.name.ToUpper(), jade.colorName.text);
			Click(jade);
			// A preset writes the same ToString form of its colour profile to each part's key for
			// slot 1.
			string saved = jade.colorPreset.colorProfile.ToString();
			foreach (string key in new[] { "mechBodyHeadColor1", "mechBodyTorsoColor1", "mechBodyArmsColor1", "mechBodyLegsColor1", "mechWeaponLeftColor1" })
				Assert.Equal(saved, PlayerPrefs.GetString(key));
			Assert.Contains("Garage_EquipBasicColor: " + jade.colorPreset.name, Analytics.Instance.events);
			// Painting slot 1 leaves slot 0's colours unchanged.
			Assert.NotEqual(saved, PlayerPrefs.GetString("mechBodyHeadColor0"));
		}

		[Fact]
		public void Paint_OnePartOneChannel_WithSlidersAndSwatches()
		{
			SceneGarage g = Open(0);
			Click(g, "Paint");
			GarageMechColorMenu menu = g.garageMechColorMenu;
			// Tab opens the advanced menu, which starts on the whole mech's primary colour.
			TestGame.Tap(KeyCode.Tab);
			Assert.True(menu.colorMenuAdvance.activeInHierarchy);
			Assert.Equal("OVERALL PRIMARY COLOR", menu.textHeaderAdvance.text);
			// E moves from OVERALL to HEAD, and the second channel tab picks its secondary colour.
			TestGame.Tap(KeyCode.E);
			Click(menu.channelTabs[1]);
			Assert.Equal("HEAD SECONDARY COLOR", menu.textHeaderAdvance.text);
			// Torso colour is kept so that a head-only edit can be shown not to touch it.
			string torso = PlayerPrefs.GetString("mechBodyTorsoColor0");
			// The selected slider steps by a tenth on left/right: held left it runs down to 0, then two taps right.
			Click(menu.sliderR);
			// Held for 1.6 seconds, the slider runs down to its floor of 0; two taps then give
			// 0.2.
			RewiredInput.Press(KeyCode.LeftArrow);
			TestGame.Seconds(1.6f);
			RewiredInput.Release(KeyCode.LeftArrow);
			TestGame.Tap(KeyCode.RightArrow);
			TestGame.Tap(KeyCode.RightArrow);
			// The slider label shows the value in hundredths, so 0.2 reads "20".
			Assert.Equal("20", menu.sliderR.GetComponent<ColorSlider>().textValue.text);
			Color head = ColorProfile.FromString(PlayerPrefs.GetString("mechBodyHeadColor0")).secondary;
			// Only the red channel changes; green and blue keep the sliders' current values.
			Assert.Equal(new Color(0.2f, menu.sliderG.value, menu.sliderB.value), head);
			ColorSwatch swatch = menu.presetPicker.GetComponentsInChildren<ColorSwatch>()[5];
			Click(swatch);
			// A swatch sets the saved colour, the sliders and the preview together.
			Assert.Equal(swatch.image.color, ColorProfile.FromString(PlayerPrefs.GetString("mechBodyHeadColor0")).secondary);
			Assert.Equal(swatch.image.color.r, menu.sliderR.value);
			Assert.Equal(swatch.image.color, menu.colorSecondaryPreview.color);
			// Exactly one swatch shows its Selected mark.
			Assert.Single(menu.presetPicker.GetComponentsInChildren<ColorSwatch>(), s => s.transform.Find("Selected").gameObject.activeSelf);
			Assert.Equal(torso, PlayerPrefs.GetString("mechBodyTorsoColor0"));
			// The head's primary painted on its own stays after paging OVERALL and back, and after a restart.
			Click(menu.channelTabs[0]);
			Click(swatch);
			string painted = PlayerPrefs.GetString("mechBodyHeadColor0");
			// Paging to OVERALL and back must neither reset the preview nor rewrite the head's
			// saved colour.
			TestGame.Tap(KeyCode.Q);
			TestGame.Tap(KeyCode.E);
			Assert.Equal(swatch.image.color, menu.colorPrimaryPreview.color);
			Assert.Equal(painted, PlayerPrefs.GetString("mechBodyHeadColor0"));
			// Restarting reloads saved data; the head and torso keys must come through unchanged.
			g = Open(0, restart: true);
			Click(g, "Paint");
			TestGame.Tap(KeyCode.Tab);
			Assert.Equal(painted, PlayerPrefs.GetString("mechBodyHeadColor0"));
			Assert.Equal(torso, PlayerPrefs.GetString("mechBodyTorsoColor0"));
		}

		[Fact]
		public void Rename_ByKeyboard_ThenOnScreenKeyboard_SavesUpperCase()
		{
			SceneGarage g = Open(0);
			Click(g, "Rename");
			GarageMechRenameMenu menu = g.garageMechRenameMenu;
			Assert.True(menu.panelButtons.activeSelf);
			Assert.False(menu.panelKeyboard.activeSelf);
			// Typed lower case is saved in upper case.
			UIInput.Type(menu.nameInput, "rex 7");
			TestGame.Tap(KeyCode.Return);
			Assert.Equal("REX 7", PlayerPrefs.GetString("mechName0"));
			Assert.Equal("REX 7", g.garageMechNameDisplay.nameDisplay[0].text);
			Assert.True(g.menuMechCustomize.activeSelf);
			// The customize hint's one Text shows keyboard controls while keys are in use.
			string Hint() { return g.garageControlDisplay.controlsCustomize[0].GetComponentsInChildren<Text>().Single().text; }
			Assert.Equal("Q/E MECH  ENTER SELECT  ESC BACK", Hint());

			// A click is mouse use: typed again. The pad's B cancels the typed name, its A presses the Rename button the click
			// selected (and not the hidden menu's OK as well, which would save the cancelled name).
			Rewired.Joystick pad = RewiredInput.AddJoystick("Gamepad", 1);
			Click(g, "Rename");
			Assert.True(menu.panelButtons.activeSelf);
			UIInput.Type(menu.nameInput, "zed");
			// B cancels the typed name and returns to the customize menu, and the hint switches to
			// pad controls.
			TestGame.Tap(pad, InputMaps.B);
			Assert.True(g.menuMechCustomize.activeSelf);
			Assert.Equal("LB/RB MECH  A SELECT  B BACK", Hint());
			// A presses the selected Rename button again, now opening the on-screen keyboard since
			// the pad is in use.
			TestGame.Tap(pad, InputMaps.A);
			Assert.True(menu.panelKeyboard.activeSelf);
			// The cancelled name was never saved.
			Assert.Equal("REX 7", PlayerPrefs.GetString("mechName0"));
			// On-screen keys append to the current name.
			Click(menu.panelKeyboard.transform.Find("KeyA"));
			Click(menu.panelKeyboard.transform.Find("KeyB"));
			Assert.Equal("REX 7AB", menu.nameInput.text);
			// Back deletes the last character and Start saves, so "REX 7AB" becomes "REX 7A" and
			// the menu closes.
			RewiredInput.Press(pad, InputMaps.Back);
			TestGame.Frames(2);
			RewiredInput.Release(pad, InputMaps.Back);
			RewiredInput.Press(pad, InputMaps.Start);
			TestGame.Frames(2);
			Assert.Equal("REX 7A", PlayerPrefs.GetString("mechName0"));
			Assert.False(menu.gameObject.activeSelf);
			// B leaves for slot select, where the slot button shows the new name.
			RewiredInput.Press(pad, InputMaps.B);
			TestGame.Frames(2);
			Assert.Equal("REX 7A", g.mechButtonText[0].text);
		}

		[Fact]
		public void Inspect_RotateWithMouse_HideUI_SideViewWhileEquipping()
		{
			SceneGarage g = Open();
			MechPreviewController c = g.mechPreviewController;
			float y = c.targetTransform.eulerAngles.y;
			// Holding the right mouse button with X at full for one second turns the mech by
			// rotationSpeed degrees; auto-rotation is off while dragging.
			RewiredInput.Press(RewiredInput.Mouse, InputMaps.MouseRight);
			RewiredInput.SetAxis(RewiredInput.Mouse, InputMaps.MouseX, 1f);
			TestGame.Seconds(1f);
			Assert.False(c.rotator.enabled);
			// Repeat wraps the expected angle into 0 to 360, as eulerAngles does; precision 0
			// rounds both angles to whole degrees.
			Assert.Equal(Mathf.Repeat(y + c.rotationSpeed, 360f), c.targetTransform.eulerAngles.y, 0);
			RewiredInput.Release(RewiredInput.Mouse, InputMaps.MouseRight);
			RewiredInput.SetAxis(RewiredInput.Mouse, InputMaps.MouseX, 0f);
			TestGame.Frames(2);
			// Releasing the button and the axis turns auto-rotation back on.
			Assert.True(c.rotator.enabled);

			// Backspace hides the garage canvas and a second press shows it again.
			TestGame.Tap(KeyCode.Backspace);
			Assert.False(c.garageCanvas.activeSelf);
			TestGame.Tap(KeyCode.Backspace);
			Assert.True(c.garageCanvas.activeSelf);

			Click(g.mechButtonText[0].transform.parent);
			Click(g, "BodyParts");
			// Half a second lets the camera move to its side view for equipping.
			TestGame.Seconds(0.5f);
			Camera cam = g.garageCamera.camera;
			Assert.Equal(g.garageCamera.sidePerspectiveOffset, cam.lensShift);
			Assert.True(g.garageControlDisplay.controlsCustomizeBodyPart[0].activeSelf);
			TestGame.Tap(KeyCode.Escape);
			TestGame.Seconds(0.5f);
			// Escape returns the camera to its default lens shift.
			Assert.Equal(g.garageCamera.defaultPerspectiveOffset, cam.lensShift);
			Assert.True(g.garageControlDisplay.controlsCustomize[0].activeSelf);
		}

		[Fact]
		public void TestDrive_AgainstTheChosenLevel_ThenBackToTheSameMech()
		{
			SceneGarage g = Open(2);
			// Skips intros so the test run goes straight to its map.
			PlayerPrefs.SetInt("Settings.indexSkipIntros", 1);
			GarageMechTestPanel panel = TestGame.Find<GarageMechTestPanel>();
			Assert.Equal("NORMAL", panel.textDisplay.text);
			// Clicking the panel focuses it, then right arrow raises the difficulty from NORMAL to
			// HARD.
			Click(panel);
			TestGame.Tap(KeyCode.RightArrow);
			Assert.Equal("HARD", panel.textDisplay.text);
			TestGame.Tap(KeyCode.Return);
			TestGame.WaitForScene(GameSession.Instance.mapScene);
			Assert.Equal(GameType.TestRun, GameSession.Instance.gameType);
			// Player 1 fights with mech 2's profile object itself, against a computer player 2 at
			// the chosen level.
			Assert.Same(Mech(2), GameSession.Instance.GetMechProfile(1));
			Assert.Equal(ComputerLevel.Hard, GameSession.Instance.GetComputerLevel(2));
			TestGame.WaitForFight(6f);
			// The mech's base armor becomes the fighting player's base health.
			Assert.Equal(MechStatsCalculator.CalculateStats(Mech(2)).armorBase, GameMain.Players.GetPlayer(1).GetComponent<PlayerLoadout>().baseHealth);

			TestGame.Tap(KeyCode.Escape);
			// Quits the test run through the pause menu's Quit and its Yes confirmation.
			foreach (string b in new[] { "Quit", "Yes" }) Click(Object.FindObjectsOfType<Button>().First(x => x.name == b));
			TestGame.WaitForScene("SceneGarage");
			g = TestGame.Find<SceneGarage>();
			Assert.True(g.menuMechCustomize.activeSelf);
			// The garage resumes on the customize menu of the slot that was tested.
			Assert.Equal(2, g.garageMechEquipEvaluator.targetMechIndex);
			Assert.Equal(Mech(2).name.ToUpper(), g.garageMechPreview.statsDisplay.textName.text);
			TestGame.Tap(KeyCode.Escape);
			// Leaving that menu ends the resume.
			Assert.False(SceneGarage.WasTestingMech);
		}

		[Theory]
		[InlineData("SceneTitle")]
		[InlineData("SceneArcade")]
		public void Leave_BackGoesWhereThePlayerCameFrom(string from)
		{
			// Enters the garage from the given scene with slot 0's customize menu open.
			SceneGarage g = Open(0, from);
			TestGame.Tap(KeyCode.Escape);
			Assert.True(g.menuMechSelect.activeSelf);
			// The first Escape returns to slot select; the second leaves to the scene the player
			// came from.
			TestGame.Tap(KeyCode.Escape);
			TestGame.WaitForScene(from);
		}
	}
}
