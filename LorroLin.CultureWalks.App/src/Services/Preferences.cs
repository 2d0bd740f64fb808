/*
 * Implements IPreferences over Xamarin.Essentials preferences, passing scalar values straight
 * through. Int and string arrays are stored as one comma-joined string, split again on read. A
 * value that is missing or cannot be parsed gives the caller's default.
 */
namespace LorroLin.CultureWalks.App.Services;

using System;
using System.Linq;
using Xamarin.Essentials;
using EssentialsPreferences = Xamarin.Essentials.Preferences;

#pragma warning disable CA1721 // Property names should not match get methods

public class Preferences : IPreferences
{
    public string GetString(string key, string defaultValue)
    {
        var value = EssentialsPreferences.Get(key, defaultValue);
        return value;
    }

    public void SetString(string key, string value)
    {
        EssentialsPreferences.Set(key, value);
    }

    public bool GetBool(string key, bool defaultValue)
    {
        var value = EssentialsPreferences.Get(key, defaultValue);
        return value;
    }

    public void SetBool(string key, bool value)
    {
        EssentialsPreferences.Set(key, value);
    }

    public int GetInt(string key, int defaultValue)
    {
        var value = EssentialsPreferences.Get(key, defaultValue);
        return value;
    }

    public void SetInt(string key, int value)
    {
        EssentialsPreferences.Set(key, value);
    }

    /// <summary>
    /// [1, 2, 3] is stored as "1,2,3"; empty entries are dropped, so "1,,2" reads as [1, 2], and
    /// one non-numeric entry makes the whole read return defaultValue.
    /// </summary>
    public int[] GetIntArray(string key, int[] defaultValue)
    {
        // Reading with a null default tells a missing key apart from a stored value.
        var value = EssentialsPreferences.Get(key, default(string));
        if (value != null)
        {
            try
            {
                return value.Split(",", StringSplitOptions.RemoveEmptyEntries)
                            .Select(i => int.Parse(i)).ToArray();
            }
            catch (Exception)
            {
                // Ignore.
            }
        }

        return defaultValue;
    }

    public void SetIntArray(string key, int[] value)
    {
        EssentialsPreferences.Set(key, value != null ? string.Join(",", value) : null);
    }

    public void Remove(string key)
    {
        EssentialsPreferences.Remove(key);
    }

    /// <summary>
    /// Explicit interface implementation, so it can only be called through an IPreferences
    /// reference.
    /// </summary>
    double IPreferences.GetDouble(string key, double defaultValue)
    {
        var value = EssentialsPreferences.Get(key, defaultValue);
        return value;
    }

    void IPreferences.SetDouble(string key, double value)
    {
        EssentialsPreferences.Set(key, value);
    }

    public string[] GetStringArray(string key, string[] defaultValue)
    {
        var value = EssentialsPreferences.Get(key, default(string));

        if (value != null)
        {
            try
            {
                // Elements that contained commas come back split, so ["a,b"] is read as ["a",
                // "b"]; a stored empty string reads as an empty array, not the default.
                return value.Split(",", StringSplitOptions.RemoveEmptyEntries);
            }
            catch (Exception)
            {
                // Ignore.
            }
        }

        return defaultValue;
    }

    public void SetStringArray(string key, string[] value)
    {
        EssentialsPreferences.Set(key, value != null ? string.Join(",", value) : null);
    }
}
