using UnityEngine;

/**************************************************************
* GarageMechEquipEvaluator
* A class that evaluates a equipment profile to a mech.
**************************************************************/
public class GarageMechEquipEvaluator : MonoBehaviour {

    /* ---------- FIELDS ---------- */
    private int _targetMechIndex;

    /* ---------- FIELDS (PROPERTIES) ---------- */
    /// <summary>
    /// Gets the index of the target mech.
    /// </summary>
    /// <value>The index of the target mech.</value>
    public int targetMechIndex {
        // Read only, but the setter is private and SetTarget writes the field directly.
        get { return _targetMechIndex; }
        private set { _targetMechIndex = value; }
    }

    /// <summary>
    /// Gets the target profile.
    /// </summary>
    /// <value>The target profile.</value>
    public MechProfile targetProfile {
        // No bounds check. An index outside mechProfiles throws on every read.
        get { return Profile.Instance.mechProfiles[_targetMechIndex]; }
    }

    /* ---------- METHODS ---------- */
    /// <summary>
    /// Sets the target.
    /// </summary>
    /// <param name="mechIndex">Mech index.</param>
    public void SetTarget (int mechIndex) {
        _targetMechIndex = mechIndex;
    }

    /// <summary>
    /// Equips the head.
    /// </summary>
    /// <param name="equippable">Equippable.</param>
    public void EquipHead (Equippable equippable) {
        // Each Equip method saves the profile even when the cast fails and nothing changed.
        if (targetProfile == null) return;

        // Body slots cannot be emptied. A non-body item is ignored.
        EquippableBody body = equippable as EquippableBody;
        if (body != null) {
            targetProfile.body.head = body;
        }

        Profile.Instance.Save();
    }

    /// <summary>
    /// Equips the torso.
    /// </summary>
    /// <param name="equippable">Equippable.</param>
    public void EquipTorso (Equippable equippable) {
        if (targetProfile == null) return;

        EquippableBody body = equippable as EquippableBody;
        if (body != null) {
            targetProfile.body.torso = body;
        }

        Profile.Instance.Save();
    }

    /// <summary>
    /// Equips the arms.
    /// </summary>
    /// <param name="equippable">Equippable.</param>
    public void EquipArms (Equippable equippable) {
        if (targetProfile == null) return;

        EquippableBody body = equippable as EquippableBody;
        if (body != null) {
            targetProfile.body.arms = body;
        }

        Profile.Instance.Save();
    }

    /// <summary>
    /// Equips the legs.
    /// </summary>
    /// <param name="equippable">Equippable.</param>
    public void EquipLegs (Equippable equippable) {
        if (targetProfile == null) return;

        EquippableBody body = equippable as EquippableBody;
        if (body != null) {
            targetProfile.body.legs = body;
        }

        Profile.Instance.Save();
    }

    /// <summary>
    /// Equips the LW.
    /// </summary>
    /// <param name="equippable">Equippable.</param>
    public void EquipLW (Equippable equippable) {
        if (targetProfile == null) return;

        EquippableWeapon weapon = equippable as EquippableWeapon;
        // Equipping the weapon that is already in this slot empties the slot. A non-weapon becomes
        // null through the cast, which also empties it.
        if (IsEquippedAt(GarageMechEquipMenu.MenuType.WeaponLeft, equippable)) {
            targetProfile.weapons.left = null;
        } else {
            targetProfile.weapons.left = weapon;
        }

        Profile.Instance.Save();
    }

    /// <summary>
    /// Equips the RW.
    /// </summary>
    /// <param name="equippable">Equippable.</param>
    public void EquipRW (Equippable equippable) {
        if (targetProfile == null) return;

        EquippableWeapon weapon = equippable as EquippableWeapon;
        if (IsEquippedAt(GarageMechEquipMenu.MenuType.WeaponRight, equippable)) {
            targetProfile.weapons.right = null;
        } else {
            targetProfile.weapons.right = weapon;
        }

        Profile.Instance.Save();
    }

    /// <summary>
    /// Equips the SW.
    /// </summary>
    /// <param name="equippable">Equippable.</param>
    public void EquipSW (Equippable equippable) {
        if (targetProfile == null) return;

        EquippableWeapon weapon = equippable as EquippableWeapon;
        if (IsEquippedAt(GarageMechEquipMenu.MenuType.WeaponShoulder, equippable)) {
            targetProfile.weapons.shoulder = null;
        } else {
            targetProfile.weapons.shoulder = weapon;
        }

        Profile.Instance.Save();
    }

    /// <summary>
    /// Equips the BW.
    /// </summary>
    /// <param name="equippable">Equippable.</param>
    public void EquipBW (Equippable equippable) {
        if (targetProfile == null) return;

        EquippableWeapon weapon = equippable as EquippableWeapon;
        if (IsEquippedAt(GarageMechEquipMenu.MenuType.WeaponBack, equippable)) {
            targetProfile.weapons.back = null;
        } else {
            targetProfile.weapons.back = weapon;
        }

        Profile.Instance.Save();
    }

