/*
 * Builds a posed mech display that cannot be played, from a MechProfile. LoadProfile sets the
 * loadout up as a dummy and colours it, then either flares or destroys the boosters, moves the
 * model's descendants onto the "3DObjects" layer, clears weapon trails and, if applyPoses is set,
 * sends a randomly chosen pose to the animator. Start loads the loadout's own preset only when
 * forceUsePreset is set; otherwise another component has to call LoadProfile.
 */
using UnityEngine;
using Game;

public class DummyMechPreview : MonoBehaviour
{
    public const int LosePoseIndex = -1;
    public const int ArcadePoseIndex = 1000;
    
	public BoosterParticle boosterParticle;
	public PlayerLoadout playerLoadout;
	public Animator animator;
	
	[Header("Poses")]
	public bool enableBoosters;
    public bool mirrorPose;
    /// <summary>
    /// Paired with poseIndices by array position, not by pose value; it may be shorter than
    /// poseIndices.
    /// </summary>
    public Vector3[] poseRotationModifier;
	
	[Header("Pose Indices")]
	public int[] poseIndices;
    public bool applyPoses = true;

    private void Start()
	{
		if (playerLoadout.forceUsePreset)
		{
			LoadProfile(playerLoadout.preset.ToMechProfile());
		}
	}
	
	public void LoadProfile(MechProfile mechProfile)
	{
		playerLoadout.InitializeAsDummy(mechProfile);
		playerLoadout.ColorizeDummyParts();
		
		if (enableBoosters)
		{
			boosterParticle.boosting = true;
			boosterParticle.FlareBoosters(Vector3.zero);
		}
		else
		{
			boosterParticle.DestroyBoosters();
		}
		
		SetLayers(gameObject);
		DisableWeaponTrails();
        if (applyPoses)
        {
            // The random position picks both the pose and its rotation. Example: poseIndices {2,
            // 5, 7} with two rotation entries; position 2 plays pose 7 and leaves the rotation as
            // it was.
            int index = poseIndices.RandomIndex();
			SetPose(poseIndices[index]);
            if (poseRotationModifier.IsValidIndex(index))
            {
                animator.gameObject.transform.localEulerAngles = poseRotationModifier[index];
            }
        }
	}
	
	public void SetPose(int index)
	{
		animator.SetInteger("index", index);
        animator.SetBool("mirror", mirrorPose);
		animator.SetTrigger("transition");
	}

	/// <summary>
	/// Recurses through all descendants of obj but leaves obj's own layer unchanged.
	/// </summary>
	private void SetLayers(GameObject obj)
	{
		for (int i = 0; i < obj.transform.childCount; i++) 
        {
            Transform child = obj.transform.GetChild(i);
			child.gameObject.layer = LayerMask.NameToLayer("3DObjects");
            SetLayers(child.gameObject);
        }
	}

	private void DisableWeaponTrails()
	{
		MeleeWeaponTrail[] trails = gameObject.GetComponentsInChildren<MeleeWeaponTrail>();
		foreach (MeleeWeaponTrail trail in trails)
		{
			trail.SetToClear();
		}
	}
}
