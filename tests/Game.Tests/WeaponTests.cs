using Game;
using Rewired;
using StandIn;
using UnityEngine;
using Xunit;
using static Host.InputMaps;

namespace Game.Tests
{
	/// <summary>Player 1 (keyboard and mouse) fights player 2 (a pad) in a match loaded through the Preloader, each weapon pressed through Rewired.</summary>
	[Collection("engine")]
	public class WeaponTests
	{
		static Joystick pad;
		static GameObject me, foe;

		/// <summary>Both players set up as the custom game does (after `content` changed the game's data, if given), the foe
		/// placed `distance` ahead once the fight starts.</summary>
		static void Match(string right, string left, string foeRight, string shoulder = null, string back = null, float distance = 4f, System.Action content = null)
		{
			TestGame.StartAt("SceneTitle");
			if (content != null) content();
			PlayerPrefs.SetInt("Settings.indexSkipIntros", 1);
			GameSession.New();
			GameSession s = GameSession.Instance;
			pad = RewiredInput.AddJoystick("Pad", 1);
			Player[] players = { ReInput.players.GetSystemPlayer(), ReInput.players.GetPlayer(1) };
			MechProfile[] mechs = { TestGame.PresetWith(left, right, shoulder, back), TestGame.PresetWith("BROADSWORD", foeRight) };
			for (int i = 1; i <= 2; i++)
				TestGame.SetPlayer(s, i, i == 1 ? "Keyboard" : "GamepadA", players[i - 1], ComputerLevel.None, mechs[i - 1], i);
			TestGame.StartSession(s, 2, 0);
			TestGame.LoadMatch();
			TestGame.WaitForFight();
			me = GameMain.Players.GetPlayer(1).gameObject;
			foe = GameMain.Players.GetPlayer(2).gameObject;
			Place(distance);
		}

		static void Place(float distance)
		{
			foe.transform.position = me.transform.position + me.transform.forward * distance;
			foe.transform.rotation = Quaternion.LookRotation(-me.transform.forward);
			TestGame.Frames(3);
		}

		static float Health(GameObject p) { return p.GetComponent<PlayerHealth>().Current; }

		/// <summary>Health the other mech loses to one press of an element (held for `hold`), once the attack has played out.</summary>
		static float Strike(Controller c, int element, float hold = 0.05f, float wait = 1f, GameObject target = null)
		{
			target = target ?? foe;
			float before = Health(target);
			RewiredInput.Press(c, element);
			TestGame.Seconds(hold);
			RewiredInput.Release(c, element);
			TestGame.Seconds(wait);
			return before - Health(target);
		}

		static Controller Mouse { get { return RewiredInput.Mouse; } }
		static Controller Keys { get { return RewiredInput.Keyboard; } }
		static PlayerWeapon Mine { get { return me.GetComponent<PlayerWeapon>(); } }

		[Fact]
		public void MeleeHitsByWeightAndStrength_BlockAndParryAnswerIt_ChargeSwordFires()
		{
			Match("BROADSWORD", "DOMINUS", "AEGIS");
			PlayerLoadout l = me.GetComponent<PlayerLoadout>();
			System.Func<float, float> damage = b => (b + l.baseStrength / 100 + b * (1 - l.totalWeight / l.baseStrength)) * (1 - foe.GetComponent<PlayerHealth>().deflection);
			float hit = damage(80);
			Assert.Equal(hit, Strike(Mouse, MouseRight), 2);
			Place(10);  // out of the blade's reach: the forward power attack lunges in
			RewiredInput.Press(KeyCode.W);
			TestGame.Frames(2);
			Assert.Equal(damage(120), Strike(Mouse, MouseRight), 2);
			Assert.True(Vector3.Distance(me.transform.position, foe.transform.position) < 3);
			RewiredInput.Release(KeyCode.W);
			Place(4);
			RewiredInput.Press(pad, RT);
			TestGame.Seconds(0.3f);
			Assert.Equal(hit * 0.25f, Strike(Mouse, MouseRight), 2);
			RewiredInput.Release(pad, RT);
			TestGame.Seconds(0.5f);
			RewiredInput.Press(pad, RB);
			TestGame.Frames(2);
			RewiredInput.Release(pad, RB);
			Assert.Equal(0, Strike(Mouse, MouseRight));  // parried
			// the charge sword: its hits charge it, its special spends the charge on a shot of its gun form
			Assert.True(Strike(Mouse, MouseLeft) > 0);
			Assert.True(Strike(Mouse, MouseLeft) > 0);
			Place(20);
			int released = 0;  // the special's release is told as the other buttons' are
			me.GetComponent<PlayerInput>().onReleaseWeaponLeftSpecial += () => released++;
			Assert.True(Strike(Keys, (int)KeyCode.Q, 0.05f, 1.5f) > 0);
			Assert.Equal(1, released);
		}

