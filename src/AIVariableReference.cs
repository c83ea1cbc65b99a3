using UnityEngine;

/// <summary>
/// AI tuning for each computer level, read by BaseAI when a computer player starts.
/// </summary>
public class AIVariableReference : ScriptableObject
{
	[Tooltip("One entry per computer level, in ComputerLevel order starting at Easy.")]
	public AIType[] aiTypes;

	/// <summary>
	/// Levels beyond the list use its last entry; None uses the first.
	/// </summary>
	public AIType GetActiveAIType(ComputerLevel computerLevel)
	{
		return aiTypes[Mathf.Clamp((int)computerLevel, 0, aiTypes.Length - 1)];
	}

	/// <summary>
	/// Chances are fractions from 0 to 1, compared with Random.value; distances are in world units.
	/// </summary>
	[System.Serializable]
	public class AIType
	{
		public float delayBeforeActions = 0.25f;
		public float rangedChance = 0.25f;
		public float trickChance = 0.25f;
		public float reactionChance = 0.25f;
		public float flubChance = 0.25f;
		public float preferredMeleeDistance = 30f;
		public float perferredRangedDistance = 75f;
		public float preferredMissileDistance = 120f;
		[Tooltip("A dormant computer never attacks or dodges.")]
		public bool forceDormant;
	}
}
