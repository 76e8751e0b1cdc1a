// Stands in for the Unity engine's PlayerPrefs: the keys are kept in one JSON file under
// Application.persistentDataPath, written at each Set and read back from that folder.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, JsonElement> Read()
        {
            return System.IO.File.Exists(File)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(System.IO.File.ReadAllText(File))
                : new Dictionary<string, JsonElement>();
        }

        static void Set<T>(string key, T value)
        {
            Dictionary<string, JsonElement> prefs = Read();
            prefs[key] = JsonSerializer.SerializeToElement(value);
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(prefs));
        }

        public static bool HasKey(string key) => Read().ContainsKey(key);

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);

        static T Get<T>(string key, T missing) => Read().TryGetValue(key, out JsonElement value) ? value.Deserialize<T>() : missing;

        // a missing key gives 0, 0 and "", as in Unity
        public static int GetInt(string key) => Get(key, 0);
        public static float GetFloat(string key) => Get(key, 0f);
        public static string GetString(string key) => Get(key, "");
    }
}
