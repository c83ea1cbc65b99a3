using System;
using System.Collections.Generic;

/// <summary>
/// Runs tweens and actions one after another: each step starts when the one before has finished.
/// LeanTween starts a tween when it is created, so a tween step only orders what follows it: the
/// sequence goes on when that tween completes.
/// </summary>
public class LeanSequence
{
    private readonly Queue<object> steps = new Queue<object>();

    public void PushBack(LTDescr tween)
    {
        steps.Enqueue(tween);
    }

    public void PushBack(Action action)
    {
        steps.Enqueue(action);
    }

    public void Run()
    {
        Next();
    }

    /// <summary>
    /// Runs actions until a tween is met, then waits for that tween's completion. The tween's own
    /// onComplete is replaced.
    /// </summary>
    private void Next()
    {
        while (steps.Count > 0)
        {
            object step = steps.Dequeue();
            LTDescr tween = step as LTDescr;
            if (tween != null)
            {
                tween.setOnComplete(Next);
                return;
            }
            ((Action)step)();
        }
    }
}
