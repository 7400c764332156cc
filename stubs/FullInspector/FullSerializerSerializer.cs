// Stand-in for FullInspector's FullSerializerSerializer: restores an object's serialized members from JSON through System.Text.Json, with Unity's rules (public or [SerializeField] fields, not [NonSerialized]/[NotSerialized]/readonly; enums by name or number; dictionaries by key).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using UnityEngine;

namespace FullInspector
{
	public class FullSerializerSerializer : BaseSerializer
	{
		static readonly JsonSerializerOptions Options = CreateOptions();

		public override void RestoreState(object target, string serializedState)
		{
			using (var document = JsonDocument.Parse(serializedState))
			{
				var fields = SerializedFields(target.GetType());
				foreach (var member in document.RootElement.EnumerateObject())
				{
					FieldInfo field;
					if (fields.TryGetValue(member.Name, out field))
						field.SetValue(target, member.Value.Deserialize(field.FieldType, Options));
				}
			}
		}

		static Dictionary<string, FieldInfo> SerializedFields(Type type)
		{
			var fields = new Dictionary<string, FieldInfo>();
			// Only fields are gathered, and any field of a UnityEngine.Object type is skipped.
			// FullInspector's own serializer also restores public auto-properties and keeps
			// UnityEngine.Object references in a separate list; this stub does neither.
			for (var t = type; t != null && t != typeof(object) && t != typeof(UnityEngine.Object); t = t.BaseType)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), true)
						&& !f.IsDefined(typeof(NotSerializedAttribute), true)
						&& !typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType))
						fields.Add(f.Name, f);
				}
			}
			return fields;
		}

		static JsonSerializerOptions CreateOptions()
		{
			var resolver = new DefaultJsonTypeInfoResolver();
			resolver.Modifiers.Add(UseSerializedFields);
			var options = new JsonSerializerOptions { TypeInfoResolver = resolver };
			options.Converters.Add(new JsonStringEnumConverter());
			return options;
		}

		// Nested objects are read through the same field rules as the root.
		static void UseSerializedFields(JsonTypeInfo info)
		{
			if (info.Kind != JsonTypeInfoKind.Object)
				return;
			info.Properties.Clear();
			foreach (var field in SerializedFields(info.Type).Values)
			{
				var f = field;
				var property = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
				property.Get = o => f.GetValue(o);
				property.Set = (o, v) => f.SetValue(o, v);
				info.Properties.Add(property);
			}
		}
	}
}
