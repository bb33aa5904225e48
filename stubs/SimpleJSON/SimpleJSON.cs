// Stand-in for SimpleJSON (the JSONNode tree: JSONNode, JSONArray, JSONObject and the leaf nodes),
// parsed with System.Text.Json; src/SimpleJSON/JSON.cs stays the JSON.Parse wrapper.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJSON
{
	public abstract class JSONNode
	{
		/// <summary>The element at a position of an array; null for a missing one or another kind of node.</summary>
		public virtual JSONNode this[int aIndex] { get { return null; } }

		/// <summary>The value of a key of an object; null for a missing key or another kind of node.</summary>
		public virtual JSONNode this[string aKey] { get { return null; } }

		public virtual int Count { get { return 0; } }

		/// <summary>The text of a string, the JSON text of a number or bool, "" for the rest.</summary>
		public virtual string Value { get { return ""; } }

		public virtual bool IsNull { get { return false; } }

		public virtual JSONArray AsArray { get { return this as JSONArray; } }

		public virtual JSONObject AsObject { get { return this as JSONObject; } }

		public virtual double AsDouble
		{
			get
			{
				double result;
				return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0.0;
			}
		}

		/// <summary>Takes a key out of an object and returns its node, or null when it is not there.</summary>
		public virtual JSONNode Remove(string aKey) { return null; }

		public abstract Enumerator GetEnumerator();

		internal abstract void Write(Utf8JsonWriter _writer);

		/// <summary>Compact JSON text of the node.</summary>
		public override string ToString()
		{
			using (var stream = new MemoryStream())
			{
				using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
					Write(writer);
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		/// <summary>Parses JSON text; null or blank text gives null, malformed text throws.</summary>
		public static JSONNode Parse(string aJSON)
		{
			if (string.IsNullOrWhiteSpace(aJSON)) return null;
			using (JsonDocument doc = JsonDocument.Parse(aJSON, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
				return FromElement(doc.RootElement);
		}

		static JSONNode FromElement(JsonElement _element)
		{
			switch (_element.ValueKind)
			{
				case JsonValueKind.Object:
					var obj = new JSONObject();
					foreach (JsonProperty property in _element.EnumerateObject())
						obj.Set(property.Name, FromElement(property.Value));
					return obj;
				case JsonValueKind.Array:
					var array = new JSONArray();
					foreach (JsonElement item in _element.EnumerateArray())
						array.Add(FromElement(item));
					return array;
				case JsonValueKind.String: return new JSONString(_element.GetString());
				case JsonValueKind.Number: return new JSONNumber(_element.GetRawText());
				case JsonValueKind.True: return new JSONBool(true);
				case JsonValueKind.False: return new JSONBool(false);
				default: return new JSONNull();
			}
		}

		/// <summary>Walks the children as key and node pairs; the keys of array elements are "".</summary>
		public struct Enumerator
		{
			readonly IEnumerator<KeyValuePair<string, JSONNode>> m_Inner;

			internal Enumerator(IEnumerator<KeyValuePair<string, JSONNode>> _inner)
			{
				m_Inner = _inner;
			}

			public KeyValuePair<string, JSONNode> Current
			{
				get { return m_Inner != null ? m_Inner.Current : default(KeyValuePair<string, JSONNode>); }
			}

			public bool MoveNext()
			{
				return m_Inner != null && m_Inner.MoveNext();
			}
		}
	}

	public class JSONArray : JSONNode
	{
		readonly List<JSONNode> m_List = new List<JSONNode>();

		internal void Add(JSONNode _node) { m_List.Add(_node); }

		public override JSONNode this[int aIndex]
		{
			get { return (aIndex >= 0 && aIndex < m_List.Count) ? m_List[aIndex] : null; }
		}

		public override int Count { get { return m_List.Count; } }

		public override Enumerator GetEnumerator() { return new Enumerator(Pairs()); }

		IEnumerator<KeyValuePair<string, JSONNode>> Pairs()
		{
			foreach (JSONNode node in m_List)
				yield return new KeyValuePair<string, JSONNode>("", node);
		}

		internal override void Write(Utf8JsonWriter _writer)
		{
			_writer.WriteStartArray();
			foreach (JSONNode node in m_List)
				node.Write(_writer);
			_writer.WriteEndArray();
		}
	}

	public class JSONObject : JSONNode
	{
		readonly OrderedDictionary<string, JSONNode> m_Dict = new OrderedDictionary<string, JSONNode>();

		internal void Set(string _key, JSONNode _node) { m_Dict[_key] = _node; }

		public IEnumerable<string> Keys { get { return m_Dict.Keys; } }

		public override JSONNode this[string aKey]
		{
			get
			{
				JSONNode node;
				return (aKey != null && m_Dict.TryGetValue(aKey, out node)) ? node : null;
			}
		}

		public override int Count { get { return m_Dict.Count; } }

		public override JSONNode Remove(string aKey)
		{
			JSONNode node;
			return (aKey != null && m_Dict.Remove(aKey, out node)) ? node : null;
		}

		public override Enumerator GetEnumerator() { return new Enumerator(m_Dict.GetEnumerator()); }

		internal override void Write(Utf8JsonWriter _writer)
		{
			_writer.WriteStartObject();
			foreach (KeyValuePair<string, JSONNode> pair in m_Dict)
			{
				_writer.WritePropertyName(pair.Key);
				pair.Value.Write(_writer);
			}
			_writer.WriteEndObject();
		}
	}

	public class JSONString : JSONNode
	{
		readonly string m_Text;

		internal JSONString(string _text) { m_Text = _text ?? ""; }

		public override string Value { get { return m_Text; } }

		public override Enumerator GetEnumerator() { return new Enumerator(null); }

		internal override void Write(Utf8JsonWriter _writer) { _writer.WriteStringValue(m_Text); }
	}

	public class JSONNumber : JSONNode
	{
		// Kept as the JSON text it came in, so long epoch values and integers print unchanged.
		readonly string m_Text;

		internal JSONNumber(string _jsonText) { m_Text = _jsonText; }

		/// <summary>Integers as written; other numbers in their shortest form (1.0 gives "1").</summary>
		public override string Value
		{
			get
			{
				long whole;
				if (long.TryParse(m_Text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out whole)) return m_Text;
				return AsDouble.ToString(CultureInfo.InvariantCulture);
			}
		}

		public override double AsDouble { get { return double.Parse(m_Text, NumberStyles.Float, CultureInfo.InvariantCulture); } }

		public override Enumerator GetEnumerator() { return new Enumerator(null); }

		internal override void Write(Utf8JsonWriter _writer) { _writer.WriteRawValue(m_Text); }
	}

	public class JSONBool : JSONNode
	{
		readonly bool m_Value;

		internal JSONBool(bool _value) { m_Value = _value; }

		public override string Value { get { return m_Value ? "true" : "false"; } }

		public override double AsDouble { get { return m_Value ? 1.0 : 0.0; } }

		public override Enumerator GetEnumerator() { return new Enumerator(null); }

		internal override void Write(Utf8JsonWriter _writer) { _writer.WriteBooleanValue(m_Value); }
	}

	public class JSONNull : JSONNode
	{
		public override bool IsNull { get { return true; } }

		public override string Value { get { return "null"; } }

		public override Enumerator GetEnumerator() { return new Enumerator(null); }

		internal override void Write(Utf8JsonWriter _writer) { _writer.WriteNullValue(); }
	}
}
