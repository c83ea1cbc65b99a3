using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Rewired;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Host.InputMaps;

namespace Game.Tests
{
	/// <summary>Piloting a mech in a match loaded through the Preloader: moving, boosting, locking on, the radar and warnings,
	/// taking damage, ring-outs and split screen, driven through the players' Rewired inputs.</summary>
	[Collection("engine")]
	public class PilotingTests
	{
		static readonly List<Joystick> pads = new List<Joystick>();

		/// <summary>Humans by control layout ("Keyboard": the system player; a pad layout: a new pad on Rewired players 1, 2, 3),
		/// then easy computers; player n on team teams[n-1] (default: the humans on team 1, the computers on team 2).</summary>
		static void Match(string[] humans, int computers = 1, int[] teams = null, int map = 0, Action<GameSession> tweak = null)
		{
			TestGame.StartAt("SceneTitle");
			PlayerPrefs.SetInt("Settings.indexSkipIntros", 1);
			GameSession.New();
			GameSession s = GameSession.Instance;
			pads.Clear();
			for (int n = 1; n <= humans.Length + computers; n++)
			{
				bool human = n <= humans.Length;
				Player input = null;
				if (human && humans[n - 1] == "Keyboard") input = ReInput.players.GetSystemPlayer();
				else if (human)
				{
					input = ReInput.players.GetPlayer(pads.Count + 1);
					pads.Add(RewiredInput.AddJoystick("Pad" + n, input.id));
				}
				TestGame.SetPlayer(s, n, human ? humans[n - 1] : null, input, human ? ComputerLevel.None : ComputerLevel.Easy,
					Data.Instance.MechPresets.data[n - 1].ToMechProfile(), teams != null ? teams[n - 1] : human ? 1 : 2);
			}
			TestGame.StartSession(s, humans.Length, computers, map, tweak: tweak);
			TestGame.LoadMatch();
			TestGame.WaitForFight();
		}

		static GameObject Mech(int n) { return GameMain.Players.GetPlayer(n).gameObject; }
		static UIGameCanvas Hud(GameObject mech) { return mech.GetComponent<PlayerNetwork>().playerGameCanvas; }
		static string[] Warnings(GameObject mech) { return Hud(mech).warningDisplay.GetComponentsInChildren<Text>(true).Select(t => t.text).ToArray(); }

		static void Place(GameObject mech, Vector3 position)
		{
			mech.transform.position = position;
			TestGame.Frames(3);
		}

		/// <summary>A tap of boost while holding a direction: a quick boost that way, once the gauge is full again.</summary>
		static void Dash(GameObject mech, KeyCode direction)
		{
			Assert.True(TestGame.Until(() => mech.GetComponent<PlayerBoost>().CurrentPercent == 1f, 5f));
			RewiredInput.Press(direction);
			TestGame.Frames(3);
			TestGame.Tap(KeyCode.Space);
			RewiredInput.Release(direction);
			TestGame.Seconds(1f);
		}

		/// <summary>A hit from player `from` as a weapon lands it (health damage, poise damage, knockback).</summary>
		static void Hit(int from, GameObject target, float damage, float poise = 0f, float knockback = 0f)
		{
			Mech(from).GetComponent<PlayerNetwork>().Engine.OnMeleeAttackConnect(target, damage, poise, knockback);
		}

