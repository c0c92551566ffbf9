/*
 * Countdown polled by its owner: each Update call adds scaled or unscaled frame time, and when the
 * total reaches value it runs the optional action, restarts if continuous, and returns true.
 */
using System;
using UnityEngine;

[Serializable]
public class Timer
{
    [Tooltip("How long to run this timer in seconds")]
    public float value;

    [Tooltip("Use unscaled time")]
    public bool useUnscaledTime;

    [Tooltip("Does the timer reset automatically and run all the time")]
    public bool continuous = true;

    float time = 0;
    Action action;

    public void SetAction(Action action)
    {
        this.action = action;
    }

    public bool Update()
    {
        if (useUnscaledTime)
        {
            time += Time.unscaledDeltaTime;
        }
        else
        {
            time += Time.deltaTime;
        }
        
        // With continuous off, time stays at or above value, so every later Update fires the
        // action again and returns true until Reset.
        if (time >= value)
        {
            if (action != null) 
            {
                action();
            }

            if (continuous)
            {
                Reset();
            }
            return true;
        }
        return false;
    }

    public bool IsRunning()
    {
        return time < value;
    }

    public void Reset()
    {
        time = 0;
    }

    /// <summary>
    /// Jumps to the end, so IsRunning turns false and the next Update fires.
    /// </summary>
    public void SetIsFinished()
    {
        time = value;
    }

    public float GetTimer()
    {
        return time;
    }
}
