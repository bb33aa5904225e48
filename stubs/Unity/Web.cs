// Stand-in for the Unity engine: WWW, UnityWebRequest, asset bundles and their cache. file:// URLs
// are read from disk; an http(s) URL reaches the server stand-in when its host is one the game
// names (cloud-functions.example for the functions, game-storage.example for stored files), and
// fails everywhere else. An asset bundle is a folder of assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly Dictionary<string, string> m_Fields = new Dictionary<string, string>();
		public void AddField(string fieldName, string value) => m_Fields[fieldName] = value;
	}

	public class WWW : IDisposable
	{
		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form) { Fetch(url, form?.m_Fields, form != null, out byte[] body, out string error); bytes = body ?? new byte[0]; this.error = error; }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, (WWWForm)null) { }

		public bool isDone => true;
		public float progress => 1f;
		public string error { get; }
		public byte[] bytes { get; }
		public string text => Encoding.UTF8.GetString(bytes);
		public void Dispose() { }

		internal static void Fetch(string _url, IDictionary<string, string> _form, bool _post, out byte[] _body, out string _error)
		{
			_body = null; _error = null;
			if (!Uri.TryCreate(_url, UriKind.Absolute, out var uri)) { _error = "Malformed URL"; return; }
			if (uri.IsFile)
			{
				if (File.Exists(uri.LocalPath)) _body = File.ReadAllBytes(uri.LocalPath);
				else _error = "Cannot open file " + uri.LocalPath;
				return;
			}
			if (uri.Host == "cloud-functions.example" && _post)
			{
				if (Firebase.Server.TryCallFunction(_url, _form ?? new Dictionary<string, string>(), out string text)) _body = Encoding.UTF8.GetBytes(text);
				else _error = "404 Not Found";
				return;
			}
			if (uri.Host == "game-storage.example")
			{
				string file = Path.Combine(StandIn.RootPath, "stubs", "Storage", Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/'));
				if (File.Exists(file)) _body = File.ReadAllBytes(file);
				else _error = "404 Not Found";
				return;
			}
			_error = "Cannot resolve destination host";
		}
	}

	public struct CachedAssetBundle
	{
		public string name;
		public Hash128 hash;
		public CachedAssetBundle(string name, Hash128 hash) { this.name = name; this.hash = hash; }
	}

	/// <summary>Remembers downloaded bundle versions in a folder under the persistent folder.</summary>
	public static class Caching
	{
		public static bool ready => true;
		public static long maximumAvailableDiskSpace { get; set; } = long.MaxValue;
		internal static string Folder(string _name, Hash128 _hash) => Path.Combine(StandIn.PersistentPath, "Caching", _name, _hash.ToString());
		public static bool IsVersionCached(CachedAssetBundle cachedBundle) => Directory.Exists(Folder(cachedBundle.name, cachedBundle.hash));
		public static bool ClearCache() { string d = Path.Combine(StandIn.PersistentPath, "Caching"); if (Directory.Exists(d)) Directory.Delete(d, true); return true; }
		internal static void Store(string _name, Hash128 _hash, string _source)
		{
			string dir = Folder(_name, _hash);
			Directory.CreateDirectory(dir);
			foreach (var asset in AssetBundle.Assets(_source))
			{
				string to = Path.Combine(dir, asset.Key);
				Directory.CreateDirectory(Path.GetDirectoryName(to));
				File.Copy(asset.Value, to, true);
			}
		}
	}

	/// <summary>
	/// A folder of assets; names are paths inside it, matched without regard to case. A file named
	/// "assets" in it lists project folders (one a line) whose files the bundle holds, named from that
	/// folder on: "Assets/Editor Default Resources/BundleResources/Scripts" gives "Scripts/STRING.json".
	/// </summary>
	public class AssetBundle : Object
	{
		internal string m_Folder;

		/// <summary>The bundle's assets: name to file.</summary>
		internal static IEnumerable<KeyValuePair<string, string>> Assets(string _folder)
		{
			foreach (var file in Directory.GetFiles(_folder, "*", SearchOption.AllDirectories))
			{
				string name = Path.GetRelativePath(_folder, file).Replace('\\', '/');
				if (name != "assets") { yield return new KeyValuePair<string, string>(name, file); continue; }
				foreach (var line in File.ReadAllLines(file).Where(l => l.Trim().Length > 0))
				{
					string dir = Path.Combine(StandIn.RootPath, line.Trim().TrimEnd('/'));
					if (!Directory.Exists(dir)) continue;
					foreach (var f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
						yield return new KeyValuePair<string, string>(Path.GetRelativePath(Path.GetDirectoryName(dir), f).Replace('\\', '/'), f);
				}
			}
		}

		public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));
		public Object LoadAsset(string name, Type type)
		{
			if (type == typeof(AssetBundleManifest))
			{
				string file = Find(name);
				return file == null ? null : new AssetBundleManifest(JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))) { name = name };
			}
			string path = Find(name);
			// art the data set leaves out (a texture, clip or atlas) comes back blank, as in editor mode
			if (path == null && !typeof(Texture).IsAssignableFrom(type) && type != typeof(AudioClip) && !typeof(Component).IsAssignableFrom(type)) return null;
			path = path ?? Path.Combine(m_Folder, name);
			string ext = Path.GetExtension(path);
			return Resources.LoadFile(ext.Length > 0 ? path.Substring(0, path.Length - ext.Length) : path, type) ?? Resources.LoadFile(path, type);
		}

		string Find(string _name)
		{
			return Assets(m_Folder).Where(a => string.Equals(a.Key, _name, StringComparison.OrdinalIgnoreCase)
					|| string.Equals(Path.GetFileName(a.Key), _name, StringComparison.OrdinalIgnoreCase)).Select(a => a.Value).FirstOrDefault();
		}

		public void Unload(bool unloadAllLoadedObjects) { m_Destroyed = true; }
	}

	public class AssetBundleManifest : Object
	{
		readonly Dictionary<string, string> m_Hashes;
		internal AssetBundleManifest(Dictionary<string, string> _hashes) { m_Hashes = _hashes; }
		public string[] GetAllAssetBundles() => m_Hashes.Keys.ToArray();
		public Hash128 GetAssetBundleHash(string assetBundleName) => m_Hashes.TryGetValue(assetBundleName, out var h) ? Hash128.Parse(h) : default;
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; } = true;
		public float progress => isDone ? 1f : 0f;
	}
}

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		internal string m_Url;
		internal CachedAssetBundle? m_Cache;
		internal AssetBundle m_Bundle;
		public string error { get; internal set; }
		public string url => m_Url;

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			var op = new UnityWebRequestAsyncOperation { webRequest = this };
			LoadBundle();
			return op;
		}

		void LoadBundle()
		{
			if (!Uri.TryCreate(m_Url, UriKind.Absolute, out var uri) || !uri.IsFile) { error = "Cannot resolve destination host"; return; }
			string folder = uri.LocalPath;
			if (m_Cache.HasValue && Caching.IsVersionCached(m_Cache.Value)) folder = Caching.Folder(m_Cache.Value.name, m_Cache.Value.hash);
			else if (!Directory.Exists(folder)) { error = "Cannot open " + folder; return; }
			else if (m_Cache.HasValue && m_Cache.Value.hash.isValid) Caching.Store(m_Cache.Value.name, m_Cache.Value.hash, folder);
			m_Bundle = new AssetBundle { m_Folder = folder, name = Path.GetFileName(folder.TrimEnd('/')) };
		}

		public void Dispose() { }
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; internal set; }
	}

	public static class UnityWebRequestAssetBundle
	{
		public static UnityWebRequest GetAssetBundle(string uri, CachedAssetBundle cachedAssetBundle, uint crc) => new UnityWebRequest { m_Url = uri, m_Cache = cachedAssetBundle };
		public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc) => new UnityWebRequest { m_Url = uri, m_Cache = new CachedAssetBundle(Path.GetFileName(uri.TrimEnd('/')), hash) };
	}

	public sealed class DownloadHandlerAssetBundle
	{
		public static AssetBundle GetContent(UnityWebRequest www) => www.m_Bundle;
	}
}
