using UnityEngine;

public class AutodestroyParticle : MonoBehaviour
{
    ParticleSystem ps;
    float delayTimer;

    // Start is called before the first frame update
    void Start()
    {
        ps = GetComponent<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {
        if (delayTimer < 1f)
        {
            delayTimer += Time.deltaTime;
        }

        // The one-second wait stops deletion before the system has emitted its first particles.
        if (delayTimer >= 1f && ps.particleCount < 1) 
        {
            Destroy(gameObject);
        }
    }
}
