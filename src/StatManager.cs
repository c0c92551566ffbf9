/*
 * Keeps numeric statistics in Save under string keys, adding to them and formatting them for
 * display; the key prefix picks the format in GetStatString. Update adds scaled frame time while
 * enabled, and OnDisable adds that total to STAT_TIME_POWERON and resets it.
 */
using System;
using UnityEngine;

public class StatManager : SingletonBehaviour<StatManager>
{
    private float powerOnStateTime;

    public void AddToCountStat(string key, int value)
    {
        var stat = Save.GetInt(key, 0);
        stat += value;
        Save.SetInt(key, stat);
    }

    public string GetCountStat(string key)
    {
        var val = Save.GetInt(key, 0);
        return string.Format("{0:0}", val);
    }

    public void AddToDistanceStat(string key, float meters)
    {
        var val = Save.GetFloat(key, 0f);
        val += meters;
        Save.SetFloat(key, val);
    }

    public string GetDistanceStat(string key)
    {
        var val = Save.GetFloat(key, 0f);
        // Stored in meters and shown in kilometers: 1234 becomes "1.23km".
        val /= 1000f;
        return string.Format("{0:0.00}km", val);
    }

    public void AddToTimeStat(string key, float seconds)
    {
        var val = Save.GetFloat(key, 0f);
        val += seconds;
        Save.SetFloat(key, val);
    }

    public void AddBestTimeLowestStat(string key, float latestTimeSeconds)
    {
        var currentBestTime = Save.GetFloat(key, 0);
        // 0 means no best time yet, so the first time is always stored, and after that only a
        // lower one is.
        if (latestTimeSeconds < currentBestTime || currentBestTime == 0)
        {
            Save.SetFloat(key, latestTimeSeconds);
        }
    }

    public string GetTimeStat(string key)
    {
        var seconds = Save.GetFloat(key, 0f);
        var timeSpan = TimeSpan.FromSeconds(seconds);
        // TimeSpan.Hours leaves out whole days: 90000 seconds (25 hours) shows as "01h:00m".
        return string.Format("{0:D2}h:{1:D2}m", timeSpan.Hours, timeSpan.Minutes);
    }

    public string GetTimeStatSeconds(string key)
    {
        var seconds = Save.GetFloat(key, 0f);

        //no best time set, return ???
        if (seconds == 0)
        {
            return "???";
        }

        var timeSpan = TimeSpan.FromSeconds(seconds);
        if (seconds < 60)
        {
            // Milliseconds use D2, which pads but never trims: 12.5 seconds shows as "12:500".
            return string.Format("{0:D2}:{1:D2}",
                timeSpan.Seconds, timeSpan.Milliseconds);
        }

        return string.Format("{0:D2}:{1:D2}:{2:D2}",
            timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds);
    }

    public string GetStatString(string key)
    {
        if (key.StartsWith("STAT_COUNT"))
        {
            return GetCountStat(key);
        }

        // Must come before the STAT_TIME check, because every STAT_TIME_BEST key also starts with
        // STAT_TIME.
        if (key.StartsWith("STAT_TIME_BEST"))
        {
            return GetTimeStatSeconds(key);
        }

        if (key.StartsWith("STAT_TIME"))
        {
            return GetTimeStat(key);
        }

        if (key.StartsWith("STAT_DISTANCE"))
        {
            return GetDistanceStat(key);
        }

        return "Unknown Stat Type";
    }

    private void Update()
    {
        // Scaled deltaTime, so slow motion and a zero time scale add less or nothing.
        powerOnStateTime += Time.deltaTime;
    }

    private void OnDisable()
    {
        AddToTimeStat("STAT_TIME_POWERON", powerOnStateTime);
        powerOnStateTime = 0f;
    }
}
