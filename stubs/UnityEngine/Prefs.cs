// Stand-in for the Unity engine: PlayerPrefs, kept as JSON in playerprefs.json under
// Application.persistentDataPath and written at every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine;

public static class PlayerPrefs
{
    class Store
    {
        public Dictionary<string, int> ints { get; set; } = new();
        public Dictionary<string, float> floats { get; set; } = new();
        public Dictionary<string, string> strings { get; set; } = new();
    }

    static Store store;
    static string file;

    internal static void Load()
    {
        file = Path.Combine(Application.persistentDataPath, "playerprefs.json");
        store = null;
        if (File.Exists(file))
        {
            try { store = JsonSerializer.Deserialize<Store>(File.ReadAllText(file)); }
            catch (JsonException e) { Debug.LogWarning("PlayerPrefs: unreadable " + file + ": " + e.Message); }
        }
        store ??= new Store();
    }

    static Store S { get { if (store == null) Load(); return store; } }

    /// <summary>
    /// Every Set, every DeleteKey that removes something and every DeleteAll call this, so each
    /// change reaches the file at once, unlike Unity, which keeps changes in memory until Save or
    /// quit.
    /// </summary>
    public static void Save() => File.WriteAllText(file ?? Path.Combine(Application.persistentDataPath, "playerprefs.json"),
        JsonSerializer.Serialize(S, new JsonSerializerOptions { WriteIndented = true }));

    public static int GetInt(string key, int defaultValue = 0) => S.ints.TryGetValue(key, out var v) ? v : defaultValue;
    public static float GetFloat(string key, float defaultValue = 0f) => S.floats.TryGetValue(key, out var v) ? v : defaultValue;
    public static string GetString(string key, string defaultValue = "") => S.strings.TryGetValue(key, out var v) ? v : defaultValue;

    // A key holds one kind of value; setting it drops any other kind under that key.
    public static void SetInt(string key, int value) { Drop(key); S.ints[key] = value; Save(); }
    public static void SetFloat(string key, float value) { Drop(key); S.floats[key] = value; Save(); }
    public static void SetString(string key, string value) { Drop(key); S.strings[key] = value ?? ""; Save(); }

    public static bool HasKey(string key) => S.ints.ContainsKey(key) || S.floats.ContainsKey(key) || S.strings.ContainsKey(key);
    public static void DeleteKey(string key) { if (Drop(key)) Save(); }
    public static void DeleteAll() { store = new Store(); Save(); }

    static bool Drop(string key) => S.ints.Remove(key) | S.floats.Remove(key) | S.strings.Remove(key);
}
