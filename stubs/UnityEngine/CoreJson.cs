// Stand-in for UnityEngine (Unity engine): JsonUtility with Unity's field rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            using var stream = new MemoryStream();
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4 }))
            {
                WriteObject(writer, obj, 0);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            object target = Serial.Create(type);
            using JsonDocument doc = JsonDocument.Parse(json);
            Fill(target, doc.RootElement, false);
            return target;
        }

        internal static void Fill(object target, JsonElement json, bool assets)
        {
            if (json.ValueKind != JsonValueKind.Object) return;
            foreach (FieldInfo f in Serial.Fields(target.GetType()))
            {
                if (json.TryGetProperty(f.Name, out JsonElement value)) f.SetValue(target, Read(value, f.FieldType, f.GetValue(target), assets));
            }
            (target as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        private static object Read(JsonElement json, Type type, object existing, bool assets)
        {
            if (json.ValueKind == JsonValueKind.Null) return type.IsValueType ? existing : null;
            if (typeof(Object).IsAssignableFrom(type))
            {
                return assets && json.ValueKind == JsonValueKind.String ? AssetFiles.LoadReference(json.GetString(), type) : existing;
            }
            if (type == typeof(string)) return json.ValueKind == JsonValueKind.String ? json.GetString() : json.GetRawText();
            if (type.IsEnum)
            {
                return json.ValueKind == JsonValueKind.String ? Enum.Parse(type, json.GetString(), true) : Enum.ToObject(type, json.GetInt64());
            }
            if (type == typeof(bool)) return json.ValueKind == JsonValueKind.Number ? json.GetDouble() != 0 : json.GetBoolean();
            if (type.IsPrimitive)
            {
                if (json.ValueKind == JsonValueKind.String)
                {
                    return Convert.ChangeType(double.Parse(json.GetString(), CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
                }
                if (type == typeof(float) || type == typeof(double)) return Convert.ChangeType(json.GetDouble(), type);
                return json.TryGetInt64(out long l) ? Convert.ChangeType(l, type) : Convert.ChangeType(json.GetDouble(), type);
            }
            Type element = Serial.ElementType(type);
            if (element != null)
            {
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                if (json.ValueKind == JsonValueKind.Array)
                {
                    foreach (JsonElement item in json.EnumerateArray()) list.Add(Read(item, element, element.IsValueType ? Activator.CreateInstance(element) : null, assets));
                }
                if (!type.IsArray) return list;
                Array array = Array.CreateInstance(element, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            object target = existing ?? Serial.Create(type);
            Fill(target, json, assets);
            return target;
        }

        private static void WriteObject(Utf8JsonWriter writer, object obj, int depth)
        {
            (obj as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            writer.WriteStartObject();
            foreach (FieldInfo f in Serial.Fields(obj.GetType()))
            {
                writer.WritePropertyName(f.Name);
                WriteValue(writer, f.GetValue(obj), f.FieldType, depth);
            }
            writer.WriteEndObject();
        }

        private static void WriteValue(Utf8JsonWriter writer, object value, Type type, int depth)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                writer.WriteStartObject();
                writer.WriteNumber("instanceID", value is Object o && o ? o.GetInstanceID() : 0);
                writer.WriteEndObject();
            }
            else if (type == typeof(string)) writer.WriteStringValue((string)value ?? "");
            else if (type == typeof(bool)) writer.WriteBooleanValue((bool)value);
            else if (type.IsEnum) writer.WriteNumberValue(Convert.ToInt64(value));
            else if (type == typeof(float) || type == typeof(double))
            {
                double d = Convert.ToDouble(value);
                if (double.IsFinite(d))
                {
                    if (type == typeof(float)) writer.WriteNumberValue((float)value);
                    else writer.WriteNumberValue(d);
                }
                else writer.WriteStringValue(d.ToString(CultureInfo.InvariantCulture));
            }
            else if (type == typeof(ulong)) writer.WriteNumberValue((ulong)value);
            else if (type.IsPrimitive) writer.WriteNumberValue(Convert.ToInt64(value));
            else if (Serial.ElementType(type) is Type element)
            {
                writer.WriteStartArray();
                if (value != null)
                {
                    foreach (object item in (IEnumerable)value) WriteValue(writer, item, element, depth);
                }
                writer.WriteEndArray();
            }
            else if (depth < 10) WriteObject(writer, value ?? Serial.Create(type), depth + 1);
            else writer.WriteNullValue();
        }
    }
}
