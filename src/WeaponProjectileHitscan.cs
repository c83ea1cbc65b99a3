/*
 * Fires instant raycast shots and draws them as fading lines. FireCoroutine consumes one ammo,
 * then calls FireProjectile either every frame for duration seconds or projectilePerShot times
 * spaced by shotInterval, and keeps isFiring true through shotDelay. FireProjectile casts one ray
 * per origin, at the lock target when locked on and direct or along the origin's forward
 * otherwise. It draws a line for each ray and spawns damageFX at hits; afterwards only the last
 * damageable non-Floor hit takes damage, scaled by distance. Every line object stays in
 * renderedLines while it fades, so FireStop can remove them all at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WeaponProjectileHitscan : WeaponProjectile
{
    /// <summary>
    /// Given to each new LineRenderer by ColorizeLine.
    /// </summary>
    public Material lineMaterial;
    [Header("Hitscan")]
    public bool direct = true;
    public GameObject damageFX;

    /// <summary>
    /// True fires every frame for duration seconds; false fires projectilePerShot counted shots.
    /// </summary>
    public bool durationBased = true;
    public float duration = 1.0f;

    /// <summary>
    /// Rays reach distanceMax - 10, but falloff divides by the full distanceMax: at 100, rays stop
    /// at 90, a hit at 45 deals 0.55 of full damage, and one at 90 still deals 0.1.
    /// </summary>
    public float distanceMax = 100.0f;
    
    /// <summary>
    /// Fade time for every line, and the span over which width grows from lineSizeStart to
    /// lineSizeEnd.
    /// </summary>
    public float lineFadeDuration = 0.25f;
    public float lineSizeStart = 1.0f;
    public float lineSizeEnd = 2.0f;

    /// <summary>
    /// The literal text "null" turns the per-ray animation off; any other value is played.
    /// </summary>
    public string triggerAnim;
    /// <summary>
    /// Raised once per line when its fade ends; FireStop removes lines without raising it.
    /// </summary>
    public System.Action onProjectileDestroyed;

    protected List<GameObject> renderedLines;
    protected PlayerAnimation playerAnimation;

    public override void Initialize(WeaponBase baseWeapon)
    {
        base.Initialize(baseWeapon);

        playerAnimation = Utility.GetComponent<PlayerAnimation>(playerRoot);

        renderedLines = new List<GameObject>();
    }

    /// <summary>
    /// StopAllCoroutines halts the firing loop and every fade on this component, so lines left
    /// mid-fade would never be destroyed; the loop below removes them along with their material
    /// copies.
    /// </summary>
    public override void FireStop()
    {
        isFiring = false;

        StopAllCoroutines();

        // Always takes index 0 and removes it, emptying the list front to back.
        while (renderedLines.Count > 0)
        {
            Destroy(renderedLines[0].GetComponent<LineRenderer>().material);
            Destroy(renderedLines[0]);

            renderedLines.RemoveAt(0);
        }
    }

    protected override IEnumerator FireCoroutine()
    {
        // Ammo is consumed once per burst, whatever the number of rays, and skipped when there is
        // no WeaponAmmunition.
        if (Get<WeaponAmmunition>() != null) Get<WeaponAmmunition>().ConsumeAmmo();

        // FireProjectile itself casts from every origin, so the burst runs once and each step
        // flashes every origin.
        if (durationBased)
        {
            // ii grows by the frame time, so at 60 frames per second a duration of 1 fires about
            // 61 times, counting the pass at ii = 0.
            for (float ii = 0.0f; ii <= duration; ii+=Time.deltaTime)
            {
                // Indexes projectileParticle by origin count, so it needs at least one particle
                // per origin.
                for (int i = 0; i < projectileOrigin.Count; i++) projectileParticle[i].Play();

                FireProjectile();

                // Yielding a plain number resumes on the next frame.
                yield return ii;
            }
        }
        else
        {
            for (int ii = 0; ii < projectilePerShot; ii++)
            {
                for (int i = 0; i < projectileOrigin.Count; i++) projectileParticle[i].Play();

                FireProjectile();

                yield return new WaitForSeconds(shotInterval);
            }
        }

        // isFiring stays true until this pause after the last shot ends.
        yield return new WaitForSeconds(shotDelay);

        isFiring = false;
    }

    public override void FireProjectile()
    {
        // Overwritten for each origin whose ray hit something not tagged Floor, so with several
        // origins only the last such hit is damaged, and only once.
        GameObject collidedObject = null;
        float fireDistance = 0.0f;

        if (Get<WeaponLogic>().isLockedOn && direct)
        {
            for (int i = 0; i < projectileOrigin.Count; i++)
            {
                // Runs for each origin, so a multi-origin weapon restarts the animation per ray in
                // one call.
                if (triggerAnim != "null")
                {
                    playerAnimation.PlayOverrideableAnimation(triggerAnim);
                }

                // This rotation stays on the origin until the unlocked branch resets it.
                projectileOrigin[i].LookAt(Get<WeaponLogic>().lockTarget.transform);

                RaycastHit hit;

                // Normalized, so the miss line below ends distanceMax - 10 from the origin.
                Vector3 relativeTargetVector = (Get<WeaponLogic>().lockTarget.transform.position -
                                               projectileOrigin[i].position).normalized;

                // The ray reaches distanceMax - 10, the same length as the miss line.
                if (Physics.Raycast(projectileOrigin[i].position, relativeTargetVector, out hit, distanceMax - 10.0f))
                {
                    // Floor hits draw a line and effect but are left out of damage; other hits
                    // count only when their PlayerHealth can take damage.
                    if (hit.collider.gameObject.tag != "Floor")
                    {
                        PlayerHealth hitHealth = hit.collider.gameObject.GetComponent<PlayerHealth>();

                        if (hitHealth != null && hitHealth.CanTakeDamage)
                        {
                            StartCoroutine(RenderLine(projectileOrigin[i].position, hit.point, lineFadeDuration));

                            // The effect takes the shooter's rotation, not the surface normal.
                            GameObject effect = Instantiate(
                                damageFX, hit.point,
                                playerRoot.transform.rotation);

                            // The spawned effect, not the damageFX prefab, takes the weapon's colors.
                            if (effect.GetComponent<WeaponColor>())
                            {
                                effect.GetComponent<WeaponColor>()
                                    .Colorize(baseWeapon.gameObject.GetComponent<WeaponColor>().colorScheme);
                            }
                        }
                        else
                        {
                            // A non-Floor collider without damageable health draws the full-length
                            // miss line, running past the point where the ray stopped.
                            StartCoroutine(RenderLineMiss(projectileOrigin[i].position,
                                projectileOrigin[i].position + (relativeTargetVector * (distanceMax - 10.0f)),
                                lineFadeDuration));
                        }
                    }
                    else
                    {
                        StartCoroutine(RenderLine(projectileOrigin[i].position, hit.point, lineFadeDuration));

                        GameObject effect = Instantiate(
                            damageFX, hit.point,
                            playerRoot.transform.rotation);

                        if (effect.GetComponent<WeaponColor>())
                        {
                            effect.GetComponent<WeaponColor>()
                                .Colorize(baseWeapon.gameObject.GetComponent<WeaponColor>().colorScheme);
                        }
                    }
                }
                else
                {
                    StartCoroutine(RenderLineMiss(projectileOrigin[i].position,
                        projectileOrigin[i].position + (relativeTargetVector * (distanceMax - 10.0f)),
                        lineFadeDuration));
                }

                // A missed ray leaves hit at its default, with a null collider, so it records
                // nothing.
                if (hit.collider != null && hit.collider.gameObject.tag != "Floor")
                {
                    collidedObject = hit.collider.gameObject;
                    fireDistance = Vector3.Distance(hit.point, projectileOrigin[i].position);
                }
            }
        }
        else
        {
            for (int i = 0; i < projectileOrigin.Count; i++)
            {
                if (triggerAnim != "null")
                {
                    playerAnimation.PlayOverrideableAnimation(triggerAnim);
                }

                // Clears any LookAt left by a locked shot, so forward matches the origin's parent
                // again.
                projectileOrigin[i].localRotation = Quaternion.identity;

                RaycastHit hit;

                if (Physics.Raycast(projectileOrigin[i].position, projectileOrigin[i].forward, out hit,
                    distanceMax - 10.0f))
                {
                    if (hit.collider.gameObject.tag != "Floor")
                    {
                        PlayerHealth hitHealth = hit.collider.gameObject.GetComponent<PlayerHealth>();

                        if (hitHealth != null && hitHealth.CanTakeDamage)
                        {
                            StartCoroutine(RenderLine(projectileOrigin[i].position, hit.point, lineFadeDuration));

                            GameObject effect = Instantiate(
                                damageFX, hit.point,
                                playerRoot.transform.rotation);

                            if (effect.GetComponent<WeaponColor>())
                            {
                                effect.GetComponent<WeaponColor>()
                                    .Colorize(baseWeapon.gameObject.GetComponent<WeaponColor>().colorScheme);
                            }
                        }
                        else
                        {
                            StartCoroutine(RenderLineMiss(projectileOrigin[i].position,
                                projectileOrigin[i].position + (projectileOrigin[i].forward * (distanceMax - 10.0f)),
                                lineFadeDuration));
                        }
                    }
                    else
                    {
                        StartCoroutine(RenderLine(projectileOrigin[i].position, hit.point, lineFadeDuration));

                        GameObject effect = Instantiate(
                            damageFX, hit.point,
                            playerRoot.transform.rotation);

                        if (effect.GetComponent<WeaponColor>())
                        {
                            effect.GetComponent<WeaponColor>()
                                .Colorize(baseWeapon.gameObject.GetComponent<WeaponColor>().colorScheme);
                        }
                    }
                }
                else
                {
                    StartCoroutine(RenderLineMiss(projectileOrigin[i].position,
                        projectileOrigin[i].position + (projectileOrigin[i].forward * (distanceMax - 10.0f)),
                        lineFadeDuration));
                }

                if (hit.collider != null && hit.collider.gameObject.tag != "Floor")
                {
                    collidedObject = hit.collider.gameObject;
                    fireDistance = Vector3.Distance(hit.point, projectileOrigin[i].position);
                }
            }
        }

        if (collidedObject != null)
        {
            PlayerHealth hitHealth = collidedObject.GetComponent<PlayerHealth>();

            if (hitHealth != null && hitHealth.CanTakeDamage)
            {
                // Linear falloff: 1 at the muzzle and 0 at distanceMax; see distanceMax for worked
                // values.
                float distanceMultiplier = 1.0f - (fireDistance / distanceMax);

                // Damage is applied only through PlayerNetwork on the shooter; without it the shot
                // is purely visual.
                PlayerNetwork playerNetwork = playerRoot.GetComponent<PlayerNetwork>();

                if (playerNetwork != null)
                {
                    // The hit direction is the shooter's facing, not the ray's direction.
                    playerNetwork.Engine.OnRangeAttackConnect(
                        playerRoot,                                  // Attacker
                        collidedObject,                              // Defender
                        healthDamagePerProjectile * distanceMultiplier,      // Health Damage
                        stabilityDamagePerProjectile * distanceMultiplier,   // Stability Damage
                        knockbackPerProjectile * distanceMultiplier,         // Knockback
                        playerRoot.transform.forward);               // Hit Direction
                }
            }
        }
    }

    protected virtual void ColorizeLine(LineRenderer lineRenderer)
    {
        lineRenderer.material = lineMaterial;
        lineRenderer.numCapVertices = 6;

        // With projectileUseWeaponColor set, the line takes entry 4 of the weapon's color scheme;
        // otherwise it keeps lineMaterial's color.
        if (Get<WeaponColor>() != null && projectileUseWeaponColor)
        {
            if (Get<WeaponColor>() != null)
            {
                lineRenderer.material.color = Get<WeaponColor>().colorScheme[4];
            }
        }
    }

    /// <summary>
    /// Draws one straight line from start to end and fades it over time seconds: width moves from
    /// lineSizeStart to lineSizeEnd, the _TintColor alpha drops to 0, and the texture scrolls. With
    /// time 0.25 and sizes 1 to 2, the line is 1.5 wide with half its alpha after 0.125 seconds. A
    /// time of 0 or less skips the loop and ends at once.
    /// </summary>
    public IEnumerator RenderLine(Vector3 start, Vector3 end, float time)
    {
        GameObject line = new GameObject();
        line.name = gameObject.name + " shot";

        renderedLines.Add(line);

        LineRenderer lineRenderer = line.AddComponent<LineRenderer>();

        ColorizeLine(lineRenderer);

        lineRenderer.SetPosition(0, start);
        lineRenderer.SetPosition(1, end);

        float elapsedTime = 0.0f;
        float offset = 0.0f;

        float startingSize = lineSizeStart;
        float targetSize = lineSizeEnd;

        // Both colors share the material's RGB from ColorizeLine; only alpha changes, from its
        // current value to 0.
        Color startingColor = new Color(lineRenderer.material.color.r, lineRenderer.material.color.g,
            lineRenderer.material.color.b, lineRenderer.material.color.a);

        Color currentColor = startingColor;

        Color targetColor = new Color(lineRenderer.material.color.r, lineRenderer.material.color.g,
            lineRenderer.material.color.b, 0.0f);

        while (elapsedTime < time)
        {
            lineRenderer.widthMultiplier =
                Mathf.Lerp(startingSize, targetSize, (elapsedTime / time));

            currentColor = Color.Lerp(startingColor, targetColor, (elapsedTime / time));

            lineRenderer.material.SetColor("_TintColor", currentColor);

            // The offset falls by one unit per second of play, scrolling the texture along the
            // line.
            offset -= Time.deltaTime;

            lineRenderer.material.mainTextureOffset = new Vector2(offset, 1f);

            elapsedTime += Time.deltaTime;

            // Waits one frame per step.
            yield return true;
        }

        // Sets the final values, since the loop stops before reaching t = 1.
        lineRenderer.widthMultiplier = targetSize;
        lineRenderer.material.SetColor("_TintColor", targetColor);

        // Removed from the list before destruction, so FireStop never touches a destroyed object.
        renderedLines.Remove(line);
        Destroy(lineRenderer.material);
        Destroy(line);

        if (onProjectileDestroyed != null)
        {
            onProjectileDestroyed();
        }
    }

    /// <summary>
    /// Same fade as RenderLine, used for rays that reached nothing damageable.
    /// </summary>
    public IEnumerator RenderLineMiss(Vector3 start, Vector3 end, float time)
    {
        GameObject line = new GameObject();
        line.name = gameObject.name + " shot";

        renderedLines.Add(line);

        LineRenderer lineRenderer = line.AddComponent<LineRenderer>();

        ColorizeLine(lineRenderer);

        lineRenderer.SetPosition(0, start);
        lineRenderer.SetPosition(1, end);

        float elapsedTime = 0.0f;

        float offset = 0.0f;

        float startingSize = lineSizeStart;
        float targetSize = lineSizeEnd;

        Color startingColor = new Color(lineRenderer.material.color.r, lineRenderer.material.color.g,
            lineRenderer.material.color.b, lineRenderer.material.color.a);

        Color currentColor = startingColor;

        Color targetColor = new Color(lineRenderer.material.color.r, lineRenderer.material.color.g,
            lineRenderer.material.color.b, 0.0f);

        // The only change from RenderLine: the end vertex color is set to the transparent target.
        lineRenderer.endColor = targetColor;

        while (elapsedTime < time)
        {
            lineRenderer.widthMultiplier =
                Mathf.Lerp(startingSize, targetSize, (elapsedTime / time));

            currentColor = Color.Lerp(startingColor, targetColor, (elapsedTime / time));

            lineRenderer.material.SetColor("_TintColor", currentColor);

            offset -= Time.deltaTime;

            lineRenderer.material.mainTextureOffset = new Vector2(offset, 1f);

            elapsedTime += Time.deltaTime;

            yield return true;
        }

        lineRenderer.widthMultiplier = targetSize;
        lineRenderer.material.SetColor("_TintColor", targetColor);

        renderedLines.Remove(line);
        Destroy(lineRenderer.material);
        Destroy(line);

        if (onProjectileDestroyed != null)
        {
            onProjectileDestroyed();
        }
    }
}
