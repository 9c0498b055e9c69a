using System;
using System.Collections.Generic;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;

/// <summary>
/// Counts down from maxTime. It freezes while any stop lens is outstanding and drains pauseTime
/// before currentTime.
/// </summary>
public class MatchTimer : MonoBehaviour, IMatchTimer
{
    public event Action<float> OnTimerIncreasedBy = (a) => { };

    private float maxTime;
    private float currentTime;
    private float pauseTime;
    private ObservableStruct<float> timeLeftNormalized = new ObservableStruct<float>(0);
    private List<Lens> stopTimerLens = new List<Lens>();
    public ObservableStruct<float> TimeLeftNormalized { get { return timeLeftNormalized; } }

    public void JumpToTime (float time)
    {
        currentTime = time;
        UpdateNormalizedTime();
    }

    public void SetMatchTime(float maxTime)
    {
        this.maxTime = maxTime;
        currentTime = maxTime;
        timeLeftNormalized.UpdateValue(1);
    }

    public void AddTime(float time)
    {
        // Clamps so currentTime never passes maxTime, and the event reports the amount actually
        // added. With max 60, current 55 and time 10, it adds 5.
        float timeRemainingBeforeFull = maxTime - currentTime;
        float timeToAdd = Mathf.Min(timeRemainingBeforeFull, time);

        currentTime += timeToAdd;
        OnTimerIncreasedBy(timeToAdd);
        UpdateNormalizedTime();
    }

    public void AddTimeNormalized(float timeNormalized)
    {
        AddTime(timeNormalized * maxTime);
    }

    public void Update()
    {
        if (stopTimerLens.Count == 0)
        {
            // While pauseTime is positive, the frame time comes off pauseTime only. The overshoot
            // is carried: pauseTime 0.01 with delta 0.016 takes 0.006 off currentTime.
            if (pauseTime > 0)
            {
                pauseTime -= Time.deltaTime;
                if (pauseTime < 0)
                {
                    currentTime += pauseTime;
                    pauseTime = 0;
                }
            }
            else
            {
                currentTime -= Time.deltaTime;
            }
            UpdateNormalizedTime();
        }
    }

    public void UpdateNormalizedTime()
    {
        if (currentTime < 0)
        {
            currentTime = 0;
        }
        if (currentTime > maxTime)
        {
            currentTime = maxTime;
        }
        // Avoids dividing by zero when no match time was set, and reports 0.
        if (maxTime == 0)
        {
            timeLeftNormalized.UpdateValue(0);
        }
        else
        {
            timeLeftNormalized.UpdateValue(currentTime / maxTime);
        }
    }

    /// <summary>
    /// This lens stops the timer. When the Lens is Finished, the timer will start again.
    /// </summary>
    public Lens RequestStopTimerLens()
    {
        Lens l = new Lens();
        stopTimerLens.Add(l);
        // Finishing the lens removes it, so the timer runs again once every requested lens is
        // finished.
        l.Always(() => stopTimerLens.Remove(l));
        return l;
    }

    /// <summary>
    /// This method will cause the time to be skipped ahead by the provided amount while the Timer is running.
    /// </summary>
    /// <param name="pauseTimeToAdd">The amount of time you want the timer to be skipped by.</param>
    public void AddToPauseTime(float pauseTimeToAdd)
    {
        pauseTime += pauseTimeToAdd;
    }

    /// <summary>
    /// Returns whether the match timer is active or not.
    /// </summary>
    public bool TimerActive
    {
        get
        {
            // Also false once the time left reaches zero.
            return (stopTimerLens.Count == 0 && timeLeftNormalized.Current > 0.0f);
        }
    }
}
