// Stand-in for the Unity engine: JsonUtility, which fills and writes the serialized fields (public
// or [SerializeField]) of [Serializable] classes, nested classes, lists and arrays; no
// dictionaries, no properties.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			using var doc = JsonDocument.Parse(json);
			if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
			var target = Activator.CreateInstance(type, true);
			Fill(target, doc.RootElement);
			return target;
		}

		public static void FromJsonOverwrite(string json, object target)
		{
			using var doc = JsonDocument.Parse(json);
			Fill(target, doc.RootElement);
		}

		static void Fill(object _target, JsonElement _object)
		{
			foreach (var f in Clone.SerializedFields(_target.GetType()))
			{
				// Fields holding a UnityEngine.Object are skipped both when reading and when
				// writing, unlike Unity, which serializes such a reference as an instance ID.
				if (typeof(Object).IsAssignableFrom(f.FieldType)) continue;
				if (_object.TryGetProperty(f.Name, out var value)) f.SetValue(_target, Read(value, f.FieldType, f.GetValue(_target)));
				else if (f.GetValue(_target) == null) f.SetValue(_target, Clone.Empty(f.FieldType, 0));
			}
		}

		static object Read(JsonElement v, Type t, object current)
		{
			if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.ValueKind == JsonValueKind.Null ? current : v.GetRawText();
			if (t.IsEnum) return Enum.ToObject(t, Convert.ToInt64(Number(v)));
			if (t == typeof(bool)) return v.ValueKind == JsonValueKind.True || (v.ValueKind == JsonValueKind.Number && v.GetDouble() != 0);
			if (t.IsPrimitive)
			{
				double d = Number(v);
				if (t == typeof(float) || t == typeof(double)) return Convert.ChangeType(d, t, CultureInfo.InvariantCulture);
				return Convert.ChangeType(Math.Truncate(d), t, CultureInfo.InvariantCulture);
			}
			if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
			{
				var elem = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elem));
				if (v.ValueKind == JsonValueKind.Array)
					foreach (var item in v.EnumerateArray()) list.Add(Read(item, elem, null));
				if (!t.IsArray) return list;
				var array = Array.CreateInstance(elem, list.Count);
				list.CopyTo(array, 0);
				return array;
			}
			if (!Clone.IsSerializableType(t) || v.ValueKind != JsonValueKind.Object) return current;
			var obj = current ?? Activator.CreateInstance(t, true);
			Fill(obj, v);
			return obj;
		}

		static double Number(JsonElement v)
		{
			switch (v.ValueKind)
			{
				case JsonValueKind.Number: return v.GetDouble();
				case JsonValueKind.String: return double.TryParse(v.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0;
				case JsonValueKind.True: return 1;
				default: return 0;
			}
		}

		public static string ToJson(object obj) => ToJson(obj, false);
		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			var sb = new StringBuilder();
			Write(sb, obj, obj.GetType(), 0);
			if (!prettyPrint) return sb.ToString();
			using var doc = JsonDocument.Parse(sb.ToString());
			return JsonSerializer.Serialize(doc.RootElement, new JsonSerializerOptions { WriteIndented = true });
		}

		static void Write(StringBuilder sb, object v, Type t, int depth)
		{
			if (t == typeof(string)) { sb.Append(JsonSerializer.Serialize((string)v ?? "")); return; }
			if (t.IsEnum) { sb.Append(Convert.ToInt64(v).ToString(CultureInfo.InvariantCulture)); return; }
			if (t == typeof(bool)) { sb.Append((bool)v ? "true" : "false"); return; }
			if (t == typeof(float)) { sb.Append(((float)v).ToString("R", CultureInfo.InvariantCulture)); return; }
			if (t == typeof(double)) { sb.Append(((double)v).ToString("R", CultureInfo.InvariantCulture)); return; }
			if (t.IsPrimitive) { sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture)); return; }
			if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
			{
				var elem = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				sb.Append('[');
				bool first = true;
				if (v != null)
					foreach (var item in (IEnumerable)v) { if (!first) sb.Append(','); first = false; Write(sb, item, elem, depth + 1); }
				sb.Append(']');
				return;
			}
			if (v == null && depth < 7 && t.GetConstructor(Type.EmptyTypes) != null) v = Activator.CreateInstance(t);
			sb.Append('{');
			bool firstField = true;
			// Nesting stops at a depth of 8, where an object is written as {}, whereas Unity's
			// serializer goes down to a depth of 10.
			if (v != null && depth < 8)
				foreach (var f in Clone.SerializedFields(t))
				{
					if (typeof(Object).IsAssignableFrom(f.FieldType)) continue;
					if (!firstField) sb.Append(',');
					firstField = false;
					sb.Append(JsonSerializer.Serialize(f.Name)).Append(':');
					Write(sb, f.GetValue(v), f.FieldType, depth + 1);
				}
			sb.Append('}');
		}
	}
}
