/*
 * Drives arcade mode from end to end in the test engine: choosing a saved mech and a difficulty,
 * the versus screen, matches ended by lethal damage, and the result room that follows each match.
 * The helpers chain together. StartLadder stops on ScenePreGame, Play taps Return to load the map
 * and hands over to Decide, and Decide calls End to finish the fight, then presses Space while the
 * result room is still fading in. Because every test shares the "engine" collection, xUnit runs
 * them one after another, never in parallel, which the global GameSession and Preloader state
 * checked here relies on.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	[Collection("engine")]
	public class ArcadeTests
	{
		/// <summary>
		/// Compares heads by the name of the colorHead on the preview's PlayerBodyParts, so a
		/// preview can be matched against a mech profile's head without comparing objects.
		/// </summary>
		static string Head(DummyMechPreview p) { return p.GetComponent<PlayerBodyParts>().colorHead.name; }

		/// <summary>Confirms the first saved mech (selected on opening) and a difficulty: on to the versus screen.</summary>
		static ScenePreGame StartLadder(int difficulty)
		{
			TestGame.StartAt("SceneArcade");
			PlayerPrefs.SetInt("Settings.indexSkipIntros", 1); // the options' Skip intros: no map flyover
			SceneArcade arcade = TestGame.Find<SceneArcade>();
			// mechButton[0] is the first saved mech, which the versus-screen test checks against
			// Profile.Instance.mechProfiles[0].
			UIInput.Click(arcade.mechButton[0].gameObject);
			UIInput.Click(arcade.difficultyButton[difficulty].gameObject);
			TestGame.WaitForScene("ScenePreGame");
			return TestGame.Find<ScenePreGame>();
		}

		/// <summary>Any button on the versus screen loads the map; the match is played until one side's health runs out.</summary>
		static ScenePostGameArcade Play(bool win)
		{
			TestGame.Tap(KeyCode.Return);
			// The map scene is read from the session only after the tap, so the wait targets
			// whichever map the ladder chose for this match.
			TestGame.WaitForScene(GameSession.Instance.mapScene);
			return Decide(win);
		}

		/// <summary>Ends the match; the result room is shown while the loading screen still fades out (0.5 s to 1 s after it appears).</summary>
		static void End(bool win)
		{
			TestGame.WaitForFight();
			// Player 1 is the test's side, so winning means player 2 takes the hit and losing
			// means player 1 does; 1e6 is far beyond any health the test sets, so one call ends
			// the match.
			GameMain.Players.GetPlayerGameObject(win ? 2 : 1).GetComponent<PlayerHealth>().ApplyDamage(1e6f);
			// Asserting Until makes the test fail here if the result room never becomes the active
			// scene.
			Assert.True(TestGame.Until(() => SceneManager.GetActiveScene().name == "ScenePostGameArcade"));
			// 0.7 s lies inside the 0.5 to 1 s window, so the next tap lands while the loading
			// screen is still fading.
			TestGame.Seconds(0.7f);
		}

		static ScenePostGameArcade Decide(bool win)
		{
			End(win);
			// Start pressed while the loading screen fades out must not lock the room.
			TestGame.Tap(KeyCode.Space);
			// Confirms the room is still the active scene after Start was pressed during the fade.
			TestGame.WaitForScene("ScenePostGameArcade");
			return TestGame.Find<ScenePostGameArcade>();
		}

		[Fact]
		public void HighlightThenConfirmMech_CancelStepsBack_DifficultyStartsTheLadder()
		{
			TestGame.StartAt("SceneArcade");
			SceneArcade arcade = TestGame.Find<SceneArcade>();
			// Index 1 is the second saved mech and matches mechButton[1]; the button shows its
			// name upper-cased.
			MechProfile mech = Profile.Instance.mechProfiles[1];
			Assert.Equal(mech.name.ToUpper(), arcade.mechButtonText[1].text);
			GameObject button = arcade.mechButton[1].gameObject;
			// Hovering only previews the mech: the head changes while the mech menu stays open,
			// and the click is what moves on to difficulty.
			UIInput.Hover(button);
			Assert.Equal(mech.body.head.name, Head(arcade.mechPreview));
			Assert.True(arcade.mechMenu.activeSelf);
			UIInput.Click(button);
			Assert.True(arcade.difficultyMenu.activeSelf);
			// Escape on the difficulty menu steps back to the mech menu instead of leaving the
			// scene.
			TestGame.Tap(KeyCode.Escape);
			Assert.True(arcade.mechMenu.activeSelf);
			Assert.False(arcade.difficultyMenu.activeSelf);
			// A pad was used, but the clicks make the mouse the last device: the keyboard player takes the ladder.
			TestGame.Tap(RewiredInput.AddJoystick(), Host.InputMaps.X);
			UIInput.Click(button);
			// Difficulty index 2 gives ComputerLevel.Hard and uses arcadeLadders[2];
			// StartLadder(1) elsewhere shows "ARCADE - NORMAL", so the indices run in increasing
			// difficulty.
			UIInput.Click(arcade.difficultyButton[2].gameObject);
			TestGame.WaitForScene("ScenePreGame");
			GameArcadeSession a = GameArcadeSession.Instance;
			Assert.Equal(ComputerLevel.Hard, a.computerLevel);
			Assert.Same(mech, a.playerMechProfile);
			Assert.Same(mech, GameSession.Instance.GetMechProfile(1));
			ArcadeLadderMatch[] matches = arcade.arcadeLadders[2].matches;
			// The first ladder match decides player 2: its enemy preset's displayName becomes the
			// mech name and its map becomes the session map.
			Assert.Equal(matches[0].enemyMech.displayName, GameSession.Instance.GetMechProfile(2).name);
			Assert.Same(matches[0].map, GameSession.Instance.mapData);
			Assert.Equal(GameType.Arcade, GameSession.Instance.gameType);
			// Player 1 ends up on the system player with the "Keyboard" layout, even though a pad
			// button was tapped earlier.
			Assert.Equal(RewiredInput.SystemPlayerId, GameSession.Instance.GetRewiredPlayer(1).id);
			Assert.Equal("Keyboard", GameSession.Instance.GetControlLayout(1));
		}

		[Fact]
		public void Ladder_FixedSlotsKept_RandomEnemiesUnique_RandomMapsReal()
		{
			TestGame.StartAt("SceneTitle");
			MechProfilePreset[] presets = Data.Instance.MechPresets.data;
			var ladder = ScriptableObject.CreateInstance<ArcadeLadder>();
			// The ladder gets one match per preset. Slot 0 fixes presets[3] and map 1; slot 1 sets
			// the same values but flags both as random; the rest stay at their defaults.
			ladder.matches = new ArcadeLadderMatch[presets.Length];
			ladder.matches[0] = new ArcadeLadderMatch { enemyMech = presets[3], map = Data.Instance.Maps.data[1] };
			ladder.matches[1] = new ArcadeLadderMatch { randomMech = true, enemyMech = presets[3], randomMap = true, map = Data.Instance.Maps.data[1] };
			for (int i = 2; i < presets.Length; i++) ladder.matches[i] = new ArcadeLadderMatch();
			var mechs = ladder.GenerateLadderMechs();
			Assert.Same(presets[3], mechs[0]);
			// Sorting both sides by name and requiring equal sequences means every preset appears
			// exactly once. The random picks therefore neither repeat nor take presets[3] again.
			Assert.Equal(presets.OrderBy(p => p.name), mechs.OrderBy(p => p.name));
			var maps = ladder.GenerateLadderMaps();
			Assert.Same(Data.Instance.Maps.data[1], maps[0]);
			// No generated map may be the placeholder scene that stands for a random choice.
			Assert.All(maps, m => Assert.NotEqual(MapDataList.RandomSceneName, m.sceneName));
		}

		[Fact]
		public void VersusScreen_ShowsLevelMatchAndBothMechs_AnyButtonLoadsTheMap()
		{
			ScenePreGame pre = StartLadder(1);
			MechProfile mech = Profile.Instance.mechProfiles[0];
			MechProfilePreset enemy = GameArcadeSession.Instance.GetMatchEnemy();
			Assert.Equal("ARCADE - NORMAL", pre.textHeader.text);
			Assert.Equal("MATCH 1", pre.textBigTitle.text);
			Assert.Equal(mech.name, pre.textMechName1.text);
			Assert.Equal(enemy.displayName, pre.textMechName2.text);
			// Previews are indexed by player number, so [1] is the player's saved mech and [2] the
			// ladder enemy.
			Assert.Equal(mech.body.head.name, Head(pre.mechPreviews[1]));
			Assert.Equal(enemy.head.name, Head(pre.mechPreviews[2]));
			TestGame.Tap(KeyCode.Return);
			TestGame.WaitForScene(GameSession.Instance.mapScene);
		}

		[Fact]
		public void Ladder_WinAdvances_FinalMatch_LastRoomGoesToTheEnd()
		{
			StartLadder(0);
			ScenePostGameArcade room = Play(true);
			Assert.Equal("VICTORY", room.textHeader.text);
			Assert.Equal("NEXT MATCH", room.textNextMatch.text);
			Assert.True(room.buttonLobby.gameObject.activeSelf);
			TestGame.Tap(KeyCode.Space);
			TestGame.WaitForScene("ScenePreGame");
			// Space in a won room advances the ladder. Match 2 is shown as the final match, so
			// ladder 0 has two matches in this data.
			Assert.Equal(2, GameArcadeSession.Instance.matchNumber);
			Assert.Equal("FINAL MATCH", TestGame.Find<ScenePreGame>().textBigTitle.text);
			room = Play(true);
			// After the final win the button reads CONTINUE and the lobby button is hidden.
			Assert.Equal("CONTINUE", room.textNextMatch.text);
			Assert.False(room.buttonLobby.gameObject.activeSelf);
			TestGame.Tap(KeyCode.Escape);
			// Escape in the last room must not start a scene load, so the loading screen stays
			// inactive; Space then goes on to the end scene.
			Assert.False(Preloader.Instance.isActive);
			TestGame.Tap(KeyCode.Space);
			TestGame.WaitForScene("SceneEndGame");
		}

		[Fact]
		public void ResultRoom_LossRetriesTheMap_EvenTheFinal_CancelReturnsToTitle()
		{
			StartLadder(0);
			Play(true);
			TestGame.Tap(KeyCode.Space);
			TestGame.WaitForScene("ScenePreGame");
			string map = GameSession.Instance.mapScene;
			ScenePostGameArcade room = Play(false);
			Assert.Equal("DEFEAT", room.textHeader.text);
			Assert.Equal("TRY AGAIN", room.textNextMatch.text);
			Assert.True(room.buttonLobby.gameObject.activeSelf);
			TestGame.Tap(KeyCode.Space);
			// A loss on the final match reloads the same map without advancing, so matchNumber
			// stays 2.
			TestGame.WaitForScene(map);
			Assert.Equal(2, GameArcadeSession.Instance.matchNumber);
			// TRY AGAIN submitted while the loading screen fades out reloads the map; the room left behind then hears no Start.
			End(false);
			// Return is tapped during the room's fade-out, and the same map is expected to load
			// again.
			TestGame.Tap(KeyCode.Return);
			TestGame.WaitForScene(map);
			TestGame.Tap(KeyCode.Space);
			// Space on the reloaded map must not trigger a load, which would show that the room
			// left behind still reacted to Start.
			Assert.False(Preloader.Instance.isActive);
			Decide(false);
			TestGame.Tap(KeyCode.Escape);
			// Escape in a defeat room goes back to the title scene.
			TestGame.WaitForScene("SceneTitle");
		}
	}
}
