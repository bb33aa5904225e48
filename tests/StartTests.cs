using Bratara;
using UnityEngine;
using Xunit;

namespace GameTests
{
	public class StartTests
	{
		[Fact]
		public void NewPlayerReachesTheLobbyAndTheHeaderShowsTheRecord()
		{
			var game = new GameSession();
			game.ToLobby();

			Assert.NotNull(GameSession.Layer<UILobby>());
			var user = game.User;
			int days = (int)user["DAYS"];
			Assert.Contains("m_LabelOfDay \"" + (Constants.kENDING_DAY - days) + "\"", game.Screen);
			Assert.Contains("m_LabelOfDayOfTheWeek \"" + GameSession.Text(940005 + (days - 1) % 7) + "\"", game.Screen);
			Assert.Contains("m_LabelOfCash \"" + (int)user["ITEM"]["110002"] + "\"", game.Screen);
		}

		[Fact]
		public void SecondStartSignsInByItselfAndSkipsThePrologue()
		{
			var game = new GameSession();
			game.ToLobby();
			string uuid = game.Uuid;

			game.Start();
			game.Run(GameSession.kRETURN);

			Assert.Equal(uuid, game.Uuid);
			Assert.NotNull(GameSession.Layer<UILobby>());
			Assert.Null(GameSession.Layer<UIPrologue>());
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
	}
}
