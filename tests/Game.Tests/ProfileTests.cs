/*
 * Checks that a mech profile survives a save to PlayerPrefs and a reload by slot, and that
 * ColorProfile's string form gives defaults for an empty string and round-trips a colour.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	[Collection("engine")]
	public class ProfileTests
	{
		[Fact]
		public void SavedMech_LoadsBackThroughPlayerPrefs_PartsWeaponsInternalsColours()
		{
			TestGame.StartAt("SceneTitle");
			EquippableList items = Data.Instance.Equippables;
			// Slot 1 is edited in place, and the changes reach storage only through
			// Profile.Instance.Save, so the Load that follows shows they were written.
			MechProfile mech = Profile.Instance.mechProfiles[1];
			mech.name = "SAVED";
			mech.body.head = items.GetHeads()[1];
			mech.weapons.left = items.GetArmWeapons()[1];
			mech.weapons.right = null;
			mech.weapons.shoulder = items.GetShoulderWeapons()[0];
			mech.weapons.internals.Clear();
			mech.weapons.AddInternal(items.GetInternals()[0]);
			mech.body.torsoColor.accent = new Color(0.1f, 0.2f, 0.3f, 1f);
			Profile.Instance.Save();

			MechProfile back = MechProfile.Load(1);
			Assert.Equal("SAVED", back.name);
			Assert.Equal(items.GetHeads()[1], back.body.head);
			Assert.Equal(items.GetArmWeapons()[1], back.weapons.left);
			Assert.Null(back.weapons.right);
			Assert.Equal(items.GetShoulderWeapons()[0], back.weapons.shoulder);
			Assert.Equal(new[] { items.GetInternals()[0] }, back.weapons.internals);
			Assert.Equal(new Color(0.1f, 0.2f, 0.3f, 1f), back.body.torsoColor.accent);
			// The legs colours are never touched, so their string forms are compared as a whole.
			Assert.Equal(mech.body.legsColor.ToString(), back.body.legsColor.ToString());
		}

		[Fact]
		public void ColorProfile_EmptyStringGivesDefaults_AndRoundTrips()
		{
			ColorProfile fresh = new ColorProfile();
			Assert.Equal(fresh.ToString(), ColorProfile.FromString("").ToString());
			fresh.glow = new Color(1f / 3f, 0.5f, 0.25f, 0.75f);
			// A third has no exact decimal form, so this checks that the string keeps enough
			// precision to give back the same float.
			Assert.Equal(fresh.glow, ColorProfile.FromString(fresh.ToString()).glow);
		}
	}
}
