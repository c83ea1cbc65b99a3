/*
 * Grows and recolours an explosion over lifeTime seconds, then removes it, damaging players it
 * touches along the way. Start sets the starting scale and tint, fixes the wave particles at the
 * end size, and starts the core and blast emitters for lifeTime. Update advances the timer and
 * blends scale, tint and particle sizes. When the timer reaches lifeTime, Destruct stops damage
 * and destroys the object one second later. OnTriggerStay passes hits on to the player's network
 * engine.
 */
using UnityEngine;
using System.Collections;

public class SlowExplosion : MonoBehaviour
{
    public Renderer renderer;

    public ParticleSystem particleCore;
    private ParticleSystem.MainModule particleCoreMain;

    public ParticleSystem particleBlast;
    private ParticleSystem.MainModule particleBlastMain;

    public ParticleSystem particleWave;
    private ParticleSystem.MainModule particleWaveMain;

    public Color startColor;
    public Color currentColor;
    public Color endColor;

    public float startScale = 1;
    public float currentScale = 1;
    public float endScale = 60;

    public float lifeTime = 3;
    public float healthDamage = 10;
    public float stabilityDamage = 10;
    public float knockback = 1000;    
    private float lifeTimer = 0f;

    private bool isAlive = true;

    private void Start()
    {
        currentScale = startScale;
        currentColor = startColor;

        transform.localScale = new Vector3(currentScale, currentScale, currentScale);
        renderer.material.SetColor("_TintColor", currentColor);

        particleWaveMain = particleWave.main;
        particleWaveMain.startSize = endScale;

        particleCoreMain = particleCore.main;
        particleCoreMain.duration = lifeTime;
        particleCore.Play();

        particleBlastMain = particleBlast.main;
        particleBlastMain.duration = lifeTime;
        particleBlast.Play();
    }

    private void Update()
    {
        if (lifeTimer < lifeTime)
        {
            lifeTimer += Time.deltaTime;
        }
        else
        {
            // This branch runs on every frame after the timer ends, so Destruct is started once
            // per frame until the destruction happens.
            StartCoroutine(Destruct());
        }

        // lifeTimer / lifeTime is the blend factor. With the defaults 1, 60 and 3, at lifeTimer
        // 1.5 the scale is 1 + 59 * 0.5 = 30.5. Lerp clamps the factor at 1, so the last frame's
        // overshoot cannot grow past endScale.
        currentScale = Mathf.Lerp(startScale, endScale, lifeTimer / lifeTime);
        currentColor = Color.Lerp(startColor, endColor, lifeTimer / lifeTime);
        transform.localScale = new Vector3(currentScale, currentScale, currentScale);

        particleCoreMain.startSize = currentScale;
        // Blast particles start at twice the sphere's current scale.
        particleBlastMain.startSize = currentScale * 2;

        renderer.material.SetColor("_TintColor", currentColor);
    }

    private IEnumerator Destruct()
    {
        isAlive = false;
        yield return new WaitForSeconds(1);
        Destroy(gameObject);
    }
    
    private void OnTriggerStay(Collider collider)
    {
        // After Destruct begins, the explosion deals no damage during its last second.
        if (!isAlive)
            return;

        if (collider.GetComponent<PlayerHealth>() != null)
        {
            PlayerHealth health = collider.GetComponent<PlayerHealth>();
            if (health.CanTakeDamage)
            {
                // The knockback direction is the raw offset from the explosion centre to the
                // player, not normalized here.
                Vector3 direction = collider.transform.position - transform.position;
                PlayerNetwork network = collider.GetComponent<PlayerNetwork>();

                // OnTriggerStay runs on each physics step while the collider overlaps, so only
                // CanTakeDamage stops repeated hits. The attacker argument is null.
                network.Engine.OnRangeAttackConnect(null, collider.gameObject, healthDamage, stabilityDamage, knockback, direction);
            }
        }
    }
}
