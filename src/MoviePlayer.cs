using System;
using UnityEngine;

/// <summary>
/// Plays the intro movie. The movie itself is art, so this plays a blank placeholder clip of
/// <see cref="duration"/> seconds and raises onMovieEnded when it ends or is stopped.
/// </summary>
public class MoviePlayer : MonoBehaviour
{
    public float duration = 5f;

    public Action onMovieEnded;

    private bool isPlaying;
    private bool hasEnded;
    private float time;

    /// <summary>
    /// Plays from the start; the clip advances only while this object is active.
    /// </summary>
    public void Play()
    {
        time = 0f;
        isPlaying = true;
        hasEnded = false;
    }

    /// <summary>
    /// Stopping ends the movie: onMovieEnded is raised once, also when the movie never played, so
    /// a skip before the movie still moves on.
    /// </summary>
    public void Stop()
    {
        End();
    }

    void Update()
    {
        if (!isPlaying)
        {
            return;
        }

        time += Time.deltaTime;
        if (time >= duration)
        {
            End();
        }
    }

    private void End()
    {
        isPlaying = false;
        if (hasEnded)
        {
            return;
        }

        hasEnded = true;
        if (onMovieEnded != null)
        {
            onMovieEnded();
        }
    }
}