		[Fact]
		public void Boost_TapDashesOrJumps_HoldDrainsToOverloadThenRefills_TheGaugeAndSpeedLinesFollow()
		{
			Match(new[] { "Keyboard" });
			GameMain.Players.SetComputerEnabled(false);
			GameObject me = Mech(1);
			var physics = me.GetComponent<PlayerPhysics>();
			var boost = me.GetComponent<PlayerBoost>();
			var body = me.GetComponent<Rigidbody>();
			UIGamePlayerStats gauge = Hud(me).statsDisplay;
			ParticleSystem.EmissionModule lines = me.GetComponent<PlayerCamera>().playerGameCamera.speedLines.particleSystem.emission;
			Assert.True(physics.grounded);
			Assert.Equal(0f, gauge.boostGauge.alpha);

			// a tap while moving dashes that way and costs a quick boost; the gauge shows
			RewiredInput.Press(KeyCode.W);
			TestGame.Seconds(0.5f);
			float walk = body.velocity.z;
			TestGame.Tap(KeyCode.Space);
			Assert.True(body.velocity.z > walk * 4);
			Assert.InRange(boost.Current, boost.maxValue - boost.quickBoostDrain, boost.maxValue - boost.quickBoostDrain + 2);
			Assert.Equal(1f, gauge.boostGauge.alpha);
			Assert.Equal(boost.CurrentPercent, gauge.displayBoost.fillAmount);
			RewiredInput.Release(KeyCode.W);

			// a tap standing still jumps: the feet leave the ground and land again
			TestGame.Seconds(1f);
			TestGame.Tap(KeyCode.Space);
			Assert.True(TestGame.Until(() => me.transform.position.y > 5f, 1f));
			Assert.False(physics.grounded);
			Assert.True(TestGame.Until(() => physics.grounded, 5f));
			// landed and standing, the air pose eases down to the ground pose's half weight
			TestGame.Seconds(1f);
			Assert.Equal(0.5f, me.GetComponent<PlayerAnimation>().weightY, 2);  // the animator's yMove

			// holding boosts (speed lines on) and drains the gauge until it overloads
			RewiredInput.Press(KeyCode.Space);
			TestGame.Seconds(0.5f);
			Assert.True(physics.boosting);
			Assert.True(lines.enabled);
			Assert.True(TestGame.Until(() => boost.Overloaded, 4f));
			Assert.False(physics.boosting);
			Assert.Equal(gauge.colorBoostOverload, gauge.displayBoost.color);
			Assert.Contains("OVERLOAD", Warnings(me));
			RewiredInput.Release(KeyCode.Space);
			TestGame.Frames(2);
			Assert.False(lines.enabled);

			// after the overload the gauge refills at once, turns back and fades out
			Assert.True(TestGame.Until(() => !boost.Overloaded, 3f));
			Assert.Equal(boost.maxValue, boost.Current);
			Assert.Equal(gauge.colorBoostDefault, gauge.displayBoost.color);
			Assert.True(TestGame.Until(() => gauge.boostGauge.alpha < 0.05f, 1f));
		}

		[Fact]
		public void LockOn_TakesTheEnemyNearestTheScreenCentre_SwitchesBySide_CameraWeaponsReticuleFollow_DropsOnItsDeath()
		{
			Match(new[] { "Keyboard" }, 2);
			GameMain.Players.SetComputerEnabled(false);
			GameObject me = Mech(1), ahead = Mech(2), aside = Mech(3);
			var movement = me.GetComponent<PlayerMovement>();
			UIGameCamera view = me.GetComponent<PlayerCamera>().playerGameCamera;
			UIGameReticule reticule = Hud(me).reticuleDisplay;
			WeaponLogic gun = me.GetComponent<PlayerWeapon>().weaponRight.Get<WeaponLogic>();
			// locked at the countdown (auto lock-on); Tab lets go and the free-aim crosshair comes back
			Assert.Same(ahead.transform, movement.GetLockTarget());
			TestGame.Tap(KeyCode.Tab);
			Assert.Null(movement.GetLockTarget());
			Assert.False(view.isLockedOn);
			Assert.True(view.smoothMouse.enabled);
			Assert.Null(gun.lockTarget);
			Assert.True(reticule.reticuleTop.activeSelf);
			Assert.False(reticule.reticuleLock.activeSelf);

			TestGame.Tap(KeyCode.Tab);
			Assert.Same(ahead.transform, movement.GetLockTarget());
			TestGame.Tap(KeyCode.C);  // next: nobody further right
			Assert.Same(ahead.transform, movement.GetLockTarget());
			TestGame.Tap(KeyCode.Z);  // previous: the enemy on the left
			Assert.Same(aside.transform, movement.GetLockTarget());
			Assert.Same(aside.transform, gun.lockTarget);
			Assert.Same(aside.transform, reticule.Target);
			Assert.True(reticule.reticuleLock.activeSelf);
			Assert.False(reticule.reticuleTop.activeSelf);
			Assert.True(view.isLockedOn);
			Assert.False(view.smoothMouse.enabled);
			Hit(1, aside, aside.GetComponent<PlayerHealth>().maxValue / 2);
			Assert.Equal(aside.GetComponent<PlayerHealth>().CurrentPercent, Hud(me).statsDisplay.enemyDisplayHealth.fillAmount);
			Assert.True(Hud(me).statsDisplay.enemyDisplayHealth.fillAmount < 0.6f);
			TestGame.Seconds(1.5f);
			Assert.True(Vector3.Angle(me.transform.forward, aside.transform.position - me.transform.position) < 5f);
			// across the arena's middle, the side is still the side each target shows on the screen
			Place(me, new Vector3(0, 2, 50));
			Place(aside, new Vector3(-10, 2, 100));
			Place(ahead, new Vector3(10, 2, 100));
			TestGame.Seconds(1.5f);
			TestGame.Tap(KeyCode.C);
			Assert.Same(ahead.transform, movement.GetLockTarget());
			TestGame.Tap(KeyCode.Z);
			Assert.Same(aside.transform, movement.GetLockTarget());

			Hit(1, aside, float.PositiveInfinity);
			TestGame.Frames(3);
			Assert.Null(movement.GetLockTarget());
			Assert.False(view.isLockedOn);
			Assert.True(reticule.reticuleTop.activeSelf);
			TestGame.Tap(KeyCode.Tab);  // only the living enemy is left to lock
			Assert.Same(ahead.transform, movement.GetLockTarget());
		}

