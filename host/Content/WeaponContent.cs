// The weapon items and their prefabs (one weapon of each family), made with the game's own classes: the components
// wired as the editor would, the mech clips the weapons play (blank but for their timed events), and the HUD's slots.
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using WT = WeaponBase.WeaponType;
using CT = WeaponControl.Type;

namespace Host
{
	/// <summary>
	/// Builds every weapon item and its prefab in code. Create first sets the shared static assets,
	/// then calls the builders, which read those statics. The builders therefore give broken
	/// prefabs if called before Create has assigned them. PlayerClips and Hud use none of the
	/// weapon statics.
	/// </summary>
	public static class WeaponContent
	{
		/// <summary>
		/// A single blank sprite, used as the big and small icon of every item and as the icon of
		/// every WeaponBase.
		/// </summary>
		static Sprite icon;
		static AudioClip sfx;
		/// <summary>
		/// Each is built once in Create and shared by reference: every WeaponUI points at the same
		/// display, and projectiles, hitboxes and hitscans all use the same fx as their hit effect.
		/// </summary>
		static GameObject display, fx, bullet;
		static Material lineMaterial;
		static AnimationClip[] weaponClips;
		/// <summary>
		/// Paint clones this array for each WeaponColor. Color is a struct, so each copy is
		/// independent, and a change to one prefab's scheme leaves the others alone.
		/// </summary>
		static readonly Color[] scheme = { Color.gray, Color.white, Color.black, Color.cyan, Color.cyan };

		/// <summary>Fills the item lists' weapons and returns the weapons an empty hand falls back to.</summary>
		public static void Create(EquippableList list, out EquippableWeapon defaultLeftHand, out EquippableWeapon defaultRightHand)
		{
			// The shared assets come first because the builders below copy them into fields when
			// they run. For example, Shot reads fx, so fx must be set before bullet is made, and
			// weaponClips must exist before any WeaponClips call.
			icon = UI.BlankSprite();
			sfx = UI.BlankClip("WeaponSfx");
			lineMaterial = UI.BlankMaterial();
			display = Display();
			fx = Fx("HitFX");
			bullet = Shot<Projectile>("Bullet");
			// The same four clips go to the beam, railgun, swarm and mega laser. Only the loop
			// clip carries an event, at 0.02 s, named by WeaponLogicRailgun.OnRailgunFire.
			weaponClips = new[] { Clip("idle", 0.1f), Clip("open", 0.4f), Clip("loop", 0.5f, true, (0.02f, WeaponLogicRailgun.OnRailgunFire)), Clip("close", 0.3f) };
			// One missile prefab, with the shared fx as its explosion, serves both HORNET and
			// SWARM.
			GameObject missile = Missile("Missile", fx);

			// Ids are grouped by slot: 2xx arm, 3xx shoulder, 4xx back, 5xx internal. The order of
			// this array matters, because the default hands are taken from its first two entries.
			list.armWeapons.AddRange(new[]
			{
				Item(201, "BROADSWORD", 120, Sword(), "A heavy blade: a three-swing combo, a forward lunge."),
				Item(202, "RIFLE", 100, Finish(Rifle()), "One precise shot at a time."),
				Item(203, "GATLING", 180, Gatling(), "Fires for as long as the trigger is held."),
				Item(204, "SHOTGUN", 130, Shotgun(), "A spread of pellets, deadly up close."),
				Item(205, "BEAM CANNON", 160, Beam(), "Hold with a lock: a beam that weakens with distance."),
				Item(206, "RAILGUN", 220, Railgun(), "Charges on a lock, then one piercing shot."),
				Item(207, "DOMINUS", 150, Dominus(), "Hits charge it; the special spends the charge on a shot."),
				Item(208, "AEGIS", 150, Shield<WeaponLogicDefault>("AEGIS", WT.Parrying), "Hold to block; the special parries."),
				Item(209, "RAM SHIELD", 170, Shield<WeaponLogicShieldBash>("RAM SHIELD", WT.Bash), "Hold to block; the special bashes."),
				Item(210, "CHARGER", 170, Shield<WeaponLogicShieldDash>("CHARGER", WT.Bash), "Hold to block; the special dashes in."),
				Item(211, "SWITCHBLADE", 140, Switchblade(), "Blade or gun; turning to the gun reloads it."),
				Item(212, "OVERDRIVE", 150, Overdrive(), "A full gauge unlocks a stronger edge for a while."),
				Item(213, "GLAIVE", 130, Glaive(), "The special throws it; it comes back."),
				Item(214, "PILEBUNKER", 190, Pilebunker(), "Load the pile, then drive it home."),
			});
			// Passing shoulder = true means the launcher gets no muzzle of its own but does get a
			// WeaponShoulderMount, so its missiles come from the pods.
			EquippableWeapon hornet = Item(301, "HORNET", 200, Launcher("HORNET", 10, missile, true), "Twin pods of homing missiles.");
			// Both shoulders reference the same pod prefab.
			hornet.shoulderObjectLeft = hornet.shoulderObjectRight = Pod();
			list.shoulderWeapons.Add(hornet);
			// NOVA starts as a three-ammo launcher with its own muzzle, whose missile explodes
			// into the nova blast instead of fx. The lines that follow then overwrite the launcher
			// defaults.
			GameObject nova = Launcher("NOVA", 3, Missile("NovaMissile", Nova()), false);
			var shell = nova.GetComponent<WeaponProjectileBurstMissile>();
			// Launcher's two bursts per shot become one, and the missile itself becomes a blast of
			// radius 5 that deals 30 health and 30 stability damage.
			shell.burstsPerShot = 1;
			shell.missileIsBlast = true;
			shell.missileBlastRadius = 5;
			shell.missileBlastHealthDamage = shell.missileBlastStabilityDamage = 30;
			// Launcher gave the weapon HoldAndRelease. This sets the private field again, after
			// construction, to a different control type.
			PlayerPrefab.Set(nova.GetComponent<WeaponControl>(), "_controlType", CT.OneShot);  // one shell a press
			list.backWeapons.AddRange(new[]
			{
				Item(401, "SWARM", 250, Swarm(missile), "Missiles stream out while held."),
				Item(402, "MEGA LASER", 260, MegaLaser(), "A beam that overheats if held too long."),
				Item(403, "NOVA", 280, nova, "A shell whose blast keeps burning."),
			});
			// Each internal gives either an absolute or a relative bonus, with the other left at
			// 0. For example, ARMOR PLATE adds 300, and AMMO CACHE adds 0.5 relative.
			list.internals.AddRange(new[]
			{
				Item(501, "ARMOR PLATE", 60, Internal("ARMOR PLATE", WeaponPassive.Type.Health, 300, 0), "More health."),
				Item(502, "AMMO CACHE", 40, Internal("AMMO CACHE", WeaponPassive.Type.Ammo, 0, 0.5f), "Half again as much ammunition."),
				Item(503, "BOOST CELL", 40, Internal("BOOST CELL", WeaponPassive.Type.Boost, 20, 0), "More boost."),
				Item(504, "GYRO", 50, Internal("GYRO", WeaponPassive.Type.Stability, 30, 0), "Harder to stagger."),
				Item(505, "THRUSTER", 40, Internal("THRUSTER", WeaponPassive.Type.QuickBoostStrength, 0, 0.2f), "Stronger quick boosts."),
			});
			// With the array as written, the left hand falls back to BROADSWORD and the right hand
			// to RIFLE.
			defaultLeftHand = list.armWeapons[0];
			defaultRightHand = list.armWeapons[1];
		}

