/*
 * Opens the options popup from the title or the pause menu and works its panels with key taps, UI
 * moves and typed values. It then checks the shown text, the saved PlayerPrefs, the Settings
 * properties and the engine state they drive. Open stores the popup in the static popup field,
 * which the tests read afterwards; Reopen closes and opens a panel to prove the values persist.
 * The tabbed demo options use the same settings components under an OptionsManager.
 */
using System;
using System.Linq;
using Rewired;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Shares the engine collection with the match tests, so these tests never run at the same time
	/// as a match.
	/// </summary>
	[Collection("engine")]
	public class OptionsTests : IDisposable
	{
		/// <summary>The screen size outlives the engine reset.</summary>
		public void Dispose() { Screen.SetResolution(1920, 1080, true); }

		/// <summary>
		/// Set by Open or directly by the pause test; each test assigns it before use, so a value
		/// left over from an earlier test is never read.
		/// </summary>
		static OptionsPopup popup;

		/// <summary>Opens the options from the title, then the panel of the given menu button.</summary>
		static GameObject Open(Func<OptionsPopup, GameObject> panelButton)
		{
			TestGame.StartAt("SceneTitle");
			Click(GameObject.Find("OPTIONS"));
			popup = TestGame.Find<OptionsPopup>();
			// Click returns its argument, so the caller receives the panel's button for later use
			// with Reopen.
			return Click(panelButton(popup));
		}

		static GameObject Click(GameObject go)
		{
			UIInput.Click(go);
			TestGame.Frames(2);
			return go;
		}

		static void Move(MoveDirection direction, int times = 1)
		{
			// Each step is one UI move event, so times counts rows moved; the target row depends
			// on the panel's layout.
			for (int i = 0; i < times; i++) UIInput.Move(direction);
		}

		/// <summary>Closes the panel (Cancel) and opens it again, which loads its saved values.</summary>
		static void Reopen(GameObject panelButton)
		{
			TestGame.Tap(KeyCode.Escape);
			Click(panelButton);
		}

		[Fact]
		public void Graphics_FirstRunDefaultsNative_ManualChangeIsCustom_StartAppliesAndSaves()
		{
			Open(p => p.buttonGraphics);
			var g = popup.panelGraphics.GetComponent<GraphicsSettings>();
			// On a first run the resolution is the native 1920 X 1080 at the HIGH preset, saved as
			// resolution index 2 and applying anti-aliasing 4.
			Assert.Equal("1920 X 1080", g.optionResolution.text.text);
			Assert.Equal("HIGH", g.optionPreset.text.text);
			Assert.Equal(4, QualitySettings.antiAliasing);
			Assert.Equal(2, PlayerPrefs.GetInt("Settings.indexResolution"));
			TestGame.Tap(KeyCode.RightArrow);
			Assert.Equal("2560 X 1440", g.optionResolution.text.text);
			// Changing the resolution by hand moves it to index 3, 2560 X 1440, and the preset
			// shows CUSTOM.
			Assert.Equal("CUSTOM", g.optionPreset.text.text);
			// Space (Start) applies: the save-changes panel shows for less than 0.6 seconds, then
			// the screen takes the new width and the indices 3 and 5 are saved.
			TestGame.Tap(KeyCode.Space);
			Assert.True(g.panelSaveChanges.activeSelf);
			TestGame.Seconds(0.6f);
			Assert.False(g.panelSaveChanges.activeSelf);
			Assert.Equal(2560, Screen.width);
			Assert.Equal(new[] { 3, 5 }, new[] { PlayerPrefs.GetInt("Settings.indexResolution"), PlayerPrefs.GetInt("Settings.indexPreset") });
			// The resolution is reset before the title loads again, so the 2560 width checked
			// afterwards can only come from the saved setting.
			Screen.SetResolution(1920, 1080, true);
			Preloader.Instance.LoadScene("SceneTitle");
			TestGame.WaitForScene("SceneTitle");
			// the title applies the saved settings, with no error from the hidden panel
			Assert.Equal(2560, Screen.width);
			Assert.DoesNotContain(TestGame.Log, l => l.StartsWith("Error"));
			Click(GameObject.Find("OPTIONS"));
			Click(TestGame.Find<OptionsPopup>().buttonGraphics);
			g = TestGame.Find<GraphicsSettings>();
			// Reopened after the reload, the panel reads the saved resolution and the CUSTOM
			// preset.
			Assert.Equal("2560 X 1440 CUSTOM", g.optionResolution.text.text + " " + g.optionPreset.text.text);
		}

		[Theory]
		[InlineData(KeyCode.Space)]  // Start applies
		[InlineData(KeyCode.Return)]  // on APPLY
		public void Graphics_PresetChangeNeedsRestart_SavedButNotApplied(KeyCode apply)
		{
			Open(p => p.buttonGraphics);
			var g = popup.panelGraphics.GetComponent<GraphicsSettings>();
			// One step up from the first row reaches the preset row; Left lowers it to MEDIUM,
			// which also shows anti-aliasing 2X.
			Move(MoveDirection.Up);
			TestGame.Tap(KeyCode.LeftArrow);
			Assert.Equal("MEDIUM", g.optionPreset.text.text);
			Assert.Equal("2X", g.optionAntiAliasing.text.text);
			// one press shows the message with RESTART selected; the next press restarts
			if (apply == KeyCode.Return) Move(MoveDirection.Down, 11);
			TestGame.Tap(apply);
			TestGame.Seconds(0.6f);
			Assert.True(g.panelNeedsRestart.activeSelf);
			Assert.Equal("Restart", EventSystem.current.currentSelectedGameObject.name);
			Assert.False(EngineLoop.QuitRequested);
			// Anti-aliasing is still 4 in the engine while the prefs hold preset 2 and
			// anti-aliasing 1, so the change is saved but waits for the restart.
			Assert.Equal(4, QualitySettings.antiAliasing);
			Assert.Equal(new[] { 2, 1 }, new[] { PlayerPrefs.GetInt("Settings.indexPreset"), PlayerPrefs.GetInt("Settings.indexAntiAliasing") });
			// keys work again on the message: Return presses its RESTART
			TestGame.Tap(KeyCode.Return);
			Assert.True(EngineLoop.QuitRequested);
		}

		[Fact]
		public void Gameplay_OnlyTheSelectedRowChanges_SavedAndReadBySettings()
		{
			var button = Open(p => p.buttonGameplay);
			var g = popup.panelGameplay.GetComponent<GameplaySettings>();
			// The mouse rests over the row being changed, so hover and keyboard selection point at
			// the same row; one RightArrow must still change it only once.
			Move(MoveDirection.Down);
			// with the mouse resting on the selected row too, one press is still one step
			UIInput.Hover(g.optionSkipIntros.gameObject);
			TestGame.Tap(KeyCode.RightArrow);
			UIInput.Hover(null);
			Move(MoveDirection.Down, 2);
			TestGame.Tap(KeyCode.RightArrow);
			// The rows not moved to keep their values; the test expects subtitles OFF, the two
			// changed rows ON and auto-lock ON.
			Assert.Equal("OFF ON ON ON", string.Join(" ", new[] { g.optionSubtitles, g.optionSkipIntros, g.optionAutoLockOnStart, g.optionAlternateCameraOffset }.Select(t => t.text.text)));
			// Settings reads the same saved values, so the game sees the change without reopening
			// the options.
			Assert.True(Settings.SkipIntros && Settings.AlternateCameraOffset && Settings.AutoLockOnStart);
			Reopen(button);
			Assert.Equal("ON", g.optionSkipIntros.text.text);
			Assert.Equal(1, PlayerPrefs.GetInt("Settings.indexAlternateCameraOffset"));
		}

		[Fact]
		public void Sound_SliderAndTypedValue_SavedInProfile_AppliedToSources()
		{
			var button = Open(p => p.buttonSounds);
			var s = popup.panelSounds.GetComponent<SoundSettings>();
			AudioSource sfx = popup.GetComponentInChildren<AudioSourceControlled>().audioSource;
			// Effects volume starts at 0.8 on the popup's controlled source.
			Assert.Equal(0.8f, sfx.volume, 3);
			TestGame.Tap(KeyCode.RightArrow);
			// One step right raises master from its starting value to 90.
			Assert.Equal("90", s.sliderMaster.inputField.textComponent.text);
			// a click on the field starts its edit
			Click(s.sliderEffects.inputField.gameObject);
			Assert.True(s.sliderEffects.inputField.isFocused);
			UIInput.Type(s.sliderEffects.inputField, "50");
			// The source plays at master times effects: 0.9 × 0.5 = 0.45.
			Assert.Equal(0.45f, sfx.volume, 3);
			// the title's button sounds follow the effects volume too
			Assert.Equal(0.45f, GameObject.Find("ARCADE").GetComponent<ButtonSounds>().audioSource.volume, 3);
			// the menu music follows the music volume too
			UIInput.Type(s.sliderMusic.inputField, "50");
			Assert.Equal(0.45f, MenuBGM.Instance.GetComponent<AudioSource>().volume, 3);
			// The profile holds master as 0.9, while the prefs store effects as the typed 0.5
			// unscaled.
			Assert.Equal(0.9f, Profile.Instance.audio.masterVolume, 3);
			Assert.Equal(0.5f, PlayerPrefs.GetFloat("Settings.sfxVolume"), 3);
			// Master in the profile is overwritten before Reopen, yet the panel and the source
			// keep 90 and 0.45, so reopening restores the saved values.
			Profile.Instance.audio.masterVolume = 1f;
			Reopen(button);
			Assert.Equal("90 50", s.sliderMaster.inputField.text + " " + s.sliderEffects.inputField.text);
			Assert.Equal(0.45f, sfx.volume, 3);
		}

		[Fact]
		public void Controls_GamepadLayoutAndMouseSensitivity_SavedAndReadBySettings()
		{
			var button = Open(p => p.buttonControls);
			var c = popup.panelControls.GetComponent<ControlSettings>();
			// First run shows layout A and sensitivity 5.
			Assert.Equal("A 5", c.optionGamepadLayout.text.text + " " + c.optionMouseSensitivity.text.text);
			TestGame.Tap(KeyCode.RightArrow);
			Move(MoveDirection.Down);
			TestGame.Tap(KeyCode.LeftArrow);
			Assert.Equal("GamepadB", Settings.GamepadControlName);
			// The row showing 4 yields a Settings sensitivity of 8, so the shown step and the
			// stored value are not the same number.
			Assert.Equal(8f, Settings.MouseSensitivity);
			Reopen(button);
			Assert.Equal("B 4", c.optionGamepadLayout.text.text + " " + c.optionMouseSensitivity.text.text);
		}

		[Fact]
		public void Controls_RebindWaitsForAKeyWithCountdown_TheGameReadsTheNewKey()
		{
			Open(p => p.buttonControls);
			var poll = popup.GetComponentInChildren<PopupPollForInput>(true);
			OptionsTriggerKeyboard boost = popup.GetComponentsInChildren<OptionsTriggerKeyboard>().First(k => k.textLabel.text == "BOOST");
			Assert.Equal("SPACE", boost.textValue.text);
			// Six steps down reach the BOOST row.
			Move(MoveDirection.Down, 6);
			// the mouse resting on the selected row too: one Return starts one wait, its message shown while it counts down
			UIInput.Hover(boost.gameObject);
			TestGame.Tap(KeyCode.Return);
			Assert.Equal("PRESS A KEY OR MOUSE BUTTON FOR BOOST", poll.textMessage.text);
			TestGame.Seconds(1f);
			Assert.True(poll.gameObject.activeSelf);
			// One second into the wait, the timer bar's scale has fallen to between 0.7 and 0.85
			// of its width.
			Assert.InRange(poll.timer.localScale.x, 0.7f, 0.85f);
			// During the wait Escape is taken as the new key, not as cancel; the popup closes and
			// the controls panel stays open.
			TestGame.Tap(KeyCode.Escape);
			TestGame.Seconds(0.2f);
			Assert.False(poll.gameObject.activeSelf);
			Assert.True(popup.panelControls.activeSelf);
			Assert.Equal("ESCAPE", boost.textValue.text);
			Player keyboard = ReInput.players.GetSystemPlayer();
			RewiredInput.Press(KeyCode.Escape);
			TestGame.Frames(1);
			// The system player reads Boost from Escape now and no longer from Space.
			Assert.True(keyboard.GetButton("Boost"));
			RewiredInput.Release(KeyCode.Escape);
			RewiredInput.Press(KeyCode.Space);
			TestGame.Frames(1);
			Assert.False(keyboard.GetButton("Boost"));
		}

		[Fact]
		public void Popup_CancelStepsBackOneLevel_StartAppliesOnlyOnGraphics()
		{
			Open(p => p.buttonSounds);
			Assert.True(popup.panelSounds.activeSelf);
			TestGame.Tap(KeyCode.Space);
			// Space on the sounds panel does not open the graphics save panel; Start applies only
			// on graphics.
			Assert.False(popup.panelGraphics.GetComponent<GraphicsSettings>().panelSaveChanges.activeSelf);
			TestGame.Tap(KeyCode.Escape);
			Assert.False(popup.panelSounds.activeSelf);
			Assert.Same(popup.buttonSounds, EventSystem.current.currentSelectedGameObject);
			Assert.True(popup.gameObject.activeSelf);
			// One Escape closes the panel and a second closes the popup; neither opens the title's
			// quit popup.
			TestGame.Tap(KeyCode.Escape);
			Assert.False(popup.gameObject.activeSelf);
			Assert.False(TestGame.Find<SceneTitle>().popupQuit.activeSelf);
		}

		[Fact]
		public void TabbedOptions_PagesWrapBothWays_OnlyTheShownPageChanges_CancelClosesAndRestores_ClosedIgnoresPaging()
		{
			TestGame.StartAt("SceneDemoTitle");
			Click(GameObject.Find("OptionsTab"));
			OptionsManager m = TestGame.Find<OptionsManager>();
			GameObject gameplay = m.transform.Find("Gameplay").gameObject, controls = m.transform.Find("Controls").gameObject;
			// While the tabbed options are open, the Tabs object is inactive, so GameObject.Find
			// returns null.
			Assert.Null(GameObject.Find("Tabs"));
			// SKIP INTROS on; then a row of each next page moves, not the hidden one
			Move(MoveDirection.Down);
			TestGame.Tap(KeyCode.RightArrow);
			// Pages run gameplay, graphics, sounds, controls and wrap: E pressed four times from
			// gameplay returns to gameplay, and Q steps back to controls.
			TestGame.Tap(KeyCode.E);
			var g = m.GetComponentInChildren<GraphicsSettings>();
			// first run: the default preset at the native resolution
			Assert.Equal("HIGH 1920 X 1080", g.optionPreset.text.text + " " + g.optionResolution.text.text);
			TestGame.Tap(KeyCode.RightArrow);
			TestGame.Tap(KeyCode.E);
			// the sound page reads the profile, held by the demo's own scene
			TestGame.Tap(KeyCode.RightArrow);
			Assert.Equal(0.9f, Profile.Instance.audio.masterVolume, 3);
			// Resolution shows 2560 X 1440 after the RightArrow on the sound page, so only the one
			// step taken on the graphics page changed it.
			Assert.Equal("2560 X 1440", g.optionResolution.text.text);
			TestGame.Tap(KeyCode.E);
			TestGame.Tap(KeyCode.E);
			Assert.True(gameplay.activeSelf);
			Assert.Equal("ON", gameplay.GetComponent<GameplaySettings>().optionSkipIntros.text.text);
			Assert.Equal(1, PlayerPrefs.GetInt("Settings.indexSkipIntros"));
			TestGame.Tap(KeyCode.Q);
			Assert.True(controls.activeSelf);
			Assert.False(gameplay.activeSelf);
			Assert.True(m.transform.Find("ControlsTab").GetComponent<Button>().interactable);
			// Only the shown page's tab is non-interactable; the controls tab becomes clickable
			// again once gameplay is shown.
			Assert.False(m.transform.Find("GameplayTab").GetComponent<Button>().interactable);
			TestGame.Tap(KeyCode.E);
			Assert.True(gameplay.activeSelf);
			TestGame.Tap(KeyCode.Escape);
			Assert.False(m.gameObject.activeSelf);
			Assert.NotNull(GameObject.Find("Tabs"));
			// With the options closed, E pages nothing: gameplay stays the active page.
			TestGame.Tap(KeyCode.E);
			Assert.True(gameplay.activeSelf);
		}

		[Fact]
		public void FromPauseMenu_MusicVolume_ReachesTheMatchMusic()
		{
			MatchTests.StartMatch();
			TestGame.Tap(KeyCode.Escape);
			Click(UnityEngine.Object.FindObjectsOfType<Button>().First(b => b.name == "Options").gameObject);
			popup = TestGame.Find<OptionsPopup>();
			Click(popup.buttonSounds);
			UIInput.Type(popup.panelSounds.GetComponent<SoundSettings>().sliderMusic.inputField, "50");
			// The match music plays at 0.4 for the typed 50, and the prefs save 0.5, so a change
			// made from the pause menu reaches the match's music source.
			Assert.Equal(0.4f, GameMain.Instance.bgmSource.volume, 3);
			Assert.Equal(0.5f, PlayerPrefs.GetFloat("Settings.bgmVolume"), 3);
		}
	}
}
