// Stand-in for the Unity engine's JsonUtility: the serialised fields of a [Serializable] object to and from JSON.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        /// <summary>
        /// Unity also offers ToJson(object, bool) for pretty printing; this stub has only the
        /// compact form.
        /// </summary>
        public static string ToJson(object obj)
        {
            if (obj == null)
                return "";
            MemoryStream stream = new MemoryStream();
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
                WriteObject(writer, obj);
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        /// <summary>
        /// The object is made without its constructor; fields missing from the JSON keep their default.
        /// </summary>
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
                throw new ArgumentException("JSON parse error: The document is empty.");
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
                return ReadObject(doc.RootElement, type);
        }

        internal static List<FieldInfo> SerializedFields(Type type)
        {
            List<FieldInfo> fields = new List<FieldInfo>();
            Stack<Type> chain = new Stack<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(ValueType); t = t.BaseType)
                chain.Push(t);
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                        continue;
                    if (IsSerializable(f.FieldType, true))
                        fields.Add(f);
                }
            }
            return fields;
        }

        /// <summary>
        /// Primitives, strings, enums, engine objects, [Serializable] types of the game or the stand-ins, and
        /// one level of arrays or lists of those.
        /// </summary>
        internal static bool IsSerializable(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            if (allowCollection && t.IsArray && t.GetArrayRank() == 1)
                return IsSerializable(t.GetElementType(), false);
            if (allowCollection && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializable(t.GetGenericArguments()[0], false);
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType
                && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
        }

        static void WriteObject(Utf8JsonWriter w, object obj)
        {
            w.WriteStartObject();
            foreach (FieldInfo f in SerializedFields(obj.GetType()))
            {
                w.WritePropertyName(f.Name);
                WriteValue(w, f.GetValue(obj));
            }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v)
        {
            // A null field is written as JSON null here, while Unity's serializer writes a null
            // field of a [Serializable] class as an object holding that class's default field
            // values.
            if (v == null) { w.WriteNullValue(); return; }
            switch (v)
            {
                case string s: w.WriteStringValue(s); return;
                case bool b: w.WriteBooleanValue(b); return;
                case float f: w.WriteNumberValue(f); return;
                case double d: w.WriteNumberValue(d); return;
                case Enum e: w.WriteNumberValue(Convert.ToInt64(e, CultureInfo.InvariantCulture)); return;
                case Object o: w.WriteStartObject(); w.WriteNumber("instanceID", o.GetInstanceID()); w.WriteEndObject(); return;
            }
            if (v.GetType().IsPrimitive)
            {
                w.WriteNumberValue(Convert.ToDecimal(v, CultureInfo.InvariantCulture));
                return;
            }
            if (v is IList list)
            {
                w.WriteStartArray();
                foreach (object item in list)
                    WriteValue(w, item);
                w.WriteEndArray();
                return;
            }
            WriteObject(w, v);
        }

        static object ReadObject(JsonElement e, Type type)
        {
            // Any type is built here, even a MonoBehaviour or ScriptableObject, which Unity's
            // FromJson refuses with an exception.
            object obj = RuntimeHelpers.GetUninitializedObject(type);
            if (e.ValueKind != JsonValueKind.Object)
                return obj;
            foreach (FieldInfo f in SerializedFields(type))
            {
                JsonElement value;
                if (e.TryGetProperty(f.Name, out value))
                    f.SetValue(obj, ReadValue(value, f.FieldType));
            }
            return obj;
        }

        static object ReadValue(JsonElement e, Type t)
        {
            if (e.ValueKind == JsonValueKind.Null || typeof(Object).IsAssignableFrom(t))
                return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string))
                return e.GetString();
            if (t == typeof(bool))
                return e.GetBoolean();
            if (t.IsEnum)
                return Enum.ToObject(t, e.GetInt64());
            if (t.IsPrimitive)
                return Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
            if (t.IsArray)
            {
                Type elementType = t.GetElementType();
                Array array = Array.CreateInstance(elementType, e.GetArrayLength());
                int i = 0;
                foreach (JsonElement item in e.EnumerateArray())
                    array.SetValue(ReadValue(item, elementType), i++);
                return array;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (JsonElement item in e.EnumerateArray())
                    list.Add(ReadValue(item, t.GetGenericArguments()[0]));
                return list;
            }
            return ReadObject(e, t);
        }
    }
}
