// Stand-in for the Procurios.Public JSON library: JsonDecode and JsonEncode with its shapes (objects
// as Hashtable, arrays as ArrayList, numbers as double, strings, bools, null), reading and writing
// through System.Text.Json.
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Procurios.Public
{
	public class JSON
	{
		/// The value of a JSON text, or null when the text is not JSON.
		public static object JsonDecode(string json)
		{
			if (json == null) return null;
			try
			{
				using (JsonDocument pDocument = JsonDocument.Parse(json))
				{
					return toValue(pDocument.RootElement);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		private static object toValue(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Hashtable pTable = new Hashtable();
					foreach (JsonProperty p in e.EnumerateObject()) pTable[p.Name] = toValue(p.Value);
					return pTable;
				case JsonValueKind.Array:
					ArrayList pList = new ArrayList();
					foreach (JsonElement i in e.EnumerateArray()) pList.Add(toValue(i));
					return pList;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}

		/// The JSON text of a Hashtable, ArrayList, string, number, bool or null; null when the value
		/// holds anything else.
		public static string JsonEncode(object json)
		{
			MemoryStream pStream = new MemoryStream();
			using (Utf8JsonWriter w = new Utf8JsonWriter(pStream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
			{
				if (!write(w, json)) return null;
			}
			return Encoding.UTF8.GetString(pStream.ToArray());
		}

		private static bool write(Utf8JsonWriter w, object value)
		{
			if (value == null) w.WriteNullValue();
			else if (value is string) w.WriteStringValue((string)value);
			else if (value is bool) w.WriteBooleanValue((bool)value);
			else if (value is IDictionary)
			{
				w.WriteStartObject();
				foreach (DictionaryEntry p in (IDictionary)value)
				{
					w.WritePropertyName(p.Key.ToString());
					if (!write(w, p.Value)) return false;
				}
				w.WriteEndObject();
			}
			else if (value is IList)
			{
				w.WriteStartArray();
				foreach (object o in (IList)value)
				{
					if (!write(w, o)) return false;
				}
				w.WriteEndArray();
			}
			else if (value is char) w.WriteStringValue(value.ToString());
			else if (value is IConvertible && value.GetType().IsPrimitive || value is decimal) w.WriteNumberValue(Convert.ToDouble(value));
			else return false;
			return true;
		}
	}
}

// ShopManager.cs names this namespace (an iOS plug-in's) and uses nothing from it.
namespace P31
{
}
