// Stand-in for the Unity engine: Application, Debug, Input, PlayerPrefs and the frame loop that the
// host (and the tests) drive the way the engine and a player's finger would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static partial class StandIn
	{
		static string s_Persistent;

		/// <summary>Application.persistentDataPath: the folder GAME_PERSISTENT_PATH names, else .persistent under the root.</summary>
		public static string PersistentPath
		{
			get
			{
				if (s_Persistent == null)
				{
					string dir = Environment.GetEnvironmentVariable("GAME_PERSISTENT_PATH");
					s_Persistent = Path.GetFullPath(string.IsNullOrEmpty(dir) ? Path.Combine(RootPath, ".persistent") : dir);
				}
				Directory.CreateDirectory(s_Persistent);
				return s_Persistent;
			}
			set { s_Persistent = value; PlayerPrefs.s_Values = null; }
		}

		/// <summary>Errors and exceptions logged while the game ran, newest last.</summary>
		public static readonly List<string> Errors = new List<string>();
		/// <summary>URLs the game asked the device to open (Application.OpenURL).</summary>
		public static readonly List<string> OpenedUrls = new List<string>();
		public static bool QuitRequested { get; internal set; }

		/// <summary>One frame: queued work, Start/Update of live scripts, coroutines, then end-of-frame destroys.</summary>
		public static void Frame()
		{
			Run(() =>
			{
				Scene.Frame();
				Scene.EndOfFrame();
			});
			Input.EndFrame();
			Time.time += Time.deltaTime;
			Time.frameCount++;
		}

		public static void Frames(int _count) { for (int i = 0; i < _count && !QuitRequested; i++) Frame(); }
		public static void Seconds(float _seconds) => Frames((int)Math.Ceiling(_seconds / Time.deltaTime));

		/// <summary>A finger down and up on empty screen, seen by the next frame.</summary>
		public static void Tap()
		{
			// the first of a few spots (the middle, then near the corners) where no collider takes the touch
			Input.s_Position = new[] { (0.5f, 0.5f), (0.1f, 0.3f), (0.9f, 0.3f), (0.1f, 0.7f), (0.9f, 0.7f), (0.5f, 0.1f) }
				.Select(p => new Vector3(Screen.width * p.Item1, Screen.height * p.Item2))
				.FirstOrDefault(p => !Physics.Raycast(new Camera().ScreenPointToRay(p), out _, 100f, ~0), Input.s_Position);
			Input.s_Down = Input.s_Up = true;
		}
		/// <summary>A key press (the back key is Escape), seen by the next frame.</summary>
		public static void Key(KeyCode _key) { Input.s_Keys.Add(_key); }

		/// <summary>The app losing (false) or regaining (true) the focus, as the device reports it.</summary>
		public static void Focus(bool _focus)
		{
			Run(() =>
			{
				Scene.SendToAll("OnApplicationFocus", _focus);
				Scene.SendToAll("OnApplicationPause", !_focus);
			});
		}

		/// <summary>Calls a method by name on a component, as an animation event or Unity's SendMessage does.</summary>
		public static bool SendMessage(Component _target, string _method, object _arg = null)
		{
			var m = Scene.FindMethod(_target.GetType(), _method);
			if (m == null) return false;
			Run(() => m.Invoke(_target, m.GetParameters().Length == 0 ? null : new[] { _arg }));
			return true;
		}

		/// <summary>UnitySendMessage from a native plug-in: the method on the named object's scripts, on the loop.</summary>
		public static void SendMessage(string _objectName, string _method, string _arg)
		{
			Post(() =>
			{
				var go = GameObject.Find(_objectName);
				if (go == null) return;
				foreach (var c in go.GetComponents<MonoBehaviour>()) if (Scene.FindMethod(c.GetType(), _method) != null) Scene.Send(c, _method, _arg);
			});
		}

		/// <summary>Every live object in the scene, parents before children.</summary>
		public static IEnumerable<GameObject> SceneObjects(bool _includeInactive) => Scene.AllObjects(_includeInactive);
		public static IEnumerable<GameObject> Roots => Scene.s_Roots;

		/// <summary>What the stand-ins of outside libraries keep in statics, dropped at a new start of the program.</summary>
		internal static event Action Resetting;

		/// <summary>An empty scene: a new start of the program, with the persistent folder given.</summary>
		public static void Reset(string _persistentPath)
		{
			Resetting?.Invoke();
			Scene.Clear();
			Scheduler.Clear();
			Resources.Clear();
			Errors.Clear();
			OpenedUrls.Clear();
			QuitRequested = false;
			Input.EndFrame();
			Time.time = 0; Time.frameCount = 0;
			PersistentPath = _persistentPath;
		}
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void Log(string _message, string _stack, LogType _type) => logMessageReceived?.Invoke(_message, _stack, _type);

		public static int targetFrameRate { get; set; }
		public static string identifier => "com.example.storygame";
		public static string installerName => "com.android.vending";
		public static string version => "1.0.7";
		public static string persistentDataPath => StandIn.PersistentPath;
		public static string dataPath => Path.Combine(StandIn.RootPath, "Assets");
		public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
		public static void OpenURL(string url) { StandIn.OpenedUrls.Add(url); }
		public static void Quit() { StandIn.QuitRequested = true; }
	}

	public sealed class Debug
	{
		public static bool isDebugBuild => true;
		public static void Log(object message) => Application.Log(message + "", Environment.StackTrace, LogType.Log);
		public static void LogWarning(object message) => Application.Log(message + "", Environment.StackTrace, LogType.Warning);
		public static void LogError(object message)
		{
			StandIn.Errors.Add(message + "");
			Console.Error.WriteLine("[error] " + message);
			Application.Log(message + "", Environment.StackTrace, LogType.Error);
		}
		public static void LogException(Exception e)
		{
			StandIn.Errors.Add(e.ToString());
			Console.Error.WriteLine("[exception] " + e);
			Application.Log(e.Message, e.StackTrace, LogType.Exception);
		}
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
	}

	public static class Input
	{
		internal static bool s_Down, s_Up;
		internal static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
		internal static Vector3 s_Position = new Vector3(Screen.width / 2f, Screen.height / 2f);
		public static Vector3 mousePosition => s_Position;
		public static bool GetMouseButtonDown(int button) => button == 0 && s_Down;
		public static bool GetMouseButtonUp(int button) => button == 0 && s_Up;
		public static bool GetMouseButton(int button) => button == 0 && s_Down;
		public static bool GetKeyDown(KeyCode key) => s_Keys.Contains(key);
		internal static void EndFrame() { s_Down = s_Up = false; s_Keys.Clear(); }
	}

	/// <summary>Kept in PlayerPrefs.json under the persistent folder, written at every change.</summary>
	public static class PlayerPrefs
	{
		internal static Dictionary<string, string> s_Values;

		static Dictionary<string, string> Values
		{
			get
			{
				if (s_Values != null) return s_Values;
				string file = Path.Combine(StandIn.PersistentPath, "PlayerPrefs.json");
				s_Values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
				return s_Values;
			}
		}

		static void Save() => File.WriteAllText(Path.Combine(StandIn.PersistentPath, "PlayerPrefs.json"), JsonSerializer.Serialize(Values));

		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out var v) ? v : defaultValue;
		public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out var v) && int.TryParse(v, out int i) ? i : defaultValue;
		public static void SetString(string key, string value) { Values[key] = value ?? ""; Save(); }
		public static void SetInt(string key, int value) { Values[key] = value.ToString(); Save(); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
	}
}
