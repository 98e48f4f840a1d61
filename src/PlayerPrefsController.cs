using UnityEngine;

/// <summary>
/// String settings kept in PlayerPrefs; callers parse bools and ints from the stored text.
/// </summary>
public static class PlayerPrefsController
{
    public static string GetStringData(string key, string defaultValue)
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public static void SetStringData(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }
}
