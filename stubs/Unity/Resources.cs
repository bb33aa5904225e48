// Stand-in for the Unity engine: assets. Prefabs and scenes are not written: a prefab path loads a
// blank placeholder built from the script class its last segment names (or its settings file, where
// the names differ). Textures, clips and the like are blank placeholders; text assets are read from
// files under Assets/Resources/.
// A prefab's own settings file (Assets/Resources/<prefab path>.prefab) holds its root script's
// serialized values as JSON, and under "@objects" the objects of the real prefab a tap needs: each
// {"path": child names from the root, "a/b" (a field's placeholder child is named after its field;
// missing ones are made; "" is the root), "position": its local position, "size": its BoxCollider's
// size, "onClick": the root script's method its UIButton calls, "texture": the asset path of the blank
// texture its UITexture shows, "field": the root script's array field it is added to}, e.g. the
// lobby's mail button, the prologue's scenes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset() { }
		public TextAsset(string _text) { text = _text; }
		public string text { get; internal set; } = "";
		public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
	}

	public class Texture : Object
	{
		public virtual int width { get; set; } = 2;
		public virtual int height { get; set; } = 2;
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
		public Texture2D() : this(2, 2) { }

		/// <summary>A blank picture: the PNG signature and a header with the size, no pixels.</summary>
		public byte[] EncodeToPNG()
		{
			var png = new byte[24];
			new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82 }.CopyTo(png, 0);
			BitConverter.GetBytes(width).Reverse().ToArray().CopyTo(png, 16);
			BitConverter.GetBytes(height).Reverse().ToArray().CopyTo(png, 20);
			return png;
		}
	}

	public static class ImageConversion
	{
		/// <summary>Reads the size from a PNG's header; the pixels are not kept.</summary>
		public static bool LoadImage(this Texture2D tex, byte[] data)
		{
			if (data == null || data.Length < 24 || data[1] != 80 || data[2] != 78 || data[3] != 71) return false;
			tex.width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			tex.height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			return true;
		}
	}

	public sealed class AudioClip : Object { }

	public sealed class Material : Object { public int renderQueue { get; set; } }

	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
		static readonly Dictionary<Type, ScriptableObject> s_Assets = new Dictionary<Type, ScriptableObject>();
		static readonly string[] s_TextExtensions = { ".json", ".txt", ".bytes", ".csv", ".xml" };

		internal static void Clear() { s_Cache.Clear(); s_Depths = null; }

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		public static Object Load(string path, Type type)
		{
			if (string.IsNullOrEmpty(path)) return null;
			string key = type.Name + ":" + path;
			if (s_Cache.TryGetValue(key, out var cached) && cached != null) return cached;
			Object asset = LoadFile(Path.Combine(Application.dataPath, "Resources", path), type);
			if (asset == null && (type == typeof(Object) || type == typeof(GameObject)))
			{
				// a prefab's own settings, where a job needs them: the root script's serialized values as JSON
				string file = Path.Combine(Application.dataPath, "Resources", path + ".prefab");
				string settings = File.Exists(file) ? File.ReadAllText(file) : null;
				// a prefab named otherwise than its root script names the script there ("m_Script")
				var script = ScriptType(path.Substring(path.LastIndexOf('/') + 1)) ?? ScriptType(SettingsScript(settings));
				if (script != null) asset = Placeholder(script, true);
				if (asset is GameObject prefab && settings != null)
				{
					JsonUtility.FromJsonOverwrite(settings, prefab.GetComponent(script));
					PlaceObjects(prefab, (MonoBehaviour)prefab.GetComponent(script), settings);
				}
			}
			if (asset != null) s_Cache[key] = asset;
			return asset;
		}

		/// <summary>
		/// An asset read from a file (a path without its extension, as Unity names assets): text for
		/// text files; a texture, clip or atlas asked for gets a blank placeholder, the file or not.
		/// </summary>
		internal static Object LoadFile(string _pathWithoutExtension, Type _type)
		{
			string name = Path.GetFileNameWithoutExtension(_pathWithoutExtension);
			if (typeof(Texture).IsAssignableFrom(_type)) return new Texture2D { name = name };
			if (_type == typeof(AudioClip)) return new AudioClip { name = name };
			if (typeof(Component).IsAssignableFrom(_type) && !_type.IsAbstract) return new GameObject(name, true).AddComponent(_type);
			if (_type == typeof(Object) || _type == typeof(TextAsset))
			{
				foreach (var ext in s_TextExtensions.Prepend(""))
				{
					string file = _pathWithoutExtension + ext;
					if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = name };
				}
			}
			return null;
		}

		static string SettingsScript(string _settings)
		{
			if (_settings == null) return null;
			using var doc = System.Text.Json.JsonDocument.Parse(_settings);
			return doc.RootElement.TryGetProperty("m_Script", out var name) ? name.GetString() : null;
		}

		/// <summary>The objects a prefab's settings list under "@objects": placed, with a box collider and a button calling the root script.</summary>
		static void PlaceObjects(GameObject _prefab, MonoBehaviour _script, string _settings)
		{
			using var doc = System.Text.Json.JsonDocument.Parse(_settings);
			if (!doc.RootElement.TryGetProperty("@objects", out var objects)) return;
			foreach (var o in objects.EnumerateArray())
			{
				var t = _prefab.transform;
				foreach (var name in o.GetProperty("path").GetString().Split('/', StringSplitOptions.RemoveEmptyEntries))
				{
					var child = t.Find(name);
					if (child == null)
					{
						child = new GameObject(name, true).transform;
						child.m_Parent = t;
						t.m_Children.Add(child);
					}
					t = child;
				}
				if (o.TryGetProperty("position", out var position)) t.localPosition = JsonUtility.FromJson<Vector3>(position.GetRawText());
				if (o.TryGetProperty("size", out var size)) (t.GetComponent<BoxCollider>() ?? t.gameObject.AddComponent<BoxCollider>()).size = JsonUtility.FromJson<Vector3>(size.GetRawText());
				if (o.TryGetProperty("onClick", out var onClick)) (t.GetComponent<UIButton>() ?? t.gameObject.AddComponent<UIButton>()).onClick.Add(new EventDelegate(_script, onClick.GetString()));
				if (o.TryGetProperty("texture", out var texture)) (t.GetComponent<UITexture>() ?? t.gameObject.AddComponent<UITexture>()).mainTexture = (Texture)LoadFile(texture.GetString(), typeof(Texture2D));
				if (o.TryGetProperty("field", out var field))
				{
					var f = Clone.SerializedFields(_script.GetType()).First(x => x.Name == field.GetString());
					var items = (Array)f.GetValue(_script);
					var grown = Array.CreateInstance(f.FieldType.GetElementType(), items.Length + 1);
					items.CopyTo(grown, 0);
					grown.SetValue(t.gameObject, items.Length);
					f.SetValue(_script, grown);
				}
			}
		}

		static Dictionary<string, int> s_Depths;

		/// <summary>The panel depth of a prefab, from Prefabs/PanelDepth.json (script name to depth; 0 when absent).</summary>
		static int PanelDepth(string _script)
		{
			if (s_Depths == null)
			{
				var text = Load<TextAsset>("Prefabs/PanelDepth");
				s_Depths = text == null ? new Dictionary<string, int>() : System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, int>>(text.text);
			}
			return s_Depths.TryGetValue(_script, out int depth) ? depth : 0;
		}

		/// <summary>A prefab held in a field (m_PrefabNoticeSlot): the placeholder of the script whose name ends so (UINoticeSlot).</summary>
		static GameObject PrefabOf(string _suffix)
		{
			if (_suffix.Length == 0) return null;
			var script = Scripts().FirstOrDefault(t => t.Name.EndsWith(_suffix));
			return script == null ? null : Placeholder(script, true);
		}

		/// <summary>The script classes of the loaded assemblies.</summary>
		static IEnumerable<Type> Scripts() => AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
			.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException) { return new Type[0]; } })
			.Where(t => t.IsClass && !t.IsAbstract && typeof(Component).IsAssignableFrom(t));

		internal static Type ScriptType(string _name) => _name == null ? null : Scripts().FirstOrDefault(t => t.Name == _name);

		/// <summary>The one asset of a ScriptableObject type the placeholders point at, as a project holds one such asset.</summary>
		public static T Asset<T>() where T : ScriptableObject => (T)Asset(typeof(T));
		internal static ScriptableObject Asset(Type _type)
		{
			if (!s_Assets.TryGetValue(_type, out var asset))
				s_Assets[_type] = asset = (ScriptableObject)Clone.Defaults(Activator.CreateInstance(_type, true), 0);
			return asset;
		}

		/// <summary>
		/// A blank object carrying the script: every serialized field of a Unity object type gets a
		/// blank child of that type (or the blank asset), lists and arrays are empty, plain values keep
		/// their initializers. A prefab (_asset) stays outside the scene; otherwise the object is
		/// created inactive so its fields can be set before it is activated.
		/// </summary>
		public static GameObject Placeholder(Type _script, bool _asset)
		{
			var go = new GameObject(_script.Name, true);
			go.m_ActiveSelf = _asset;
			// each screen of NGUI draws in a panel of its own, at the depth its prefab sets
			go.AddComponent<UIPanel>().depth = PanelDepth(_script.Name);
			var c = go.AddComponent(_script);
			Fill(c, go, 0);
			if (!_asset) { go.m_IsAsset = false; foreach (var child in go.GetComponentsInChildren<Transform>(true)) child.gameObject.m_IsAsset = false; Scene.s_Roots.Add(go); }
			return go;
		}

		static void Fill(object _target, GameObject _owner, int _depth)
		{
			foreach (var f in Clone.SerializedFields(_target.GetType()))
			{
				if (f.DeclaringType.Assembly == typeof(Object).Assembly) continue;
				var ft = f.FieldType;
				if (ft.IsArray) { if (f.GetValue(_target) == null) f.SetValue(_target, Array.CreateInstance(ft.GetElementType(), 0)); continue; }
				if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) { if (f.GetValue(_target) == null) f.SetValue(_target, Activator.CreateInstance(ft)); continue; }
				if (f.GetValue(_target) != null || _depth > 4) continue;
				if (typeof(ScriptableObject).IsAssignableFrom(ft)) f.SetValue(_target, Asset(ft));
				else if (ft == typeof(GameObject) && f.Name.StartsWith("m_Prefab") && PrefabOf(f.Name.Substring(8)) is GameObject prefab) f.SetValue(_target, prefab);
				else if (typeof(GameObject) == ft || typeof(Transform) == ft || typeof(Component).IsAssignableFrom(ft))
				{
					var child = new GameObject(f.Name, true);
					child.transform.m_Parent = _owner.transform;
					_owner.transform.m_Children.Add(child.transform);
					if (ft == typeof(GameObject)) f.SetValue(_target, child);
					else if (ft == typeof(Transform) || ft == typeof(Component)) f.SetValue(_target, child.transform);
					else if (ft.IsAbstract) continue;
					else
					{
						var comp = child.AddComponent(ft);
						Fill(comp, child, _depth + 1);
						// each sprite of a prefab has its atlas; here a blank one
						if (comp is UISprite sprite) sprite.atlas = (UIAtlas)LoadFile("", typeof(UIAtlas));
						f.SetValue(_target, comp);
					}
				}
				else if (typeof(Object).IsAssignableFrom(ft) && !ft.IsAbstract) f.SetValue(_target, LoadFile("", ft) ?? (Object)Activator.CreateInstance(ft, true));
				else if (ft.IsClass && ft != typeof(string) && Clone.IsSerializableType(ft) && !typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
				{
					var value = Activator.CreateInstance(ft);
					Fill(value, _owner, _depth + 1);
					f.SetValue(_target, value);
				}
				else if (ft == typeof(string)) f.SetValue(_target, "");
			}
		}
	}
}
