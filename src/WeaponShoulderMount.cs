/*
 * Attaches extra launcher objects to a weapon so that they fire and take colour along with it.
 * Initialize caches the weapon's WeaponProjectile and WeaponColor. AddMountedObject registers a
 * launcher's firing port and particle with the projectile component, merges its coloured parts
 * into the colour component's lists, and records the object. DestroyAllMountedObjects destroys
 * every recorded object.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponShoulderMount : WeaponComponent
{
    private WeaponProjectile projectile;
    private WeaponColor color;

    public List<GameObject> mountedObjects;

    public override void Initialize(WeaponBase baseWeapon)
    {
        base.Initialize(baseWeapon);

        projectile = Get<WeaponProjectile>();
        color = Get<WeaponColor>();
    }

    /* This method clears all mounted launchers when you switch weapons. */
    public void DestroyAllMountedObjects()
    {
        // Only the objects are destroyed. Their entries remain in mountedObjects and in the
        // projectile and colour lists.
        for (int i = 0; i < mountedObjects.Count; i++)
        {
            Destroy(mountedObjects[i]);
        }
    }

    /* This method adds a new component to the list of mounted objects, and sets up it's projectile and Color.
     *
     */
    public void AddMountedObject(GameObject mountedObject)
    {
        WeaponShoulderObject shoulderObject = mountedObject.GetComponent<WeaponShoulderObject>();
        if (shoulderObject != null)
        {
            // Port and particle are each added only when set, so the two lists grow independently.
            if (projectile != null)
            {
                if (shoulderObject.firingPort != null)
                    projectile.projectileOrigin.Add(shoulderObject.firingPort);
                if (shoulderObject.firingParticle != null)
                    projectile.projectileParticle.Add(shoulderObject.firingParticle);
            }

            // Colours are merged only for objects with a WeaponShoulderObject, but every object is
            // still recorded below.
            AddRenderers(mountedObject);
        }

        mountedObjects.Add(mountedObject);
    }

    /// <summary>
    /// Appends the mounted object's renderers, particles, accent and glow targets, and trails to
    /// the weapon's WeaponColor, so later colourize calls reach them too. An object without a
    /// WeaponColor adds nothing.
    /// </summary>
    private void AddRenderers(GameObject obj)
    {
        // Get these because their Start will not be called. (IIRC)
        if (color == null)
            color = GetComponent<WeaponColor>();

        WeaponColor objColor = obj.GetComponent<WeaponColor>();
        if (objColor == null)
            return;

        for (int i = 0; i < objColor.renderers.Count; i++)
        {
            color.renderers.Add(objColor.renderers[i]);
        }
        for (int i = 0; i < objColor.particles.Count; i++)
        {
            color.particles.Add(objColor.particles[i]);
        }
        for (int i = 0; i < objColor.addAccent.Count; i++)
        {
            color.addAccent.Add(objColor.addAccent[i]);
        }
        for (int i = 0; i < objColor.addGlow.Count; i++)
        {
            color.addGlow.Add(objColor.addGlow[i]);
        }
        for (int i = 0; i < objColor.trails.Count; i++)
        {
            color.trails.Add(objColor.trails[i]);
        }
    }
}