		[Fact]
		public void MeleeHitsAMechWhoseWeaponHasNoColours()
		{
			Match("BROADSWORD", "DOMINUS", "RIFLE", content: () => Object.DestroyImmediate(TestGame.Weapon("RIFLE").equippablePrefab.GetComponent<WeaponColor>()));
			Assert.Null(foe.GetComponent<PlayerWeapon>().weaponRight.Get<WeaponColor>());
			Assert.True(Strike(Mouse, MouseRight) > 0);
		}

		[Theory]
		[InlineData("RIFLE", "SHOTGUN", "HORNET", "NOVA")]
		[InlineData("GATLING", "BEAM CANNON", null, "SWARM")]
		[InlineData("RAILGUN", null, null, "MEGA LASER")]
		public void EachRangedFamilyHitsTheLockedFoe(string right, string left, string shoulder, string back)
		{
			Match(right, left ?? "BROADSWORD", "AEGIS", shoulder, back, 20);
			Assert.True(Strike(Mouse, MouseRight, 1.5f, 1.5f) > 0, right);
			if (left != null) Assert.True(Strike(Mouse, MouseLeft, 1.5f, 1.5f) > 0, left);
			if (shoulder != null)
			{
				float before = Health(foe);
				RewiredInput.Press(KeyCode.F);
				TestGame.Seconds(0.3f);
				// the missiles in flight, fired from the mounted pods, wear the colours the mech's profile gave the launcher
				Assert.Equal(GameSession.Instance.GetMechProfile(1).weapons.shoulderColor.asArray, Object.FindObjectOfType<Missile>().GetComponent<WeaponColor>().colorScheme);
				RewiredInput.Release(KeyCode.F);
				TestGame.Seconds(2f);
				Assert.True(Health(foe) < before, shoulder);
			}
			if (back != null) Assert.True(Strike(Keys, (int)KeyCode.R, 1.5f, 2f) > 0, back);
			WeaponAmmunition ammo = Mine.weaponRight.Get<WeaponAmmunition>();
			Assert.True(ammo.Remaining < ammo.ammoMax);
		}

		/// <summary>With no default hand weapon, an empty left hand stays empty: the slot active at the start holds nothing.</summary>
		[Fact]
		public void AGunFiresWhileTheActiveSlotIsAnEmptyHand()
		{
			Match("RIFLE", null, "AEGIS", null, null, 20, () => Data.Instance.defaultLeftHand = null);
			Assert.Null(Mine.weaponLeft);
			Assert.True(Strike(Mouse, MouseRight, 0.05f, 1.5f) > 0);
		}

		[Fact]
		public void MissilesHitOnceAtALowFrameRate()
		{
			Match("RIFLE", "AEGIS", "AEGIS", "HORNET", null, 20);
			// the same volley at 60 frames a second, then at 10 (five physics steps a frame, while a missile that hit
			// lasts until the frame ends)
			float[] lost = new float[2];
			for (int i = 0; i < 2; i++)
			{
				float before = Health(foe), frame = i == 0 ? Host.GameHost.FrameTime : 0.1f;
				RewiredInput.Press(KeyCode.F);
				EngineLoop.RunFor(1.5f, frame);
				RewiredInput.Release(KeyCode.F);
				EngineLoop.RunFor(2f, frame);
				lost[i] = before - Health(foe);
				TestGame.Seconds(1f);
			}
			Assert.True(lost[0] > 0);
			Assert.Equal(lost[0], lost[1], 2);
		}

		/// <summary>Held, the beam cannon fires a burst on each beat of its loop: let go of between two bursts, it stows and
		/// stops; let go of during a burst, too. Its shot lines go with their own materials.</summary>
		[Fact]
		public void BeamLetGoOfBetweenBurstsStops_ItsLinesLeaveNoMaterialBehind()
		{
			Match("RIFLE", "BEAM CANNON", "AEGIS", null, null, 20);
			WeaponProjectile beam = Mine.weaponLeft.Get<WeaponProjectile>();
			var materials = new System.Collections.Generic.List<Material>();
			System.Func<bool> bursting = () =>
			{
				foreach (LineRenderer line in Object.FindObjectsOfType<LineRenderer>())
					if (!materials.Contains(line.material)) materials.Add(line.material);
				return beam.isFiring;
			};
			RewiredInput.Press(Mouse, MouseLeft);
			Assert.True(TestGame.Until(bursting, 2));
			Assert.True(TestGame.Until(() => !bursting(), 2));  // the first burst is over, the loop plays on
			RewiredInput.Release(Mouse, MouseLeft);
			TestGame.Seconds(0.5f);
			float after = Health(foe);
			TestGame.Seconds(1.5f);
			Assert.Equal(after, Health(foe));

			RewiredInput.Press(Mouse, MouseLeft);
			Assert.True(TestGame.Until(bursting, 2));
			for (int i = 0; i < 6; i++) { TestGame.Frames(1); bursting(); }
			RewiredInput.Release(Mouse, MouseLeft);
			TestGame.Seconds(0.5f);
			Assert.True(materials.Count > 3);
			Assert.All(materials, m => Assert.True(m == null));
		}

