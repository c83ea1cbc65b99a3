/*
 * Builds a mech on this GameObject from a MechProfile. It spawns weapon prefabs under the
 * attachment transforms, derives stats from the body parts and weapon weights, and tints the body
 * and weapon parts. Initialize is the playable path: weapons become WeaponBase components owned by
 * this GameObject with their controls bound, and the stats are pushed into the health, physics and
 * poise components. InitializeAsDummy is a display path that only instantiates and colours
 * prefabs, tracking them in the dummy fields so a later ApplyDummyLoadout can tear them down and
 * rebuild them. Both paths store the profile before any apply step reads it, and the colour steps
 * fill weaponColors, which Hit walks.
 */
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class PlayerLoadout : MonoBehaviour {
    /// <summary>
    /// Every spawned weapon is parented with SetParent(root, false), so the prefab's local position
    /// and rotation are kept relative to these roots unless an override replaces them.
    /// </summary>
    [Header("Attachment Points")]
    public Transform weaponLeftRoot;
    public Transform weaponRightRoot;
    public Transform weaponBackRoot;
    public Transform weaponShoulderRoot;
    
    /// <summary>
    /// A shoulder weapon's two side pieces go under these roots rather than under the shoulder
    /// weapon itself, so they need separate cleanup.
    /// </summary>
    public Transform weaponShoulderRootLeft;
    public Transform weaponShoulderRootRight;
    
    /// <summary>
    /// Parent for every internal weapon. ApplyPassives also looks for a WeaponBase on this root's
    /// own GameObject.
    /// </summary>
    public Transform weaponInternalRoot;
    /// <summary>
    /// These hold the instances from the last ApplyDummyLoadout; each call destroys whatever is
    /// referenced here before spawning replacements.
    /// </summary>
    [Header("Dummy Weapons")]
    public GameObject dummyRightWeapon;
    public GameObject dummyLeftWeapon;
    public GameObject dummyBackWeapon;
    public GameObject dummyShoulderWeapon;

    /// <summary>
    /// Rebuilt by ColorizeParts or ColorizeDummyParts and read by Hit, so Hit only reaches parts
    /// coloured by the latest colour pass.
    /// </summary>
    public List<WeaponColor> weaponColors;
    
    /// <summary>
    /// When forceUsePreset is set, Initialize ignores its argument and builds from preset instead;
    /// neither dummy path reads this flag.
    /// </summary>
    [Header("Debug")]
    public bool forceUsePreset;
    public MechProfilePreset preset;
    
    /// <summary>
    /// Written only through the private setters, which only CalculateStats calls; a dummy never
    /// runs it, so these stay at their default of zero.
    /// </summary>
    private float _baseHealth;
    private float _baseSpeed;
    private float _baseStrength;
    private float _totalWeight;
    private float _speed;
    private float _stability;
    private float _deflection;

    private MechProfile mechProfile;
    
    private PlayerBodyParts playerBody;
    private PlayerWeapon playerWeapon;

    private BoosterParticle playerParticles;

    public float baseHealth {
        get {
            return _baseHealth;
        }
        private set {
            _baseHealth = value;
        }
    }

    public float baseSpeed {
        get {
            return _baseSpeed;
        }
        private set {
            _baseSpeed = value;
        }
    }

    public float baseStrength {
        get {
            return _baseStrength;
        }
        private set {
            _baseStrength = value;
        }
    }

    public float totalWeight {
        get {
            return _totalWeight;
        }
        private set {
            _totalWeight = value;
        }
    }

    public float speed {
        get {
            return _speed;
        }
        private set {
            _speed = value;
        }
    }

    public float stability {
        get {
            return _stability;
        }
        private set {
            _stability = value;
        }
    }

    public float deflection {
        get {
            return _deflection;
        }
        private set {
            _deflection = value;
        }
    }

    /// <summary>
    /// Strictly greater than, so with strength 100, a weight of exactly 100 is not overweight and
    /// does not slow the mech.
    /// </summary>
    public bool overweight {
        get {
            return totalWeight > baseStrength;
        }
    }

    /// <summary>
    /// The order matters: the profile must be stored before the apply steps that read it, stats
    /// come after weapons are loaded, and colouring comes last because it reads the weapon slots
    /// that ApplyLoadout fills.
    /// </summary>
    public void Initialize(MechProfile mechProfile) {       
        playerBody = Utility.GetComponent<PlayerBodyParts>(this.gameObject);

        playerWeapon = Utility.GetComponent<PlayerWeapon>(this.gameObject);

        playerParticles = Utility.GetComponent<BoosterParticle>(this.gameObject);

        //Debug
        if(forceUsePreset) {
            // Swaps the profile before the body is initialized, so the body, weapons, stats and
            // colours all come from the preset.
            mechProfile = preset.ToMechProfile();
        }

        playerBody.Initialize(mechProfile);
        
        this.mechProfile = mechProfile;
        
        ApplyLoadout();
        ApplyStats();
        ApplyPassives();
        ColorizeParts();
    }

    /// <summary>
    /// Fetches no PlayerWeapon and runs no stats or passives, so the mech is only visual: weapons
    /// are bare GameObjects with no owner or controls.
    /// </summary>
    public void InitializeAsDummy(MechProfile mechProfile) {
        playerBody = Utility.GetComponent<PlayerBodyParts>(this.gameObject);

        playerParticles = Utility.GetComponent<BoosterParticle>(this.gameObject);

        playerBody.Initialize(mechProfile);

        this.mechProfile = mechProfile;

        ApplyDummyLoadout();
        ColorizeDummyParts();
    }

    /// <summary>
    /// Same as the other overload, except the given preset is stored on the component.
    /// </summary>
    public void InitializeAsDummy(MechProfile mechProfile, MechProfilePreset preset) {
        playerBody = Utility.GetComponent<PlayerBodyParts>(this.gameObject);

        playerParticles = Utility.GetComponent<BoosterParticle>(this.gameObject);

        playerBody.Initialize(mechProfile);

        this.mechProfile = mechProfile;

        this.preset = preset;

        ApplyDummyLoadout();
        ColorizeDummyParts();
    }

    /// <summary>
    /// Public, so it can rebuild the dummy weapons from the stored profile at any time; old
    /// instances are destroyed first so repeated calls do not stack copies.
    /// </summary>
    public void ApplyDummyLoadout() {
        if(dummyRightWeapon != null) {
            Destroy(dummyRightWeapon);
        }

        if(dummyLeftWeapon != null) {
            Destroy(dummyLeftWeapon);
        }

        if(dummyBackWeapon != null) {
            Destroy(dummyBackWeapon);
        }
        if(dummyShoulderWeapon != null) {
            // The side pieces sit under the shoulder side roots, not under this weapon, so
            // destroying the weapon alone would leave them behind; they are cleared through the
            // mount first.
            WeaponShoulderMount shoulderWeapon = dummyShoulderWeapon.GetComponent<WeaponShoulderMount>();
            shoulderWeapon.DestroyAllMountedObjects();

            Destroy(dummyShoulderWeapon);
        }

        // Empty slots yield null here with no default hand weapon, unlike ApplyLoadout.
        dummyLeftWeapon = LoadDummyWeapon(mechProfile.weapons.left, weaponLeftRoot, WeaponHandSlot.LeftHand);
        dummyRightWeapon = LoadDummyWeapon(mechProfile.weapons.right, weaponRightRoot, WeaponHandSlot.RightHand);
        dummyBackWeapon = LoadDummyWeapon(mechProfile.weapons.back, weaponBackRoot);
        dummyShoulderWeapon = LoadDummyWeapon(mechProfile.weapons.shoulder, weaponShoulderRoot, weaponShoulderRootLeft, weaponShoulderRootRight);
    }

    /// <summary>
    /// Empty hand slots fall back to the default hand weapons from Data.Instance; empty back or
    /// shoulder slots stay null.
    /// </summary>
    public void ApplyLoadout() {
        playerWeapon.weaponRight = LoadWeapon(mechProfile.weapons.right, weaponRightRoot, WeaponHandSlot.RightHand);
        playerWeapon.weaponLeft = LoadWeapon(mechProfile.weapons.left, weaponLeftRoot, WeaponHandSlot.LeftHand);
        playerWeapon.weaponBack = LoadWeapon(mechProfile.weapons.back, weaponBackRoot);
        playerWeapon.weaponShoulder = LoadWeapon(mechProfile.weapons.shoulder, weaponShoulderRoot, weaponShoulderRootLeft, weaponShoulderRootRight);

        // A fresh list replaces any previous one, so internals from an earlier call are no longer
        // referenced here.
        playerWeapon.weaponInternal = new List<WeaponBase>();

        foreach (EquippableWeapon internalWeapon in mechProfile.weapons.internals) {
            WeaponBase internalLoaded = LoadWeapon(internalWeapon, weaponInternalRoot);
            playerWeapon.weaponInternal.Add(internalLoaded);
        }
    }

    /// <summary>
    /// Example: a speed of 20 gives an acceleration of 20 and a hover acceleration of 30, and a
    /// stability of 25 gives a poise maximum of 25 with a threshold of 12.5.
    /// </summary>
    private void ApplyStats() {
        CalculateStats();

        PlayerHealth playerHealth = gameObject.GetComponent<PlayerHealth>();
        playerHealth.maxValue = baseHealth;
        playerHealth.deflection = deflection;

        PlayerPhysics playerPhysics = gameObject.GetComponent<PlayerPhysics>();
        playerPhysics.acceleration = speed;
        playerPhysics.hoverAcceleration = speed * 1.5f;

        PlayerPoise playerPoise = gameObject.GetComponent<PlayerPoise>();
        playerPoise.maxValue = stability;
        playerPoise.threshold = GetStabilityThreshold(stability);
    }

    /// <summary>
    /// GetComponent only searches the root's own GameObject, so internal weapons spawned as its
    /// children are not found here; those were already initialized in LoadWeapon.
    /// </summary>
    private void ApplyPassives() {
        WeaponBase passive = this.weaponInternalRoot.GetComponent<WeaponBase>();

        if(passive != null) {
            passive.Initialize(this.gameObject);
        }
    }

    /// <summary>
    /// With WeaponHandSlot.None, any override uses the right-hand position and rotation.
    /// </summary>
    private GameObject LoadDummyWeapon(EquippableWeapon equippableWeapon, Transform root) {
        return LoadDummyWeapon(equippableWeapon, root, WeaponHandSlot.None);
    }

    /// <summary>
    /// Only instantiates and places the prefab; unlike LoadWeapon, it calls no Initialize and binds
    /// no controls. The left-hand override values apply only to LeftHand, and every other slot
    /// takes the right-hand values.
    /// </summary>
    private GameObject LoadDummyWeapon(EquippableWeapon equippableWeapon, Transform root, WeaponHandSlot handSlot) {
        if (equippableWeapon == null) {
            return null;
        }

        GameObject returnObject = Instantiate(equippableWeapon.equippablePrefab);
        returnObject.transform.SetParent(root, false);

        if(equippableWeapon.forceOverrideRotation) {
            if(handSlot == WeaponHandSlot.LeftHand) {
                returnObject.transform.localEulerAngles = equippableWeapon.rotationLeft;
            } else {
                returnObject.transform.localEulerAngles = equippableWeapon.rotationRight;
            }
        } 

        if(equippableWeapon.forceOverridePosition) {
            if(handSlot == WeaponHandSlot.LeftHand) {
                returnObject.transform.localPosition = equippableWeapon.positionLeft;
            } else {
                returnObject.transform.localPosition = equippableWeapon.positionRight;
            }
        }

        return returnObject;
    }

    /// <summary>
    /// The main prefab goes under root and the two side pieces under their own roots. Both pieces
    /// are registered with the prefab's WeaponShoulderMount so ApplyDummyLoadout can destroy them
    /// later.
    /// </summary>
    private GameObject LoadDummyWeapon(EquippableWeapon equippableWeapon, Transform root, Transform rootLeft, Transform rootRight) {
        if (equippableWeapon == null) {
            return null;
        }

        GameObject weapon = LoadDummyWeapon(equippableWeapon, root);


        GameObject instance = Instantiate(equippableWeapon.shoulderObjectLeft);
        instance.transform.SetParent(rootLeft, false);

        GameObject instanceTwo = Instantiate(equippableWeapon.shoulderObjectRight);
        instanceTwo.transform.SetParent(rootRight, false);


        WeaponShoulderMount shoulderMount = weapon.GetComponent<WeaponShoulderMount>();
        shoulderMount.AddMountedObject(instance);
        shoulderMount.AddMountedObject(instanceTwo);

        return weapon;
    }

    private WeaponBase LoadWeapon(EquippableWeapon equippableWeapon, Transform root) {
        return LoadWeapon(equippableWeapon, root, WeaponHandSlot.None);
    }

    /// <summary>
    /// The default fallback applies only to the two hand slots; for any other slot, a null weapon
    /// returns null with nothing spawned.
    /// </summary>
    private WeaponBase LoadWeapon(EquippableWeapon equippableWeapon, Transform root, WeaponHandSlot handSlot) {
        if(equippableWeapon == null) {
            if(handSlot == WeaponHandSlot.LeftHand) {
                equippableWeapon = Data.Instance.defaultLeftHand;
            } else if(handSlot == WeaponHandSlot.RightHand) {
                equippableWeapon = Data.Instance.defaultRightHand;
            }
        }

        if (equippableWeapon != null) {
            WeaponBase returnComponent;
            GameObject returnObject = Instantiate(equippableWeapon.equippablePrefab);
            returnObject.transform.SetParent(root, false);

            if (equippableWeapon.forceOverrideRotation) {
                if (handSlot == WeaponHandSlot.LeftHand) {
                    returnObject.transform.localEulerAngles = equippableWeapon.rotationLeft;
                } else {
                    returnObject.transform.localEulerAngles = equippableWeapon.rotationRight;
                }
            }

            if (equippableWeapon.forceOverridePosition) {
                if (handSlot == WeaponHandSlot.LeftHand) {
                    returnObject.transform.localPosition = equippableWeapon.positionLeft;
                } else {
                    returnObject.transform.localPosition = equippableWeapon.positionRight;
                }
            }

            returnComponent = returnObject.GetComponent<WeaponBase>();
            // The weapon is initialized with this mech's GameObject as its owner before its
            // WeaponLogic is configured.
            returnComponent.Initialize(gameObject);


            WeaponLogic logic = returnComponent.Get<WeaponLogic>();
            // The hand slot is set on the logic before BindControls is called.
            logic.handSlot = handSlot;
            logic.BindControls();

            return returnComponent;
        }

        return null;
    }

    /// <summary>
    /// Same layout as the dummy shoulder loader, except the main weapon is a fully initialized
    /// WeaponBase and the mount is reached through its Get accessor. A null slot returns null with
    /// no default.
    /// </summary>
    private WeaponBase LoadWeapon(EquippableWeapon equippableWeapon, Transform root, Transform rootLeft, Transform rootRight) {
        if (equippableWeapon != null) {
            WeaponBase returnComponent = LoadWeapon(equippableWeapon, root);

            GameObject instance = Instantiate(equippableWeapon.shoulderObjectLeft);
            instance.transform.SetParent(rootLeft, false);

            GameObject instanceTwo = Instantiate(equippableWeapon.shoulderObjectRight);
            instanceTwo.transform.SetParent(rootRight, false);


            WeaponShoulderMount shoulderMount = returnComponent.Get<WeaponShoulderMount>();
            shoulderMount.AddMountedObject(instance);
            shoulderMount.AddMountedObject(instanceTwo);

            return returnComponent;
        }

        return null;
    }

    /// <summary>
    /// Colours the four body parts and the four single weapon slots; internal weapons are neither
    /// coloured nor added to weaponColors.
    /// </summary>
    private void ColorizeParts() {
        // Starting from a new list keeps repeated calls from adding the same parts twice.
        weaponColors = new List<WeaponColor>();

        ColorizePart(playerBody.colorHead, mechProfile.body.headColor);
        ColorizePart(playerBody.colorTorso, mechProfile.body.torsoColor);
        ColorizePart(playerBody.colorArms, mechProfile.body.armsColor);
        ColorizePart(playerBody.colorLegs, mechProfile.body.legsColor);

        if (playerWeapon.weaponLeft != null) {
            ColorizePart(playerWeapon.weaponLeft.Get<WeaponColor>(), mechProfile.weapons.leftColor);
        }

        if (playerWeapon.weaponRight != null) {
            ColorizePart(playerWeapon.weaponRight.Get<WeaponColor>(), mechProfile.weapons.rightColor);
        }

        if (playerWeapon.weaponBack != null) {
            ColorizePart(playerWeapon.weaponBack.Get<WeaponColor>(), mechProfile.weapons.backColor);
        }
        
        if(playerWeapon.weaponShoulder != null) {
            ColorizePart(playerWeapon.weaponShoulder.Get<WeaponColor>(), mechProfile.weapons.shoulderColor);
        }
    }

    /// <summary>
    /// The list is rebuilt on every call, as in ColorizeParts, so it keeps no destroyed parts.
    /// </summary>
    public void ColorizeDummyParts() {
        weaponColors = new List<WeaponColor>();

        ColorizePart(playerBody.colorHead, mechProfile.body.headColor);
        ColorizePart(playerBody.colorTorso, mechProfile.body.torsoColor);
        ColorizePart(playerBody.colorArms, mechProfile.body.armsColor);
        ColorizePart(playerBody.colorLegs, mechProfile.body.legsColor);

        if (dummyLeftWeapon != null) {
            ColorizePart(dummyLeftWeapon.GetComponent<WeaponColor>(), mechProfile.weapons.leftColor);
        }

        if (dummyRightWeapon != null) {
            ColorizePart(dummyRightWeapon.GetComponent<WeaponColor>(), mechProfile.weapons.rightColor);
        }

        if (dummyBackWeapon != null) {
            ColorizePart(dummyBackWeapon.GetComponent<WeaponColor>(), mechProfile.weapons.backColor);
        }
        
        if(dummyShoulderWeapon != null) {
            ColorizePart(dummyShoulderWeapon.GetComponent<WeaponColor>(), mechProfile.weapons.shoulderColor);
        }
    }

    /// <summary>
    /// Only parts with a WeaponColor are added to the list, which Hit then iterates.
    /// </summary>
    private void ColorizePart(WeaponColor weaponColor, ColorProfile colorProfile) {
        if (weaponColor != null) {
            weaponColors.Add(weaponColor);
        }

        //light booster
        if (weaponColor != null) {
            // Every renderer of a coloured part is handed to the booster effect, but only when a
            // BoosterParticle was found during initialization.
            foreach(Renderer r in weaponColor.renderers) {
                if(playerParticles != null) {
                    playerParticles.ApplyBoosters(r.gameObject);
                }
            }
        }

        // A part with no colour profile is still added to the list and still gets boosters; it
        // just keeps its current colours.
        if (weaponColor != null && colorProfile != null) {
            weaponColor.Colorize(colorProfile.asArray);
        }
    }

    /// <summary>
    /// The base values must be set first, because speed, stability and deflection read them through
    /// the properties.
    /// </summary>
    private void CalculateStats() {
        baseHealth = GetBaseHealth();
        baseSpeed = GetBaseSpeed();
        baseStrength = GetBaseStrength();
        totalWeight = GetTotalWeight();

        speed = GetSpeed();
        stability = GetStability();
        deflection = GetDeflection();
    }

    /// <summary>
    /// Sums the four body parts; the base speed and base strength below are summed from the same
    /// four parts.
    /// </summary>
    private float GetBaseHealth() {
        float returnValue = 0;

        returnValue += mechProfile.body.head.baseHealth;
        returnValue += mechProfile.body.torso.baseHealth;
        returnValue += mechProfile.body.arms.baseHealth;
        returnValue += mechProfile.body.legs.baseHealth;

        return returnValue;
    }

    private float GetBaseSpeed() {
        float returnValue = 0;

        returnValue += mechProfile.body.head.baseSpeed;
        returnValue += mechProfile.body.torso.baseSpeed;
        returnValue += mechProfile.body.arms.baseSpeed;
        returnValue += mechProfile.body.legs.baseSpeed;

        return returnValue;
    }

    private float GetBaseStrength() {
        float returnValue = 0;

        returnValue += mechProfile.body.head.baseStrength;
        returnValue += mechProfile.body.torso.baseStrength;
        returnValue += mechProfile.body.arms.baseStrength;
        returnValue += mechProfile.body.legs.baseStrength;

        return returnValue;
    }

    /// <summary>
    /// Only weapons add weight, and it is read from the profile, so the default hand weapons that
    /// ApplyLoadout substitutes for empty hands add nothing. Null slots and null internal entries
    /// are skipped.
    /// </summary>
    private float GetTotalWeight() {
        float returnValue = 0;

        if (mechProfile.weapons.left != null) {
            returnValue += mechProfile.weapons.left.weight;
        }

        if (mechProfile.weapons.right != null) {
            returnValue += mechProfile.weapons.right.weight;
        }

        if (mechProfile.weapons.back != null) {
            returnValue += mechProfile.weapons.back.weight;
        }

        if (mechProfile.weapons.shoulder != null) {
            returnValue += mechProfile.weapons.shoulder.weight;
        }

        foreach(EquippableWeapon w in mechProfile.weapons.internals) {
            if (w != null) {
                returnValue += w.weight;
            }
        }

        return returnValue;
    }

    /// <summary>
    /// Example: with strength 100, weight 150 and base speed 20, the encumbrance is 50, the
    /// multiplier is 0.5 and the speed is 10. At weight 250 the multiplier would be -0.5, which is
    /// clamped to 0, and the floor then lifts the speed to 10% of base, or 2. With strength 0 and
    /// any positive weight, the division gives negative infinity, which is also clamped to 0 and
    /// then floored.
    /// </summary>
    private float GetSpeed() {
        float encumbrance = Mathf.Clamp(totalWeight - baseStrength, 0, Mathf.Infinity);
        float encumberedMultiplier = overweight ? (1 - encumbrance / baseStrength) : 1;
        encumberedMultiplier = Mathf.Clamp(encumberedMultiplier, 0, Mathf.Infinity);

        float minSpeedCapacity = 0.1f;
        float returnValue = baseSpeed * encumberedMultiplier;
        returnValue = Mathf.Clamp(returnValue, baseSpeed * minSpeedCapacity, Mathf.Infinity);

        return returnValue;
    }

    /// <summary>
    /// Half the sum of health and strength, scaled by 0.1: health 400 and strength 100 give 250 *
    /// 0.1 = 25.
    /// </summary>
    private float GetStability() {
        return (baseHealth + baseStrength) * 0.5f * 0.1f;
    }

    /// <summary>
    /// The poise threshold is half the maximum, so a stability of 25 gives 12.5.
    /// </summary>
    private float GetStabilityThreshold(float baseStability) {
        float stabilityRatio = 0.5f;

        return baseStability * stabilityRatio;
    }

    /// <summary>
    /// Example: health 400 and speed 20 give 210 / 25000 = 0.0084. The 0.25 cap is reached once the
    /// average of health and speed hits 6250, meaning their sum is 12500.
    /// </summary>
    private float GetDeflection() {
        float deflectionMax = 0.25f;
        float deflectionDivisor = 25000f;

        float returnValue = ((baseHealth + baseSpeed) * 0.5f) / deflectionDivisor;

        returnValue = Mathf.Clamp(returnValue, 0, deflectionMax);

        return returnValue;
    }

    /// <summary>
    /// Forwards a hit to every part recorded by the latest colour pass.
    /// </summary>
    public void Hit() {
        // Every entry gets Hit; ColorizePart adds no null entries.
        for(int i = 0; i < weaponColors.Count; i++) {
            weaponColors[i].Hit(); 
        }
    }
}
