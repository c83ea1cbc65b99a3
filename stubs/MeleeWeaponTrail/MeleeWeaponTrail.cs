// Stand-in for the MeleeWeaponTrail asset component (with the project's SetToOpaque/SetToClear): keeps its colours and opaque/clear state.
using UnityEngine;

public class MeleeWeaponTrail : MonoBehaviour
{
    // The trail's colour gradient; the first colour's alpha says whether the trail shows.
    public Color[] _colors = { Color.white, Color.white };

    public void SetToOpaque() { SetAlpha(1f); }
    public void SetToClear() { SetAlpha(0f); }

    void SetAlpha(float a)
    {
        if (_colors.Length > 0) _colors[0].a = a;
    }
}
