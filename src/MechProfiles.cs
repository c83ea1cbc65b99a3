/*
 * Holds a mech's configuration, saves and loads it through PlayerPrefs, and derives combat stats
 * from it. MechProfileWeapon keeps four weapon slots with colors and a list of internal weapons.
 * MechProfile pairs that loadout with a body and a name, and stores each part as an equippable id
 * plus a color string, under keys suffixed with the profile index. Loading turns those ids back
 * into equippables through Data.Instance.Equippables. MechStatsCalculator reads a profile's parts
 * and fills a CalculatedStats in a fixed order, because speed, stability, deflection and the melee
 * bonus depend on base values and on weight computed earlier.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Weapon loadout of a mech: four named slots, each with its own color profile, plus a
/// variable-length list of internal weapons.
/// </summary>
[System.Serializable]
public class MechProfileWeapon {

    public EquippableWeapon left;
    public ColorProfile     leftColor;

    public EquippableWeapon right;
    public ColorProfile     rightColor;

    public EquippableWeapon back;
    public ColorProfile     backColor;

    public EquippableWeapon shoulder;
    public ColorProfile     shoulderColor;

    /// <summary>
    /// Internal weapons in equip order. Save writes them to consecutive slot numbers starting at
    /// zero, and Load reads them back in that order, skipping ids that do not resolve.
    /// </summary>
    public List<EquippableWeapon>   internals;
    /// <summary>
    /// Must be a valid index into internals whenever internals is non-empty, or
    /// GetLastModifiedInternal throws.
    /// </summary>
    public int                      lastModifiedInternalSlot;

    /// <summary>
    /// Slot colors start as new color profiles and internals as an empty list. The four weapon
    /// slots stay null, which every method here treats as an empty slot.
    /// </summary>
    public MechProfileWeapon() {
        this.leftColor = new ColorProfile();
        this.rightColor = new ColorProfile();
        this.backColor = new ColorProfile();
        this.shoulderColor = new ColorProfile();

        this.internals = new List<EquippableWeapon>();
    }


    public int internalsCount {
        get { return this.internals.Count; }
    }


    /// <summary>
    /// True while fewer internals are equipped than the cap in Data.Instance. For example, with a
    /// cap of 3 it is true at two internals and false at three. AddInternal does not consult it.
    /// </summary>
    public bool canEquipInternal {
        get { return this.internals.Count < Data.Instance.maxEquippableInternal; }
    }


    public void SetBackWeapon(EquippableWeapon newBack) {
        this.back = newBack;
    }


    public void SetInternalWeapon(EquippableWeapon wpn, int slotIndex) {
    }


    /// <summary>
    /// Returns null when no internals are equipped. Otherwise it returns the entry at
    /// lastModifiedInternalSlot, which throws if that index is past the end of the list.
    /// </summary>
    public EquippableWeapon GetLastModifiedInternal() {
        if (this.internalsCount == 0) {
            return null;
        }

        return this.internals[this.lastModifiedInternalSlot];
    }


    /// <summary>
    /// A non-weapon equippable becomes null through the as cast and is passed on to the overload
    /// below as null.
    /// </summary>
    public bool IsEquipped(Equippable equippable) {
        return IsEquipped(equippable as EquippableWeapon);
    }


    /// <summary>
    /// Checks the four slots, then the internals, using Equals rather than reference identity.
    /// Empty slots are skipped, so a null slot never has Equals called on it.
    /// </summary>
    public bool IsEquipped(EquippableWeapon weapon) {
        if (this.left != null && this.left.Equals(weapon)) {
            return true;
        }

        if (this.right != null && this.right.Equals(weapon)) {
            return true;
        }

        if (this.shoulder != null && this.shoulder.Equals(weapon)) {
            return true;
        }

        if (this.back != null && this.back.Equals(weapon)) {
            return true;
        }

        if (IsEquippedInternal(weapon)) {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Null is ignored. Duplicates are accepted, and the count is not checked against
    /// canEquipInternal.
    /// </summary>
    public void AddInternal(EquippableWeapon weapon) {
        if (weapon != null) {
            this.internals.Add(weapon);
        }
    }

    /// <summary>
    /// List.Remove drops only the first matching entry, so if a weapon was added twice, one copy
    /// stays.
    /// </summary>
    public void RemoveInternal(EquippableWeapon weapon) {
        if (weapon != null) {
            this.internals.Remove(weapon);
        }
    }


    /// <summary>
    /// Linear scan that stops at the first match and skips null entries.
    /// </summary>
    private bool IsEquippedInternal(EquippableWeapon weapon) {
        bool bFound = false;
        foreach (var current in this.internals) {
            if (current != null && current.Equals(weapon)) {
                bFound = true;
                break;
            }
        }
        return bFound;
    }
}


/// <summary>
/// Name, body and weapon loadout of one mech. Its storage keys are built as a prefix plus the
/// profile index, so mechName with index 2 becomes mechName2.
/// </summary>
public class MechProfile {

    /// <summary>
    /// Save always writes this key as 1, and Load reads a profile only when this key exists for the
    /// index.
    /// </summary>
    private const string mechInitialized    = "mechInitialized";
    private const string mechName           = "mechName";

    private const string mechBodyHead               = "mechBodyHead";
    private const string mechOverallColor           = "mechOverallColor";
    private const string mechBodyHeadColor          = "mechBodyHeadColor";

    private const string mechBodyTorso              = "mechBodyTorso";
    private const string mechBodyTorsoColor         = "mechBodyTorsoColor";

    private const string mechBodyArms               = "mechBodyArms";
    private const string mechBodyArmsColor          = "mechBodyArmsColor";

    private const string mechBodyLegs               = "mechBodyLegs";
    private const string mechBodyLegsColor          = "mechBodyLegsColor";

    private const string mechWeaponLeft             = "mechWeaponLeft";
    private const string mechWeaponLeftColor        = "mechWeaponLeftColor";

    private const string mechWeaponRight            = "mechWeaponRight";
    private const string mechWeaponRightColor       = "mechWeaponRightColor";

    private const string mechWeaponBack             = "mechWeaponBack";
    private const string mechWeaponBackColor        = "mechWeaponBackColor";

    private const string mechWeaponShoulder         = "mechWeaponShoulder";
    private const string mechWeaponShoulderColor    = "mechWeaponShoulderColor";

    /// <summary>
    /// Internal weapon keys add a dash and the internal slot number, so index 2, slot 0 gives
    /// mechWeaponInternal2-0.
    /// </summary>
    private const string mechWeaponInternal         = "mechWeaponInternal";

    public string           name;

    public MechProfileBody  body;

    public MechProfileWeapon weapons;

    public MechProfile() {
        this.name = "NEW MECH";

        this.body    = new MechProfileBody();
        this.weapons = new MechProfileWeapon();
    }

    /// <summary>
    /// Builds the profile from the preset and saves it at once, so the slot at index is overwritten
    /// and can be loaded right away.
    /// </summary>
    public static MechProfile Create(int index, MechProfilePreset preset) {
        MechProfile mechProfile = preset.ToMechProfile();
        mechProfile.Save(index);
        return mechProfile;
    }

    /// <summary>
    /// Returns null when nothing has been saved at this index.
    /// </summary>
    public static MechProfile Load(int index) {
        string key = mechInitialized + index.ToString();
        if (PlayerPrefs.HasKey(key)) {
            MechProfile mechProfile = new MechProfile();

            mechProfile.name = PlayerPrefs.GetString(mechName + index.ToString());

            mechProfile.LoadOverallColor(index, mechOverallColor,   ref mechProfile.body.overallColor);
            mechProfile.LoadBody(index, mechBodyHead, ref mechProfile.body.head, mechBodyHeadColor, ref mechProfile.body.headColor);
            mechProfile.LoadBody(index, mechBodyTorso, ref mechProfile.body.torso, mechBodyTorsoColor, ref mechProfile.body.torsoColor);
            mechProfile.LoadBody(index, mechBodyArms, ref mechProfile.body.arms, mechBodyArmsColor, ref mechProfile.body.armsColor);
            mechProfile.LoadBody(index, mechBodyLegs, ref mechProfile.body.legs, mechBodyLegsColor, ref mechProfile.body.legsColor);

            // An empty weapon slot was saved by deleting its keys, so its id reads back as the
            // GetInt default of 0. The slot gets whatever the equippable lookup returns for that
            // id.
            mechProfile.LoadWeapon(index, mechWeaponLeft, ref mechProfile.weapons.left, mechWeaponLeftColor, ref mechProfile.weapons.leftColor);
            mechProfile.LoadWeapon(index, mechWeaponRight, ref mechProfile.weapons.right, mechWeaponRightColor, ref mechProfile.weapons.rightColor);
            mechProfile.LoadWeapon(index, mechWeaponBack, ref mechProfile.weapons.back, mechWeaponBackColor, ref mechProfile.weapons.backColor);
            mechProfile.LoadWeapon(index, mechWeaponShoulder, ref mechProfile.weapons.shoulder, mechWeaponShoulderColor, ref mechProfile.weapons.shoulderColor);

            // Tries every internal slot up to the cap rather than reading a stored count. Ids that
            // resolve to null are skipped, so any gaps close up in the loaded list.
            for (int i = 0; i < Data.Instance.maxEquippableInternal; i++) {
                key = mechWeaponInternal + index.ToString() + "-" + i.ToString();
                int internalID = PlayerPrefs.GetInt(key);
                EquippableWeapon wpn = Data.Instance.Equippables.Get<EquippableWeapon>(internalID);
                if (wpn != null) {
                    mechProfile.weapons.internals.Add(wpn);
                }
            }

            return mechProfile;
        }
        else {
            return null;
        }
    }

    /// <summary>
    /// The ref parameters write straight into the fields of the profile being built in Load.
    /// </summary>
    private void LoadOverallColor(int index, string colorKey, ref ColorProfile color) {
        string key = colorKey + index.ToString();
        color  = ColorProfile.FromString(PlayerPrefs.GetString(key));
    }

    private void LoadBody(int index, string bodyKey, ref EquippableBody body, string colorKey, ref ColorProfile color) {
        int bodyID = PlayerPrefs.GetInt(bodyKey + index.ToString());
        body = Data.Instance.Equippables.Get<EquippableBody>(bodyID);

        string key = colorKey + index.ToString();
        color  = ColorProfile.FromString(PlayerPrefs.GetString(key));
    }

    private void LoadWeapon(int index, string weaponKey, ref EquippableWeapon weapon, string colorKey, ref ColorProfile color) {
        int weaponID = PlayerPrefs.GetInt(weaponKey + index.ToString());
        weapon = Data.Instance.Equippables.Get<EquippableWeapon>(weaponID);

        string key = colorKey + index.ToString();
        color = ColorProfile.FromString(PlayerPrefs.GetString(key));
    }

    /// <summary>
    /// Writes the marker, name, colors and part ids, then rewrites the internals, and finally
    /// flushes everything with PlayerPrefs.Save.
    /// </summary>
    public void Save(int index) {
        string key = mechInitialized + index.ToString();
        PlayerPrefs.SetInt(key, 1);

        key = mechName + index.ToString();
        PlayerPrefs.SetString(key, this.name);

        SaveOverall(index, mechOverallColor, this.body.overallColor);

        SaveBody(index,mechBodyHead,this.body.head, mechBodyHeadColor, this.body.headColor);
        SaveBody(index,mechBodyTorso,this.body.torso, mechBodyTorsoColor, this.body.torsoColor);
        SaveBody(index,mechBodyArms,this.body.arms, mechBodyArmsColor, this.body.armsColor);
        SaveBody(index,mechBodyLegs,this.body.legs, mechBodyLegsColor, this.body.legsColor);

        SaveWeapon(index,mechWeaponLeft,this.weapons.left, mechWeaponLeftColor, this.weapons.leftColor);
        SaveWeapon(index,mechWeaponRight,this.weapons.right, mechWeaponRightColor, this.weapons.rightColor);
        SaveWeapon(index,mechWeaponBack,this.weapons.back, mechWeaponBackColor, this.weapons.backColor);
        SaveWeapon(index,mechWeaponShoulder,this.weapons.shoulder,mechWeaponShoulderColor,this.weapons.shoulderColor);

        // Clears every internal slot up to the cap first, so a profile that now holds fewer
        // internals leaves no old ids behind. Going from three internals to one, for example,
        // removes slots 1 and 2.
        for (int i = 0; i < Data.Instance.maxEquippableInternal; i++) {
            key = mechWeaponInternal + index.ToString() + "-" + i.ToString();
            PlayerPrefs.DeleteKey(key);
        }

        // Internals are written densely from slot 0, and Load reads back only slots below the cap.
        for (int i = 0; i < weapons.internals.Count; i++) {
            key = mechWeaponInternal + index.ToString() + "-" + i.ToString();
            PlayerPrefs.SetInt(key, weapons.internals[i].id);
        }

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Body parts are always written and their ids read directly, so every body slot must be
    /// non-null here.
    /// </summary>
    private void SaveBody(int index, string bodyKey, EquippableBody body, string colorKey, ColorProfile color) {
        string key = bodyKey + index.ToString();
        PlayerPrefs.SetInt(key, body.id);
        key = colorKey + index.ToString();
        PlayerPrefs.SetString(key, color.ToString());
    }

    private void SaveOverall(int index, string colorKey, ColorProfile color) {
        string key = colorKey + index.ToString();
        PlayerPrefs.SetString(key, color.ToString());
    }

    /// <summary>
    /// An empty slot deletes both its id key and its color key. A filled slot with a null color
    /// writes only the id and leaves any previously stored color key as it was.
    /// </summary>
    private void SaveWeapon<T>(int index, string weaponKey, T weapon, string colorKey, ColorProfile color) where T : Equippable {
        string key;
        if (weapon != null) {
            key = weaponKey + index.ToString();
            PlayerPrefs.SetInt(key, weapon.id);

            if (null != color) {
                key = colorKey + index.ToString();
                PlayerPrefs.SetString(key, color.ToString());
            }
        }
        else {
            key = weaponKey + index.ToString();
            PlayerPrefs.DeleteKey(key);

            key = colorKey + index.ToString();
            PlayerPrefs.DeleteKey(key);
        }
    }



    /// <summary>
    /// Builds readable text of the mech, one line per part. Body parts are read directly, while
    /// empty weapon slots and null internals print (none).
    /// </summary>
    public string Print() {
        string output = "MECH: " + this.name;
        output = output + "\n" + "BODY.head: " + this.body.head.displayName;
        output = output + "\n" + "BODY.torso: " + this.body.torso.displayName;
        output = output + "\n" + "BODY.arms: " + this.body.arms.displayName;
        output = output + "\n" + "BODY.legs: " + this.body.legs.displayName;
        output = output + "\n" + "WEAPON.left: " + ((this.weapons.left != null)? this.weapons.left.displayName : "(none)");
        output = output + "\n" + "WEAPON.right: " + ((this.weapons.right != null)? this.weapons.right.displayName : "(none)");
        output = output + "\n" + "WEAPON.shoulder: " + ((this.weapons.shoulder != null)? this.weapons.shoulder.displayName : "(none)");
        output = output + "\n" + "WEAPON.back: " + ((this.weapons.back != null)? this.weapons.back.displayName : "(none)");
        foreach (var current in this.weapons.internals) {
            output = output + "\n" + "WEAPON.internals: " + ((current != null)? current.displayName : "(none)");
        }

        return output;
    }
}


/// <summary>
/// Derives a mech's stats from its body parts and weapons. Every method here is static and keeps no
/// state of its own; each one writes into the CalculatedStats passed along.
/// </summary>
public static class MechStatsCalculator {

    /// <summary>
    /// Floor for speed, as a fraction of base speed. CalculateStability also uses it as its scale
    /// factor.
    /// </summary>
    public const float SPEED_MIN_FACTOR = 0.1f;
    public const float DEFLECTION_MAX = 0.25f;
    /// <summary>
    /// Divisor that turns the average of base speed and base armor into a deflection fraction. For
    /// example, speed 100 and armor 900 average 500, which gives 0.02.
    /// </summary>
    public const float DEFLECTION_CONSTANT = 25000f;

    /// <summary>
    /// Share of stability used as the stability threshold.
    /// </summary>
    public const float STAB_THRESHOLD_FACTOR = 0.5f;


    /// <summary>
    /// Result holder. Its fields start at zero, and the calculation steps add into them or
    /// overwrite them.
    /// </summary>
    public class CalculatedStats {
        public float speedBase;
        public float speedTotal;
        public float armorBase;
        public float armorBonusAbsolute;
        public float armorBonusRelative;
        public float stability;
        public float stabilityBonusAbsolute;
        public float stabilityBonusRelative;
        public float stabilityThreshold;
        public float strengthBase;
        public float meleeDamageBonusAbsolute;
        public float meleeDamageBonusRelative;
        public float deflection;
        public float weight;

        /// <summary>
        /// The total armor of the mech, including base, bonus and relative.
        /// </summary>
        public float armorTotal {
            // For example, base 1000, relative 0.1 and absolute 50 give 1000 + 100 + 50 = 1150.
            get { return this.armorBase + this.armorBase * this.armorBonusRelative + this.armorBonusAbsolute; }
        }

        public string deflectionPercentString {
            // Formats as a whole percent, so 0.02 shows as 2%.
            get { return string.Format("{0:0%}", deflection); }
        }

        /// <summary>
        /// Weight as a share of strength, where above 1 means overweight. With zero strength, the
        /// float division gives infinity, or NaN when weight is also zero.
        /// </summary>
        public float weightPercent {
            get { return this.weight / this.strengthBase; }
        }

        public string weightPercentString {
            get { return string.Format("{0:0%}", this.weightPercent); }
        }

        public bool overweight {
            get { return this.weight > this.strengthBase; }
        }
    }


    /// <summary>
    /// Order matters: base armor, speed and strength and the weight must be set before speed,
    /// stability, deflection and the melee bonus read them. Armor and stability bonuses are
    /// gathered after stability and deflection are computed, so those two use base armor only.
    /// </summary>
    public static CalculatedStats CalculateStats(MechProfile mechProfile) {
        CalculatedStats stats = new CalculatedStats();

        CalculateBaseArmor(mechProfile, ref stats);
        CalculateBaseSpeed(mechProfile, ref stats);
        CalculateBaseStrength(mechProfile, ref stats);

        CalculateWeight(mechProfile, ref stats);
        CalculateSpeed(mechProfile, ref stats);

        CalculateStability(mechProfile, ref stats);

        CalculateDeflection(mechProfile, ref stats);

        CalculateBonusArmor(mechProfile, ref stats);
        CalculateBonusStability(mechProfile, ref stats);


        CalculateMeleeDamageBonus(mechProfile, ref stats);

        return stats;
    }

    /// <summary>
    /// Sums each body part's baseHealth, so all four parts must be non-null.
    /// </summary>
    private static void CalculateBaseArmor(MechProfile mechProfile, ref CalculatedStats calculatedStats) {
        calculatedStats.armorBase += mechProfile.body.head.baseHealth;
        calculatedStats.armorBase += mechProfile.body.torso.baseHealth;
        calculatedStats.armorBase += mechProfile.body.arms.baseHealth;
        calculatedStats.armorBase += mechProfile.body.legs.baseHealth;
    }

    private static void CalculateBonusArmor(MechProfile mechProfile, ref CalculatedStats calculatedStats) {
        if (mechProfile.weapons.left != null) {
            CalculateBonusArmor(mechProfile.weapons.left, ref calculatedStats);
        }
        if (mechProfile.weapons.right != null) {
            CalculateBonusArmor(mechProfile.weapons.right, ref calculatedStats);
        }
        if (mechProfile.weapons.back != null) {
            CalculateBonusArmor(mechProfile.weapons.back, ref calculatedStats);
        }
        if (mechProfile.weapons.shoulder != null) {
            CalculateBonusArmor(mechProfile.weapons.shoulder, ref calculatedStats);
        }
        foreach (var current in mechProfile.weapons.internals) {
            if (current != null) {
                CalculateBonusArmor(current, ref calculatedStats);
            }
        }
    }

    private static void CalculateBonusArmor(EquippableWeapon equippableWeapon, ref CalculatedStats calculatedStats) {
        // Collects WeaponPassive components from the weapon prefab and its children and adds up
        // those of the Health type. Several such passives on one weapon all count.
        WeaponPassive[] weaponPassives = equippableWeapon.equippablePrefab.GetComponentsInChildren<WeaponPassive>();
        foreach (WeaponPassive current in weaponPassives) {
            if (current.type == WeaponPassive.Type.Health) {
                calculatedStats.armorBonusAbsolute += current.absoluteBonus;
                calculatedStats.armorBonusRelative += current.relativeBonus;
            }
        }
    }

    private static void CalculateBaseSpeed(MechProfile mechProfile, ref CalculatedStats calculatedStats) {
        calculatedStats.speedBase += mechProfile.body.head.baseSpeed;
        calculatedStats.speedBase += mechProfile.body.torso.baseSpeed;
        calculatedStats.speedBase += mechProfile.body.arms.baseSpeed;
        calculatedStats.speedBase += mechProfile.body.legs.baseSpeed;
    }

    private static void CalculateBaseStrength(MechProfile mechProfile, ref CalculatedStats calculatedStats) {
        calculatedStats.strengthBase += mechProfile.body.head.baseStrength;
        calculatedStats.strengthBase += mechProfile.body.torso.baseStrength;
        calculatedStats.strengthBase += mechProfile.body.arms.baseStrength;
        calculatedStats.strengthBase += mechProfile.body.legs.baseStrength;
    }

    /// <summary>
    /// Only weapons count toward weight; body parts add nothing.
    /// </summary>
    private static void CalculateWeight(MechProfile mechProfile, ref CalculatedStats calculatedStats) {
        if (mechProfile.weapons.left != null) { calculatedStats.weight += mechProfile.weapons.left.weight; }
        if (mechProfile.weapons.right != null) { calculatedStats.weight += mechProfile.weapons.right.weight; }
        if (mechProfile.weapons.back != null) { calculatedStats.weight += mechProfile.weapons.back.weight; }
        if (mechProfile.weapons.shoulder != null) { calculatedStats.weight += mechProfile.weapons.shoulder.weight; }
        foreach (var current in mechProfile.weapons.internals) {
            if (current != null) { calculatedStats.weight += current.weight; }
        }
    }

    /// <summary>
    /// Speed falls linearly with the share of weight above strength and never drops below a tenth
    /// of base speed. For example, with strength 100 and weight 150 the excess is 50 and the factor
    /// is 0.5, so base speed 20 becomes 10. At weight 250 the factor clamps to 0, and the floor
    /// gives 2.
    /// </summary>
    private static void CalculateSpeed(MechProfile mechProfile, ref CalculatedStats calculatedStats) {
        float weightDifference = Mathf.Clamp(calculatedStats.weight - calculatedStats.strengthBase, 0f, Mathf.Infinity);
        float weightOverStrengthFactor = calculatedStats.overweight ? 1 - (weightDifference / calculatedStats.strengthBase) : 1.0f;

        weightOverStrengthFactor = Mathf.Clamp(weightOverStrengthFactor, 0f, Mathf.Infinity);

        calculatedStats.speedTotal = Mathf.Clamp(calculatedStats.speedBase * weightOverStrengthFactor, calculatedStats.speedBase * MechStatsCalculator.SPEED_MIN_FACTOR, Mathf.Infinity);
    }

    private static void CalculateStability(MechProfile mechProfile, ref CalculatedStats calculatedStats) {
        // Average of base armor and base strength, scaled by SPEED_MIN_FACTOR. Armor 900 and
        // strength 100 give 500 * 0.1 = 50, and the threshold is half of that, 25.
        calculatedStats.stability = ((calculatedStats.armorBase + calculatedStats.strengthBase) / 2) * MechStatsCalculator.SPEED_MIN_FACTOR;
        calculatedStats.stabilityThreshold = calculatedStats.stability * MechStatsCalculator.STAB_THRESHOLD_FACTOR;
    }

    private static void CalculateBonusStability(MechProfile mechProfile, ref CalculatedStats calculatedStats) {
        if (mechProfile.weapons.left != null) {
            CalculateBonusStability(mechProfile.weapons.left, ref calculatedStats);
        }
        if (mechProfile.weapons.right != null) {
            CalculateBonusStability(mechProfile.weapons.right, ref calculatedStats);
        }
        if (mechProfile.weapons.back != null) {
            CalculateBonusStability(mechProfile.weapons.back, ref calculatedStats);
        }
        if (mechProfile.weapons.shoulder != null) {
            CalculateBonusStability(mechProfile.weapons.shoulder, ref calculatedStats);
        }
        foreach (var current in mechProfile.weapons.internals) {
            if (current != null) {
                CalculateBonusStability(current, ref calculatedStats);
            }
        }
    }

    /// <summary>
    /// Same scan as the armor bonus, but it sums only passives of the Stability type.
    /// </summary>
    private static void CalculateBonusStability(EquippableWeapon equippableWeapon, ref CalculatedStats calculatedStats) {
        WeaponPassive[] weaponPassives = equippableWeapon.equippablePrefab.GetComponentsInChildren<WeaponPassive>();
        foreach (WeaponPassive current in weaponPassives) {
            if (current.type == WeaponPassive.Type.Stability) {
                calculatedStats.stabilityBonusAbsolute += current.absoluteBonus;
                calculatedStats.stabilityBonusRelative += current.relativeBonus;
            }
        }
    }

    private static void CalculateDeflection(MechProfile mechProfile, ref CalculatedStats calculatedStats) {
        float deflection = ((calculatedStats.speedBase + calculatedStats.armorBase) / 2) / MechStatsCalculator.DEFLECTION_CONSTANT;
        // Capped at 0.25, which is reached once the average is 6250 or more.
        deflection = Mathf.Clamp(deflection, 0f, MechStatsCalculator.DEFLECTION_MAX);
        calculatedStats.deflection = deflection;
    }

    /// <summary>
    /// Both bonuses stay at zero when the mech is overweight. Otherwise, strength 200 and weight 50
    /// give an absolute bonus of 2 and a relative bonus of 1 - 0.25 = 0.75. When weight equals
    /// strength, the relative bonus is 0.
    /// </summary>
    private static void CalculateMeleeDamageBonus(MechProfile mechProfile, ref CalculatedStats calculatedStats) {
        if (!calculatedStats.overweight) {
            calculatedStats.meleeDamageBonusAbsolute = calculatedStats.strengthBase / 100f;
            calculatedStats.meleeDamageBonusRelative = 1 - calculatedStats.weight / calculatedStats.strengthBase;
        }
    }
}