		/// <summary>A railgun with a second muzzle casts from both at once: one shot, one hit.</summary>
		[Fact]
		public void TwinMuzzledRailgunHitsOncePerShot()
		{
			Match("RAILGUN", "BROADSWORD", "AEGIS", null, null, 20);
			float single = Strike(Mouse, MouseRight, 0.05f, 1.5f);
			Assert.True(single > 0);
			WeaponProjectile rail = Mine.weaponRight.Get<WeaponProjectile>();
			Transform muzzle = Object.Instantiate(rail.projectileOrigin[0].gameObject).transform;
			muzzle.SetParent(rail.transform, false);
			muzzle.localPosition = rail.projectileOrigin[0].localPosition + Vector3.right * 0.5f;
			rail.projectileOrigin.Add(muzzle);
			rail.projectileParticle.Add(muzzle.GetComponentInChildren<ParticleSystem>());
			TestGame.Seconds(3f);  // past the cooldown
			Assert.InRange(Strike(Mouse, MouseRight, 0.05f, 1.5f), single * 0.95f, single * 1.05f);
		}

		/// <summary>The mega laser shuts down when held until it overheats, and then cools at half its rate: still too hot
		/// after the time its heat took to build, ready again in twice that.</summary>
		[Fact]
		public void MegaLaserOverheatedCoolsAtHalfRate()
		{
			Match("RIFLE", "BROADSWORD", "AEGIS", null, "MEGA LASER", 20);
			Assert.True(Strike(Keys, (int)KeyCode.R, 5f, 0.5f) > 0);  // 100 heat at 25 a second: overheated after 4 s of fire
			TestGame.Seconds(4f);
			Assert.Equal(0, Strike(Keys, (int)KeyCode.R, 1f, 0.5f));
			TestGame.Seconds(3f);
			Assert.True(Strike(Keys, (int)KeyCode.R, 1.5f, 1f) > 0);
		}

		[Fact]
		public void ShieldsBashDashAndBlockUntilTheGuardBreaks()
		{
			Match("RAM SHIELD", "CHARGER", "BROADSWORD");
			Assert.True(Strike(Keys, (int)KeyCode.E) > 0);
			Assert.Equal(0, Strike(Keys, (int)KeyCode.E));  // still cooling down
			Place(6);
			Assert.True(Strike(Keys, (int)KeyCode.Q) > 0);
			Place(4);
			WeaponBase shield = Mine.weaponRight;
			RewiredInput.Press(Mouse, MouseRight);
			TestGame.Seconds(0.3f);
			float blocked = Strike(pad, RT, 0.05f, 1f, me);
			Assert.True(blocked > 0);
			Assert.True(shield.Get<WeaponDurability>().Current < 100);
			Strike(pad, RT, 0.05f, 0.3f, me);
			Assert.False(shield.Get<WeaponBlocking>().isBlocking);  // guard broken though still held
			Assert.True(shield.Get<WeaponDurability>().CurrentPercent < 0.2f);
			TestGame.Seconds(0.7f);
			Assert.True(Strike(pad, RT, 0.05f, 1f, me) > blocked);
			RewiredInput.Release(Mouse, MouseRight);
		}

		[Fact]
		public void SwitchbladeRefillsItsGunAndPilebunkerFiresWhenLoaded()
		{
			Match("SWITCHBLADE", "PILEBUNKER", "AEGIS");
			var pile = Mine.weaponLeft.Get<WeaponLogicPilebunker>();
			float light = Strike(Mouse, MouseLeft);
			TestGame.Tap(KeyCode.Q);
			TestGame.Seconds(0.6f);
			Assert.Equal("Loaded", pile.activeMode.name);
			Assert.True(Strike(Mouse, MouseLeft) > light * 2);
			Assert.Equal("Pile", pile.activeMode.name);

			Place(20);
			var blade = Mine.weaponRight.Get<WeaponLogicSwitchblade>();
			TestGame.Tap(KeyCode.E);
			TestGame.Seconds(0.6f);
			Assert.True(Strike(Mouse, MouseRight) > 0);
			Assert.Equal(blade.gunAmmunition.ammoMax - 1, blade.gunAmmunition.Remaining);
			TestGame.Tap(KeyCode.E);
			TestGame.Seconds(0.6f);
			TestGame.Tap(KeyCode.E);
			TestGame.Seconds(0.6f);
			Assert.True(blade.isTransformed);
			Assert.True(blade.gunAmmunition.Full);
		}

