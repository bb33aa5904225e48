using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using Bratara;
using GameHost;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GameTests
{
	/// <summary>
	/// Starts the game the way the host does, in a persistent folder of its own; Start again is a
	/// restart of the program on the same folder.
	/// </summary>
	public sealed class GameSession
	{
		public readonly string PersistentPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		public readonly StringWriter Output = new StringWriter();
		public Host Host { get; private set; }

		public GameSession(bool _bundle = false) { Start(_bundle); }

		public void Start(bool _bundle = false)
		{
			// a new process: no singleton survives, the scene is empty, the server reads its saved file
			foreach (var type in typeof(DataManager).Assembly.GetTypes())
			{
				var singleton = type.BaseType;
				if (singleton == null || !singleton.IsGenericType) continue;
				var definition = singleton.GetGenericTypeDefinition();
				if (definition != typeof(SingletonObject<>) && definition != typeof(SingletonGameObject<>)) continue;
				singleton.GetField("m_Instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
			}
			StandIn.Reset(PersistentPath);
			Firebase.Server.Reload();
			Host = new Host(Output);
			Host.Boot(_bundle);
		}

		public void Run(params string[] _lines)
		{
			foreach (var line in _lines) Assert.True(Host.Execute(line), line);
		}

		public string Screen => Host.Screen();

		public static T Layer<T>() where T : H5Object => GameManager.Instance.GetObject<T>();

		public static string Text(int _code) => TextManager.Instance.GetText(_code);

		public string Uuid => FirebaseManager.Instance.GetUUID();

		/// <summary>The player's record on the server.</summary>
		public JsonNode User => JsonNode.Parse(Firebase.Server.GetJson("USERS/" + Uuid));

		/// <summary>A returning player's start: the logo, the notice closed, a tap on the title.</summary>
		public static readonly string[] kRETURN = { "frames 5", "logo", "frames 60", "back", "tap", "frames 300" };

		/// <summary>A player past the tutorial (on day 1, where its last stage leaves them), with these fields of the server record set, started again (before the logo).</summary>
		public static GameSession PastTutorial(params (string path, object value)[] _fields)
		{
			var game = new GameSession();
			game.ToLobby();
			Firebase.Server.Set("USERS/" + game.Uuid + "/TUTORIAL", 4);
			Firebase.Server.Set("USERS/" + game.Uuid + "/DAYS", 1);
			foreach (var (path, value) in _fields) Firebase.Server.Set("USERS/" + game.Uuid + "/" + path, value);
			game.Start();
			return game;
		}

		/// <summary>The same player back in the lobby.</summary>
		public static GameSession InLobby(params (string path, object value)[] _fields)
		{
			var game = PastTutorial(_fields);
			game.Run(kRETURN);
			return game;
		}

		/// <summary>Taps (a second apart; the first tap of a line ends its typing) until the condition holds.</summary>
		public void TapUntil(Func<bool> _done)
		{
			for (int i = 0; i < 60 && !_done(); i++) Run("tap", "seconds 1");
			Assert.True(_done());
		}

		/// <summary>A new player up to the prologue's first scene: the logo, a guest sign-in, the notice closed, a tap on the title.</summary>
		public static readonly string[] kNEW = { "frames 5", "logo", "frames 30", "press UITitle OnBtnSignInGuest", "press UIPopup OnBtnConfirm", "frames 60", "back", "tap", "frames 300" };

		/// <summary>The prologue's three scenes pressed through; the lobby comes after the last one.</summary>
		public static readonly string[] kPROLOGUE = { "press UIPrologue NextScene", "press UIPrologue NextScene", "press UIPrologue NextScene", "frames 300" };

		/// <summary>A new player: up to the prologue, then through it to the lobby.</summary>
		public void ToLobby()
		{
			Run(kNEW);
			Run(kPROLOGUE);
		}
	}
}
