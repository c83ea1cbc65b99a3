using System.Linq;
using Game;
using Rewired;
using StandIn;
using UnityEngine;
using Xunit;
using static Host.InputMaps;

namespace Game.Tests
{
	/// <summary>Computer players (BaseAI) in a match loaded through the Preloader: against an idle human, and spectated among themselves.</summary>
	[Collection("engine")]
	public class ComputerTests
	{
		/// <summary>The first preset's body with the weapons "left,right,shoulder,back" (missing ones empty).</summary>
		static MechProfile Mech(string weapons)
		{
			string[] w = (weapons + ",,,").Split(',');
			return TestGame.PresetWith(w[0], w[1], w[2], w[3]);
		}

		/// <summary>The session as SceneCustomGame.StartGame sets it (a keyboard human with its weapons first, unless null,
		/// then Hard computers), the map loaded through the Preloader.</summary>
		static void LoadMatch(string human, float timeLimit, float health, int map, params string[] computers)
		{
			TestGame.StartAt("SceneTitle");
			PlayerPrefs.SetInt("Settings.indexSkipIntros", 1);
			GameSession.New();
			GameSession s = GameSession.Instance;
			int n = 1;
			if (human != null)
				TestGame.SetPlayer(s, n, "Keyboard", ReInput.players.GetSystemPlayer(), ComputerLevel.None, Mech(human), n++);
			foreach (string mech in computers)
			{
				TestGame.SetPlayer(s, n, "None", null, ComputerLevel.Hard, Mech(mech), n);
				s.GetAdvancedSetting(n++).healthMultiplier = health;
			}
			TestGame.StartSession(s, n - 1 - computers.Length, computers.Length, map, timeLimit);
			TestGame.LoadMatch();
		}

		static GameObject Player(int n) { return GameMain.Players.GetPlayer(n).gameObject; }
		static PlayerHealth Health(int n) { return Player(n).GetComponent<PlayerHealth>(); }

		static void Click(int mouseButton)
		{
			RewiredInput.Press(RewiredInput.Mouse, mouseButton);
			TestGame.Frames(2);
			RewiredInput.Release(RewiredInput.Mouse, mouseButton);
		}

		[Theory]
		[InlineData(0, "BROADSWORD,RIFLE,HORNET,SWARM")]
		[InlineData(0, "RIFLE,GATLING,HORNET,NOVA")]
		[InlineData(1, "RIFLE,GATLING,HORNET,NOVA")]
		public void Computer_TunedByItsLevel_TargetsTheIdleHuman_AndWearsItDown_StayingInTheRing(int map, string mech)
		{
			LoadMatch("", 0f, 1f, map, mech);
			TestGame.WaitForFight(6f);
			Assert.Same(Host.Content.AIReference.aiTypes[(int)ComputerLevel.Hard], Player(2).GetComponent<BaseAI>().activeAIType);
			Assert.Null(Player(1).GetComponent<BaseAI>());
			Assert.NotNull(Player(2).GetComponentInChildren<AIDangerCollider>());
			Assert.False(Player(2).transform.Find("PlayerInterface").gameObject.activeSelf);
			TestGame.Frames(2);
			Assert.Equal(Player(1).transform, Player(2).GetComponent<PlayerMovement>().GetLockTarget());
			Vector3 start = Player(2).transform.position;
			Assert.True(TestGame.Until(() => Health(1).Current < Health(1).maxValue, 20f));
			Assert.True(Vector3.Distance(start, Player(2).transform.position) > 2f);

			// the human holds out (a negative health handicap makes it invulnerable); the computer's dodges, climbs and
			// keeping its distance never take it out of the ring: never hit, it stays whole
			PlayerHealth bot = Health(2);
			Health(1).ApplyBonus(-1f);
			Assert.False(TestGame.Until(() => bot.Current < bot.maxValue, 30f));
		}

		/// <summary>The charge blade also counts as ranged, with no ammunition to run out of: a computer set on ranged
		/// attacks uses it from beyond its melee distance.</summary>
		[Fact]
		public void Computer_OnRanged_UsesAWeaponWithoutAmmunition_FromAfar()
		{
			LoadMatch("", 0f, 1f, 0, "DOMINUS,AEGIS");
			AIVariableReference.AIType hard = GameMain.Players.aiReference.aiTypes[(int)ComputerLevel.Hard];
			hard.rangedChance = 1f;
			hard.trickChance = 0f;
			TestGame.WaitForFight(6f);
			GameObject me = Player(1), bot = Player(2);
			Collider blade = bot.GetComponent<PlayerWeapon>().weaponLeft.Get<WeaponLogicMelee>().colliders[0].collider;
			Assert.True(TestGame.Until(() =>
			{
				bot.transform.position = me.transform.position + me.transform.forward * (hard.preferredMeleeDistance + 15f);
				return blade.enabled;
			}, 10f));
		}

