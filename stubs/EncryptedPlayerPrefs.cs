// Stand-in for the third-party EncryptedPlayerPrefs script: the same calls over PlayerPrefs,
// stored plainly.
using UnityEngine;

public static class EncryptedPlayerPrefs
{
    public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }
    public static int GetInt(string key, int value = 0) { return PlayerPrefs.GetInt(key, value); }
    public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
    public static string GetString(string key, string value = "") { return PlayerPrefs.GetString(key, value); }
    public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
}
