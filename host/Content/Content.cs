// The game's data assets, made with its own classes: body parts, maps, mech presets, colour presets, arcade ladders,
// AI levels and load grades (weapons come from WeaponContent). Built once per engine reset, as Reset destroys prefabs.
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;

namespace Host
{
	public static class Content
	{
		/// <summary>
		/// Cached Data component: null until the first read of Data and again after every engine
		/// reset. The other cache fields below follow the same build-on-first-read pattern.
		/// </summary>
		static Data data;
		static ColorPresetList colorPresets;
		static ArcadeLadder[] ladders;
		static AIVariableReference aiReference;
		static LoadoutGrade[] loadGrades;

		/// <summary>
		/// A static constructor runs before any member is first used, so this handler is registered
		/// before anything is cached. Clearing all five caches on Resetting makes the next read
		/// rebuild its assets instead of returning objects the reset has destroyed.
		/// </summary>
		static Content() { EngineLoop.Resetting += () => { data = null; colorPresets = null; ladders = null; aiReference = null; loadGrades = null; }; }

		/// <summary>
		/// Each asset is a new in-memory ScriptableObject. The name matters because callers reuse
		/// it as a label, for example a part's displayName and a colour preset's label.
		/// </summary>
		static T Asset<T>(string name) where T : ScriptableObject
		{
			T a = ScriptableObject.CreateInstance<T>();
			a.name = name;
			return a;
		}

		/// <summary>The prefab holding the Data component (SceneSplash instantiates it).</summary>
		public static GameObject DataPrefab() { return Data.gameObject; }

		/// <summary>The Data asset values (the prefab's component, not the live instance).</summary>
		public static Data Data
		{
			get
			{
				if (data != null) return data;
				// The field is assigned before the asset is filled in, and Preset reads the field
				// directly rather than this getter. Assigning it later would make Preset read
				// null, or recurse into this getter.
				data = EngineLoop.NewPrefab("Data").AddComponent<Data>();
				var list = data.Equippables = Asset<EquippableList>("Equippables");
				string[] names = { "HEAD", "TORSO", "ARMS", "LEGS" };
				// Health, speed and strength per part, light then heavy: whole numbers, as the garage shows them.
				float[][,] stats = { new float[,] { { 150, 30, 100 }, { 450, 24, 300 }, { 200, 30, 200 }, { 300, 36, 250 } },
					new float[,] { { 195, 20, 130 }, { 585, 16, 390 }, { 260, 20, 260 }, { 390, 24, 325 } } };
				// Builds eight parts: v picks the line (0 STRIDER, 1 BASTION) and t the slot. The
				// id is 1 + v*4 + t, so ids run 1..8; BASTION ARMS is v=1, t=2, id 7. Heavy health
				// and strength are the light values ×1.3 (150→195, 100→130), and heavy speed is
				// ×2/3 (30→20).
				for (int v = 0; v < 2; v++)
					for (int t = 0; t < 4; t++)
					{
						var part = Asset<EquippableBody>((v == 0 ? "STRIDER " : "BASTION ") + names[t]);
						part.id = 1 + v * 4 + t;
						part.displayName = part.name;
						part.flavorText = v == 0 ? "Light and quick." : "Heavy and sturdy.";
						part.displyIconBig = part.displyIconSmall = UI.BlankSprite();
						// t is cast straight to BodyEquipType, so the order of names[t] has to
						// follow the enum's values 0..3 for a label to match its slot.
						part.equipType = (BodyEquipType)t;
						part.baseHealth = stats[v][t, 0];
						part.baseSpeed = stats[v][t, 1];
						part.baseStrength = stats[v][t, 2];
						part.equippablePrefab = BodyPartPrefab(part.name);
						list.bodyParts.Add(part);
					}
				// Runs after the body parts and before the presets, because Preset picks from the
				// weapon lists that this call fills in on list.
				WeaponContent.Create(list, out data.defaultLeftHand, out data.defaultRightHand);
				data.maxEquippableInternal = 4;
				data.Maps = Asset<MapDataList>("Maps");
				data.Maps.data = new[] { Map("ARENA", "MapArena"), Map("DOJO", "MapDojo"), Map("RANDOM", MapDataList.RandomSceneName) };
				data.MechPresets = Asset<MechProfilePresetList>("MechPresets");
				string[] presetNames = { "VANGUARD", "WARDEN", "RONIN", "TITAN", "SPECTER" };
				data.MechPresets.data = new MechProfilePreset[presetNames.Length];
				// The index i alone chooses a preset's colour, parts and weapons, so reordering
				// presetNames changes what each named preset wears.
				for (int i = 0; i < presetNames.Length; i++) data.MechPresets.data[i] = Preset(presetNames[i], i);
				return data;
			}
		}

