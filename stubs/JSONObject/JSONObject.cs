// Stand-in for the Unity "JSONObject" class (Defective JSONObject): a JSON tree parsed with System.Text.Json's JsonDocument and printed with its Utf8JsonWriter; text that is not JSON throws (JsonException) from the constructor.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type = Type.NULL;
	public List<JSONObject> list;
	public List<string> keys;
	public string str;
	public double n;
	public long i;
	public bool b;

	public JSONObject(Type t)
	{
		type = t;
		if (t == Type.OBJECT || t == Type.ARRAY)
			list = new List<JSONObject>();
		if (t == Type.OBJECT)
			keys = new List<string>();
	}

	public JSONObject(string str)
	{
		using (var document = JsonDocument.Parse(str))
			Read(document.RootElement);
	}

	JSONObject(JsonElement element)
	{
		Read(element);
	}

	void Read(JsonElement element)
	{
		switch (element.ValueKind)
		{
			case JsonValueKind.Object:
				type = Type.OBJECT;
				list = new List<JSONObject>();
				keys = new List<string>();
				foreach (var property in element.EnumerateObject())
				{
					keys.Add(property.Name);
					list.Add(new JSONObject(property.Value));
				}
				break;
			case JsonValueKind.Array:
				type = Type.ARRAY;
				list = new List<JSONObject>();
				foreach (var item in element.EnumerateArray())
					list.Add(new JSONObject(item));
				break;
			case JsonValueKind.String:
				type = Type.STRING;
				str = element.GetString();
				break;
			case JsonValueKind.Number:
				type = Type.NUMBER;
				n = element.GetDouble();
				i = element.TryGetInt64(out var whole) ? whole : (long)n;
				break;
			case JsonValueKind.True:
			case JsonValueKind.False:
				type = Type.BOOL;
				b = element.GetBoolean();
				break;
		}
	}

	public bool HasField(string name)
	{
		return type == Type.OBJECT && keys.Contains(name);
	}

	/// <summary>The value of the field, or null when there is none.</summary>
	public JSONObject this[string name]
	{
		get
		{
			int index = type == Type.OBJECT ? keys.IndexOf(name) : -1;
			return index < 0 ? null : list[index];
		}
	}

	public JSONObject this[int index]
	{
		get { return list[index]; }
	}

	/// <summary>
	/// On a value that is not an OBJECT, keys is null, and so is list for most types, so this
	/// throws. The library's AddField first turns such a value into an object.
	/// </summary>
	public void AddField(string name, string val)
	{
		keys.Add(name);
		list.Add(new JSONObject(Type.STRING) { str = val });
	}

	public string Print(bool pretty = false)
	{
		var stream = new MemoryStream();
		var settings = new JsonWriterOptions { Indented = pretty, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
		using (var writer = new Utf8JsonWriter(stream, settings))
			Write(writer);
		return Encoding.UTF8.GetString(stream.ToArray());
	}

	void Write(Utf8JsonWriter writer)
	{
		switch (type)
		{
			case Type.OBJECT:
				writer.WriteStartObject();
				for (int k = 0; k < list.Count; k++)
				{
					writer.WritePropertyName(keys[k]);
					list[k].Write(writer);
				}
				writer.WriteEndObject();
				break;
			case Type.ARRAY:
				writer.WriteStartArray();
				foreach (var item in list)
					item.Write(writer);
				writer.WriteEndArray();
				break;
			case Type.STRING: writer.WriteStringValue(str); break;
			case Type.NUMBER:
				if (n == i) writer.WriteNumberValue(i);
				else writer.WriteNumberValue(n);
				break;
			case Type.BOOL: writer.WriteBooleanValue(b); break;
			default: writer.WriteNullValue(); break;
		}
	}
}
