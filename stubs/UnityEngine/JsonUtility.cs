// Stand-in for Unity's JsonUtility (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Fills public (or [SerializeField]) fields by exact name: numbers, bools, strings, enums,
    /// arrays, lists and [Serializable] classes. Absent keys keep the field initialisers.
    /// </summary>
    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            JsonDocument doc;
            try
            {
                doc = JsonDocument.Parse(json);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message);
            }
            using (doc)
            {
                // Any type is constructed here, engine objects included, whereas Unity refuses to
                // create MonoBehaviour or ScriptableObject instances from JSON and points to
                // FromJsonOverwrite instead.
                object obj = Activator.CreateInstance(type, true);
                Fill(obj, doc.RootElement);
                return obj;
            }
        }

        private static void Fill(object obj, JsonElement e)
        {
            if (e.ValueKind != JsonValueKind.Object)
                return;
            foreach (JsonProperty p in e.EnumerateObject())
            {
                FieldInfo f = Field(obj.GetType(), p.Name);
                if (f != null && p.Value.ValueKind != JsonValueKind.Null && Supported(f.FieldType))
                    f.SetValue(obj, Read(p.Value, f.FieldType));
            }
        }

        private static FieldInfo Field(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                    return f;
            }
            return null;
        }

        private static Type Element(Type t)
        {
            if (t.IsArray)
                return t.GetElementType();
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        private static bool Supported(Type t)
        {
            if (t == typeof(string) || t.IsPrimitive || t.IsEnum)
                return true;
            Type et = Element(t);
            if (et != null)
                return Supported(et);
            return !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static object Read(JsonElement v, Type t)
        {
            if (t == typeof(string))
                return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t == typeof(bool))
                return v.GetBoolean();
            if (t.IsEnum)
                return Enum.ToObject(t, v.GetInt64());
            if (t.IsPrimitive)
                return Convert.ChangeType(v.GetDouble(), t);
            Type et = Element(t);
            if (et != null)
            {
                IList list = t.IsArray ? Array.CreateInstance(et, v.GetArrayLength()) : (IList)Activator.CreateInstance(t);
                int i = 0;
                foreach (JsonElement item in v.EnumerateArray())
                {
                    object value = item.ValueKind == JsonValueKind.Null ? null : Read(item, et);
                    if (t.IsArray)
                        list[i++] = value;
                    else
                        list.Add(value);
                }
                return list;
            }
            object obj = Activator.CreateInstance(t, true);
            Fill(obj, v);
            return obj;
        }
    }
}
