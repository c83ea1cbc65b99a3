/*
 * Base for per-map effects; ApplyMapEffects does nothing unless a subclass overrides it.
 */
using UnityEngine;

public class MapEffect : MonoBehaviour
{
    public virtual void ApplyMapEffects()
    {

    }
}
