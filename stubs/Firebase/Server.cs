// Stand-in for the game's Firebase server: the Realtime Database tree (loaded from ServerSeed.json,
// saved to <persistentDataPath>/server.json), its listeners, and the two HTTP cloud functions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;
using Firebase.Database;

namespace Firebase
{
	/// <summary>Handed to listeners when the server refuses them; the stand-in never does, so it stays null.</summary>
	public sealed class DatabaseError
	{
		DatabaseError() { }
	}

	/// <summary>
	/// The server itself, for tests and the host. The tree holds Dictionary&lt;string,object&gt;,
	/// string, long, double and bool; nodes are never changed in place (a write copies the path it
	/// touches), so a snapshot may keep a node as it was.
	/// </summary>
	public static class Server
	{
		internal const int kVALUE = 0, kCHILD_CHANGED = 1, kCHILD_REMOVED = 2;
		const string kFUNCTIONS_HOST = "cloud-functions.example";
		const string kPUSH_CHARS = "-0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ_abcdefghijklmnopqrstuvwxyz";

		static readonly object s_Lock = new object();
		static Dictionary<string, object> s_Root;
		static string s_LoadedFrom;
		static readonly List<Listener> s_Listeners = new List<Listener>();
		static long s_LastPushTime = -1;
		static readonly int[] s_LastPushRandom = new int[12];

		sealed class Listener
		{
			public string[] Path;
			public int Kind;
			public Delegate Handler;
			public object Sender;
			public bool Live = true;
		}

		/// <summary>Set by a test: every database write of the game then fails with a faulted task.</summary>
		public static bool RefuseWrites { get; set; }

		/// <summary>Set by a test: every database write of the game then waits, unanswered, until it is set back to false.</summary>
		public static bool HoldWrites
		{
			get => s_Held != null;
			set { var held = s_Held; s_Held = value ? held ?? new TaskCompletionSource() : null; if (!value) held?.SetResult(); }
		}
		static TaskCompletionSource s_Held;

		/// <summary>Set by a test: every call of the HTTP functions then fails as a missing page.</summary>
		public static bool RefuseFunctions { get; set; }

		/// <summary>Added to this machine's clock wherever the server tells the time.</summary>
		public static TimeSpan ClockOffset { get; set; }

		/// <summary>A restart: drops the tree (the next use reads the saved file) and every listener.</summary>
		public static void Reload()
		{
			lock (s_Lock)
			{
				s_Root = null;
				s_LoadedFrom = null;
				foreach (Listener listener in s_Listeners)
					listener.Live = false;
				s_Listeners.Clear();
			}
		}

		/// <summary>JSON text of the node at a '/' path, null when there is none.</summary>
		public static string GetJson(string path)
		{
			lock (s_Lock)
				return Render(Find(Split(path)));
		}

		/// <summary>Writes a value as the server would (null deletes), saves and fires the listeners.</summary>
		public static void Set(string path, object value)
		{
			string[] segments = Split(path);
			CheckKeys(segments);
			object converted = Convert(value);
			lock (s_Lock)
				Apply(new List<KeyValuePair<string[], object>> { new KeyValuePair<string[], object>(segments, converted) });
		}

		/// <summary>
		/// The HTTP functions, for the WWW stand-in's POSTs: https://cloud-functions.example/getServerTime
		/// and .../getAllUserData (form field UUID). False for any other URL, and while RefuseFunctions is set.
		/// </summary>
		public static bool TryCallFunction(string url, IDictionary<string, string> form, out string body)
		{
			body = null;
			Uri uri;
			if (Uri.TryCreate(url, UriKind.Absolute, out uri) == false || string.Equals(uri.Host, kFUNCTIONS_HOST, StringComparison.OrdinalIgnoreCase) == false || RefuseFunctions)
				return false;

			switch (uri.AbsolutePath.Trim('/'))
			{
				case "getServerTime":
					body = NowMs().ToString(CultureInfo.InvariantCulture);
					return true;
				case "getAllUserData":
					string uuid = null;
					if (form != null)
						form.TryGetValue("UUID", out uuid);
					body = GetAllUserData(uuid);
					return true;
			}
			return false;
		}