		[Fact]
		public void Radar_ShowsTheEnemy_ItsLockAndIncomingMissilesRaiseWarnings()
		{
			Match(new[] { "Keyboard" }, 1, tweak: s =>
			{
				PlayerPrefs.SetInt("Settings.indexAutoLockOnStart", 0);
				s.GetMechProfile(2).weapons.shoulder = TestGame.Weapon("HORNET");
			});
			GameObject me = Mech(1), foe = Mech(2);
			Radar radar = Hud(me).GetComponentInChildren<Radar>();
			Transform mine = Radar.radObjects.Single(o => o.owner == me).icon.transform, its = Radar.radObjects.Single(o => o.owner == foe).icon.transform;
			Assert.Equal(2, Radar.radObjects.Count);  // the mechs of earlier matches left with their scenes
			// the computer's HUD, shown as in the countdown, has a radar of its own: the icons stay on the human's
			Hud(foe).gameObject.SetActive(true);
			TestGame.Frames(1);
			Assert.True(Hud(foe).GetComponentInChildren<Radar>().isActiveAndEnabled);
			Assert.Same(radar.transform, its.parent);
			Assert.Same(radar.transform, mine.parent);
			Assert.True(its.position.y > mine.position.y);  // ahead
			Hud(foe).gameObject.SetActive(false);

			// the computer picks its target and locks on
			Assert.True(TestGame.Until(() => foe.GetComponent<PlayerMovement>().GetLockTarget() == me.transform, 5f));
			GameMain.Players.SetComputerEnabled(false);
			Assert.Contains("ENEMY LOCK", Warnings(me));

			// its missiles come in, once its hands are free: a playing animation or a held weapon the computer has not let go blocks a press
			Assert.DoesNotContain("MISSILE DETECTED", Warnings(me));
			var weapons = foe.GetComponent<PlayerWeapon>();
			Assert.True(TestGame.Until(() => foe.GetComponent<PlayerAnimation>().canBlendAnimations
				&& (weapons.GetActiveWeapon().Get<WeaponLogic>().isIdle || weapons.GetActiveWeapon().Get<WeaponControl>().controlType != WeaponControl.Type.HoldAndRelease), 4f));
			var input = foe.GetComponent<PlayerInput>();
			input.onPressWeaponShoulder();
			TestGame.Seconds(1.5f);
			input.onReleaseWeaponShoulder();
			Assert.True(TestGame.Until(() => Warnings(me).Contains("MISSILE DETECTED"), 4f));
		}

