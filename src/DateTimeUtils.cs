using System;
using UnityEngine;

/// <summary>
/// Saves a moment in PlayerPrefs under a key and tells how many minutes are left until it.
/// </summary>
public class DateTimeUtils
{
    private static DateTimeUtils instance;

    public static DateTimeUtils GetInstance()
    {
        if (instance == null)
        {
            instance = new DateTimeUtils();
        }
        return instance;
    }

    public void PutDateTime(DateTime date, string key)
    {
        PlayerPrefs.SetString(key, date.ToBinary().ToString());
    }

    /// <summary>
    /// Minutes from now until the saved moment: 0 or less once it has passed, 0 when none is saved.
    /// </summary>
    public double GetDurationMinute(string key)
    {
        if (!PlayerPrefs.HasKey(key))
        {
            return 0;
        }
        DateTime date = DateTime.FromBinary(long.Parse(PlayerPrefs.GetString(key)));
        return (date - DateTime.Now).TotalMinutes;
    }
}