		static string GetAllUserData(string _uuid)
		{
			if (string.IsNullOrEmpty(_uuid) || IsValidKey(_uuid) == false)
				return string.Empty;

			string[] path = { "USERS", _uuid };
			lock (s_Lock)
			{
				// A missing record, or one dropped to "" by the game, starts over as a new player.
				if ((Find(path) is Dictionary<string, object>) == false)
					Apply(new List<KeyValuePair<string[], object>> { new KeyValuePair<string[], object>(path, NewUser()) });
				// DT is the last sign-in: the answer carries the previous one (the game copies server mail
				// and shows loudspeaker messages newer than it), and this sign-in is stamped for the next.
				string record = Render(Find(path));
				Apply(new List<KeyValuePair<string[], object>> { new KeyValuePair<string[], object>(new[] { "USERS", _uuid, "DT" }, NowMs()) });
				return record;
			}
		}

		/// <summary>What a new game starts from: day 0, the day before play, which the tutorial's last stage ends; the rest as the game itself writes at a new round.</summary>
		static Dictionary<string, object> NewUser()
		{
			return new Dictionary<string, object>
			{
				{ "DT", NowMs() },
				{ "DAYS", 0L },
				{ "DAY_OF_TIME", 1L },
				{ "ROUND", 0L },
				{ "TUTORIAL", 0L },
				{ "INVENTORY_STEP", 0L },
				{ "MY_CLOTHES_DATA", new Dictionary<string, object> { { "HAIR", 125101L }, { "TOP", 125201L }, { "BOTTOM", 125301L }, { "ACC", 125401L } } },
				{ "DECO_DATA", new Dictionary<string, object> { { "WALL_PAPER", 0L }, { "CARPET", 0L }, { "PROPS", 0L }, { "BED", 0L }, { "FRAME", 0L } } },
				{ "QUEST", new Dictionary<string, object> { { "QUEST_INDEX", 0L }, { "STDT", 0L }, { "AD_COUNT", 0L }, { "AD_VIEW_DT", 0L }, { "USE_RUBY", 0L } } },
				{ "ITEM", new Dictionary<string, object> { { "110002", 30L } } },
			};
		}

		#region Clock and keys
		internal static long NowMs()
		{
			return (DateTimeOffset.UtcNow + ClockOffset).ToUnixTimeMilliseconds();
		}

		/// <summary>A new push key: 8 characters of time then 12 random ones, so keys sort by creation.</summary>
		internal static string NewPushKey()
		{
			lock (s_Lock)
			{
				long now = Math.Max(NowMs(), s_LastPushTime);
				if (now == s_LastPushTime)
				{
					int i = 11;
					while (i >= 0 && s_LastPushRandom[i] == 63)
						s_LastPushRandom[i--] = 0;
					if (i >= 0)
						s_LastPushRandom[i]++;
				}
				else
				{
					for (int i = 0; i < 12; i++)
						s_LastPushRandom[i] = Random.Shared.Next(64);
				}
				s_LastPushTime = now;

				var key = new char[20];
				for (int i = 7; i >= 0; i--)
				{
					key[i] = kPUSH_CHARS[(int)(now % 64)];
					now /= 64;
				}
				for (int i = 0; i < 12; i++)
					key[8 + i] = kPUSH_CHARS[s_LastPushRandom[i]];
				return new string(key);
			}
		}

		/// <summary>A stable user id for a provider's account (the same token gives the same id).</summary>
		internal static string AccountId(string _provider, string _token)
		{
			byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(_provider + ":" + _token));
			return System.Convert.ToHexString(hash).Substring(0, 28).ToLowerInvariant();
		}