		/// <summary>The mech animations the weapons play (PlayerAnimation by name), blank but for the events the weapon logic matches.</summary>
		public static AnimationClip[] PlayerClips()
		{
			// The event names come from the game's own constants, so each string matches exactly
			// what the weapon logic compares. Clip puts each name into the stringParameter of an
			// OnAnimationEvent event.
			string on = WeaponLogicMelee.OnEnableCollider, off = WeaponLogicMelee.OnDisableCollider, check = WeaponLogic.OnCheckHit,
				fire = WeaponProjectile.OnProjectileFireEvent, turn = WeaponLogicTransformable.OnTransformEvent;
			var clips = new List<AnimationClip>();
			// the swings' footwork, sent to PlayerMovement on the root before the blade comes out: the combo steps in,
			// the forward power attack lunges, the back swing steps away, the side swings dash round the target; the pile
			// drive and the shield bash stand (the dash shield steps by itself)
			string step = nameof(PlayerMovement.MeleeStep);
			// swings and moves pair up by index. moves holds seven names, so the last two swings,
			// at indices 7 and 8, get no footwork event.
			string[] swings = { "slash1", "slash2", "slash3", "slashForward", "slashBack", "slashLeft", "slashRight", "pileDrive", "bash" };
			string[] moves = { step, step, step, nameof(PlayerMovement.MeleeQuickBoost), nameof(PlayerMovement.MeleeBackStep),
				nameof(PlayerMovement.DashLeft), nameof(PlayerMovement.DashRight) };
			for (int i = 0; i < swings.Length; i++)
			{
				// Every swing lasts 0.5 s: the collider turns on at 0.1 s, off at 0.3 s, and the
				// hit check runs at 0.35 s. The footwork event at 0.05 s therefore fires before
				// the blade is live.
				AnimationClip c = Clip(swings[i], 0.5f, false, (0.1f, on), (0.3f, off), (0.35f, check));
				// Unlike the events that Clip adds, this one names the PlayerMovement method
				// directly as its function, rather than going through OnAnimationEvent.
				if (i < moves.Length) c.AddEvent(new AnimationEvent { time = 0.05f, functionName = moves[i] });
				clips.Add(c);
			}
			// release turns the weapon at 0.1 s, fires at 0.3 s and turns back at 0.6 s. throw
			// switches to the alternate form at 0.15 s and fires at 0.2 s, and catch returns to
			// the base form at 0.1 s.
			clips.AddRange(new[]
			{
				Clip("shoot", 0.35f, false, (0.05f, fire)), Clip("shootEmpty", 0.3f, false, (0.05f, WeaponProjectile.OnEmptyFireEvent)),
				Clip("autoFire", 0.1f, true, (0.05f, fire)), Clip("autoStop", 0.2f), Clip("aim", 0.6f), Clip("stow", 0.3f), Clip("missileFire", 0.2f),
				Clip("parry", 0.5f, false, (0.05f, WeaponParrying.OnParryEnable), (0.35f, WeaponParrying.OnParryDisable)),
				Clip("guardUp", 0.2f), Clip("guardDown", 0.2f), Clip("deflected", 0.4f), Clip("parried", 0.8f),
				Clip("transform", 0.5f, false, (0.25f, turn)),
				Clip("release", 0.8f, false, (0.1f, turn), (0.3f, fire), (0.6f, turn)),
				Clip("throw", 0.5f, false, (0.15f, WeaponLogicTransformable.OnTransformAltEvent), (0.2f, fire)),
				Clip("catch", 0.3f, false, (0.1f, WeaponLogicTransformable.OnTransformBaseEvent)),
			});
			// These clip names are the strings used by the damage, gun and shield fields below,
			// such as slash1, shoot, aim, guardUp and release.
			return clips.ToArray();
		}

