using UnityEngine;

/// <summary>
/// Feedback part of a weapon display: restarts one Animator state for a fire, an alternate fire or
/// a refused fire. An empty state name plays nothing.
/// </summary>
public class WeaponUIAnimation : WeaponUIElement
{
    public Animator animator;
    public string stateTrigger = "Trigger";
    public string stateTriggerAlt = "TriggerAlt";
    public string stateTriggerError = "TriggerError";

    public void Trigger()
    {
        Play(stateTrigger);
    }

    public void TriggerAlt()
    {
        Play(stateTriggerAlt);
    }

    public void TriggerError()
    {
        Play(stateTriggerError);
    }

    private void Play(string state)
    {
        if (animator != null && !string.IsNullOrEmpty(state))
        {
            animator.Play(state, 0, 0f);
        }
    }
}