		internal static string[] Split(string _path)
		{
			return (_path ?? string.Empty).Split('/', StringSplitOptions.RemoveEmptyEntries);
		}

		internal static bool IsValidKey(string _key)
		{
			if (string.IsNullOrEmpty(_key) || Encoding.UTF8.GetByteCount(_key) > 768)
				return false;
			foreach (char c in _key)
			{
				if (c == '.' || c == '#' || c == '$' || c == '[' || c == ']' || c == '/' || char.IsControl(c))
					return false;
			}
			return true;
		}

		internal static void CheckKeys(string[] _path)
		{
			foreach (string key in _path)
			{
				if (IsValidKey(key) == false)
					throw new ArgumentException("Invalid key in path: '" + string.Join("/", _path) + "'");
			}
		}
		#endregion

		#region Tree
		static void EnsureLoaded()
		{
			string file = SavePath();
			if (s_Root != null && file == s_LoadedFrom)
				return;

			string text = (file != null && File.Exists(file))
				? File.ReadAllText(file)
				: File.ReadAllText(Path.Combine(UnityEngine.StandIn.RootPath, "stubs", "Firebase", "ServerSeed.json"));
			using (JsonDocument doc = JsonDocument.Parse(text))
				s_Root = FromElement(doc.RootElement) as Dictionary<string, object> ?? new Dictionary<string, object>();
			s_LoadedFrom = file;
		}

		static string SavePath()
		{
			string dir = UnityEngine.Application.persistentDataPath;
			return string.IsNullOrEmpty(dir) ? null : Path.Combine(dir, "server.json");
		}

