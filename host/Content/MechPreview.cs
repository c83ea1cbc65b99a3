// The menus' posed dummy mech (DummyMechPreview on a PlayerLoadout rig), shared by the title, garage, arcade and post-game scenes.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static class MechPreview
	{
		/// <summary>A dummy mech rig under parent (or at the root), ready for DummyMechPreview.LoadProfile.</summary>
		public static DummyMechPreview Create(Transform parent)
		{
			GameObject go = UI.Obj("MechPreview", parent, false);
			Transform rig = UI.Obj("Rig", go.transform).transform;
			Transform root = UI.Obj("Root_bone", rig).transform, spine = UI.Obj("Spine_bone", root).transform;
			// Local helper that makes a named child under p and returns its transform; it is used
			// for the attach points below.
			Transform Root(string name, Transform p) { return UI.Obj(name, p).transform; }
			BoosterParticle boosters = go.AddComponent<BoosterParticle>();
			boosters.boosterName = "Booster";
			boosters.boosterParticles = new List<ParticleSystem>();
			boosters.quickBoostParticles = new List<ParticleSystem>();
			boosters.boostMultiplier = 2f;
			PlayerBodyParts body = go.AddComponent<PlayerBodyParts>();
			// Matches the "_bone" suffix given to Root_bone and Spine_bone above.
			body.boneSuffix = "_bone";
			body.thrusterName = "Thruster";
			body.boneRoot = root;
			body.boneSpine = spine;
			body.bodyPartsRoot = Root("BodyParts", go.transform);
			PlayerLoadout loadout = go.AddComponent<PlayerLoadout>();
			// Here the weapon roots are themselves bone-named children of the spine. The player
			// prefab instead puts separate weapon objects under its hands.
			loadout.weaponLeftRoot = Root("HandL_bone", spine);
			loadout.weaponRightRoot = Root("HandR_bone", spine);
			loadout.weaponBackRoot = Root("Back_bone", spine);
			loadout.weaponShoulderRoot = Root("Shoulder_bone", spine);
			loadout.weaponShoulderRootLeft = Root("ShoulderL_bone", spine);
			loadout.weaponShoulderRootRight = Root("ShoulderR_bone", spine);
			loadout.weaponInternalRoot = Root("Internals", go.transform);
			loadout.weaponColors = new List<WeaponColor>();
			DummyMechPreview preview = go.AddComponent<DummyMechPreview>();
			preview.boosterParticle = boosters;
			preview.playerLoadout = loadout;
			preview.animator = rig.gameObject.AddComponent<Animator>();
			preview.poseIndices = new[] { 0, 1, 2 };
			preview.poseRotationModifier = new Vector3[0];
			// Activation comes last, after every component field has been set.
			go.SetActive(true);
			return preview;
		}
	}
}