		static MapData Map(string displayName, string scene)
		{
			var m = Asset<MapData>(displayName);
			m.displayName = displayName;
			m.previewSprite = UI.BlankSprite();
			m.sceneName = scene;
			m.postGameSceneName = "ScenePostGameArcade";
			return m;
		}

		/// <summary>A body part: BodyPart on the root, its mesh object with WeaponColor and a skinned renderer.</summary>
		static GameObject BodyPartPrefab(string name)
		{
			GameObject root = EngineLoop.NewPrefab(name);
			GameObject mesh = UI.Obj(name, root.transform);
			var renderer = mesh.AddComponent<SkinnedMeshRenderer>();
			renderer.material = UI.BlankMaterial();
			Colors(mesh, renderer);
			root.AddComponent<BodyPart>().bodyPartObject = mesh;
			return root;
		}

		/// <summary>A WeaponColor tinting the renderers, with its lists set as serialized ones are.</summary>
		public static WeaponColor Colors(GameObject go, params Renderer[] renderers)
		{
			var c = go.AddComponent<WeaponColor>();
			c.renderers = renderers.ToList();
			c.particles = new List<ParticleSystem>();
			c.addAccent = new List<Renderer>();
			c.addGlow = new List<Renderer>();
			c.trails = new List<MeleeWeaponTrail>();
			return c;
		}

		static ColorProfile Scheme(Color primary, Color secondary, Color accent)
		{
			return new ColorProfile { primary = primary, secondary = secondary, accent = accent };
		}

		static readonly Color[] hues = { new Color(0.8f, 0.1f, 0.1f), new Color(0.1f, 0.3f, 0.8f), new Color(0.1f, 0.6f, 0.3f), new Color(0.9f, 0.7f, 0.1f), new Color(0.5f, 0.2f, 0.7f) };

		/// <summary>
		/// Reads the data field, so it only works while Data is being built (see the assignment
		/// near its top).
		/// </summary>
		static MechProfilePreset Preset(string name, int i)
		{
			EquippableList list = data.Equippables;
			var p = Asset<MechProfilePreset>(name);
			p.displayName = name;
			// Later presets wait longer before acting and prefer range further out. For example,
			// i=3 gives 0.2+0.15 = 0.35 s and 60+30 = 90.
			p.delayBeforeActions = 0.2f + 0.05f * i;
			p.preferredMeleeDistance = 25f;
			p.perferredRangedDistance = 60f + 10f * i;
			p.preferredMissileDistance = 110f;
			ColorProfile scheme = Scheme(hues[i % hues.Length], Color.gray, Color.white);
			p.overallColor = scheme;
			p.headColor = p.torsoColor = p.armsColor = p.legsColor = scheme;
			p.leftWeaponColor = p.rightWeaponColor = p.backWeaponColor = p.shoulderWeaponColor = scheme;
			// Each index stays within 0..1, the two parts made per slot. For i=3 (TITAN): head
			// [3%2]=1, torso [(3/2)%2]=1, arms [4%2]=0, legs [3%2]=1.
			p.head = list.GetHeads()[i % 2];
			p.torso = list.GetTorsos()[(i / 2) % 2];
			p.arms = list.GetArms()[(i + 1) % 2];
			p.legs = list.GetLegs()[i % 2];
			// Left and right use i and i+1, so they get different weapons whenever armWeapons has
			// more than one entry.
			p.leftWeapon = Pick(list.armWeapons, i);
			p.rightWeapon = Pick(list.armWeapons, i + 1);
			p.backWeapon = Pick(list.backWeapons, i);
			p.shoulderWeapon = Pick(list.shoulderWeapons, i);
			EquippableWeapon inner = Pick(list.internals, i);
			// internalWeapon is always an array, empty when there are no internals, never null.
			p.internalWeapon = inner != null ? new[] { inner } : new EquippableWeapon[0];
			return p;
		}

		static EquippableWeapon Pick(List<EquippableWeapon> weapons, int i)
		{
			// Returns null on an empty list. Otherwise it wraps around: i=4 with three weapons
			// gives index 1.
			return weapons.Count > 0 ? weapons[i % weapons.Count] : null;
		}