		/// <summary>The HUD's weapon slot displays (icon, ammo bar and count) under the player's UIGamePlayerWeapons.</summary>
		public static void Hud(UIGamePlayerWeapons weapons)
		{
			// Creates four slots, each a child of the weapons object and named after the mount it
			// shows.
			weapons.weaponLeft = Slot(weapons.transform, "Left");
			weapons.weaponRight = Slot(weapons.transform, "Right");
			weapons.weaponShoulder = Slot(weapons.transform, "Shoulder");
			weapons.weaponBack = Slot(weapons.transform, "Back");
		}

		static UIGameWeapon Slot(Transform parent, string name)
		{
			// Each slot is built as a hierarchy: Icon, then AmmoBar with its Fill child, then Ammo
			// with its Count text.
			var s = UI.Rect(name, parent).AddComponent<UIGameWeapon>();
			s.weaponImage = UI.Image(s.transform, "Icon");
			s.ammoBar = UI.Rect("AmmoBar", s.transform);
			s.ammoBarFill = UI.Image(s.ammoBar.transform, "Fill");
			s.ammoTextRoot = UI.Rect("Ammo", s.transform);
			s.ammoTextCurrent = UI.Text(s.ammoTextRoot.transform, "Count");
			// The fill is white normally and yellow while reloading, and the count turns red when
			// empty.
			s.ammoBarFillColor = Color.white;
			s.ammoBarFillReloadColor = Color.yellow;
			s.ammoTextEmptyColor = Color.red;
			return s;
		}

		/// <summary>A weapon's own display (WeaponUI.displayPrefab): icon, text, gauge and the feedback animator.</summary>
		static GameObject Display()
		{
			// This prefab is built once, and every weapon's WeaponUI.displayPrefab points at it.
			GameObject d = EngineLoop.NewPrefab("WeaponDisplay");
			d.AddComponent<RectTransform>();
			var anim = d.AddComponent<WeaponUIAnimation>();
			anim.animator = d.AddComponent<Animator>();
			// The controller is built from four names, each with the time value given for it.
			anim.animator.runtimeAnimatorController = PlayerPrefab.Controller(new Dictionary<string, float>
				{ { "Idle", 0.1f }, { "Trigger", 0.3f }, { "TriggerAlt", 0.3f }, { "TriggerError", 0.3f } });
			// Each visual child gets the matching WeaponUI component, and that component's field
			// points back at the child's own graphic.
			var image = UI.Image(d.transform, "Icon");
			image.gameObject.AddComponent<WeaponUISprite>().image = image;
			var text = UI.Text(d.transform, "Text");
			text.gameObject.AddComponent<WeaponUIText>().text = text;
			var fill = UI.Image(d.transform, "Gauge");
			fill.gameObject.AddComponent<WeaponUIGauge>().imageFill = fill;
			return d;
		}

		/// <summary>
		/// Every event calls OnAnimationEvent with its name as the string parameter. For example,
		/// Clip("shoot", 0.35f, false, (0.05f, fire)) gives a 0.35 s clip that does not loop and
		/// has one event at 0.05 s.
		/// </summary>
		static AnimationClip Clip(string name, float length, bool loop = false, params (float time, string name)[] events)
		{
			var c = new AnimationClip { name = name, length = length, wrapMode = loop ? WrapMode.Loop : WrapMode.Default };
			foreach (var e in events)
				c.AddEvent(new AnimationEvent { time = e.time, functionName = "OnAnimationEvent", stringParameter = e.name });
			return c;
		}

		/// <summary>
		/// Wraps a prefab as an item asset. The asset name and the display name are the same
		/// string, and the icon is the shared blank sprite.
		/// </summary>
		static EquippableWeapon Item(int id, string name, float weight, GameObject prefab, string flavor)
		{
			var w = ScriptableObject.CreateInstance<EquippableWeapon>();
			w.name = w.displayName = name;
			w.flavorText = flavor;
			w.id = id;
			w.weight = weight;
			w.equippablePrefab = prefab;
			w.displyIconBig = w.displyIconSmall = icon;
			return w;
		}

		/// <summary>
		/// Particle sets playOnAwake to false, so the flash plays only when something starts it.
		/// </summary>
		internal static ParticleSystem Particle(Transform parent, string name = "Flash")
		{
			var p = UI.Obj(name, parent).AddComponent<ParticleSystem>();
			p.playOnAwake = false;
			return p;
		}

		/// <summary>A short effect that removes itself once played out.</summary>
		static GameObject Fx(string name)
		{
			// Fx makes a single 0.5 s burst that does not loop, carrying AutodestroyParticle
			// alongside it.
			GameObject go = EngineLoop.NewPrefab(name);
			var main = go.AddComponent<ParticleSystem>().main;
			main.loop = false;
			main.duration = 0.5f;
			main.startLifetime = 0.5f;
			go.AddComponent<AutodestroyParticle>();
			return go;
		}

		/// <summary>A WeaponColor with its lists set as serialized ones are, and a scheme until the mech's colours arrive.</summary>
		static T Paint<T>(T c) where T : WeaponColor
		{
			// Paint gives the WeaponColor empty lists rather than none. Melee relies on this when
			// it calls trails.Add, and the other builders' Add calls rely on it too.
			c.renderers = new List<Renderer>();
			c.particles = new List<ParticleSystem>();
			c.addAccent = new List<Renderer>();
			c.addGlow = new List<Renderer>();
			c.trails = new List<MeleeWeaponTrail>();
			c.colorScheme = (Color[])scheme.Clone();
			return c;
		}

		static GameObject Shot<T>(string name) where T : Projectile
		{
			// Shot makes a projectile body without gravity, using the shared fx as its damage
			// effect and its own WeaponColor as its colorizer.
			GameObject go = EngineLoop.NewPrefab(name);
			go.AddComponent<Rigidbody>().useGravity = false;
			var p = go.AddComponent<T>();
			p.damageFX = fx;
			p.colorizer = Paint(go.AddComponent<WeaponColor>());
			return go;
		}

