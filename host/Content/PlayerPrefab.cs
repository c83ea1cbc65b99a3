// The mech prefab GamePlayers spawns: the player components on one root, a placeholder rig for the body parts and
// weapons, the follow camera and the HUD canvas, wired as the editor would; art is blank.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static class PlayerPrefab
	{
		// the mech animator's own states and their lengths; the weapons add theirs (WeaponContent.PlayerClips)
		static readonly Dictionary<string, float> states = new Dictionary<string, float>
		{
			{ "idle", 1f }, { "qbForward", 0.4f }, { "qbBack", 0.4f }, { "qbLeft", 0.4f }, { "qbRight", 0.4f }, { "qbUp", 0.4f },
			{ "knockback", 0.8f }, { "stagger", 0.5f }, { "shieldHit", 0.3f }, { "shieldBreak", 0.6f },
		};

		/// <summary>
		/// Unity's == null is also true for a destroyed object. Once a reset destroys this prefab,
		/// Create builds a new one.
		/// </summary>
		static GameObject prefab;

		/// <summary>The prefab asset, made once per engine reset.</summary>
		public static GameObject Create()
		{
			if (prefab == null) prefab = Build();
			return prefab;
		}

		/// <summary>Sets a private [SerializeField] field, as the inspector does.</summary>
		public static void Set(object target, string field, object value)
		{
			// Walks up the class chain because GetField with NonPublic does not return private
			// fields declared on a base class. The first match wins, so a same-named field in a
			// subclass hides the base one.
			for (System.Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				if (f != null) { f.SetValue(target, value); return; }
			}
			// Reached only when no class in the chain has the field. A renamed field fails here
			// while the prefab is built, not later.
			throw new System.MissingFieldException(target.GetType().Name, field);
		}

		/// <summary>An animator controller of blank clips, by state name and length.</summary>
		public static RuntimeAnimatorController Controller(Dictionary<string, float> states)
		{
			var clips = new List<AnimationClip>();
			// Each clip carries only a name and a length. Dictionary keys keep the state names
			// unique within one call.
			foreach (var s in states) clips.Add(new AnimationClip { name = s.Key, length = s.Value });
			return new RuntimeAnimatorController { animationClips = clips.ToArray() };
		}

		/// <summary>A radar icon asset: Radar.Register* shows a copy of it on the radar of the centre human's HUD.</summary>
		static Image Blip(string name)
		{
			GameObject go = EngineLoop.NewPrefab(name);
			// The RectTransform goes on before the Image so the icon is a UI element when it is
			// copied onto the radar.
			go.AddComponent<RectTransform>();
			return go.AddComponent<Image>();
		}

		static GameObject Build()
		{
			GameObject root = EngineLoop.NewPrefab("Player");
			// PlayerNetwork first: its Start sets the stats that the health, boost and poise Starts read.
			var network = root.AddComponent<PlayerNetwork>();
			var engine = root.AddComponent<PlayerNetworkEngine>();
			// engine is set by reflection, as a non-public field.
			Set(network, "engine", engine);
			var body = root.AddComponent<Rigidbody>();
			body.drag = 2f;
			body.freezeRotation = true;
			var capsule = root.AddComponent<CapsuleCollider>();
			capsule.radius = 1f;
			capsule.height = 4f;
			capsule.center = Vector3.zero;  // the root is the body's centre: the lock-on aims at it
			var animator = root.AddComponent<Animator>();
			animator.runtimeAnimatorController = Controller(states);
			// The weapons' clips are appended after the mech's own states. The array is replaced
			// wholesale rather than merged by name.
			animator.runtimeAnimatorController.animationClips = animator.runtimeAnimatorController.animationClips.Concat(WeaponContent.PlayerClips()).ToArray();
			var audio = root.AddComponent<AudioSource>();
			audio.playOnAwake = false;
			root.AddComponent<PlayerInput>();
			root.AddComponent<PlayerInputBuffer>();
			var movement = root.AddComponent<PlayerMovement>();
			var physics = root.AddComponent<PlayerPhysics>();
			var boost = root.AddComponent<PlayerBoost>();
			var health = root.AddComponent<PlayerHealth>();
			var poise = root.AddComponent<PlayerPoise>();
			var loadout = root.AddComponent<PlayerLoadout>();
			var parts = root.AddComponent<PlayerBodyParts>();
			root.AddComponent<PlayerWeapon>();
			var camera = root.AddComponent<PlayerCamera>();
			var anim = root.AddComponent<PlayerAnimation>();
			var radar = root.AddComponent<PlayerRadar>();
			radar.radius = 30f;
			radar.radarObjectPrefab = Blip("RadarPlayer");
			radar.enemyRadarObjectPrefab = Blip("RadarEnemy");
			var boosters = root.AddComponent<BoosterParticle>();

			// rig: bones named with the suffix the body parts' skins are matched by
			Transform mech = UI.Obj("Mech", root.transform).transform;
			mech.localPosition = new Vector3(0, -2, 0);  // the rig stands at the feet
			Transform hips = UI.Obj("Root_bone", mech).transform;
			Transform spine = UI.Obj("Spine_bone", hips).transform;
			// The rig sits at -2 and the spine 2 above it, so the spine is level with the root,
			// which is the capsule's centre. The hands hang 1.2 to each side and 0.5 forward of
			// it.
			spine.localPosition = new Vector3(0, 2, 0);
			Transform handL = UI.Obj("HandL_bone", spine).transform, handR = UI.Obj("HandR_bone", spine).transform;
			handL.localPosition = new Vector3(-1.2f, 0, 0.5f);
			handR.localPosition = new Vector3(1.2f, 0, 0.5f);
			parts.boneSuffix = "_bone";
			parts.thrusterName = "Thruster";
			parts.boneRoot = hips;
			parts.boneSpine = spine;
			parts.bodyPartsRoot = UI.Obj("BodyParts", mech).transform;
			// mechObject is the rig's "Mech" child, not the root that carries the components.
			network.mechObject = mech.gameObject;

			// The hand weapons hang under the hand bones so they follow them. The back and
			// shoulder roots hang under the spine.
			loadout.weaponLeftRoot = UI.Obj("WeaponLeft", handL).transform;
			loadout.weaponRightRoot = UI.Obj("WeaponRight", handR).transform;
			loadout.weaponBackRoot = UI.Obj("WeaponBack", spine).transform;
			loadout.weaponShoulderRoot = UI.Obj("WeaponShoulder", spine).transform;
			loadout.weaponShoulderRootLeft = UI.Obj("ShoulderLeft", spine).transform;
			loadout.weaponShoulderRootRight = UI.Obj("ShoulderRight", spine).transform;
			// the internal root gathers every WeaponPassive under the mech once the stats are set
			GameObject internals = UI.Obj("WeaponInternal", spine);
			var passives = internals.AddComponent<WeaponPassives>();
			passives.passives = new List<WeaponPassive>();
			// The WeaponBase found on the internal root gets the passives as its only
			// WeaponComponent.
			internals.GetComponent<WeaponBase>().components = new WeaponComponent[] { passives };
			loadout.weaponInternalRoot = internals.transform;
			loadout.weaponColors = new List<WeaponColor>();

			movement.handLeft = handL;
			movement.handRight = handR;
			// These reference points are siblings under the spine, not children of the hands, so
			// moving a hand does not move them.
			movement.handLeftRef = UI.Obj("HandLRef", spine).transform;
			movement.handRightRef = UI.Obj("HandRRef", spine).transform;
			movement.inputDecayRate = 10f;
			movement.boostHoldTimer = 0.2f;
			movement.hitStunDuration = 0.3f;
			movement.staggerDelay = 0.3f;
			movement.knockbackDelay = 0.5f;
			movement.deathFX = WeaponContent.Particle(mech, "DeathFX");
			movement.audioSource = audio;
			movement.sfxBoostQuick = UI.BlankClip("BoostQuick");
			movement.sfxBoostStart = UI.BlankClip("BoostStart");
			movement.sfxBoostLoop = UI.BlankClip("BoostLoop");
			movement.sfxBoostEnd = UI.BlankClip("BoostEnd");
			movement.sfxBoostFull = UI.BlankClip("BoostFull");
			movement.sfxBoostEmpty = UI.BlankClip("BoostEmpty");

			// the feet trigger sticks out under the body collider so it touches the ground the body rests on
			var feet = UI.Obj("GroundCollider", root.transform).AddComponent<SphereCollider>();
			feet.isTrigger = true;
			feet.radius = 0.5f;
			// The capsule is 4 tall and centred at 0, so its bottom is at -2. The sphere at -1.8
			// with radius 0.5 spans -2.3 to -1.3, poking 0.3 below the body.
			feet.center = new Vector3(0, -1.8f, 0);
			var ground = feet.gameObject.AddComponent<GroundCollider>();
			ground.playerPhysics = physics;
			// A single GroundCollider is shared by movement and physics, and it points back at
			// physics.
			movement.groundCollider = physics.groundCollider = ground;

			physics.rigidbody = body;
			physics.animator = animator;
			physics.boostMultiplier = 2f;
			physics.quickBoostStrength = 1200f;
			physics.jumpBoostStrength = 800f;
			physics.moveForwardCoef = 1f;
			physics.moveSidewardCoef = 0.8f;
			physics.moveBackwardCoef = 0.6f;
			boost.maxValue = 100f;
			boost.drain = 40f;
			boost.regenRate = 30f;
			boost.quickBoostDrain = 25f;
			boost.quickBoostCancelMultiplier = 1.5f;
			boost.overloadDuration = 2f;
			boost.cooldownDuration = 0.5f;
			poise.regenRate = 20f;
			anim.animator = animator;
			anim.quickBoostDelay = 0.1f;
			anim.canTrack = true;

			boosters.boosterName = "Booster";
			boosters.boostMultiplier = 2f;
			boosters.boosterParticles = new List<ParticleSystem>();
			// Only quick boosts get a particle here; the regular booster list stays empty.
			boosters.quickBoostParticles = new List<ParticleSystem> { WeaponContent.Particle(mech, "QuickBoost") };
			boosters.fxHit = WeaponContent.Particle(mech, "Hit");
			boosters.fxHitHeavy = WeaponContent.Particle(mech, "HitHeavy");
			boosters.fxHitBreak = WeaponContent.Particle(mech, "HitBreak");
			boosters.fxBlock = WeaponContent.Particle(mech, "Block");
			boosters.fxBlockBreak = WeaponContent.Particle(mech, "BlockBreak");
			boosters.fxParry = WeaponContent.Particle(mech, "Parry");

			// follow camera: mouse look turns the base, the camera sits at the offset inside it
			GameObject cameraBase = UI.Obj("CameraBase", root.transform);
			var look = cameraBase.AddComponent<SmoothMouseLook>();
			GameObject gameCamera = UI.Obj("GameCamera", cameraBase.transform);
			var cam = gameCamera.AddComponent<Camera>();
			var follow = gameCamera.AddComponent<UIGameCamera>();
			follow.mainCamera = cam;
			follow.mainCameraBase = cameraBase.transform;
			follow.smoothMouse = look;
			follow.followRate = 10f;
			follow.lookRate = 8f;
			follow.lockLookRate = 8f;
			// The free camera sits 2 up and 12 back. When locked, the near offsets are mirror
			// images (±2 sideways, 10 back) and the far one sits wider and higher (3, 3, 16 back).
			// The switch between them is bounded by the 5 to 80 lock distances.
			follow.offsetFree = new Vector3(0, 2, -12);
			follow.offsetLockedNear = new Vector3(2, 1, -10);
			follow.offsetLockedNear2 = new Vector3(-2, 1, -10);
			follow.offsetLockedFar = new Vector3(3, 3, -16);
			follow.lockDistanceMin = 5f;
			follow.lockDistanceMax = 80f;
			// The speed lines and the follow camera reference each other, and the lines' object
			// hangs under the camera so it moves with the view.
			var lines = UI.Obj("SpeedLines", gameCamera.transform).AddComponent<UIGameSpeedLines>();
			lines.particleSystem = lines.gameObject.AddComponent<ParticleSystem>();
			lines.gameCamera = follow;
			follow.speedLines = lines;
			camera.localCamera = cam;
			camera.playerGameCamera = follow;
			movement.playerGameCamera = follow;

			UIGameCanvas hud = Hud(root.transform, cam, health);
			// One HUD instance is handed to four components. They must all see the same canvas for
			// stats, reticule and warnings to stay in step.
			follow.playerCanvas = camera.playerGameCanvas = movement.playerGameCanvas = network.playerGameCanvas = hud;
			// The lock sprite is the Lock image the Hud call just created, so Hud has to run
			// before this line.
			follow.lockSprite = hud.reticuleDisplay.reticuleLock.GetComponent<Image>();
			return root;
		}

		/// <summary>The HUD canvas ("PlayerInterface", which the AI hides) with the stats, weapons, reticule, hit, health bar and warning parts.</summary>
		static UIGameCanvas Hud(Transform root, Camera cam, PlayerHealth health)
		{
			GameObject go = UI.Rect("PlayerInterface", root);
			((RectTransform)go.transform).sizeDelta = new Vector2(1920, 1080);
			// This canvas is passed on to the reticule and the hit panel as their parent canvas.
			Canvas canvas = go.AddComponent<Canvas>();
			go.AddComponent<CanvasGroup>();
			var hud = go.AddComponent<UIGameCanvas>();
			hud.playerHealth = health;
			hud.canvasFlicker = go.AddComponent<LeanFlicker>();
			// Every HUD part hangs under this child, so the shake and any scaling move them all
			// together.
			Transform t = UI.Rect("Scalable", go.transform).transform;
			hud.scalableCanvas = (RectTransform)t;
			hud.canvasShake = t.gameObject.AddComponent<LeanShake>();

			var stats = hud.statsDisplay = UI.Rect("Stats", t).AddComponent<UIGamePlayerStats>();
			stats.displayHealth = UI.Image(stats.transform, "Health");
			stats.enemyDisplayHealth = UI.Image(stats.transform, "EnemyHealth");
			stats.displayStability = UI.Image(stats.transform, "Stability");
			stats.boostGauge = UI.Rect("BoostGauge", stats.transform).AddComponent<CanvasGroup>();
			stats.displayBoost = UI.Image(stats.boostGauge.transform, "Boost");
			stats.colorBoostDefault = Color.cyan;
			stats.colorBoostOverload = Color.red;
			stats.loseAnimation = "Lose";
			stats.loseAnimationSplitscreen = "LoseSplit";
			stats.losePanel = UI.Rect("LosePanel", stats.transform, false);
			UI.Text(stats.losePanel.transform, "Text", "DEFEATED");
			stats.losePanelAnimation = stats.losePanel.AddComponent<Animation>();
			// The clip names are the same strings set as loseAnimation and
			// loseAnimationSplitscreen above.
			stats.losePanelAnimation.AddClip(new AnimationClip { name = "Lose", length = 2f }, "Lose");
			stats.losePanelAnimation.AddClip(new AnimationClip { name = "LoseSplit", length = 2f }, "LoseSplit");

			var weapons = hud.weaponsDisplay = UI.Rect("Weapons", t).AddComponent<UIGamePlayerWeapons>();
			weapons.weaponUIRoot = (RectTransform)UI.Rect("WeaponRoot", weapons.transform).transform;
			// WeaponContent fills in the weapon display's contents under weaponUIRoot.
			WeaponContent.Hud(weapons);

			var ret = hud.reticuleDisplay = UI.Rect("Reticule", t).AddComponent<UIGameReticule>();
			ret.reticuleRoot = (RectTransform)UI.Rect("Root", ret.transform).transform;
			ret.reticuleLock = UI.Image(ret.reticuleRoot, "Lock").gameObject;
			ret.reticuleTop = UI.Image(ret.reticuleRoot, "Top").gameObject;
			ret.reticuleLeft = UI.Image(ret.reticuleRoot, "Left").gameObject;
			ret.reticuleRight = UI.Image(ret.reticuleRoot, "Right").gameObject;
			ret.targetGauge = (RectTransform)UI.Rect("TargetGauge", ret.transform).transform;
			ret.parentCanvas = canvas;
			ret.parentCamera = cam;

			var hit = hud.hitPanelDisplay = UI.Rect("HitPanel", t).AddComponent<UIGameHitPanel>();
			hit.panelLeft = UI.Image(hit.transform, "Left", false).gameObject;
			hit.panelRight = UI.Image(hit.transform, "Right", false).gameObject;
			hit.panelUp = UI.Image(hit.transform, "Up", false).gameObject;
			hit.panelDown = UI.Image(hit.transform, "Down", false).gameObject;
			hit.rootCanvas = canvas;

			var bar = hud.playerHealthDisplay = UI.Rect("HealthBar", t).AddComponent<UIGameHealthBar>();
			bar.root = (RectTransform)bar.transform;
			bar.root.sizeDelta = new Vector2(400, 20);
			// The divider is its own prefab asset, with a RectTransform so its copies are UI
			// elements.
			bar.dividerPrefab = EngineLoop.NewPrefab("Divider");
			bar.dividerPrefab.AddComponent<RectTransform>();

			var warn = hud.warningDisplay = UI.Rect("Warnings", t).AddComponent<UIGameWarning>();
			warn.warningPrefab = EngineLoop.NewPrefab("Warning");
			warn.warningPrefab.AddComponent<RectTransform>();
			UI.Text(warn.warningPrefab.transform, "Text");

			// Gets no fields here; per Blip's summary, radar icons are shown through
			// Radar.Register*.
			UI.Rect("Radar", t).AddComponent<Radar>();

			var overlay = UI.Rect("WarningOverlay", t).AddComponent<UIGameWarningOverlay>();
			overlay.root = UI.Rect("Root", overlay.transform, false);
			overlay.textBigMessage = UI.Text(overlay.root.transform, "Message");
			// The three overlay texts share the one big-message Text.
			overlay.ringInMessage = "RETURN TO THE RING";
			overlay.ringOutMessage = "RING OUT";
			overlay.hazardMessage = "HAZARD";
			return hud;
		}
	}
}