		[Fact]
		public void Computer_IsHitFromAfar_DodgesAwayFromABlast_RaisesItsShieldAgainstASwing()
		{
			LoadMatch("BROADSWORD,RAILGUN", 0f, 1f, 0, "AEGIS,AEGIS");
			// a computer that always reacts and plays no tricks of its own
			AIVariableReference.AIType hard = GameMain.Players.aiReference.aiTypes[(int)ComputerLevel.Hard];
			hard.reactionChance = 1f;
			hard.trickChance = 0f;
			TestGame.WaitForFight(6f);
			GameObject me = Player(1), bot = Player(2);
			// its danger sphere (15 around it) does not stop a railgun shot from 30 away
			bot.transform.position = me.transform.position + me.transform.forward * 30f;
			Assert.Equal(bot.transform, me.GetComponent<PlayerMovement>().GetLockTarget());
			Click(MouseRight);
			Assert.True(TestGame.Until(() => Health(2).Current < Health(2).maxValue, 2f));

			// a nova blast at its right: it quickboosts to its left, away from the blast
			bot.transform.position = me.transform.position + me.transform.forward * 8f;
			TestGame.Frames(2);
			GameObject blast = TestGame.Weapon("NOVA").equippablePrefab.GetComponent<WeaponProjectile>().projectilePrefab.GetComponent<Missile>().missileExplosion;
			Vector3 from = bot.transform.position, side = bot.transform.right * 6f;
			Object.Instantiate(blast, from + side, Quaternion.identity);
			TestGame.Seconds(0.3f);
			Assert.True(Vector3.Dot(bot.transform.position - from, side) < -1f);

			// the human's sword swing: it raises a shield (parry or block, both on the shield)
			PlayerWeapon arms = bot.GetComponent<PlayerWeapon>();
			System.Func<bool> guarding = () => arms.weaponLeft.Get<WeaponBlocking>().isBlocking || arms.weaponRight.Get<WeaponBlocking>().isBlocking;
			Assert.True(TestGame.Until(() => bot.GetComponent<PlayerAnimation>().canBlendAnimations && Vector3.Distance(me.transform.position, bot.transform.position) < 14f, 2f));
			Assert.False(guarding());
			Click(MouseLeft);
			Assert.True(TestGame.Until(guarding, 0.5f));
		}

		static bool Follows(SpectatorCamera cam, int player)
		{
			Vector3 to = Player(player).transform.position + Vector3.up * cam.lookHeight - cam.transform.position;
			return Vector3.Angle(cam.transform.forward, to) < 1f;
		}

		static float Height(SpectatorCamera cam, int player) { return cam.transform.position.y - Player(player).transform.position.y; }

		[Fact]
		public void Spectator_FollowsEachMech_SwitchesTargetAndCamera_HidesUI_Pauses_TheFightDecidesTheWinner()
		{
			const string mech = "BROADSWORD,SHOTGUN,HORNET,SWARM";
			LoadMatch(null, 90f, 0.5f, 0, mech, mech);
			TestGame.WaitForFight(6f);
			Assert.Equal(GameType.Spectator, GameSession.Instance.gameType);
			Assert.NotNull(Player(1).GetComponent<BaseAI>());
			Assert.NotNull(Player(2).GetComponent<BaseAI>());
			GameSpectator spectator = GameMain.Spectator;
			SpectatorCamera cam = spectator.spectatorCamera;
			Assert.True(spectator.spectatorPanel.activeSelf);
			Assert.True(Follows(cam, 1));
			foreach (var (key, player) in new[] { (KeyCode.E, 2), (KeyCode.E, 1), (KeyCode.Q, 2), (KeyCode.Alpha1, 1), (KeyCode.Alpha2, 2), (KeyCode.Alpha4, 2) })
			{
				TestGame.Tap(key);
				Assert.True(Follows(cam, player), key.ToString());
			}
			foreach (var (key, high) in new[] { (KeyCode.F3, true), (KeyCode.C, false), (KeyCode.Z, true), (KeyCode.F1, false) })
			{
				TestGame.Tap(key);
				Assert.True(TestGame.Until(() => high ? Height(cam, 2) > 15f : Height(cam, 2) < 10f, 2f), key.ToString());
			}
			TestGame.Tap(KeyCode.H);
			Assert.False(spectator.spectatorPanel.activeSelf);
			TestGame.Tap(KeyCode.H);
			Assert.True(spectator.spectatorPanel.activeSelf);

			TestGame.Tap(KeyCode.Escape);
			Assert.Equal(GameMain.GameState.Paused, GameMain.State);
			Assert.Equal(0f, Time.timeScale);
			TestGame.Tap(KeyCode.E);
			Assert.True(Follows(cam, 2));
			UIInput.Click(Object.FindObjectsOfType<UnityEngine.UI.Button>().First(b => b.name == "Resume").gameObject);
			TestGame.WaitForFight(1f);

			var hits = new int[3];
			foreach (int p in new[] { 1, 2 }) Health(p).OnValueChanged += v => hits[p]++;
			Assert.True(TestGame.Until(() => GameMain.State == GameMain.GameState.PostGame, 85f));
			Assert.False(GameMain.Interface.timeUpPanel.activeSelf);
			int winner = GameSession.Instance.endGame.winners.Single(), loser = 3 - winner;
			Assert.True(Health(winner).Alive);
			Assert.Equal(0f, Health(loser).Current);
			Assert.True(hits[1] > 0 && hits[2] > 0);
			TestGame.WaitForScene("ScenePostGame");
			Assert.Equal("PLAYER " + winner + " WINS", TestGame.Find<ScenePostGame>().headerText.text);
		}
	}
}
