/*
 * Drives the custom game menus: the rules panel with its pick lists, then the player setup, where
 * pads, the keyboard and computers fill four slots, through to a launched match. Open starts the
 * scene and stores the rules panel and its player panel in static fields. Pick, Players and the
 * tests read those fields, so each test must call Open, directly or through Players, before using
 * them. Pads are added with RewiredInput.AddJoystick and driven by Tap with the Host.InputMaps
 * button names, while the keyboard player acts through clicks. The shared "engine" collection runs
 * these tests one at a time, which the static fields depend on.
 */
using System.Linq;
using Rewired;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Host.InputMaps;
using static Game.Tests.TestGame;

namespace Game.Tests
{
	[Collection("engine")]
	public class CustomGameTests
	{
		static SceneCustomGameConfig config;
		static SceneCustomGamePlayerConfig players;

		static void Open()
		{
			TestGame.StartAt("SceneCustomGame");
			config = TestGame.Find<SceneCustomGameConfig>();
			players = config.root.panelPlayerConfig;
		}

		// Opens a rules list with its button and clicks the option labelled label.
		static void Pick(Button menu, string label)
		{
			UIInput.Click(menu.gameObject);
			TestGame.Frames(1);
			// Clicks the parent of the first Text under optionsRoot whose text equals label, since
			// the label sits inside the clickable option. First throws if no option matches,
			// failing the test; the frame waits around the click let the list open and then close.
			UIInput.Click(config.optionsRoot.GetComponentsInChildren<Text>().First(t => t.text == label).transform.parent.gameObject);
			TestGame.Frames(1);
		}

		[Fact]
		public void Rules_PickedFromLists_ContinueOpensPlayers_CancelGoesToTitle()
		{
			Open();
			// The rules open on ELIMINATION with a 90 second limit before anything is picked.
			Assert.Equal("ELIMINATION", config.textGameMode.text);
			Assert.Equal("90 SECONDS", config.textTimeLimit.text);
			Pick(config.buttonMap, "DOJO");
			Assert.Equal("DOJO", config.textMapName.text);
			// The map preview follows the chosen map's previewSprite.
			Assert.Same(config.currentMap.previewSprite, config.mapPreview.sprite);
			Pick(config.buttonMap, "RANDOM");
			Pick(config.buttonTime, "INFINITE");
			Pick(config.buttonMusic, "TRACK 3");
			Pick(config.buttonMode, "ELIMINATION");
			Assert.Equal("RANDOM", config.textMapName.text);
			Assert.Equal("INFINITE", config.textTimeLimit.text);
			// "TRACK 3" selects bgms[3], so the labels count from the index rather than from 1.
			Assert.Same(config.bgms[3], config.currentBgm);
			Assert.True(config.menuPanel.activeSelf);
			// After each pick the option list is emptied, leaving zero children, and the rules
			// menu is shown again.
			Assert.Equal(0, config.optionsRoot.childCount);

			UIInput.Click(config.buttonTime.gameObject);
			// Escape while the time list is open only closes the list; the rules menu and the
			// scene remain.
			TestGame.Tap(KeyCode.Escape);
			Assert.True(config.menuPanel.activeSelf);
			Assert.Equal("SceneCustomGame", SceneManager.GetActiveScene().name);

			// Space continues from the rules to the player setup and hides the rules panel.
			TestGame.Tap(KeyCode.Space);
			Assert.True(players.gameObject.activeSelf);
			Assert.False(config.gameObject.activeSelf);
			// one cancel on an empty slot goes back to the rules with a row selected, not on to the title
			TestGame.Tap(KeyCode.Escape);
			TestGame.Seconds(1f);
			Assert.Equal("SceneCustomGame", SceneManager.GetActiveScene().name);
			Assert.Same(config.buttonMode.gameObject, UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject);
			TestGame.Tap(KeyCode.Space);
			TestGame.Tap(KeyCode.Tab);
			Assert.True(players.continuePanel.activeSelf);
			// The cancel button is found by name as a sibling of the start button.
			UIInput.Click(players.buttonStartGame.transform.parent.Find("Cancel").gameObject);
			Assert.True(config.gameObject.activeSelf);
			// Escape on the rules panel itself is what leaves for the title.
			TestGame.Tap(KeyCode.Escape);
			TestGame.WaitForScene("SceneTitle");
		}

		// The rules panel continues to the player setup; player 1 and player 2 hold a gamepad each.
		static (Joystick, Joystick) Players()
		{
			Open();
			TestGame.Tap(KeyCode.Space);
			// The second argument matches the rewired player id seen later: Pad1 joins as id 1 and
			// Pad2 as id 2.
			return (RewiredInput.AddJoystick("Pad1", 1), RewiredInput.AddJoystick("Pad2", 2));
		}