		[Fact]
		public void GlaiveReturnsAfterItsThrowAndOverdriveLastsWhileItsGaugeDrains()
		{
			Match("GLAIVE", "OVERDRIVE", "AEGIS", null, null, 8);
			var glaive = Mine.weaponRight.Get<WeaponLogicTransformableBoomerang>();
			float before = Health(foe);
			TestGame.Tap(KeyCode.E);
			TestGame.Seconds(0.2f);
			Assert.True(glaive.isTransformed && glaive.Get<WeaponThrowing>().isLaunched);
			Assert.True(TestGame.Until(() => !glaive.isTransformed, 5));  // caught again
			Assert.False(glaive.Get<WeaponThrowing>().isLaunched);
			Assert.True(Health(foe) < before);
			Place(4);

			var overdrive = Mine.weaponLeft.Get<WeaponLogicTransformableTimed>();
			Assert.True(overdrive.Get<WeaponChargeGauge>().Full);
			float edge = Strike(Mouse, MouseLeft);
			TestGame.Tap(KeyCode.Q);
			TestGame.Seconds(0.4f);
			Assert.True(overdrive.isTransformed);
			Assert.True(Strike(Mouse, MouseLeft) > edge * 1.5f);
			Assert.True(TestGame.Until(() => !overdrive.isTransformed, 4));
		}

		[Fact]
		public void HudShowsEachSlotsAmmoCooldownAndFeedback()
		{
			Match("RIFLE", "AEGIS", "GATLING", "HORNET", null, 20);
			UIGamePlayerWeapons hud = me.GetComponent<PlayerNetwork>().playerGameCanvas.weaponsDisplay;
			WeaponBase rifle = Mine.weaponRight;
			GameObject display = rifle.Get<WeaponUI>().targetUI;
			Assert.Equal("12", hud.weaponRight.ammoTextCurrent.text);
			Assert.Equal("12", display.GetComponentInChildren<WeaponUIText>().text.text);
			Assert.False(hud.weaponLeft.ammoBar.activeSelf);
			Assert.False(hud.weaponBack.weaponImage.gameObject.activeSelf);
			Assert.Equal("100%", Mine.weaponLeft.Get<WeaponUI>().GetElement<WeaponUIText>().text.text);

			WeaponUIGauge gauge = display.GetComponentInChildren<WeaponUIGauge>();
			Animator feedback = display.GetComponent<WeaponUIAnimation>().animator;
			Strike(Mouse, MouseRight, 0.05f, 0.2f);
			Assert.True(feedback.GetCurrentAnimatorStateInfo(0).IsName("Trigger"));
			Assert.Equal("11", display.GetComponentInChildren<WeaponUIText>().text.text);
			Assert.True(hud.weaponRight.ammoBarFill.fillAmount < 1);
			Assert.Equal(Color.yellow, gauge.imageFill.color);
			Strike(Mouse, MouseRight, 0.05f, 0.2f);  // buffered until the shot's clip ends, then refused: still cooling down
			Assert.True(feedback.GetCurrentAnimatorStateInfo(0).IsName("TriggerError"));
			TestGame.Seconds(1f);
			Assert.Equal("11", hud.weaponRight.ammoTextCurrent.text);
			Assert.Equal(Color.white, gauge.imageFill.color);
			// the cooldown lasts the shot's cooldown: a press just after it ends fires
			Strike(Mouse, MouseRight, 0.05f, rifle.Get<WeaponProjectile>().shotCooldown);
			Strike(Mouse, MouseRight, 0.05f, 0.2f);
			Assert.Equal("9", hud.weaponRight.ammoTextCurrent.text);
			Assert.True(TestGame.Until(() => foe.GetComponent<PlayerAnimation>().canBlendAnimations, 5));  // the foe gets over the hits

			// a held weapon (the foe's gatling) counts down on its slot shot by shot
			WeaponAmmunition gatling = foe.GetComponent<PlayerWeapon>().weaponRight.Get<WeaponAmmunition>();
			UIGameWeapon slot = foe.GetComponent<PlayerNetwork>().playerGameCanvas.weaponsDisplay.weaponRight;
			Assert.Equal(gatling.ammoMax.ToString(), slot.ammoTextCurrent.text);
			Strike(pad, RT, 1f, 0.2f, me);
			Assert.InRange(gatling.ammoLeft, 1, gatling.ammoMax - 5);
			Assert.Equal(gatling.ammoLeft.ToString(), slot.ammoTextCurrent.text);
		}
	}
}