		static void Save()
		{
			string file = SavePath();
			if (file == null)
				return;
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, Render(s_Root) ?? "{}");
		}

		/// <summary>The node at a path, or null.</summary>
		internal static object Find(string[] _path)
		{
			lock (s_Lock)
			{
				EnsureLoaded();
				return FindIn(s_Root, _path);
			}
		}

		/// <summary>Puts a value at a path, copying the nodes on the way; empty objects vanish.</summary>
		static object With(object _node, string[] _path, int _depth, object _value)
		{
			if (_depth == _path.Length)
				return _value;

			var dict = _node as Dictionary<string, object>;
			var copy = dict != null ? new Dictionary<string, object>(dict) : new Dictionary<string, object>();
			object child;
			copy.TryGetValue(_path[_depth], out child);
			object newChild = With(child, _path, _depth + 1, _value);
			if (newChild == null)
				copy.Remove(_path[_depth]);
			else
				copy[_path[_depth]] = newChild;
			return copy.Count == 0 ? null : copy;
		}

		/// <summary>Applies converted writes at once, saves, and posts the events they cause, in order.</summary>
		static void Apply(List<KeyValuePair<string[], object>> _writes)
		{
			EnsureLoaded();
			Dictionary<string, object> before = s_Root;
			object root = before;
			foreach (KeyValuePair<string[], object> write in _writes)
				root = With(root, write.Key, 0, write.Value);
			s_Root = root as Dictionary<string, object> ?? new Dictionary<string, object>();
			Save();

			foreach (Listener listener in s_Listeners.ToArray())
			{
				if (_writes.Any(w => IsPrefix(w.Key, listener.Path) || IsPrefix(listener.Path, w.Key)) == false)
					continue;
				object old = FindIn(before, listener.Path);
				object now = FindIn(s_Root, listener.Path);
				if (listener.Kind == kVALUE)
				{
					if (DeepEquals(old, now) == false)
						Deliver(listener, now);
					continue;
				}

				var oldDict = old as Dictionary<string, object> ?? new Dictionary<string, object>();
				var nowDict = now as Dictionary<string, object> ?? new Dictionary<string, object>();
				if (listener.Kind == kCHILD_CHANGED)
				{
					foreach (string key in nowDict.Keys.OrderBy(k => k, KeyOrder.Instance))
					{
						if (oldDict.ContainsKey(key) && DeepEquals(oldDict[key], nowDict[key]) == false)
							Deliver(listener, nowDict[key]);
					}
				}
				else
				{
					foreach (string key in oldDict.Keys.OrderBy(k => k, KeyOrder.Instance))
					{
						if (nowDict.ContainsKey(key) == false)
							Deliver(listener, oldDict[key]);
					}
				}
			}
		}

		static object FindIn(object _root, string[] _path)
		{
			object node = _root;
			foreach (string key in _path)
			{
				var dict = node as Dictionary<string, object>;
				if (dict == null || dict.TryGetValue(key, out node) == false)
					return null;
			}
			return node;
		}

		static bool IsPrefix(string[] _prefix, string[] _path)
		{
			if (_prefix.Length > _path.Length)
				return false;
			for (int i = 0; i < _prefix.Length; i++)
			{
				if (_prefix[i] != _path[i])
					return false;
			}
			return true;
		}

		static bool DeepEquals(object _a, object _b)
		{
			if (ReferenceEquals(_a, _b))
				return true;
			var da = _a as Dictionary<string, object>;
			var db = _b as Dictionary<string, object>;
			if (da != null && db != null)
			{
				if (da.Count != db.Count)
					return false;
				foreach (KeyValuePair<string, object> pair in da)
				{
					object other;
					if (db.TryGetValue(pair.Key, out other) == false || DeepEquals(pair.Value, other) == false)
						return false;
				}
				return true;
			}
			return _a != null && _a.Equals(_b);
		}
		#endregion

		#region Writes from the game
		/// <summary>A set or multi-path update from a reference: a completed task, or a faulted one when refused.</summary>
		internal static Task Write(List<KeyValuePair<string[], object>> _writes)
		{
			if (s_Held != null)
				return s_Held.Task.ContinueWith(_ => Write(_writes), UnityEngine.StandIn.Scheduler).Unwrap();
			try
			{
				if (RefuseWrites)
					throw new InvalidOperationException("Permission denied");

				var converted = new List<KeyValuePair<string[], object>>();
				for (int i = 0; i < _writes.Count; i++)
				{
					CheckKeys(_writes[i].Key);
					for (int j = 0; j < i; j++)
					{
						if (IsPrefix(_writes[i].Key, _writes[j].Key) || IsPrefix(_writes[j].Key, _writes[i].Key))
							throw new ArgumentException("Path '" + string.Join("/", _writes[j].Key) + "' and path '" + string.Join("/", _writes[i].Key) + "' overlap in one update");
					}
					converted.Add(new KeyValuePair<string[], object>(_writes[i].Key, Convert(_writes[i].Value)));
				}

				lock (s_Lock)
					Apply(converted);
				return Task.CompletedTask;
			}
			catch (Exception e)
			{
				return Task.FromException(e);
			}
		}

		/// <summary>Runs a transaction once on the current value and writes what it returns.</summary>
		internal static Task<DataSnapshot> Transaction(string[] _path, Func<MutableData, TransactionResult> _transaction)
		{
			try
			{
				if (RefuseWrites)
					throw new InvalidOperationException("Permission denied");
				CheckKeys(_path);

				var data = new MutableData(ToPlain(Find(_path)));
				TransactionResult result = _transaction(data);
				if (result == null || result.Aborted)
					throw new InvalidOperationException("The transaction was aborted");

				object value = Convert(result.Data != null ? result.Data.Value : data.Value);
				lock (s_Lock)
					Apply(new List<KeyValuePair<string[], object>> { new KeyValuePair<string[], object>(_path, value) });
				return Task.FromResult(new DataSnapshot(Find(_path)));
			}
			catch (Exception e)
			{
				return Task.FromException<DataSnapshot>(e);
			}
		}
		#endregion

		#region Listeners
		internal static void AddListener(Query _query, int _kind, Delegate _handler)
		{
			if (_handler == null)
				return;
			var listener = new Listener { Path = _query.m_Path, Kind = _kind, Handler = _handler, Sender = _query };
			lock (s_Lock)
			{
				s_Listeners.Add(listener);
				// As the real service does, a value listener hears the current value once at the start.
				if (_kind == kVALUE)
					Deliver(listener, Find(_query.m_Path));
			}
		}

		internal static void RemoveListener(Query _query, int _kind, Delegate _handler)
		{
			lock (s_Lock)
			{
				for (int i = s_Listeners.Count - 1; i >= 0; i--)
				{
					Listener listener = s_Listeners[i];
					if (listener.Kind == _kind && Equals(listener.Handler, _handler) && listener.Path.SequenceEqual(_query.m_Path))
					{
						listener.Live = false;
						s_Listeners.RemoveAt(i);
						return;
					}
				}
			}
		}

		/// <summary>Queues one event on the frame loop; a listener removed by then hears nothing.</summary>
		static void Deliver(Listener _listener, object _node)
		{
			var snapshot = new DataSnapshot(_node);
			UnityEngine.StandIn.Post(() =>
			{
				if (_listener.Live == false)
					return;
				if (_listener.Kind == kVALUE)
					((EventHandler<ValueChangedEventArgs>)_listener.Handler)(_listener.Sender, new ValueChangedEventArgs(snapshot));
				else
					((EventHandler<ChildChangedEventArgs>)_listener.Handler)(_listener.Sender, new ChildChangedEventArgs(snapshot));
			});
		}
		#endregion

		#region Values and JSON
		/// <summary>A value written by the code, in the tree's form; null (or an empty object) means none.</summary>
		static object Convert(object _value)
		{
			switch (_value)
			{
				case null: return null;
				case string s: return s;
				case bool b: return b;
				case char c: return c.ToString();
				case sbyte or byte or short or ushort or int or uint or long: return System.Convert.ToInt64(_value, CultureInfo.InvariantCulture);
				case ulong u: return u <= long.MaxValue ? (object)(long)u : (double)u;
				case float or double or decimal: return Number(System.Convert.ToDouble(_value, CultureInfo.InvariantCulture));
				case IDictionary<string, object> dict: return ConvertPairs(dict);
				case IDictionary dict: return ConvertPairs(dict.Cast<DictionaryEntry>().Select(e => new KeyValuePair<string, object>(System.Convert.ToString(e.Key, CultureInfo.InvariantCulture), e.Value)));
				case IEnumerable list: return ConvertPairs(list.Cast<object>().Select((v, i) => new KeyValuePair<string, object>(i.ToString(CultureInfo.InvariantCulture), v)));
			}
			throw new ArgumentException("Unsupported value type: " + _value.GetType());
		}

		static object ConvertPairs(IEnumerable<KeyValuePair<string, object>> _pairs)
		{
			var dict = new Dictionary<string, object>();
			foreach (KeyValuePair<string, object> pair in _pairs)
			{
				if (IsValidKey(pair.Key) == false)
					throw new ArgumentException("Invalid key: '" + pair.Key + "'");
				object child = Convert(pair.Value);
				if (child != null)
					dict[pair.Key] = child;
			}
			return dict.Count == 0 ? null : dict;
		}

		static object Number(double _value)
		{
			if (double.IsNaN(_value) || double.IsInfinity(_value))
				throw new ArgumentException("Not a JSON number: " + _value);
			if (_value == Math.Floor(_value) && Math.Abs(_value) < 9e18)
				return (long)_value;
			return _value;
		}

		static object FromElement(JsonElement _element)
		{
			switch (_element.ValueKind)
			{
				case JsonValueKind.Object:
					return ConvertPairs(_element.EnumerateObject().Select(p => new KeyValuePair<string, object>(p.Name, FromElement(p.Value))));
				case JsonValueKind.Array:
					return ConvertPairs(_element.EnumerateArray().Select((e, i) => new KeyValuePair<string, object>(i.ToString(CultureInfo.InvariantCulture), FromElement(e))));
				case JsonValueKind.String: return _element.GetString();
				case JsonValueKind.Number:
					long whole;
					return _element.TryGetInt64(out whole) ? whole : Number(_element.GetDouble());
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
			}
			return null;
		}

		/// <summary>
		/// An object whose keys are all small integers, filling more than half of 0..max, is an array
		/// to the client (JSON text, transactions), with nulls in the gaps.
		/// </summary>
		static bool IsArrayLike(Dictionary<string, object> _dict, out int _max)
		{
			_max = -1;
			foreach (string key in _dict.Keys)
			{
				int index;
				if (KeyOrder.TryIndex(key, out index) == false)
					return false;
				_max = Math.Max(_max, index);
			}
			return _max >= 0 && 2L * _dict.Count > _max + 1L;
		}

		/// <summary>The node as the client library hands it over: Dictionary&lt;string,object&gt;, List&lt;object&gt; or a leaf.</summary>
		static object ToPlain(object _node)
		{
			var dict = _node as Dictionary<string, object>;
			if (dict == null)
				return _node;
			int max;
			if (IsArrayLike(dict, out max))
			{
				var list = new List<object>();
				for (int i = 0; i <= max; i++)
				{
					object child;
					list.Add(dict.TryGetValue(i.ToString(CultureInfo.InvariantCulture), out child) ? ToPlain(child) : null);
				}
				return list;
			}
			return dict.ToDictionary(p => p.Key, p => ToPlain(p.Value));
		}

		/// <summary>Compact JSON text of a node, keys in the server's order; null for no node.</summary>
		internal static string Render(object _node)
		{
			if (_node == null)
				return null;
			using (var stream = new MemoryStream())
			{
				using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
					Write(writer, _node);
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		static void Write(Utf8JsonWriter _writer, object _node)
		{
			switch (_node)
			{
				case null: _writer.WriteNullValue(); return;
				case string s: _writer.WriteStringValue(s); return;
				case bool b: _writer.WriteBooleanValue(b); return;
				case long l: _writer.WriteNumberValue(l); return;
				case double d: _writer.WriteNumberValue(d); return;
			}

			var dict = (Dictionary<string, object>)_node;
			int max;
			if (IsArrayLike(dict, out max))
			{
				_writer.WriteStartArray();
				for (int i = 0; i <= max; i++)
				{
					object child;
					dict.TryGetValue(i.ToString(CultureInfo.InvariantCulture), out child);
					Write(_writer, child);
				}
				_writer.WriteEndArray();
				return;
			}

			_writer.WriteStartObject();
			foreach (string key in dict.Keys.OrderBy(k => k, KeyOrder.Instance))
			{
				_writer.WritePropertyName(key);
				Write(_writer, dict[key]);
			}
			_writer.WriteEndObject();
		}

		/// <summary>The server's key order: integer keys by value first, then the rest by text.</summary>
		sealed class KeyOrder : IComparer<string>
		{
			public static readonly KeyOrder Instance = new KeyOrder();

			public static bool TryIndex(string _key, out int _index)
			{
				_index = 0;
				return _key.Length > 0 && _key.Length <= 9 && _key.All(char.IsAsciiDigit) && (_key == "0" || _key[0] != '0')
					&& int.TryParse(_key, NumberStyles.None, CultureInfo.InvariantCulture, out _index);
			}

			public int Compare(string _a, string _b)
			{
				int a, b;
				bool aIndex = TryIndex(_a, out a), bIndex = TryIndex(_b, out b);
				if (aIndex && bIndex)
					return a.CompareTo(b);
				if (aIndex != bIndex)
					return aIndex ? -1 : 1;
				return string.CompareOrdinal(_a, _b);
			}
		}
		#endregion
	}
}