		static GameObject Missile(string name, GameObject explosion)
		{
			GameObject go = EngineLoop.NewPrefab(name);
			go.AddComponent<Rigidbody>().useGravity = false;
			// The explosion passed in is fx for the shared missile and the nova blast for NOVA's
			// shell.
			var m = go.AddComponent<Missile>();
			m.missileExplosion = explosion;
			m.missileParticle = UI.Obj("Flame", go.transform, false);
			// a trigger radars and the AI's danger sense see, on "Ignore Raycast" so shots pass it
			var sense = go.AddComponent<SphereCollider>();
			sense.isTrigger = true;
			go.layer = 2;
			Paint(go.AddComponent<WeaponColor>());
			return go;
		}

		/// <summary>The blast a nova shell leaves: it grows and hurts whoever stays inside.</summary>
		static GameObject Nova()
		{
			// The nova blast is a trigger sphere that fades from white to clear and scales toward
			// 12 over a lifetime of 2. It deals 1 health and 1 stability damage, with no
			// knockback.
			GameObject go = EngineLoop.NewPrefab("NovaBlast");
			go.AddComponent<SphereCollider>().isTrigger = true;
			var r = go.AddComponent<MeshRenderer>();
			r.material = UI.BlankMaterial();
			var s = go.AddComponent<SlowExplosion>();
			s.renderer = r;
			s.particleCore = Particle(go.transform, "Core");
			s.particleBlast = Particle(go.transform, "Blast");
			s.particleWave = Particle(go.transform, "Wave");
			s.startColor = Color.white;
			s.endColor = Color.clear;
			s.endScale = 12;
			s.lifeTime = 2;
			s.healthDamage = 1;
			s.stabilityDamage = 1;
			s.knockback = 0;
			return go;
		}

		/// <summary>A weapon, or a mode of a transformable one, with what each carries: base, control, colours, display and audio.</summary>
		static GameObject Weapon(string name, WT main, WT second, CT control, Transform parent = null)
		{
			// With no parent the weapon is a standalone prefab. With a parent it becomes a child
			// object, which is how transformable modes and the Switchblade's rifle are built.
			GameObject go = parent == null ? EngineLoop.NewPrefab(name) : UI.Obj(name, parent);
			Base(go, name, main, second);
			// The control type is written through PlayerPrefab.Set by the field name _controlType.
			PlayerPrefab.Set(go.AddComponent<WeaponControl>(), "_controlType", control);
			Paint(go.AddComponent<WeaponColor>());
			go.AddComponent<WeaponUI>().displayPrefab = display;
			return go;
		}

		static void Base(GameObject go, string name, WT main, WT second)
		{
			// Setting a component's name renames its GameObject.
			var b = go.AddComponent<WeaponBase>();
			b.name = name;
			b.icon = icon;
			b.mainWeaponType = main;
			b.secondaryWeaponType = second;
			// This single AudioSource is the one the melee logic, the projectiles and the charge
			// shots all fetch and share.
			go.AddComponent<AudioSource>().playOnAwake = false;
		}

		/// <summary>Lists the components WeaponBase.Initialize runs: the display first (the others read it), the logic last.</summary>
		static GameObject Finish(GameObject go, params WeaponComponent[] extra)
		{
			// Finish adds the transformable animation only when a WeaponLogicTransformable is
			// already present. The caller must therefore add the logic before calling Finish.
			if (go.GetComponent<WeaponAnimation>() == null)
				go.AddComponent(go.GetComponent<WeaponLogicTransformable>() != null ? typeof(WeaponAnimationTransformable) : typeof(WeaponAnimation));
			// Components are ranked 0 for WeaponUI, 2 for any WeaponLogic and 1 for the rest.
			// OrderBy is stable, so components of equal rank keep their GetComponents order. The
			// extra components, such as the Dominus charge shots on its children, would not be
			// found by GetComponents on the root.
			go.GetComponent<WeaponBase>().components = go.GetComponents<WeaponComponent>().Concat(extra)
				.OrderBy(c => c is WeaponUI ? 0 : c is WeaponLogic ? 2 : 1).ToArray();
			return go;
		}

		/// <summary>The weapon's own Animation with the open, firing loop ("FireOne") and close clips.</summary>
		static void WeaponClips(GameObject go)
		{
			// The Animation gets all four shared clips, each stored under the clip's own name.
			var a = go.AddComponent<Animation>();
			foreach (AnimationClip c in weaponClips) a.AddClip(c, c.name);
		}

		/// <summary>
		/// Stability damage is half the health damage. A power hit has knockback 20 and hit lag
		/// 0.15, and any other hit has 5 and 0.1. For example, Hit(80, false) gives 40 stability
		/// damage.
		/// </summary>
		static WeaponDamage.Damage Hit(float health, bool power, params string[] anims)
		{
			return new WeaponDamage.Damage { attackAnims = anims, healthDamage = health, stabilityDamage = health * 0.5f,
				knockback = power ? 20 : 5, hitLag = power ? 0.15f : 0.1f, isPowerAttack = power };
		}

		/// <summary>A trigger hitbox ahead of the weapon, off until a clip's OnEnableCollider.</summary>
		static BoxCollider Box(GameObject go, Vector3 center, Vector3 size)
		{
			// The box starts disabled, so it can hit only between a clip's enable and disable
			// events.
			var box = go.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.center = center;
			box.size = size;
			box.enabled = false;
			return box;
		}

