/*
 * Assembles a mech's visible body from a MechProfile onto this character's skeleton. Initialize
 * first collects every descendant transform whose name ends in boneSuffix. It then destroys
 * previously loaded parts and boosters and instantiates the torso, head, arms and legs, parenting
 * their meshes under bodyPartsRoot. Each skinned mesh is rebound to the collected bones by name,
 * and thruster particles and hands are moved onto matching bones. The WeaponColor found in each
 * part is kept in the matching color field, and that is what the next load destroys.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerBodyParts : MonoBehaviour 
{
    #region Attributes
    [Header("Bones")]
    public string boneSuffix;
    public string thrusterName;
    public Transform boneSpine;
    public Transform boneRoot;

    public Transform bodyPartsRoot;

    [HideInInspector]
    public WeaponColor colorHead;
    [HideInInspector]
    public WeaponColor colorTorso;
    [HideInInspector]
    public WeaponColor colorArms;
    [HideInInspector]
    public WeaponColor colorLegs;

    [HideInInspector]
    public Transform handL;
    [HideInInspector]
    public Transform handR;

    private List<Transform> bones;

    private BoosterParticle playerParticle;
    #endregion

    public void Initialize(MechProfile mechProfile)
    {
        // A fresh list is made on each call, so reinitializing does not duplicate bones.
        bones = new List<Transform>();
        playerParticle = Utility.GetComponent<BoosterParticle>(gameObject);
        FindBones(transform);
        LoadBodyParts(mechProfile);
    }

    #region Bone Methods
    /// <summary>
    /// Returns the first collected bone with exactly that name, or null if none matches; before
    /// Initialize the list is unset.
    /// </summary>
    public Transform GetBone(string name)
    {
        Transform bone = null;

        foreach (Transform b in bones)
        {
            if (b.name == name)
            {
                bone = b;
                break;
            }
        }

        return bone;
    }
    #endregion

    #region Private/Hidden Methods
    private void LoadBodyParts(MechProfile mechProfile)
    {
        // Unload existing body parts
        UnloadBodyParts();

        // Load player bodyparts
        playerParticle.DestroyBoosters();

        // Only the torso's result is used, to pass the quick-boost particles to the WeaponColor on
        // its mesh object.
        BodyPart torso  = ApplyPart(mechProfile.body.torso,  boneRoot, ref colorTorso);

        WeaponColor color = torso.bodyPartObject.GetComponent<WeaponColor>();

        // Quick-boost particles join the torso's colour set only when its mesh object carries a
        // WeaponColor.
        if (color != null)
        {
            for (int i = 0; i < playerParticle.quickBoostParticles.Count; i++)
            {
                color.particles.Add(playerParticle.quickBoostParticles[i]);                
            }
        }
        
        // Head and arms use the spine bone as the mesh root, while torso and legs use the root
        // bone.
        ApplyPart(mechProfile.body.head, boneSpine, ref colorHead);
        ApplyPart(mechProfile.body.arms, boneSpine, ref colorArms);
        ApplyPart(mechProfile.body.legs, boneRoot,  ref colorLegs);
    }

    private void UnloadBodyParts()
    {
        // Each slot is destroyed only if it is set. Hands are destroyed on their own because
        // TransferHands parents them to the shared skeleton bones, which outlive the part objects.
        if (colorHead != null)
        {
            Destroy(colorHead.gameObject);
        }

        if (colorTorso != null)
        {
            Destroy(colorTorso.gameObject);
        }

        if (colorArms != null)
        {
            Destroy(colorArms.gameObject);
        }

        if (colorLegs != null)
        {
            Destroy(colorLegs.gameObject);
        }

        if (handL != null)
        {
            Destroy(handL.gameObject);
        }

        if (handR != null)
        {
            Destroy(handR.gameObject);
        }
    }

    private void FindBones(Transform rootTransform)
    {
        // A depth-first walk over all descendants; the root transform itself is never tested.
        for (int i = 0; i < rootTransform.childCount; i++)
        {
            Transform bone = rootTransform.GetChild(i);
            if (bone.name.EndsWith(boneSuffix))
            {
                bones.Add(bone);
            }

            FindBones(bone);
        }
    }

    private BodyPart ApplyPart(EquippableBody bodyPart, Transform rootBone, ref WeaponColor color)
    {
        return ApplyPart(bodyPart.equippablePrefab, rootBone, ref color);
    }

    private BodyPart ApplyPart(GameObject partObject, Transform rootBone, ref WeaponColor color)
    {
        // The whole prefab is instantiated, but only its bodyPartObject is kept; the wrapper is
        // destroyed at the end.
        GameObject emptyObj             = Instantiate(partObject);
        // Written through the reference even when the part has no BodyPart, so the slot always
        // names what the next unload destroys.
        color                           = emptyObj.GetComponentInChildren<WeaponColor>();
        BodyPart bodyPart               = emptyObj.GetComponent<BodyPart>();

        if (bodyPart != null)
        {
            // Parent body part object
            GameObject bodyObj = bodyPart.bodyPartObject;
            // With worldPositionStays false, the part keeps its local transform, now relative to
            // bodyPartsRoot.
            bodyObj.transform.SetParent(bodyPartsRoot, false);

            // Get weapon color
            WeaponColor wColor = bodyObj.GetComponent<WeaponColor>();

            // Get skinned mesh renderer
            SkinnedMeshRenderer smRenderer = bodyObj.GetComponent<SkinnedMeshRenderer>();
            if (smRenderer != null)
            {
                smRenderer.rootBone = rootBone;
                ApplyBones(smRenderer, wColor);
            }
            
            // Map hands
            if (bodyPart.handL != null)
            {
                handL = bodyPart.handL;
                // Hands are moved after ApplyBones, so the search runs over the remapped skeleton
                // bones rather than the part's own.
                TransferHands(handL, smRenderer);
            }

            if (bodyPart.handR != null)
            {
                handR = bodyPart.handR;
                TransferHands(handR, smRenderer);
            }

            // The wrapper is destroyed only after the mesh object has been reparented out of it.
            Destroy(emptyObj);
        }

        return bodyPart;
    }

    private void ApplyBones(SkinnedMeshRenderer skinnedMeshRenderer, WeaponColor weaponColor)
    {
        // Assign bone objects
        Transform[] boneObj = new Transform[skinnedMeshRenderer.bones.Length];

        // Match the new bones to the player's bones by name
        for (int i = 0; i < skinnedMeshRenderer.bones.Length; i++)
        {
            // Bones are matched by name. With duplicate names the last collected bone wins, and
            // slots with no match stay null.
            for (int j = 0; j < bones.Count; j++)
            {
                Transform go = skinnedMeshRenderer.bones[i];
                if (go.name == bones[j].name)
                {
                    boneObj[i] = bones[j];
                }
            }
        }

        // Runs before the bone array is replaced, while it still holds the part's own bones, whose
        // children include its thrusters.
        FindThrusters(skinnedMeshRenderer.bones, weaponColor);

        // Apply new bones
        skinnedMeshRenderer.bones = boneObj;
    }

    private void FindThrusters(Transform[] bones, WeaponColor weaponColor)
    {
        for (int i = 0; i < bones.Length; i++)
        {
            ParticleSystem[] thrusters = bones[i].GetComponentsInChildren<ParticleSystem>();
            for (int j = 0; j < thrusters.Length; j++)
            {
                // Check for Thruster in name
                if (thrusters[j].name.Contains(thrusterName))
                {
                    // Find Bone to parent to
                    Transform attachBone = GetBone(thrusters[j].transform.parent.name);
                    // The thruster moves onto the player bone that shares its current parent's
                    // name; if no bone matches, it stays on the part.
                    if (attachBone != null)
                    {
                        thrusters[j].transform.SetParent(attachBone, false);
                        playerParticle.boosterParticles.Add(thrusters[j]);
                        // A part's object without a WeaponColor leaves its thrusters uncoloured.
                        if (weaponColor != null)
                        {
                            weaponColor.particles.Add(thrusters[j]);
                        }
                    }
                }
            }
        }
    }

    private void TransferHands(Transform hand, SkinnedMeshRenderer skin)
    {
        string emptyName = hand.parent.name;

        // A null skin skips the search and leaves the hand where it is.
        for (int i = 0; skin != null && i < skin.bones.Length; i++)
        {
            // Null slots are bones that ApplyBones could not match by name.
            if (skin.bones[i] != null && skin.bones[i].name == emptyName)
            {
                hand.SetParent(skin.bones[i], false);
                return;
            }
        }
    }
    #endregion
}