		/// <summary>
		/// The cast assumes each slot has a RectTransform and throws otherwise.
		/// </summary>
		static Vector2 Pos(Component c) { return ((RectTransform)c.transform).anchoredPosition; }

		[Fact]
		public void Join_PadsBySubmit_KeyboardByClick_MasterAddsComputers_PagesMoveBetweenSlots()
		{
			var (pad1, pad2) = Players();
			CustomGamePlayerSlot[] slots = players.playerSlots;
			Tap(pad1, A);
			Tap(pad2, A);
			UIInput.Click(slots[3].panelJoin);
			TestGame.Frames(1);
			// Pads fill slots 0 and 1 in join order, and the keyboard click takes slot 3, leaving
			// slot 2 empty. Player ids follow join order, so the keyboard is player 3 on the
			// system player.
			Assert.Equal(new[] { 1, 2, RewiredInput.SystemPlayerId }, new[] { 0, 1, 3 }.Select(i => slots[i].playerData.rewiredPlayer.id));
			Assert.Equal(new[] { 1, 2, 3 }, new[] { 0, 1, 3 }.Select(i => slots[i].playerData.playerId));
			Assert.Equal("PLAYER 3", slots[3].panelSettings.controlText.text);
			Assert.Equal("Keyboard", slots[3].playerData.controlLayout);
			Assert.True(slots[2].panelJoin.activeSelf);

			// RB moves the first pad's pointer onto the empty slot 2, and A there adds a computer
			// as player 4 at CPU EASY.
			Tap(pad1, RB);
			Assert.Equal(Pos(slots[2]), players.pointer.anchoredPosition);
			Tap(pad1, A);
			Assert.Equal(4, slots[2].playerData.playerId);
			Assert.Equal("CPU EASY", slots[2].panelSettings.controlText.text);
			Assert.Equal(new[] { true, true, false, true }, slots.Select(x => x.playerData.isHuman));
			Tap(pad1, RB);
			Assert.Equal(Pos(slots[3]), players.pointer.anchoredPosition);
			Tap(pad1, RB);
			// From slot 3 another RB wraps round to slot 0.
			Assert.Equal(Pos(slots[0]), players.pointer.anchoredPosition);

			// A fourth player takes the slot player 2 leaves, so all four are full; it leaves (B) and joins again.
			Joystick pad3 = RewiredInput.AddJoystick("Pad3", 3);
			Tap(pad2, B);
			Tap(pad3, A);
			// With slot 1 freed by Pad2's B, Pad3 (id 3) joins there, the only free slot.
			Assert.Equal(3, slots[1].playerData.rewiredPlayer.id);
			Tap(pad3, B);
			Assert.False(slots[1].isOccupied);
			Tap(pad3, A);
			// After leaving with B, Pad3 rejoins the same slot 1.
			Assert.Equal(3, slots[1].playerData.rewiredPlayer.id);
		}

		[Fact]
		public void SlotChoices_ControlLevelTeamMech_OnlyFirstPlayerChangesControl()
		{
			var (pad1, pad2) = Players();
			Tap(pad1, A);
			Tap(pad2, A);
			CustomGamePlayerSettingPanel own = players.playerSlots[0].panelSettings, other = players.playerSlots[1].panelSettings;

			Tap(pad1, DUp);
			Tap(pad1, DRight);
			Tap(pad1, DRight);
			// Two right steps on the control row turn the slot into a computer at Normal level,
			// and the stored computerLevel matches the enum value.
			Assert.Equal("CPU NORMAL", own.controlText.text);
			Assert.False(own.playerSlot.playerData.isHuman);
			Assert.Equal((int)ComputerLevel.Normal, own.playerSlot.playerData.computerLevel);
			Tap(pad1, DDown);
			Tap(pad1, DRight);
			Assert.Equal("TEAM 1", own.teamText.text);
			Assert.Equal(1, own.playerSlot.playerData.teamId);
			// Team 1 is shown in red on the slot's first colorable image.
			Assert.Equal(Color.red, own.playerSlot.colorableImages[0].color);
			Tap(pad1, DDown);
			// The mech row starts on RANDOM. Three right steps reach the first saved mech and one
			// left step gives RANDOM PRESET, so that entry sits just before the saved mechs.
			Assert.Equal("RANDOM", own.mechText.text);
			for (int i = 0; i < 3; i++) Tap(pad1, DRight);
			MechProfile garage = Profile.Instance.mechProfiles[0];
			Assert.Same(garage, own.playerSlot.playerData.mechProfile);
			Assert.Equal(garage.name.ToUpper(), own.mechText.text);
			Assert.Equal(garage.body.head.name, own.playerSlot.mechPreview.preview.GetComponent<PlayerBodyParts>().colorHead.name);
			Tap(pad1, DLeft);
			Assert.Equal("RANDOM PRESET", own.mechText.text);

			// The other player starts on its first row it may use, the team; up skips the control row.
			Assert.False(other.prevControlButton.activeSelf);
			Assert.Equal(1, other.menuIndex);
			Tap(pad2, DUp);
			// The second player's menu starts at row 1, and up from there lands on row 3 instead
			// of the control row 0 it may not use.
			Assert.Equal(3, other.menuIndex);
			Tap(pad2, DRight);
			// A right step there leaves the control as PLAYER 2 with the player still human.
			Assert.Equal("PLAYER 2", other.controlText.text);
			Assert.True(other.playerSlot.playerData.isHuman);
		}

