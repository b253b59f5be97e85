/*
 * Measures wall-clock time with DateTime.Now. RxTrigger times one interval from Start: GetProgress
 * reports how much of the duration has passed, and Poll reports expiry and restarts. RxClock keeps
 * one static start time, set by its Start or by StartClockWatch and shared by all callers of its
 * static getters.
 */
using System;
using UnityEngine;


public class RxTrigger
{
    protected System.DateTime mTime = System.DateTime.Now;
    protected System.DateTime mStart = System.DateTime.Now;
    private float mDuration=1f;

    public RxTrigger(float pDuration)
    {
        mDuration = pDuration;
    }

    public void Start()
    {
        mStart = System.DateTime.Now;
    }
    public void Start(float pTimeInSecs)
    {
        mStart = System.DateTime.Now;
        SetDuration(pTimeInSecs);
    }
    public void SetDuration(float pTimeInSecs)
    {
        mDuration = pTimeInSecs;
    }


    public System.TimeSpan GetElapsedTimeSpan(System.DateTime pTimeStamp)
    {
        System.DateTime lCurrTime = System.DateTime.Now;
        // Elapsed time is the raw tick difference, so it is negative if the system clock moves
        // backwards.
        System.TimeSpan lElapsedSpan = new System.TimeSpan(lCurrTime.Ticks - pTimeStamp.Ticks);
        return lElapsedSpan;
    }
    public double GetSeconds()
    {
        return GetElapsedTimeSpan(mStart).TotalSeconds;
    }
    public double GetMinutes()
    {
        return GetElapsedTimeSpan(mStart).TotalMinutes;
    }


    /// <summary>
    /// Returns the part of mDuration (seconds) that has elapsed since Start.
    /// </summary>
    /// <param name="pOneToZeroFlag">if true range is 1 to 0</param>
    public float GetProgress(bool pOneToZeroFlag)
    {
        // Takes the remaining seconds, floored at zero, and divides them by the duration. With a
        // duration of 4 and 1 second elapsed, Percent is 0.75, so true returns 0.75 and false
        // returns 0.25.
        float Percent = mDuration - (float)GetSeconds();
        if (Percent < 0)
            Percent = 0f;
        Percent /= mDuration;

        if (pOneToZeroFlag)
            return Percent;

        return 1f-Percent;
    }

    public bool Poll()
    {
        mTime = System.DateTime.Now;
        // Fires only once strictly more than mDuration seconds have passed, then restarts from
        // now, so any overrun is not carried into the next interval.
        if (GetSeconds() > mDuration)
        {
            Start();
            return true;
        }
        return false;
    }
}

public class RxClock : MonoBehaviour
{
    /// <summary>
    /// Static, so every RxClock instance and caller shares one start time, and each component's
    /// Start resets it.
    /// </summary>
    protected static System.DateTime mTime = System.DateTime.Now;
    protected static System.DateTime mStart = System.DateTime.Now;

    private void Start()
    {
        mStart = System.DateTime.Now;
    }

    public static System.TimeSpan GetElapsedTimeSpan(System.DateTime pTimeStamp)
    {
        System.DateTime lCurrTime = System.DateTime.Now;
        System.TimeSpan lElapsedSpan = new System.TimeSpan(lCurrTime.Ticks - pTimeStamp.Ticks);
        return lElapsedSpan;
    }
    public static double GetSeconds()
    {
        return GetElapsedTimeSpan(mStart).TotalSeconds;
    }
    public static double GetMinutes()
    {
        return GetElapsedTimeSpan(mStart).TotalMinutes;
    }
    public static void StartClockWatch()
    {
        mStart = System.DateTime.Now;
    }
    void Update()
    {
        mTime = System.DateTime.Now;
    }
}