    /// <summary>
    /// Equips the IW.
    /// </summary>
    /// <param name="equippable">Equippable.</param>
    public void EquipIW (Equippable equippable) {
        if (targetProfile == null) return;

        EquippableWeapon weapon = equippable as EquippableWeapon;
        // Toggles. When the list is full, a new internal is silently not added.
        if (targetProfile.weapons.IsEquipped(weapon)) {
            targetProfile.weapons.RemoveInternal(weapon);
        } else {
            // The limit is checked here as well as by the disabled buttons, since clicks can
            // arrive through other paths.
            if (targetProfile.weapons.internalsCount < Data.Instance.maxEquippableInternal) {
                targetProfile.weapons.AddInternal(weapon);
            }
        }
            
        Profile.Instance.Save();
    }

    /// <summary>
    /// Check if equip has been equipped in a mech.
    /// </summary>
    /// <param name="equippable">Equippable.</param>
    public bool IsEquipped (Equippable equippable) {
        if (targetProfile != null) {
            if (equippable is EquippableWeapon) {
                // Check if the equippable is equipped in any of the weapon slots.
                return IsEquippedWeapon(equippable);
            } else if (equippable is EquippableBody) {
                // Check if the equippable is equipped in any of the body slots.
                return IsEquippedBody(equippable);
            }
        }
        return false;
    }

    /// <summary>
    /// Check if the equip is equipped at a particular joint.
    /// </summary>
    /// <param name="type">Type.</param>
    /// <param name="equippable">Equippable.</param>
    public bool IsEquippedAt (GarageMechEquipMenu.MenuType type, Equippable equippable) {
        // Internals are checked through the weapons set, not by single-slot equality.
        if (targetProfile == null) return false;

        if (type == GarageMechEquipMenu.MenuType.BodyHead) {
            return targetProfile.body.head == equippable;
        } else if (type == GarageMechEquipMenu.MenuType.BodyTorso) {
            return targetProfile.body.torso == equippable;
        } else if (type == GarageMechEquipMenu.MenuType.BodyArms) {
            return targetProfile.body.arms == equippable;
        } else if (type == GarageMechEquipMenu.MenuType.BodyLegs) {
            return targetProfile.body.legs == equippable;
        } else if (type == GarageMechEquipMenu.MenuType.WeaponLeft) {
            return targetProfile.weapons.left == equippable;
        } else if (type == GarageMechEquipMenu.MenuType.WeaponRight) {
            return targetProfile.weapons.right == equippable;
        } else if (type == GarageMechEquipMenu.MenuType.WeaponShoulder) {
            return targetProfile.weapons.shoulder == equippable;
        } else if (type == GarageMechEquipMenu.MenuType.WeaponBack) {
            return targetProfile.weapons.back == equippable;
        } else if (type == GarageMechEquipMenu.MenuType.WeaponInternal) {
            // The same weapon can sit in several slots. This only checks the internal list.
            return targetProfile.weapons.IsEquipped(equippable);
        }

        // Unknown menu types return false.
        return false;
    }

    /// <summary>
    /// Determines whether this instance is weapon equipped the specified equippable.
    /// </summary>
    /// <returns><c>true</c> if this instance is weapon equipped the specified equippable; otherwise, <c>false</c>.</returns>
    /// <param name="equippable">Equippable.</param>
    private bool IsEquippedWeapon (Equippable equippable) {
        EquippableWeapon weapon = equippable as EquippableWeapon;

        if (weapon == null) return false;
        if (targetProfile.weapons.left == weapon) return true;
        if (targetProfile.weapons.right == weapon) return true;
        if (targetProfile.weapons.shoulder == weapon) return true;
        if (targetProfile.weapons.back == weapon) return true;

        // The weapon may appear in any slot. Internals are checked by list membership.
        if (targetProfile.weapons.internals.Contains(equippable as EquippableWeapon)) return true;
        return false;
    }

    /// <summary>
    /// Determines whether this instance is body equipped the specified equippable.
    /// </summary>
    /// <returns><c>true</c> if this instance is body equipped the specified equippable; otherwise, <c>false</c>.</returns>
    /// <param name="equippable">Equippable.</param>
    private bool IsEquippedBody (Equippable equippable) {
        EquippableBody body = equippable as EquippableBody;

        if (body == null) return false;
        if (targetProfile.body.head == body) return true;
        if (targetProfile.body.torso == body) return true;
        if (targetProfile.body.arms == body) return true;
        if (targetProfile.body.legs == body) return true;

        return false;
    }
}