		static void WaitForMatch()
		{
			// Asserted so that a launch that never starts fails here instead of waiting on the
			// map.
			Assert.True(TestGame.Until(() => GameSession.Started, 5f));
			TestGame.WaitForScene(GameSession.Instance.mapScene);
		}

		static PlayerNetwork Mech(int player)
		{
			// First throws if no mech with that player number exists.
			return Object.FindObjectsOfType<PlayerNetwork>().First(p => p.playerNumber == player);
		}

		[Fact]
		public void Advanced_KeptOnReopen_AppliedToTheMechInASpectatorMatch()
		{
			var (pad1, _) = Players();
			CustomGamePlayerSlot slot = players.playerSlots[0];
			CustomGamePlayerSettingAdvancedPanel adv = slot.panelSettingsAdv;
			Tap(pad1, A);
			// Y swaps the slot's settings for its advanced panel, and B swaps back.
			Tap(pad1, Y);
			Assert.True(adv.gameObject.activeSelf);
			Assert.False(slot.panelSettings.gameObject.activeSelf);
			Tap(pad1, DDown);
			Tap(pad1, DRight);
			for (int i = 0; i < 3; i++) Tap(pad1, DDown);
			Tap(pad1, DRight);
			Tap(pad1, B);
			Assert.True(slot.panelSettings.gameObject.activeSelf);
			Tap(pad1, Y);
			// Reopening shows the values kept: row 1 at 150% and row 4 at 125%, with the rest at
			// defaults.
			Assert.Equal(new[] { "LAYOUT A", "150%", "100%", "100%", "125%" }, adv.menuItems.Select(r => r.textDisplay.text));
			Tap(pad1, B);

			// Both slots get the first saved mech; the first player turns its own slot into a computer and adds another: no humans, so the match is spectated.
			Tap(pad1, DDown);
			for (int i = 0; i < 3; i++) Tap(pad1, DRight);
			Tap(pad1, DUp);
			Tap(pad1, DUp);
			Tap(pad1, DRight);
			Tap(pad1, RB);
			Tap(pad1, A);
			Tap(pad1, DDown);
			for (int i = 0; i < 3; i++) Tap(pad1, DRight);
			Tap(pad1, Start);
			// Start with only computers opens the start panel and launches a spectator match.
			Assert.True(players.startGamePanel.activeSelf);
			WaitForMatch();
			Assert.Equal(GameType.Spectator, GameSession.Instance.gameType);
			Assert.Equal(0, GameSession.Instance.humanPlayers);
			Assert.Same(GameSession.Instance.GetMechProfile(1), GameSession.Instance.GetMechProfile(2));
			// Row 1 scales health: player 1 has 1.5 times player 2's maximum, compared to 3
			// decimal places. Row 4 scales the mech, giving 1.25 on each axis.
			Assert.Equal(1.5f * Mech(2).GetComponent<PlayerHealth>().maxValue, Mech(1).GetComponent<PlayerHealth>().maxValue, 3);
			Assert.Equal(Vector3.one * 1.25f, Mech(1).mechObject.transform.localScale);
			Assert.Equal(Vector3.one, Mech(2).mechObject.transform.localScale);
		}