		static T Hitbox<T>(GameObject go) where T : WeaponCollider
		{
			// A box of size 3 × 3 × 4 centred 2 ahead, so it spans local z from 0 to 4.
			BoxCollider box = Box(go, new Vector3(0, 0, 2), new Vector3(3, 3, 4));
			var c = go.AddComponent<T>();
			c.collider = box;
			// Hit, block and parry all play the same shared fx.
			c.particleHit = c.particleBlock = c.particleParry = fx;
			c.animBlocked = "deflected";
			c.animParried = "parried";
			return c;
		}

		/// <summary>Directional melee: a neutral combo, a forward power attack (or one clip for every direction).</summary>
		static T Melee<T>(GameObject go, float damage, string single = null, bool multi = false) where T : WeaponLogicMelee
		{
			// With a single clip name, every direction plays that clip as a power attack. Without
			// one, the neutral combo is light and only the forward attack is power. For example,
			// the sword at 80 deals 80 on the combo and 120 forward.
			var d = go.AddComponent<WeaponDamage>();
			d.neutralAttack = single != null ? Hit(damage, true, single) : Hit(damage, false, "slash1", "slash2", "slash3");
			d.forwardAttack = Hit(damage * 1.5f, true, single ?? "slashForward");
			d.backAttack = Hit(damage, single != null, single ?? "slashBack");
			d.leftAttack = Hit(damage, single != null, single ?? "slashLeft");
			d.rightAttack = Hit(damage, single != null, single ?? "slashRight");
			var m = go.AddComponent<T>();
			m.attackResetTime = 1f;
			// Exactly one collider entry. With multi it is a WeaponMultiCollider that switches two
			// boxes.
			m.colliders = new WeaponCollider[] { multi ? Multi(go) : Hitbox<WeaponCollider>(go) };
			m.weaponTrail = go.AddComponent<MeleeWeaponTrail>();
			// This needs the WeaponColor that Weapon already added, with the trails list Paint
			// gave it. Melee must therefore run after Weapon.
			go.GetComponent<WeaponColor>().trails.Add(m.weaponTrail);
			m.audioSource = go.GetComponent<AudioSource>();
			m.sfxSwing = m.sfxHitLight = m.sfxHitHeavy = m.sfxHitBlock = new[] { sfx };
			return m;
		}

		/// <summary>The blade and a far tip hitbox switched together.</summary>
		static WeaponCollider Multi(GameObject go)
		{
			// The first entry is the hitbox's own box, and the second is a thin 1 × 1 × 3 box
			// centred at 4.5, covering z from 3 to 6.
			var c = Hitbox<WeaponMultiCollider>(go);
			c.colliders = new Collider[] { c.collider, Box(go, new Vector3(0, 0, 4.5f), new Vector3(1, 1, 3)) };
			return c;
		}

		static GameObject Sword()
		{
			// The sword has one mode, so it is finished right after its melee parts.
			GameObject go = Weapon("BROADSWORD", WT.Melee, WT.Null, CT.Directional);
			Melee<WeaponLogicMelee>(go, 80);
			return Finish(go);
		}

		/// <summary>Melee hits charge it; the special input spends a charge level on a shot from its gun form.</summary>
		static GameObject Dominus()
		{
			// Melee is the main type and ranged the secondary one, and the hitbox is the two-box
			// multi collider.
			GameObject go = Weapon("DOMINUS", WT.Melee, WT.Ranged, CT.Directional);
			var d = Melee<WeaponLogicDominus>(go, 70, null, true);
			d.meleeForm = UI.Obj("MeleeForm", go.transform);
			d.gunForm = UI.Obj("GunForm", go.transform);
			// Three charge levels with their thresholds, animations and colours, one array entry
			// per level. The arrays must all have the same length as chargeProjectiles.
			d.chargeThresholds = new[] { 100f, 200f, 300f };
			d.triggerAnims = new[] { "release", "release", "release" };
			d.chargeColors = new[] { Color.cyan, Color.yellow, Color.red };
			d.chargeProjectiles = new WeaponProjectile[3];
			for (int i = 0; i < 3; i++)
			{
				// Level i + 1 deals 60 × (i + 1) per projectile and fires i + 1 projectiles, with
				// no cooldown. So the levels give 60 × 1, 120 × 2 and 180 × 3. Each level has its
				// own child and muzzle under the gun form.
				var p = Projectile<WeaponProjectileAutoRifle>(UI.Obj("Charge" + (i + 1), d.gunForm.transform), 60 * (i + 1), 0, i + 1, bullet);
				// The child has no AudioSource of its own, so the projectile is pointed at the
				// root's source.
				p.audioSource = go.GetComponent<AudioSource>();
				p.shotInterval = 0.05f;
				d.chargeProjectiles[i] = p;
			}
			// The charge projectiles live on child objects, so they are passed in as extra
			// components for Finish to order.
			return Finish(go, d.chargeProjectiles);
		}

		/// <summary>The firing part: damage, cooldown, the shot prefab and a muzzle (origin and flash) ahead of the weapon.</summary>
		static T Projectile<T>(GameObject go, float damage, float cooldown, int perShot, GameObject shot, bool muzzle = true) where T : WeaponProjectile
		{
			// Projectile reuses a T already on the object, or adds one if there is none.
			var p = go.GetComponent<T>() ?? go.AddComponent<T>();
			p.healthDamagePerProjectile = damage;
			// Stability damage is half the health damage, with knockback 5 and force 150 as
			// defaults that callers may overwrite. Tracking is on.
			p.stabilityDamagePerProjectile = damage * 0.5f;
			p.knockbackPerProjectile = 5;
			p.shotCooldown = cooldown;
			p.projectilePerShot = perShot;
			p.projectileForce = 150;
			p.isTrackingProjectile = true;
			p.projectilePrefab = shot;
			p.audioSource = go.GetComponent<AudioSource>();
			p.sfxShoot = p.sfxEmpty = sfx;
			p.projectileOrigin = new List<Transform>();
			p.projectileParticle = new List<ParticleSystem>();
			// The muzzle sits 1.5 ahead and has its own flash. With muzzle false, both lists stay
			// empty and the shots must come from elsewhere, such as shoulder pods.
			if (muzzle)
			{
				Transform m = UI.Obj("Muzzle", go.transform).transform;
				m.localPosition = new Vector3(0, 0, 1.5f);
				p.projectileOrigin.Add(m);
				p.projectileParticle.Add(Particle(m));
			}
			return p;
		}