		[Fact]
		public void Damage_HealthBarHitPanelFlickerAndShake_PoiseStaggersThenKnocksBack_DeathShowsTheLosePanel()
		{
			Match(new[] { "Keyboard", "GamepadA" }, 0, new[] { 1, 2 }, 0, s => s.GetMechProfile(2).weapons.right = TestGame.Weapon("BROADSWORD"));
			GameObject me = Mech(1), foe = Mech(2);
			Place(foe, me.transform.position + me.transform.forward * 4);
			var health = me.GetComponent<PlayerHealth>();
			var poise = me.GetComponent<PlayerPoise>();
			Animator animator = me.GetComponent<Animator>();
			UIGameCanvas hud = Hud(me);
			var shake = (RectTransform)hud.canvasShake.transform;
			var flicker = hud.canvasFlicker.GetComponent<CanvasGroup>();
			GameObject[] panels = { hud.hitPanelDisplay.panelLeft, hud.hitPanelDisplay.panelRight, hud.hitPanelDisplay.panelUp, hud.hitPanelDisplay.panelDown };
			Assert.Equal((int)(health.maxValue / 1000), hud.playerHealthDisplay.root.childCount);  // a divider every 1000
			Assert.Equal(1f, hud.statsDisplay.displayHealth.fillAmount);

			// the foe's sword: health minus its deflection share, the HUD flickers, shakes and shows where the hit came from
			PlayerLoadout l = foe.GetComponent<PlayerLoadout>();
			float sword = 80 + l.baseStrength / 100 + 80 * (1 - l.totalWeight / l.baseStrength);
			RewiredInput.Press(pads[0], RT);
			TestGame.Frames(3);
			RewiredInput.Release(pads[0], RT);
			Assert.True(TestGame.Until(() => health.Current < health.maxValue, 1f));
			TestGame.Frames(1);
			Assert.Equal(health.maxValue - sword * (1 - health.deflection), health.Current, 2);
			Assert.NotEqual(1f, flicker.alpha);
			Assert.NotEqual(Vector2.zero, shake.anchoredPosition);
			Assert.Single(panels, p => p.activeSelf);
			Assert.True(hud.hitPanelDisplay.panelUp.activeSelf);  // from ahead
			Assert.True(poise.Current < poise.maxValue);
			TestGame.Seconds(0.5f);
			Assert.Equal(1f, flicker.alpha);
			Assert.Equal(Vector2.zero, shake.anchoredPosition);
			Assert.Equal(health.CurrentPercent, hud.statsDisplay.displayHealth.fillAmount);
			TestGame.Seconds(1f);
			Assert.Empty(panels.Where(p => p.activeSelf));
			// a hit from behind shows the lower panel
			Place(foe, me.transform.position - me.transform.forward * 4);
			Hit(2, me, 1);
			Assert.Single(panels, p => p.activeSelf);
			Assert.True(hud.hitPanelDisplay.panelDown.activeSelf);
			TestGame.Seconds(1.5f);

			// poise below its threshold staggers, regenerating once that is over; at zero it knocks back and refills
			Hit(2, me, 0, poise.Current - poise.threshold + 1, 5);
			Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("stagger"));
			Assert.False(poise.canRegen);
			float low = poise.Current;
			TestGame.Seconds(1f);
			Assert.True(poise.Current > low);
			float apart = Vector3.Distance(foe.transform.position, me.transform.position);
			Hit(2, me, 0, poise.Current, 50);
			Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("knockback"));
			Assert.False(health.CanTakeDamage);
			TestGame.Seconds(0.5f);
			Assert.True(Vector3.Distance(foe.transform.position, me.transform.position) > apart + 1f);
			Assert.True(TestGame.Until(() => health.CanTakeDamage, 3f));
			Assert.Equal(poise.maxValue, poise.Current);