		[Fact]
		public void Launch_PadAndKeyboardPlayers_PromptsThenCountdown_MatchHasTheirMechsTeamsAndRules()
		{
			Open();
			Pick(config.buttonMap, "RANDOM");
			Pick(config.buttonTime, "60 SECONDS");
			Pick(config.buttonMusic, "RANDOM");
			TestGame.Tap(KeyCode.Space);
			Joystick pad = RewiredInput.AddJoystick("Pad1", 1);
			CustomGameMenuItem[] keys = players.playerSlots[1].panelSettings.menuItems;
			Tap(pad, A);
			// With one player joined, the one-player prompt shows.
			Assert.True(players.promptOnePlayer.activeSelf);
			UIInput.Click(players.playerSlots[1].panelJoin);
			// Clicking slot 1's join panel adds the keyboard player, and after two frames the
			// start prompt replaces the one-player prompt.
			TestGame.Frames(2);
			Assert.True(players.promptStartGame.activeSelf);
			// Pad player: team 1, its first saved mech, gamepad layout B. Keyboard player (row buttons): team 1, a random mech.
			Tap(pad, DRight);
			Tap(pad, DDown);
			for (int i = 0; i < 3; i++) Tap(pad, DRight);
			Tap(pad, Y);
			Tap(pad, DRight);
			Tap(pad, B);
			// The keyboard player sets its team through row 1's next button, and row 3's select
			// button readies it.
			UIInput.Click(keys[1].nextButton.gameObject);
			Tap(pad, Start);
			UIInput.Click(keys[3].selectButton.gameObject);
			TestGame.Frames(2);
			Assert.True(players.promptOneTeam.activeSelf);
			Assert.False(players.promptStartGame.activeSelf);
			Assert.True(players.startGamePanel.activeSelf);
			// With both players on team 1, the one-team prompt shows and after 4 s the scene has
			// still not launched.
			TestGame.Seconds(4f);
			Assert.Equal("SceneCustomGame", SceneManager.GetActiveScene().name);

			// The pad player leaves the team, so the start gives it the first free one.
			Tap(pad, B);
			Tap(pad, DUp);
			Tap(pad, DLeft);
			// The pad leaves its team and readies again, so the start prompt returns with a
			// countdown from 3.
			Tap(pad, Start);
			Assert.True(players.promptStartGame.activeSelf);
			Assert.Equal("GAME STARTS IN 3", players.startTimerLabel.text);
			WaitForMatch();
			GameSession s = GameSession.Instance;
			Assert.Equal(GameType.CustomGame, s.gameType);
			Assert.NotEqual(MapDataList.RandomSceneName, s.mapScene);
			Assert.Equal(60f, s.timeLimit);
			// The keyboard keeps team 1 and the teamless pad gets the first free team, 2;
			// Mech(p).teamNumber checks the same, since 3 - p gives 2 for p = 1 and 1 for p = 2.
			Assert.Equal(new[] { 2, 1 }, new[] { s.GetTeamNumber(1), s.GetTeamNumber(2) });
			Assert.Equal(new[] { 1, RewiredInput.SystemPlayerId }, new[] { s.GetRewiredPlayer(1).id, s.GetRewiredPlayer(2).id });
			Assert.Equal(new[] { "GamepadB", "Keyboard" }, new[] { s.GetControlLayout(1), s.GetControlLayout(2) });
			MechProfile[] mechs = { Profile.Instance.mechProfiles[0], s.GetMechProfile(2) };
			// The keyboard player's random mech must come from players.mechProfiles after its
			// first three entries.
			Assert.Contains(mechs[1], players.mechProfiles.Skip(3));
			for (int p = 1; p <= 2; p++)
			{
				Assert.Equal(3 - p, Mech(p).teamNumber);
				Assert.Equal(mechs[p - 1].body.torso.name, Mech(p).GetComponent<PlayerBodyParts>().colorTorso.name);
			}
			// "60 SECONDS" gives a timed match.
			Assert.True(TestGame.Find<GameTimer>().isTimed);

			// RANDOM music: the pad player quits to the custom game and launches again, with a computer, until every track has played.
			var played = new System.Collections.Generic.HashSet<string> { GameMain.Instance.bgmSource.clip.name };
			// Relaunches at most 12 times and stops early once three different tracks have played.
			for (int i = 0; i < 12 && played.Count < 3; i++)
			{
				TestGame.WaitForFight();
				Tap(pad, Start);
				// Start on the map opens the pause menu, and Quit then Yes returns to the custom
				// game.
				foreach (string button in new[] { "Quit", "Yes" })
					UIInput.Click(Object.FindObjectsOfType<Button>().First(b => b.name == button).gameObject);
				TestGame.WaitForScene("SceneCustomGame");
				// The scene was loaded anew, so the rules panel is fetched again before Pick uses
				// it.
				config = TestGame.Find<SceneCustomGameConfig>();
				Pick(config.buttonMusic, "RANDOM");
				TestGame.Tap(KeyCode.Space);
				// joins, adds a computer in the next slot, back to its own and ready
				foreach (int button in new[] { A, RB, A, LB, Start }) Tap(pad, button);
				WaitForMatch();
				played.Add(GameMain.Instance.bgmSource.clip.name);
			}
			// Exactly the three tracks bgm1 to bgm3 must have played, which also rules out any
			// other clip.
			Assert.Equal(new[] { "bgm1", "bgm2", "bgm3" }, played.OrderBy(n => n));
		}
	}
}
