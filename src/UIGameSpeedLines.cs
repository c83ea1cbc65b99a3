/*
 * Turns speed-line particle emission on while the linked mech's booster reports boosting and off
 * otherwise, checked each LateUpdate.
 */
using UnityEngine;

public class UIGameSpeedLines : MonoBehaviour
{
    public UIGameCamera gameCamera;
	public ParticleSystem particleSystem;

	private BoosterParticle boosterParticle;
	private ParticleSystem.EmissionModule particleSystemEmission;

	void Start()
	{
		particleSystemEmission = particleSystem.emission;
	}

    public void Initialize(GameObject rootTarget)
    {
	    boosterParticle = rootTarget.GetComponent<BoosterParticle>();
		// Without a BoosterParticle on the target, LateUpdate leaves the emission as it is.
		if(boosterParticle == null)
		{
			Debug.LogError("boosterParticle cannot be null.");
		}
    }

	void LateUpdate()
	{
		if(boosterParticle == null)
		{
			return;
		}

		if(boosterParticle.boosting == true)
		{
			particleSystemEmission.enabled = true;
		}
		else
		{
			particleSystemEmission.enabled = false;
		}
	}
}
