using Bratara;
using UnityEngine;
using Xunit;

namespace GameTests
{
	public class StartTests
	{
		[Fact]
		public void NewPlayerSeesThePrologueThenTheLobbyAndTheHeaderShowsTheRecord()
		{
			var game = new GameSession();
			game.Run(GameSession.kNEW);
			Assert.Contains("Scene1 [texture PROLOGUE_1]", game.Screen);
			game.Run("press UIPrologue NextScene");
			Assert.Contains("Scene2 [texture PROLOGUE_2]", game.Screen);
			// Each NextScene replaces the previous scene.
			Assert.DoesNotContain("Scene1", game.Screen);
			game.Run("press UIPrologue NextScene", "press UIPrologue NextScene", "frames 300");

			Assert.Null(GameSession.Layer<UIPrologue>());
			Assert.NotNull(GameSession.Layer<UILobby>());
			var user = game.User;
			int days = (int)user["DAYS"];
			// The header counts the days left until kENDING_DAY.
			Assert.Contains("m_LabelOfDay \"" + (Constants.kENDING_DAY - days) + "\"", game.Screen);
			// 940005 + (days + 6) % 7: day 1 gives 940005, and so does day 8.
			Assert.Contains("m_LabelOfDayOfTheWeek \"" + GameSession.Text(940005 + (days + 6) % 7) + "\"", game.Screen);
			Assert.Contains("m_LabelOfCash \"" + (int)user["ITEM"]["110002"] + "\"", game.Screen);
		}

		[Fact]
		public void SecondStartSignsInByItselfAndSkipsThePrologue()
		{
			var game = new GameSession();
			game.ToLobby();
			string uuid = game.Uuid;
			// the prologue plays again until the tutorial's first stage is done
			Firebase.Server.Set("USERS/" + uuid + "/TUTORIAL", 1);

			game.Start();
			game.Run(GameSession.kRETURN);

			Assert.Equal(uuid, game.Uuid);
			Assert.NotNull(GameSession.Layer<UILobby>());
			Assert.Null(GameSession.Layer<UIPrologue>());
		}

		[Fact]
		public void NoticeImageLostFromItsSaveIsDownloadedAgainAndTheStartGoesOn()
		{
			var game = new GameSession();
			game.Run("frames 5", "logo", "frames 30", "press UITitle OnBtnSignInGuest", "press UIPopup OnBtnConfirm", "frames 60");
			string image = System.IO.Path.Combine(game.PersistentPath, "NOTICE_1_IMAGE");
			// Deleting the saved image makes the next start find it missing.
			System.IO.File.Delete(image);

			game.Start();
			game.Run("frames 5", "logo", "frames 60");
			// No errors: the start downloads the image again instead of failing.
			Assert.Empty(StandIn.Errors);
			Assert.True(System.IO.File.Exists(image));
			game.Run("back", "tap", "frames 300");
			Assert.NotNull(GameSession.Layer<UIPrologue>());
		}

		[Fact]
		public void BackKeyOnTheTitleAsksToQuitAndConfirmEndsTheProgram()
		{
			var game = new GameSession();
			game.Run("frames 5", "logo", "frames 30", "back");
			Assert.Contains(GameSession.Text(900000), game.Screen);
			Assert.False(StandIn.QuitRequested);

			game.Run("press UIPopup OnBtnConfirm");
			Assert.True(StandIn.QuitRequested);
		}

		[Fact]
		public void MaintenanceWindowShowsItsTimesAndOnlyLetsThePlayerQuit()
		{
			var game = new GameSession();
			long now = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			// A window from an hour before now to an hour after (3,600,000 ms each way).
			string check = "SERVER_DATA/PLATFORM_DATA/ANDROID/CHECK_SERVER/";
			Firebase.Server.Set(check + "TYPE", 900100);
			Firebase.Server.Set(check + "STDT", now - 3600000);
			Firebase.Server.Set(check + "EDDT", now + 3600000);
			game.Run("frames 5", "logo", "frames 60");

			string start = UtilManager.Instance.ParseToLocalTime(now - 3600000).ToString("yyyy-MM-dd HH:mm");
			string end = UtilManager.Instance.ParseToLocalTime(now + 3600000).ToString("yyyy-MM-dd HH:mm");
			string text = string.Format(GameSession.Text(900100), start, end);
			// Both times must be in the 900100 text, or the screen check below would prove nothing
			// about them.
			Assert.Contains(start, text);
			Assert.Contains(end, text);
			// The screen dump prints newlines as \n, so the expected text is escaped the same way.
			Assert.Contains(text.Replace("\n", "\\n"), game.Screen);
			game.Run("press UIPopup OnBtnConfirm");
			Assert.True(StandIn.QuitRequested);
		}

		[Fact]
		public void FailedServerTimeOffersARestartThatGoesOnToTheTitle()
		{
			var game = new GameSession();
			// RefuseFunctions is static; the finally resets it even when the run throws.
			Firebase.Server.RefuseFunctions = true;
			try { game.Run("frames 5", "logo", "frames 60"); }
			finally { Firebase.Server.RefuseFunctions = false; }
			Assert.Contains(GameSession.Text(900015), game.Screen);

			// Confirm restarts the start, which goes on to the title and a new player's prologue.
			game.Run("press UIPopup OnBtnConfirm", "frames 60", "press UITitle OnBtnSignInGuest", "press UIPopup OnBtnConfirm", "frames 60", "back", "tap", "frames 300");
			Assert.Contains("Scene1 [texture PROLOGUE_1]", game.Screen);
		}
	}
}
