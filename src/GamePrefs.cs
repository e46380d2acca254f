/*
 * The game's typed preferences, kept in PlayerPrefs under the key given.
 */
using UnityEngine;

namespace MenueTools
{
    /// <summary>
    /// Each method hands its key and value to PlayerPrefs unchanged and adds no prefix, so these
    /// keys share one store with every other PlayerPrefs caller; a key never set reads as 0, 0 or
    /// an empty string.
    /// </summary>
    public static class GamePrefs
    {
        public static int GetInt(string p_key) { return PlayerPrefs.GetInt(p_key); }

        public static float GetFloat(string p_key) { return PlayerPrefs.GetFloat(p_key); }

        public static string GetString(string p_key) { return PlayerPrefs.GetString(p_key); }

        public static void SetInt(string p_key, int p_value) { PlayerPrefs.SetInt(p_key, p_value); }

        public static void SetFloat(string p_key, float p_value) { PlayerPrefs.SetFloat(p_key, p_value); }

        public static void SetString(string p_key, string p_value) { PlayerPrefs.SetString(p_key, p_value); }
    }
}