			Hit(2, me, float.PositiveInfinity);
			Assert.False(health.Alive);
			Assert.True(hud.statsDisplay.losePanel.activeSelf);
			Assert.True(hud.statsDisplay.losePanelAnimation.IsPlaying("LoseSplit"));  // two humans share the screen
		}

		[Fact]
		public void Bounds_LeavingThePlayZoneWarns_ReturningClears_LeavingTheRingRingsOut()
		{
			Match(new[] { "Keyboard" }, 2);
			GameMain.Players.SetComputerEnabled(false);
			GameObject me = Mech(1);
			UIGameWarningOverlay overlay = Hud(me).GetComponentInChildren<UIGameWarningOverlay>();
			// another player's ring-out leaves this player's zones as they are
			Place(Mech(3), new Vector3(0, 2, -200));
			Assert.False(Mech(3).GetComponent<PlayerHealth>().Alive);
			Place(me, new Vector3(0, 2, -155));
			Dash(me, KeyCode.S);
			Assert.True(overlay.root.activeSelf);
			Assert.Equal(overlay.ringInMessage, overlay.textBigMessage.text);
			Dash(me, KeyCode.W);
			Assert.False(overlay.root.activeSelf);
			for (int i = 0; i < 4 && me.GetComponent<PlayerHealth>().Alive; i++) Dash(me, KeyCode.S);
			Assert.False(me.GetComponent<PlayerHealth>().Alive);
			Assert.Equal(overlay.ringOutMessage, overlay.textBigMessage.text);
			Assert.Equal(new[] { 2, 3 }, GameSession.Instance.endGame.winners);  // the computers' team
		}

		[Fact]
		public void Dojo_TintsTheMap_ItsPitBurnsWhoeverStepsIn()
		{
			Match(new[] { "Keyboard" }, map: 1);
			GameMain.Players.SetComputerEnabled(false);
			Color tint = RenderSettings.fogColor;
			Assert.Contains(tint, new[] { Color.red, Color.cyan, new Color(1f, 0.6f, 0f) });
			Assert.Equal(tint, TestGame.Find<Light>().color);
			Assert.Equal(tint, TestGame.Find<MeshRenderer>().material.GetColor("_MKGlowColor"));
			Assert.Equal(tint, RenderSettings.skybox.GetColor("_Tint"));

			GameObject me = Mech(1);
			UIGameWarningOverlay overlay = Hud(me).GetComponentInChildren<UIGameWarningOverlay>();
			Place(me, new Vector3(-44, 2, -50));
			Dash(me, KeyCode.A);
			Assert.False(me.GetComponent<PlayerHealth>().Alive);
			Assert.Equal(overlay.hazardMessage, overlay.textBigMessage.text);
		}

		[Theory]
		[InlineData(2, SplitScreenType.Horizontal)]
		[InlineData(2, SplitScreenType.Vertical)]
		[InlineData(3, SplitScreenType.Horizontal)]
		[InlineData(4, SplitScreenType.Horizontal)]
		public void SplitScreen_EachHumanGetsAViewportAndHud_ComputersNone_EachPadOnlyItsLayout(int humans, SplitScreenType split)
		{
			string[] layouts = { "Keyboard", "GamepadA", "GamepadB", "GamepadC" };
			Match(layouts.Take(humans).ToArray(), 4 - humans, new[] { 1, 2, 3, 4 }, 0, s => s.splitScreenType = split);
			GameMain.Players.SetComputerEnabled(false);
			Rect[] rects = split == SplitScreenType.Vertical ? new[] { new Rect(0, 0, 0.5f, 1), new Rect(0.5f, 0, 0.5f, 1) }
				: humans == 2 ? new[] { new Rect(0, 0.5f, 1, 0.5f), new Rect(0, 0, 1, 0.5f) }
				: new[] { new Rect(0, 0.5f, 0.5f, 0.5f), new Rect(0.5f, 0.5f, 0.5f, 0.5f), new Rect(humans == 3 ? 0.25f : 0, 0, 0.5f, 0.5f), new Rect(0.5f, 0, 0.5f, 0.5f) };
			for (int n = 1; n <= 4; n++)
			{
				Camera view = Mech(n).GetComponent<PlayerCamera>().playerGameCamera.mainCamera;
				Assert.Equal(n <= humans ? rects[n - 1] : new Rect(0, 0, 0, 0), view.rect);
				Assert.Equal(n <= humans, Hud(Mech(n)).gameObject.activeInHierarchy);
			}
			Assert.Equal(humans == 2 ? 60f : humans == 3 ? 75f : 90f, Mech(1).GetComponent<PlayerCamera>().playerGameCamera.mainCamera.fieldOfView);

			// the last pad steers only its own mech, through its own layout's map
			Player last = GameSession.Instance.GetRewiredPlayer(humans);
			foreach (string layout in layouts.Skip(1))
				Assert.Equal(layout == layouts[humans - 1], last.controllers.maps.GetMap(ControllerType.Joystick, pads.Last().id, "Default", layout).enabled);
			Vector3[] before = Enumerable.Range(1, 4).Select(n => Mech(n).transform.position).ToArray();
			RewiredInput.SetAxis(pads.Last(), LeftY, 1f);
			TestGame.Seconds(1f);
			RewiredInput.SetAxis(pads.Last(), LeftY, 0f);
			for (int n = 1; n <= 4; n++)
				Assert.Equal(n == humans, Vector3.Distance(before[n - 1], Mech(n).transform.position) > 0.5f);
		}
	}
}
