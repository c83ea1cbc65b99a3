/*
 * Drives whole matches through the engine, from session setup to the post-game scene. CustomGame
 * builds a two-player session with Session, changes the map's gravity on a copy of the map data,
 * then loads the map. StartMatch adds a wait for the fight and is also used by the menu and
 * options test classes. Tests then end, pause or leave the match through real key taps, UI clicks
 * and damage calls. They check GameMain.State, Time.timeScale, the active scene and the log. They
 * share static engine state (GameSession.Instance, PlayerPrefs, Time.timeScale), which is why they
 * all belong to one collection.
 */
using System.Collections.Generic;
using System.Linq;
using Game;
using Rewired;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// xUnit never runs tests of the same collection in parallel, so the match, menu and options
	/// classes take turns with the shared engine singletons instead of racing on them.
	/// </summary>
	[Collection("engine")]
	public class MatchTests
	{
		/// <summary>A keyboard human (player 1, team 1) against an easy computer (player 2, team 2), set up as the custom
		/// game's StartGame does, then the map loaded through the Preloader.</summary>
		static void CustomGame(float timeLimit = 0f, bool skipIntro = true, float gravity = -9.81f)
		{
			TestGame.StartAt("SceneTitle");
			// Written before the map loads, because the intro reads this setting at load time;
			// with 0 the match waits in its Overview state until someone skips.
			PlayerPrefs.SetInt("Settings.indexSkipIntros", skipIntro ? 1 : 0);
			Session(timeLimit);
			// Instantiate on the map data makes a separate copy, so the gravity change on the next
			// line stays off the shared map asset that later tests load unchanged.
			GameSession.Instance.mapData = Object.Instantiate(GameSession.Instance.mapData);
			// The Intro test asserts that Physics.gravity equals this vector once the map is up,
			// so the map's value reaches the physics engine.
			GameSession.Instance.mapData.gravity = new Vector3(0, gravity, 0);
			TestGame.LoadMatch();
		}

		static void Session(float timeLimit = 0f)
		{
			GameSession.New();
			GameSession s = GameSession.Instance;
			// Player 1 is the human on the keyboard-owning system player with no computer level,
			// and plays for team 1 with the first profile mech.
			TestGame.SetPlayer(s, 1, "Keyboard", ReInput.players.GetSystemPlayer(), ComputerLevel.None, Profile.Instance.mechProfiles[0], 1);
			// Player 2 has no controller and the Easy level, uses mech preset 1 and plays for team
			// 2, so each team has exactly one player and an elimination ends the match.
			TestGame.SetPlayer(s, 2, "None", null, ComputerLevel.Easy, Data.Instance.MechPresets.data[1].ToMechProfile(), 2);
			TestGame.StartSession(s, 1, 1, timeLimit: timeLimit);
		}

		internal static void StartMatch(float timeLimit = 0f)
		{
			CustomGame(timeLimit);
			// Waits for the countdown to give way to the fight (6 is passed as the allowance), so
			// callers can start hitting and pausing right away.
			TestGame.WaitForFight(6f);
		}

		static GameObject Player(int n) { return GameMain.Players.GetPlayer(n).gameObject; }

		static void Click(string button)
		{
			// First throws when no Button has this name, so a renamed button fails the test here;
			// the two frames let the click's handlers run before the next assertion.
			UIInput.Click(Object.FindObjectsOfType<Button>().First(b => b.name == button).gameObject);
			TestGame.Frames(2);
		}

		static void Hit(int target, float damage)
		{
			// The damage is reported as player 1's melee hit, so the target always loses health to
			// the human; the two trailing values are passed as 0.
			Player(1).GetComponent<PlayerNetwork>().Engine.OnMeleeAttackConnect(Player(target), damage, 0f, 0f);
		}

		[Theory]
		[InlineData("Escape")]
		[InlineData("pad 1 Start")]  // the host's pad line: Rewired's element and the input manager's Start1
		public void Intro_SkipsOnEscapeOrAPadsStart_CountsDown_ThenStartsControlsAndComputers(string skip)
		{
			// Gravity -3 differs from the default -9.81, so the assertion on Physics.gravity can
			// only pass if the map's own value was applied.
			CustomGame(skipIntro: false, gravity: -3f);
			Assert.Equal(GameMain.GameState.Overview, GameMain.State);
			Assert.Equal(new Vector3(0, -3f, 0), Physics.gravity);
			GameObject human = Player(1), bot = Player(2);
			GameObject view = human.GetComponent<PlayerCamera>().playerGameCamera.gameObject;
			// During Overview the human's game camera stays inactive; the skip must switch it on,
			// as the assertion after the countdown appears checks.
			Assert.False(view.activeSelf);

			Host.Commands.Run(skip);
			Assert.True(TestGame.Until(() => GameMain.State == GameMain.GameState.PreGame, 2f));
			Assert.True(GameMain.Interface.countdownPanel.activeSelf);
			Assert.True(view.activeSelf);
			// Holding W for a whole second of the countdown must leave z unchanged to 2 decimals,
			// and the computer has no BaseAI yet, so neither side can act before the fight.
			float z = human.transform.position.z;
			RewiredInput.Press(KeyCode.W);
			TestGame.Seconds(1);
			Assert.Equal(z, human.transform.position.z, 2);
			Assert.Null(bot.GetComponent<BaseAI>());

			// Once the fight starts, the W key still held from the countdown must move the human
			// more than 0.5 units in a second, without a new press.
			TestGame.WaitForFight(3f);
			Assert.False(GameMain.Interface.countdownPanel.activeSelf);
			Assert.NotNull(bot.GetComponent<BaseAI>());
			TestGame.Seconds(1);
			RewiredInput.Release(KeyCode.W);
			Assert.True(human.transform.position.z > z + 0.5f);
		}

		[Fact]
		public void Arcade_SpawnsEachMechFromItsProfile_AtItsTeamsSpawn_Registered()
		{
			TestGame.StartAt("SceneTitle");
			MechProfile mine = Profile.Instance.mechProfiles[0];
			GameArcadeSession.New(Host.Content.ArcadeLadders[0], ComputerLevel.Easy);
			GameArcadeSession.Instance.StartLadder(mine);
			TestGame.LoadMatch();

			// Arcade gives ids 1 and 2 in that order; Select over GetAllPlayers compares the whole
			// sequence, so an extra or missing player fails.
			Assert.Equal(new[] { 1, 2 }, GameMain.Players.GetAllPlayers().Select(p => p.id));
			GameObject human = Player(1);
			Assert.Equal("Player1", human.name);
			// Team 1 spawns at x 0, z -30 and team 2 at z 30, so the two mechs face each other 60
			// units apart.
			Assert.Equal(new Vector2(0, -30), new Vector2(human.transform.position.x, human.transform.position.z));
			Assert.Equal(30f, Player(2).transform.position.z, 1);
			Assert.Equal(2, Player(2).GetComponent<PlayerNetwork>().teamNumber);

			var body = human.GetComponent<PlayerBodyParts>();
			// The four children match the four parts summed below: head, torso, arms and legs.
			Assert.Equal(4, body.bodyPartsRoot.childCount);
			Assert.Equal(mine.body.torsoColor.asArray, body.colorTorso.colorScheme);
			PlayerWeapon weapons = human.GetComponent<PlayerWeapon>();
			Assert.StartsWith(mine.weapons.left.equippablePrefab.name, weapons.weaponLeft.gameObject.name);
			Assert.Equal(mine.weapons.leftColor.asArray, weapons.weaponLeft.Get<WeaponColor>().colorScheme);
			// armour: the parts' health plus the internal armour plate's passive bonus
			float parts = mine.body.head.baseHealth + mine.body.torso.baseHealth + mine.body.arms.baseHealth + mine.body.legs.baseHealth;
			var plate = mine.weapons.internals[0].equippablePrefab.GetComponent<WeaponPassive>();
			Assert.Equal(WeaponPassive.Type.Health, plate.type);
			PlayerHealth health = human.GetComponent<PlayerHealth>();
			// Max health is the floor of the parts' base health plus the health plate's absolute
			// bonus: parts summing to 410.5 with a bonus of 50 give 460. A fresh mech starts at
			// that full value.
			Assert.Equal(Mathf.Floor(parts + plate.absoluteBonus), health.maxValue);
			Assert.Equal(health.maxValue, health.Current);
		}

		/// <summary>Parts shaped otherwise than the content's: uncoloured arms whose skin carries a bone the rig lacks (that
		/// slot stays empty) before the bone their hand and thruster hang from, and a head with an attachment point but no
		/// skinned mesh.</summary>
		[Fact]
		public void Arcade_SpawnsAMechWhosePartsHaveUnmatchedBonesOrNoSkin_HandsOnTheRigsBones()
		{
			TestGame.StartAt("SceneTitle");
			MechProfile mine = Profile.Instance.mechProfiles[0];
			// Both prefabs are built by hand, so the spawn must cope with parts that differ from
			// the content's.
			GameObject arms = EngineLoop.NewPrefab("CLAW ARMS"), head = EngineLoop.NewPrefab("BARE HEAD");
			GameObject skin = Host.UI.Obj("Skin", arms.transform), bare = Host.UI.Obj("Mesh", head.transform);
			var renderer = skin.AddComponent<SkinnedMeshRenderer>();
			Host.Content.Colors(bare);
			Transform elbow = Host.UI.Obj("Elbow_bone", arms.transform).transform, hand = Host.UI.Obj("HandL_bone", arms.transform).transform;
			// Elbow_bone comes first in the skin's bone list and the rig has no such bone, so the
			// hand bone after it checks that one unmatched bone leaves its slot empty without
			// shifting the bones that follow.
			renderer.bones = new[] { elbow, hand };
			BodyPart claw = arms.AddComponent<BodyPart>(), antenna = head.AddComponent<BodyPart>();
			claw.bodyPartObject = skin;
			claw.handL = Host.UI.Obj("Claw", hand).transform;
			Host.UI.Obj("Thruster", hand).AddComponent<ParticleSystem>();
			antenna.bodyPartObject = bare;
			antenna.handR = Host.UI.Obj("Antenna", bare.transform).transform;
			mine.body.arms.equippablePrefab = arms;
			mine.body.head.equippablePrefab = head;
			GameArcadeSession.New(Host.Content.ArcadeLadders[0], ComputerLevel.Easy);
			GameArcadeSession.Instance.StartLadder(mine);
			TestGame.LoadMatch();

			PlayerBodyParts body = Player(1).GetComponent<PlayerBodyParts>();
			// The claw and the thruster hang from the part's own HandL_bone, yet after spawning
			// they must sit under the rig's bone of that name.
			Assert.Same(body.GetBone("HandL_bone"), body.handL.parent);
			ParticleSystem thruster = Player(1).GetComponent<BoosterParticle>().boosterParticles.Single(p => p.name == "Thruster");
			Assert.Same(body.GetBone("HandL_bone"), thruster.transform.parent);
			// The head has no skinned mesh to remap, so its attachment point stays under its own
			// Mesh object.
			Assert.Equal("Mesh", body.handR.parent.name);
			Assert.NotNull(Player(1).GetComponent<PlayerWeapon>().weaponLeft);
		}

		[Fact]
		public void Elimination_LastTeamStandingWins_SlowMotion_ResultPanel_PostGame()
		{
			StartMatch();
			// the winner, won in the middle of a jump, stays where the match ended it: the jump's end lets no gravity back in
			GameMain.Players.SetComputerEnabled(false);
			TestGame.Tap(KeyCode.Space);
			Hit(2, float.PositiveInfinity);
			float height = Player(1).transform.position.y;
			// The killing blow switches to slow motion at a quarter of normal speed at once, in
			// the same frame as the hit.
			Assert.Equal(0.25f, Time.timeScale);
			Assert.Equal(new[] { 1 }, GameSession.Instance.endGame.winners);
			TestGame.Seconds(2f);
			// Two seconds after the end, the mech caught in mid-air is still at its height to 2
			// decimals: the jump's end must not let gravity back in.
			Assert.Equal(height, Player(1).transform.position.y, 2);
			Assert.Equal("PLAYER 1 WINS", GameSession.Instance.endGame.winMessage);
			Assert.True(TestGame.Until(() => GameMain.Interface.matchPanel.activeSelf, 4f));
			// By the time the match panel shows, slow motion is over and time runs at normal speed
			// again.
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal("MATCH", GameMain.Interface.matchPanel.GetComponentInChildren<Text>().text);
			Assert.True(TestGame.Until(() => SceneManager.GetActiveScene().name == "ScenePostGame", 6f));
			// The log line marks the match as completed and carries the same win message.
			Assert.Contains(TestGame.Log, l => l.Contains("Match: completed=True") && l.Contains("PLAYER 1 WINS"));
		}

		[Fact]
		public void TimeUp_TheTeamWithTheHighestHealthShareWins()
		{
			StartMatch(timeLimit: 3f);
			// Player 2 keeps 20% of its health while player 1 keeps all of its own, so player 1
			// has the higher share when the 3-second limit runs out.
			Hit(2, Player(2).GetComponent<PlayerHealth>().maxValue * 0.8f);
			Assert.True(TestGame.Until(() => GameMain.Interface.timeUpPanel.activeSelf, 5f));
			Assert.Equal("PLAYER 1 WINS", GameSession.Instance.endGame.winMessage);
			Assert.True(TestGame.Until(() => SceneManager.GetActiveScene().name == "ScenePostGame", 3f));
		}

		[Fact]
		public void PauseMenu_ResumesOnClick_PausesOnFocusLoss_OpensOptions_Rematches()
		{
			StartMatch();
			TestGame.Tap(KeyCode.Escape);
			Assert.Equal(GameMain.GameState.Paused, GameMain.State);
			// A scale of 0 freezes the match while the pause menu is up.
			Assert.Equal(0f, Time.timeScale);
			Assert.NotNull(TestGame.Find<UIPausePopup>());
			// The pausing keyboard player keeps the keyboard: Escape resumes; keys work the options the menu opens.
			TestGame.Tap(KeyCode.Escape);
			TestGame.Seconds(0.2f);
			Assert.Equal(GameMain.GameState.InGame, GameMain.State);
			TestGame.Tap(KeyCode.Escape);
			Click("Options");
			// Return and RightArrow come from the pausing keyboard player, so the options must
			// take that player's keys while the match is paused.
			TestGame.Tap(KeyCode.Return);
			TestGame.Tap(KeyCode.RightArrow);
			Assert.Equal("ON", TestGame.Find<OptionsPopup>().panelGameplay.GetComponent<GameplaySettings>().optionSubtitles.text.text);
			// Two Escapes step back twice, from the panel and then from the options, and land on
			// the pause menu rather than resuming.
			TestGame.Tap(KeyCode.Escape);
			TestGame.Tap(KeyCode.Escape);
			Assert.True(TestGame.Find<UIPausePopup>().panelMenu.activeSelf);
			// opened again in the same pause, the options take the keys again
			TestGame.Tap(KeyCode.DownArrow);
			TestGame.Tap(KeyCode.DownArrow);
			TestGame.Tap(KeyCode.Return);
			TestGame.Tap(KeyCode.Return);
			TestGame.Tap(KeyCode.RightArrow);
			// Toggling the same row again shows OFF, so the options reopened in the same pause
			// still take the keys.
			Assert.Equal("OFF", TestGame.Find<OptionsPopup>().panelGameplay.GetComponent<GameplaySettings>().optionSubtitles.text.text);
			TestGame.Tap(KeyCode.Escape);
			TestGame.Tap(KeyCode.Escape);
			Assert.True(TestGame.Find<UIPausePopup>().panelMenu.activeSelf);
			Assert.Equal(GameMain.GameState.Paused, GameMain.State);
			Click("Resume");
			TestGame.Seconds(0.2f);
			Assert.Equal(GameMain.GameState.InGame, GameMain.State);
			Assert.Equal(1f, Time.timeScale);
			Assert.Null(TestGame.Find<UIPausePopup>());
			// After Resume, the keyboard's Default map on the system player must be enabled again,
			// or the human could not move.
			Assert.True(ReInput.players.GetSystemPlayer().controllers.maps.GetMap(ControllerType.Keyboard, 0, "Default", "Default").enabled);

			// Loss of focus goes through the same pause as Escape; the menu's buttons then act as
			// on a keyboard pause.
			GameMain.Interface.SendMessage("OnApplicationFocus", false);
			Assert.Equal(GameMain.GameState.Paused, GameMain.State);
			Click("Options");
			Assert.True(TestGame.Find<OptionsPopup>().gameObject.activeSelf);
			Assert.False(TestGame.Find<UIPausePopup>().panelMenu.activeSelf);
			Click("Back");
			Assert.True(TestGame.Find<UIPausePopup>().panelMenu.activeSelf);

			GameMain first = GameMain.Instance;
			Click("Rematch");
			// Rematch reloads the map, so a new GameMain instance appears; the old one is kept
			// only to compare against.
			Assert.True(TestGame.Until(() => GameMain.Instance != null && GameMain.Instance != first, 10f));
			Assert.Equal(GameMain.GameState.Overview, GameMain.State);
			// The rematch starts from a paused game, so time must be back to normal speed in the
			// new match.
			Assert.Equal(1f, Time.timeScale);
		}

		[Theory]
		[InlineData(GameType.CustomGame, "SceneCustomGame")]
		[InlineData(GameType.Arcade, "SceneArcade")]
		[InlineData(GameType.TestRun, "SceneGarage")]
		public void PauseMenu_Quit_GoesBackByGameType(GameType type, string scene)
		{
			StartMatch();
			// The game type is changed after the match starts, so the Quit destination is read
			// when Quit is confirmed, not at session start.
			GameSession.Instance.gameType = type;
			TestGame.Tap(KeyCode.Escape);
			Click("Quit");
			Click("Yes");
			// while the loading screen comes in, the match stays over and its controls stay off
			TestGame.Seconds(0.3f);
			// 0.3 seconds after Yes the match is already in PostGame and the human's movement is
			// off, so no input reaches the mech while the loading screen comes in.
			Assert.Equal(GameMain.GameState.PostGame, GameMain.State);
			Assert.False(Player(1).GetComponent<PlayerMovement>().enabled);
			Assert.True(TestGame.Until(() => SceneManager.GetActiveScene().name == scene, 5f));
			// A quit is logged as an incomplete match.
			Assert.Contains(TestGame.Log, l => l.Contains("Match: completed=False"));
		}

		[Fact]
		public void PostGame_ShowsTheWinnerOnItsPad_StartRematches()
		{
			StartMatch();
			Hit(2, float.PositiveInfinity);
			TestGame.WaitForScene("ScenePostGame");
			var scene = TestGame.Find<ScenePostGame>();
			Assert.Equal("PLAYER 1 WINS", scene.headerText.text);
			Assert.True(scene.mechPreviews[0].gameObject.activeSelf);
			// Only the winner's preview is shown, placed at the first preview position's first
			// child.
			Assert.False(scene.mechPreviews[1].gameObject.activeSelf);
			Assert.Equal(scene.previewPos[0].GetChild(0).position, scene.mechPreviews[0].transform.position);
			// Space (the keyboard Start) rematches: the map scene loads again with a live GameMain
			// and the winners from the last match cleared.
			TestGame.Tap(KeyCode.Space);
			TestGame.WaitForScene(GameSession.Instance.mapScene);
			Assert.NotNull(GameMain.Instance);
			Assert.Empty(GameSession.Instance.endGame.winners);
		}

		[Theory]
		[InlineData(GameType.CustomGame, "SceneCustomGame")]
		[InlineData(GameType.TestRun, "SceneGarage")]
		public void PostGame_LobbyGoesBackToTheCustomGame_OrTheGarageAfterATestRun(GameType type, string scene)
		{
			TestGame.StartAt("SceneTitle");
			Session();
			GameSession.Instance.gameType = type;
			// No match is played: the winner is set directly on the session and the post-game
			// scene is loaded over the title.
			GameSession.Instance.SetTeamWinner(new List<int> { 1 });
			Preloader.Instance.LoadScene("ScenePostGame");
			TestGame.WaitForScene("ScenePostGame");
			// Escape is the lobby action here; where it leads depends only on the session's game
			// type.
			TestGame.Tap(KeyCode.Escape);
			Assert.True(TestGame.Until(() => SceneManager.GetActiveScene().name == scene, 5f));
		}
	}
}
