// Stands in for the Unity engine's JsonUtility: public fields to JSON and back.
using System;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);

        // Text that is not JSON of that shape throws ArgumentException, as Unity's does.
        public static T FromJson<T>(string json)
        {
            try {
                return JsonSerializer.Deserialize<T>(json, options);
            }
            catch (JsonException e) {
                throw new ArgumentException(e.Message, e);
            }
        }
    }
}