		static WeaponProjectileHitscan Hitscan(GameObject go, float damage, float cooldown, int perShot)
		{
			// A hitscan shot spawns no prefab, so it takes null and draws its line with the shared
			// material instead.
			var h = Projectile<WeaponProjectileHitscan>(go, damage, cooldown, perShot, null);
			h.durationBased = false;
			h.shotInterval = 0.1f;
			h.shotDelay = 0.15f;
			h.lineMaterial = lineMaterial;
			h.damageFX = fx;
			h.triggerAnim = "null";
			return h;
		}

		static T Gun<T>(GameObject go, int ammo, string trigger, string empty = "shootEmpty") where T : WeaponLogicGun
		{
			// The ammunition maximum goes on a WeaponAmmunition component, and the ranged flag is
			// set through the private field _isRanged.
			go.AddComponent<WeaponAmmunition>().ammoMax = ammo;
			var l = go.AddComponent<T>();
			l.triggerAnim = trigger;
			l.triggerAnimEmpty = empty;
			PlayerPrefab.Set(l, "_isRanged", true);
			return l;
		}

		static GameObject Rifle(Transform parent = null)
		{
			// Rifle deals 90 damage with a 0.6 s cooldown and holds 12 rounds. It returns the
			// weapon without calling Finish, so the caller must finish it: Create wraps it in
			// Finish, and Switchblade finishes it through Mode.
			GameObject go = Weapon("RIFLE", WT.Ranged, WT.Null, CT.OneShot, parent);
			var p = Projectile<WeaponProjectileAutoRifle>(go, 90, 0.6f, 1, bullet);
			p.shotInterval = 0.02f;
			p.spread = 0.02f;
			Gun<WeaponLogicGun>(go, 12, "shoot");
			return go;
		}

		static GameObject Gatling()
		{
			GameObject go = Weapon("GATLING", WT.Ranged, WT.Null, CT.HoldAndRelease);
			// Gatling deals 15 per bullet, with a 0.1 s cooldown, and holds 80 rounds.
			var p = Projectile<WeaponProjectileAutogun>(go, 15, 0.1f, 1, bullet);
			p.spread = 0.03f;
			p.triggerAnim = "autoFire";
			var l = Gun<WeaponLogicAutogun>(go, 80, "autoFire");
			l.triggerAnimStart = "autoFire";
			l.triggerAnimEnd = "autoStop";
			return Finish(go);
		}

		static GameObject Shotgun()
		{
			GameObject go = Weapon("SHOTGUN", WT.Ranged, WT.Null, CT.OneShot);
			// Six pellets of 20 each make 120 damage per shot if all of them hit.
			Projectile<WeaponProjectileShotgun>(go, 20, 0.9f, 6, bullet).spread = 0.06f;
			Gun<WeaponLogicGun>(go, 8, "shoot");
			return Finish(go);
		}

		/// <summary>Held with a lock: the weapon opens, fires rays on its loop's events, and closes on release.</summary>
		static GameObject Beam()
		{
			GameObject go = Weapon("BEAM CANNON", WT.Ranged, WT.Null, CT.HoldAndRelease);
			// Beam fires three rays of 12 damage each, with no cooldown, and holds 30 rounds.
			Hitscan(go, 12, 0, 3);
			WeaponClips(go);
			var l = Gun<WeaponLogicHitscan>(go, 30, "aim", "stow");
			l.triggerAnimStart = "aim";
			l.triggerAnimEnd = "stow";
			l.animWeaponStart = "open";
			l.animWeaponLoop = "loop";
			l.animWeaponEnd = "close";
			l.prefireFX = Particle(go.transform, "Prefire");
			return Finish(go);
		}

		static GameObject Railgun()
		{
			GameObject go = Weapon("RAILGUN", WT.Ranged, WT.Null, CT.OneShot);
			// Railgun fires one ray of 160 damage, with a 1.5 s cooldown, and holds 6 rounds.
			Hitscan(go, 160, 1.5f, 1);
			WeaponClips(go);
			var l = Gun<WeaponLogicRailgun>(go, 6, "aim", "stow");
			l.animWeaponStart = "open";
			l.animWeaponLoop = "loop";
			l.animWeaponEnd = "close";
			l.particlePrefire = Particle(go.transform, "Prefire");
			return Finish(go);
		}

		/// <summary>The missile part: one ammo a shot, homing missiles from the ports (its own muzzle, or a shoulder weapon's pods).</summary>
		static WeaponProjectileBurstMissile Missiles(GameObject go, float damage, int bursts, WeaponProjectileBurstMissile.MissileType type, GameObject missile, bool muzzle)
		{
			// Every missile weapon has a 1.5 s cooldown and one projectile per shot. bursts sets
			// how many times a shot repeats, 0.25 s apart.
			var p = Projectile<WeaponProjectileBurstMissile>(go, damage, 1.5f, 1, missile, muzzle);
			p.burstsPerShot = bursts;
			p.burstInterval = 0.25f;
			p.spread = 0.05f;
			p.triggerAnim = "missileFire";
			p.missileType = type;
			// This overrides the default force of 150 set in Projectile.
			p.projectileForce = 1500;
			p.missileAccelRate = 40;
			p.missileLifeTime = 5;
			p.missileTrackingStrength = 10;
			p.missileTrackingTime = 4;
			p.missileMaxDistance = 1;
			p.alternateBetweenOrigins = true;
			return p;
		}