		/// <summary>
		/// Goes through the Data getter, so reading Maps first builds all of Data.
		/// </summary>
		public static MapData[] Maps { get { return Data.Maps.data; } }

		/// <summary>The garage's basic colour schemes; the asset name is the label.</summary>
		public static ColorPresetList ColorPresets
		{
			get
			{
				if (colorPresets != null) return colorPresets;
				colorPresets = Asset<ColorPresetList>("ColorPresets");
				colorPresets.data = new List<ColorPreset>();
				string[] names = { "CRIMSON", "COBALT", "JADE", "AMBER" };
				for (int i = 0; i < names.Length; i++)
				{
					var c = Asset<ColorPreset>(names[i]);
					// Uses hues[i] directly, which is fine because there are four names and five
					// hues. The secondary colour alternates: black for even indexes (CRIMSON,
					// JADE), white for odd (COBALT, AMBER).
					c.colorProfile = Scheme(hues[i], i % 2 == 0 ? Color.black : Color.white, Color.gray);
					colorPresets.data.Add(c);
				}
				return colorPresets;
			}
		}

		/// <summary>One ladder per ComputerLevel (Easy, Normal, Hard): fixed enemies first, then random ones.</summary>
		public static ArcadeLadder[] ArcadeLadders
		{
			get
			{
				if (ladders != null) return ladders;
				MechProfilePreset[] presets = Data.MechPresets.data;
				ladders = new ArcadeLadder[3];
				// d is cast to ComputerLevel for the asset name, and presets[d] gives the first
				// enemy: VANGUARD, WARDEN, then RONIN.
				for (int d = 0; d < 3; d++)
				{
					ladders[d] = Asset<ArcadeLadder>(((ComputerLevel)d) + "Ladder");
					var matches = new List<ArcadeLadderMatch>
					{
						new ArcadeLadderMatch { enemyMech = presets[d], map = Maps[0] },
						new ArcadeLadderMatch { randomMech = true, randomMap = true },
					};
					// Easy ends after two matches (the fixed enemy on Maps[0], then a random mech
					// on a random map). The other two levels add a third match: the last preset,
					// SPECTER, on Maps[1].
					if (d > 0) matches.Add(new ArcadeLadderMatch { enemyMech = presets[presets.Length - 1], map = Maps[1] });
					ladders[d].matches = matches.ToArray();
				}
				return ladders;
			}
		}

		/// <summary>The AI tuning, one AIType per ComputerLevel.</summary>
		public static AIVariableReference AIReference
		{
			get
			{
				if (aiReference != null) return aiReference;
				aiReference = Asset<AIVariableReference>("AIReference");
				// Indexed by ComputerLevel. Each step up acts sooner (0.6 → 0.35 → 0.15 s) and
				// flubs less (0.4 → 0.2 → 0.05), while the ranged, trick and reaction chances
				// rise.
				aiReference.aiTypes = new[]
				{
					new AIVariableReference.AIType { delayBeforeActions = 0.6f, rangedChance = 0.2f, trickChance = 0.05f, reactionChance = 0.1f, flubChance = 0.4f },
					new AIVariableReference.AIType { delayBeforeActions = 0.35f, rangedChance = 0.3f, trickChance = 0.2f, reactionChance = 0.3f, flubChance = 0.2f },
					new AIVariableReference.AIType { delayBeforeActions = 0.15f, rangedChance = 0.4f, trickChance = 0.4f, reactionChance = 0.6f, flubChance = 0.05f },
				};
				return aiReference;
			}
		}

		/// <summary>The garage's grades: [0] strength/armour/speed (higher is better), [1] load = weight / strength (lower is better).</summary>
		public static LoadoutGrade[] LoadGrades
		{
			get
			{
				if (loadGrades != null) return loadGrades;
				var stats = Asset<LoadoutGrade>("GradeStats");
				// The stats thresholds ascend, while the load thresholds descend together with
				// lowerIsBetter. The two lists run in opposite directions for that reason.
				stats.thresholds = new[] { 100f, 300f, 600f, 900f, 1200f };
				var load = Asset<LoadoutGrade>("GradeLoad");
				load.thresholds = new[] { 1f, 0.85f, 0.7f, 0.55f, 0.4f };
				load.lowerIsBetter = true;
				// The array is cached and returned in one expression, with index 0 for stats and
				// index 1 for load.
				return loadGrades = new[] { stats, load };
			}
		}
	}
}
