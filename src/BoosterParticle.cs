/*
 * Controls booster particle effects on a body. ApplyBoosters collects the body's child particle
 * systems whose names contain boosterName, and FlareBoosters plays them. FixedUpdate shrinks each
 * system's start size back toward a floor and derives speed and lifetime from that size.
 * DestroyBoosters removes the collected objects and empties the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoosterParticle : MonoBehaviour
{
    [Header("Particles")]
    public string boosterName;
    public List<ParticleSystem> boosterParticles;
    public List<ParticleSystem> quickBoostParticles;

    [Header("Hit Particles")]
    public ParticleSystem fxHit;
    public ParticleSystem fxHitHeavy;
    public ParticleSystem fxHitBreak;
    public ParticleSystem fxBlock;
    public ParticleSystem fxBlockBreak;
    public ParticleSystem fxParry;

    public float baseBoosterSize = 10f;
    public float boosterFlareSize = 1f;

    bool canUpdateDirection = true;

    [Header("Particle Settings")]
    public float boostMultiplier;
    [HideInInspector]
    public bool boosting = false;

    public void DestroyBoosters()
    {
        for (int i = 0; i < boosterParticles.Count; i++)
        {
            Destroy(boosterParticles[i].gameObject);
        }

        // Clearing stops FixedUpdate and FlareBoosters from reaching systems that were just
        // destroyed.
        boosterParticles.Clear();


    }

    public void ApplyBoosters(GameObject bodyObject)
    {
        ParticleSystem[] childParticles = bodyObject.GetComponentsInChildren<ParticleSystem>();

        foreach (ParticleSystem ps in childParticles)
        {
            // Matching is by substring, so any child whose name merely contains boosterName is
            // taken; a second call adds the same systems to the list again.
            if (ps.gameObject.name.Contains(boosterName))
            {
                boosterParticles.Add(ps);
            }
        }
    }

    public void FlareBoosters(Vector3 moveDir)
    {
        canUpdateDirection = false;

        for (int i = 0; i < boosterParticles.Count; i++)
        {
            boosterParticles[i].Play();
        }

        if (quickBoostParticles.Count > 0)
        {
            quickBoostParticles[0].Play();
        }
    }



    void FixedUpdate()
    {
        for (int i = 0; i < boosterParticles.Count; i++)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the size falls by 500
            // per second until it reaches the floor.
            boosterParticles[i].startSize -= Time.deltaTime * 500;
            boosterParticles[i].startSize = Mathf.Clamp(boosterParticles[i].startSize, GetBoosterBaseSize(), 9001f);
            // Speed and lifetime follow size: at a base size of 10 the speed is 25 and the
            // lifetime 2.5 seconds.
            boosterParticles[i].startSpeed = (boosterParticles[i].startSize * 2.5f);
            boosterParticles[i].startLifetime = (boosterParticles[i].startSize * .25f);
        }
    }

    float GetBoosterBaseSize()
    {
        if (boosting)
        {
            // With a boostMultiplier of 2 the floor doubles from 10 to 20, so flames stay larger
            // while boosting.
            return baseBoosterSize * boostMultiplier;
        }
        else
        {
            return baseBoosterSize;
        }
    }
}