		/// <summary>Missiles while held with a lock.</summary>
		static GameObject Launcher(string name, int ammo, GameObject missile, bool shoulder)
		{
			// Each launcher shot sends two bursts of 60-damage linear missiles.
			GameObject go = Weapon(name, WT.Missile, WT.Null, CT.HoldAndRelease);
			Missiles(go, 60, 2, WeaponProjectileBurstMissile.MissileType.Linear, missile, !shoulder);
			// The shoulder mount starts with an empty list of mounted objects.
			if (shoulder) go.AddComponent<WeaponShoulderMount>().mountedObjects = new List<GameObject>();
			Gun<WeaponLogicMissileLauncher>(go, ammo, "missileFire");
			return Finish(go);
		}

		/// <summary>A launcher pod a shoulder weapon mounts on each shoulder: a firing port and its flash.</summary>
		static GameObject Pod()
		{
			// The firing port sits 0.5 up and 0.5 ahead of the pod, and its flash is parented to
			// the port.
			GameObject go = EngineLoop.NewPrefab("HornetPod");
			var pod = go.AddComponent<WeaponShoulderObject>();
			pod.firingPort = UI.Obj("Port", go.transform).transform;
			pod.firingPort.localPosition = new Vector3(0, 0.5f, 0.5f);
			pod.firingParticle = Particle(pod.firingPort);
			Paint(go.AddComponent<WeaponColor>());
			return go;
		}

		static void AutoMissileClips(WeaponLogicAutoMissile l)
		{
			// Swarm and MegaLaser share these clip names.
			l.triggerAnim = "aim";
			l.triggerAnimEnd = "stow";
			l.animWeaponIdle = "idle";
			l.animWeaponStart = "open";
			l.animWeaponLoop = "loop";
			l.animWeaponEnd = "close";
		}

		/// <summary>Held: opens, then a missile on each loop event until released.</summary>
		static GameObject Swarm(GameObject missile)
		{
			GameObject go = Weapon("SWARM", WT.Missile, WT.Null, CT.HoldAndRelease);
			// Swarm fires one burst per shot of 40-damage hybrid missiles from its own muzzle, and
			// holds 20 rounds.
			Missiles(go, 40, 1, WeaponProjectileBurstMissile.MissileType.Hybrid, missile, true);
			WeaponClips(go);
			AutoMissileClips(Gun<WeaponLogicAutoMissile>(go, 20, "aim", "stow"));
			return Finish(go);
		}

		/// <summary>A held ray weapon that heats while firing and shuts down when overheated.</summary>
		static GameObject MegaLaser()
		{
			GameObject go = Weapon("MEGA LASER", WT.Ranged, WT.Null, CT.HoldAndRelease);
			Hitscan(go, 8, 0, 3);
			WeaponClips(go);
			var l = Gun<WeaponLogicMegaLaser>(go, 40, "aim", "stow");
			AutoMissileClips(l);
			// Mega Laser fires three rays of 8 damage each and holds 40 rounds, gaining 25 heat
			// per tick.
			l.heatPerTick = 25;
			return Finish(go);
		}

		/// <summary>A shield: held to block (guard meter), its special a parry or the logic's bash or dash.</summary>
		static GameObject Shield<T>(string name, WT second) where T : WeaponLogic
		{
			// The shield's main type is blocking, and its secondary is parrying or bash. Blocking
			// cuts damage by the 0.75 reduction set here.
			GameObject go = Weapon(name, WT.Blocking, second, CT.HoldAndRelease);
			var b = go.AddComponent<WeaponBlocking>();
			b.damageReduction = 0.75f;
			b.stabilityReduction = 1;
			b.animTriggerStart = "guardUp";
			b.animTriggerEnd = "guardDown";
			// The guard meter holds 100 and regenerates at 10.
			var g = go.AddComponent<WeaponDurability>();
			g.maxValue = 100;
			g.regenRate = 10;
			g.depleteAnim = "shieldBreak";
			// Only a parrying secondary gets WeaponParrying. Every other shield gets a power bash
			// of 60 damage, with a hitbox that the bash clip's events switch on.
			if (second == WT.Parrying)
			{
				var p = go.AddComponent<WeaponParrying>();
				p.animTrigger = "parry";
				p.cooldown = 1.5f;
			}
			else
			{
				go.AddComponent<WeaponDamage>().neutralAttack = Hit(60, true, "bash");
				Hitbox<WeaponCollider>(go);
			}
			// The as-casts configure only the bash and dash logics. AEGIS's WeaponLogicDefault
			// keeps its own defaults.
			T l = go.AddComponent<T>();
			var bash = l as WeaponLogicShieldBash;
			if (bash != null)
			{
				bash.windUpSFX = bash.hitSFX = sfx;
				bash.cooldown = 2;
			}
			var dash = l as WeaponLogicShieldDash;
			if (dash != null)
			{
				dash.windUpSFX = dash.hitSFX = sfx;
				dash.distanceFactor = 2;
				dash.cooldown = 2;
			}
			return Finish(go);
		}

