/*
 * Checks settings, sign-in and failure handling: config values saved and applied on restart,
 * Google sign-out and account drop, a refused server write, a write answered after its time-out,
 * and the debug log list. Shown reads a private GameObject field by reflection because the title's
 * button roots print no labels; Volume reads the AudioSource on the object carrying a tag.
 */
using System.Reflection;
using Bratara;
using UnityEngine;
using Xunit;

namespace GameTests
{
	public class SettingsTests
	{
		/// <summary>Whether a GameObject field of the layer is shown (the title's roots hold no labels to print).</summary>
		internal static bool Shown<T>(string _field) where T : H5Object =>
			((GameObject)typeof(T).GetField(_field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameSession.Layer<T>())).activeSelf;

		/// <summary>
		/// The enum name is used as the tag, so each kTAG member passed must match a tag defined in
		/// the Unity project.
		/// </summary>
		static float Volume(kTAG _tag) => GameObject.FindWithTag(_tag.ToString()).GetComponent<AudioSource>().volume;

		[Fact]
		public void SettingsAreSavedOnCloseAndAppliedAtTheNextStart()
		{
			var game = new GameSession();
			game.ToLobby();
			// The values are set here and read only after game.Start reloads them.
			game.Run("press UIAsset OnBtnConfig",
				"slide UIConfig m_SliderOfBgmVolume 0.3 OnSliderBGM", "slide UIConfig m_SliderOfEffectVolume 0.5 OnSliderEffect",
				"toggle UIConfig m_ToggleVibrate off OnToggleVibrate", "toggle UIConfig m_TogglePush off OnTogglePush",
				"press UIConfig OnBtnMail", "press UIConfig OnBtnFAQ", "back");
			// The first opened URL is a mailto link with a subject, and its escaped body carries
			// the player's UUID, login kind and bundle.
			Assert.Matches("^mailto:[^@?\\s]+@[^?\\s]+\\?subject=", StandIn.OpenedUrls[0]);
			Assert.Contains(System.Uri.EscapeDataString("UUID : " + game.Uuid + "\nLOGIN : Guest\nBUNDLE : 0"), StandIn.OpenedUrls[0]);
			Assert.Equal("http://support.example/FAQ", StandIn.OpenedUrls[1]);

			game.Start();
			Assert.Equal(0.3f, Volume(kTAG.AudioSourceForBGM));
			Assert.Equal(0.5f, Volume(kTAG.AudioSourceForEffect));
			var config = DataManager.Instance.GetConfigData();
			Assert.False(config.VIBRATE);
			Assert.False(config.PUSH);
		}

		[Fact]
		public void GoogleSignOutAsksFirstAndDropMakesANewPlayer()
		{
			var game = new GameSession();
			// Signs in with Google from the title and passes the prologue; the Uuid is kept to
			// follow the same account.
			game.Run("frames 5", "logo", "frames 30", "press UITitle OnBtnSignInGoogle", "frames 60", "back", "tap", "frames 300");
			game.Run(GameSession.kPROLOGUE);
			string uuid = game.Uuid;
			game.Run("press UIAsset OnBtnConfig", "press UIConfig OnBtnSignOut");
			Assert.Contains(GameSession.Text(900054), game.Screen);
			// Sign-out returns to the title buttons and clears AUTO_LOGIN, so the next start does
			// not sign in by itself.
			game.Run("press UIPopup OnBtnConfirm", "frames 60");
			Assert.True(Shown<UITitle>("m_RootOfButtons"));
			Assert.False(DataManager.Instance.GetConfigData().AUTO_LOGIN);

			// Rubies are set to 99 before the drop; after the drop and a new sign-in the player
			// has 30, showing a fresh record.
			Firebase.Server.Set("USERS/" + uuid + "/ITEM/110002", 99);
			game.Run("press UITitle OnBtnSignInGoogle", "frames 60", "back", "tap", "frames 300");
			game.Run(GameSession.kPROLOGUE);
			game.Run("press UIAsset OnBtnConfig", "press UIConfig OnBtnDrop", "frames 60");
			Assert.True(Shown<UITitle>("m_RootOfButtons"));
			// After the drop the server holds an empty JSON string for the user.
			Assert.Equal("\"\"", Firebase.Server.GetJson("USERS/" + uuid));

			game.Run("press UITitle OnBtnSignInGoogle", "frames 60");
			// The same Google account keeps its Uuid, but with TUTORIAL 0 and the starting 30
			// rubies.
			Assert.Equal(uuid, game.Uuid);
			Assert.Equal(30, (int)game.User["ITEM"]["110002"]);
			Assert.Equal(0, (int)game.User["TUTORIAL"]);
		}

		[Fact]
		public void RefusedWriteShowsTheErrorAndRestartsToTheTitleWithTheDataKept()
		{
			// a new day's attendance is written on entering the lobby
			var game = GameSession.PastTutorial(("ATTENDANCE_DT", 0));
			game.Run("frames 5", "logo", "frames 60", "back");
			// the record but DT, the server's stamp of each sign-in
			System.Func<string> record = () => { var user = game.User.AsObject(); user.Remove("DT"); return user.ToJsonString(); };
			// The snapshot is taken before writes are refused and compared at the end to show
			// nothing changed.
			string before = record();
			Firebase.Server.RefuseWrites = true;
			try
			{
				game.Run("tap", "frames 300");
				Assert.Contains(GameSession.Text(900015), game.Screen);
				game.Run("press UIPopup OnBtnConfirm", "frames 60");
			}
			finally { Firebase.Server.RefuseWrites = false; }

			Assert.NotNull(GameSession.Layer<UITitle>());
			Assert.Null(GameSession.Layer<UILobby>());
			Assert.Equal(before, record());
			// With writes allowed again the same player reaches the lobby.
			game.Run("back", "tap", "frames 300");
			Assert.NotNull(GameSession.Layer<UILobby>());
		}

		[Fact]
		public void AWriteAnsweredAfterItsTimeOutLeavesTheQueueAlone()
		{
			var game = GameSession.PastTutorial(("ATTENDANCE_DT", 0));
			game.Run("frames 5", "logo", "frames 60", "back");
			// The write stays unanswered through the 11 seconds waited; releasing it afterwards
			// lets the late answer arrive during the next 60 frames.
			Firebase.Server.HoldWrites = true;
			try { game.Run("tap", "frames 300", "seconds 11"); }
			finally { Firebase.Server.HoldWrites = false; }
			game.Run("frames 60");
			// The late answer must log no error.
			Assert.Empty(StandIn.Errors);
		}

		[Fact]
		public void DebugLogListsTheLastLogsSendsThemAndClears()
		{
			var game = new GameSession();
			game.Run("frames 5", "logo", "frames 30");
			// A warning logged through Debug must show in the log list.
			Debug.LogWarning("로그 확인");
			game.Run("press Initialization OnBtnShowLog", "frames 2");
			Assert.Contains("로그 확인", game.Screen);
			game.Run("press H5LogList OnBtnSendMail");
			Assert.StartsWith("mailto:devlog@studio.example?", StandIn.OpenedUrls[0]);
			game.Run("press H5LogList OnBtnClear", "frames 2");
			// Clear empties the list, so the warning is gone from the screen.
			Assert.DoesNotContain("로그 확인", game.Screen);
		}
	}
}
