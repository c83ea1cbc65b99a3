/*
 * Holds the firing port and particle that a shoulder mount registers.
 */
using UnityEngine;

public class WeaponShoulderObject : MonoBehaviour
{
    public Transform firingPort;
    public ParticleSystem firingParticle;
}