		/// <summary>A transformable's root: its logic, the colours, display and control that follow the active mode.</summary>
		static GameObject Transformable<T>(string name, WT second, out T logic) where T : WeaponLogicTransformable
		{
			// The root uses Base rather than Weapon, so it gets no WeaponControl or WeaponUI from
			// Weapon. Any WeaponColor already on it is removed before the transformable colour is
			// added.
			GameObject go = EngineLoop.NewPrefab(name);
			Base(go, name, WT.Trick, second);
			logic = go.AddComponent<T>();
			Object.DestroyImmediate(go.GetComponent<WeaponColor>());
			Paint(go.AddComponent<WeaponColorTransformable>());
			go.AddComponent<WeaponUITransformable>();
			// Both transform directions play the same transform clip.
			logic.animTransform = new[] { "transform", "transform" };
			logic.transformParticles = new[] { Particle(go.transform, "TransformFx") };
			logic.audioSource = go.GetComponent<AudioSource>();
			logic.transformSFX = sfx;
			return go;
		}

		/// <summary>
		/// Mode finishes a child mode and hands back its WeaponBase, ready for a logic's modes
		/// array.
		/// </summary>
		static WeaponBase Mode(GameObject go)
		{
			Finish(go);
			return go.GetComponent<WeaponBase>();
		}

		static WeaponBase Blade(string name, Transform parent, float damage, string single = null)
		{
			// Each blade mode is a child directional melee weapon, finished on its own.
			GameObject go = Weapon(name, WT.Melee, WT.Null, CT.Directional, parent);
			Melee<WeaponLogicMelee>(go, damage, single);
			return Mode(go);
		}

		/// <summary>Blade and gun; switching to the gun refills its ammunition, and holding it drains boost.</summary>
		static GameObject Switchblade()
		{
			// The gun is the rifle built under the root, draining 5 boost. gunIndex must match the
			// gun's position in modes, which is 1 here.
			GameObject go = Transformable("SWITCHBLADE", WT.Melee, out WeaponLogicSwitchblade l);
			GameObject gun = Rifle(go.transform);
			gun.AddComponent<WeaponBoostDrain>().drain = 5;
			l.modes = new[] { Blade("Blade", go.transform, 70), Mode(gun) };
			l.gunIndex = 1;
			l.gunAmmunition = gun.GetComponent<WeaponAmmunition>();
			l.gunLogic = gun.GetComponent<WeaponLogicGun>();
			return Finish(go);
		}

		/// <summary>The overdrive mode needs a full gauge and lasts until it drains.</summary>
		static GameObject Overdrive()
		{
			GameObject go = Transformable("OVERDRIVE", WT.Melee, out WeaponLogicTransformableTimed l);
			// The gauge has a maximum charge of 3 and drains at 1.5.
			var gauge = go.AddComponent<WeaponChargeGauge>();
			gauge.maxCharge = 3;
			gauge.chargeDrain = 1.5f;
			// The Edge deals 60, or 90 forward, while the Overdrive deals 120, or 180 forward.
			l.modes = new[] { Blade("Edge", go.transform, 60), Blade("Overdrive", go.transform, 120) };
			return Finish(go);
		}

		/// <summary>The special input throws it at an anchor ahead; it hits on the way and comes back to the hand.</summary>
		static GameObject Glaive()
		{
			GameObject go = Transformable("GLAIVE", WT.Melee, out WeaponLogicTransformableBoomerang l);
			// The thrown glaive is a projectile prefab with a trigger sphere. It deals 70 damage,
			// and its force of 30 overrides the default 150.
			GameObject shot = Shot<ProjectileBoomerang>("ThrownGlaive");
			var trigger = shot.AddComponent<SphereCollider>();
			trigger.isTrigger = true;
			var p = Projectile<WeaponProjectileBoomerang>(go, 70, 0, 1, shot);
			p.projectileForce = 30;
			p.boomerangReturnAnim = "catch";
			p.boomerangReturnSFX = sfx;
			var t = go.AddComponent<WeaponThrowing>();
			t.triggerAnim = "throw";
			// The throw anchor is placed 20 ahead.
			t.anchorOffset = new Vector3(0, 0, 20);
			t.anchorPrefab = EngineLoop.NewPrefab("GlaiveAnchor");
			t.anchorPrefab.AddComponent<SphereCollider>().isTrigger = true;
			// While the glaive is away, the weapon sits in this mode: it has null types and only
			// the default logic.
			GameObject thrown = Weapon("Thrown", WT.Null, WT.Null, CT.Directional, go.transform);
			thrown.AddComponent<WeaponLogicDefault>();
			l.modes = new[] { Blade("Glaive", go.transform, 60), Mode(thrown) };
			return Finish(go);
		}

		/// <summary>The special input loads the pile; a hit of the loaded pile fires it and unloads.</summary>
		static GameObject Pilebunker()
		{
			GameObject go = Transformable("PILEBUNKER", WT.Melee, out WeaponLogicPilebunker l);
			// The loaded mode deals 220 per hit, 330 forward, and every direction plays pileDrive
			// as a power attack. lockedModeCollider is the WeaponCollider that Hitbox put on this
			// mode.
			WeaponBase loaded = Blade("Loaded", go.transform, 220, "pileDrive");
			l.modes = new[] { Blade("Pile", go.transform, 50), loaded };
			l.lockedModeCollider = loaded.GetComponent<WeaponCollider>();
			l.hitFX = Particle(go.transform, "PileFx");
			l.audioHitSFX = sfx;
			return Finish(go);
		}

		/// <summary>An internal item: a passive bonus the mech's internal root gathers.</summary>
		static GameObject Internal(string name, WeaponPassive.Type type, float absolute, float relative)
		{
			// An internal is a Buff-type base with default logic and the passive bonus, finished
			// like every other weapon.
			GameObject go = EngineLoop.NewPrefab(name);
			Base(go, name, WT.Buff, WT.Null);
			go.AddComponent<WeaponLogicDefault>();
			var p = go.AddComponent<WeaponPassive>();
			p.type = type;
			p.absoluteBonus = absolute;
			p.relativeBonus = relative;
			return Finish(go);
		}
	}
}
