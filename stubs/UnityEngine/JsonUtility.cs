// Stand-in for Unity's JsonUtility (engine stand-in): JSON of an object's public and [SerializeField] fields (nested [Serializable] classes, structs, lists, arrays; enums as ints) through System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static string ToJson(object obj, bool prettyPrint)
		{
			var stream = new MemoryStream();
			using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint }))
				WriteObject(writer, obj);
			return Encoding.UTF8.GetString(stream.ToArray());
		}

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

		public static object FromJson(string json, Type type)
		{
			// Unity refuses types derived from MonoBehaviour or ScriptableObject here and throws
			// an ArgumentException. This stub has no such check and builds the instance anyway.
			object obj = NewInstance(type);
			FromJsonOverwrite(json, obj);
			return obj;
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			using (JsonDocument document = JsonDocument.Parse(json))
				ReadFields(document.RootElement, objectToOverwrite);
		}

		// Unity's rules: public or [SerializeField], not static, readonly or [NonSerialized].
		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			var chain = new List<Type>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t.Namespace != "UnityEngine"; t = t.BaseType)
				chain.Insert(0, t);
			if (type.IsValueType) chain = new List<Type> { type };
			foreach (Type t in chain)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (IsSerializedField(f)) yield return f;
		}

		internal static bool IsSerializedField(FieldInfo f)
		{
			return (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly
				&& !f.IsDefined(typeof(NonSerializedAttribute), false) && IsSerializable(f.FieldType);
		}

		internal static bool IsSerializable(Type type)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) return true;
			// Unity skips jagged arrays and nested lists. This stub accepts an array or List whose
			// element is itself an array or List.
			if (type.IsArray) return type.GetArrayRank() == 1 && IsSerializable(type.GetElementType());
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(type.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(type) || type.IsAbstract || type.IsGenericType) return false;
			// Any struct counts here, even without [Serializable]. Unity serializes custom structs
			// only when they carry that attribute.
			return type.IsValueType || type.IsDefined(typeof(SerializableAttribute), false);
		}

		internal static object NewInstance(Type type)
		{
			if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(type, true);
			return RuntimeHelpers.GetUninitializedObject(type);
		}

		static void WriteObject(Utf8JsonWriter writer, object obj)
		{
			writer.WriteStartObject();
			foreach (FieldInfo f in SerializedFields(obj.GetType()))
			{
				writer.WritePropertyName(f.Name);
				WriteValue(writer, f.GetValue(obj), f.FieldType);
			}
			writer.WriteEndObject();
		}

		static void WriteValue(Utf8JsonWriter writer, object value, Type type)
		{
			if (type == typeof(string)) writer.WriteStringValue((string)value ?? "");
			else if (type == typeof(bool)) writer.WriteBooleanValue((bool)value);
			else if (type.IsEnum) writer.WriteNumberValue(Convert.ToInt64(value));
			else if (type == typeof(float)) writer.WriteNumberValue((float)value);
			else if (type == typeof(double)) writer.WriteNumberValue((double)value);
			else if (type == typeof(char)) writer.WriteNumberValue((char)value);
			else if (type.IsPrimitive) writer.WriteNumberValue(Convert.ToDecimal(value));
			else if (typeof(Object).IsAssignableFrom(type))
			{
				writer.WriteStartObject();
				writer.WriteNumber("instanceID", value is Object ? ((Object)value).GetInstanceID() : 0);
				writer.WriteEndObject();
			}
			else if (type.IsArray || typeof(IList).IsAssignableFrom(type))
			{
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				writer.WriteStartArray();
				if (value != null)
					foreach (object item in (IList)value) WriteValue(writer, item, element);
				writer.WriteEndArray();
			}
			else WriteObject(writer, value ?? NewInstance(type));
		}

		static void ReadFields(JsonElement json, object obj)
		{
			if (json.ValueKind != JsonValueKind.Object) return;
			foreach (FieldInfo f in SerializedFields(obj.GetType()))
			{
				JsonElement value;
				if (json.TryGetProperty(f.Name, out value) && !typeof(Object).IsAssignableFrom(f.FieldType))
					f.SetValue(obj, ReadValue(value, f.FieldType, f.GetValue(obj)));
			}
		}

		static object ReadValue(JsonElement json, Type type, object existing)
		{
			if (type == typeof(string)) return json.ValueKind == JsonValueKind.String ? json.GetString() : json.GetRawText();
			if (type == typeof(bool)) return json.ValueKind == JsonValueKind.True || (json.ValueKind == JsonValueKind.Number && json.GetDouble() != 0);
			if (type.IsEnum) return Enum.ToObject(type, json.GetInt64());
			if (type.IsPrimitive) return Convert.ChangeType(json.GetDouble(), type);
			if (type.IsArray || typeof(IList).IsAssignableFrom(type))
			{
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				var items = new List<object>();
				if (json.ValueKind == JsonValueKind.Array)
					foreach (JsonElement item in json.EnumerateArray()) items.Add(ReadValue(item, element, null));
				IList list = type.IsArray ? Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(type);
				for (int i = 0; i < items.Count; i++)
					if (type.IsArray) list[i] = items[i];
					else list.Add(items[i]);
				return list;
			}
			object obj = existing ?? NewInstance(type);
			ReadFields(json, obj);
			return obj;
		}
	}
}
