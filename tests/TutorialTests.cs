using System;
using Bratara;
using GameHost;
using Xunit;

namespace GameTests
{
	public class TutorialTests
	{
		static int Line => ScriptManager.Instance.GetCurrentIndex();
		static int Stage => DataManager.Instance.UserData.TUTORIAL;

		/// <summary>The player taps the pointer once it stands over its target.</summary>
		static void Point(GameSession _game, int _nextLine)
		{
			_game.Run("seconds 1", "press UITutorialInput OnBtn", "seconds 1");
			Assert.Equal(_nextLine, Line);
		}

		[Fact]
		public void NewPlayerGoesThroughTheFourStagesFromTheFirstLobby()
		{
			var game = new GameSession();
			game.ToLobby();

			// Prol: the prologue and its one choice
			game.TapUntil(() => Host.Find("UIChoiceSlot") != null);
			game.Run("end UIChoiceSlot EndShowAnimation", "press UIChoiceSlot OnBtn");
			game.TapUntil(() => Stage == 1);
			Assert.Equal(1, (int)game.User["TUTORIAL"]);

			// Mail: the lobby's mail button (pressed before its search has found it, the pointer searches
			// again), the tutorial mail's [받기] grants the sweet, [삭제] closes the mail
			for (int i = 0; i < 60 && Line != 2; i++) game.Run("tap", "frames 2");
			game.Run("press UITutorialInput OnBtn");
			Point(game, 3);
			Assert.NotNull(GameSession.Layer<UIMailPopup>());
			Point(game, 4);
			Assert.Equal(1, (int)game.User["ITEM"]["121017"]);
			Point(game, 5);
			Assert.Null(GameSession.Layer<UIMail>());
			game.TapUntil(() => Stage == 2);
			Assert.Equal(2, (int)game.User["TUTORIAL"]);

			// Inventory: the bag, the sweet's slot, [사용] (+1 on every stat), the close button
			int intellect = DataManager.Instance.GetStatusValue(190001);
			game.TapUntil(() => Line == 2);
			Point(game, 3);
			Point(game, 4);
			Assert.Contains("m_LabelOfName \"" + GameSession.Text(121017) + "\"", game.Screen);
			Point(game, 5);
			Assert.Equal(0, (int)game.User["ITEM"]["121017"]);
			Assert.Equal(intellect + 1, (int)game.User["STATUS"]["190001"]);
			Point(game, 6);
			Assert.Null(GameSession.Layer<UIInventory>());
			game.TapUntil(() => Stage == 3);
			Assert.Equal(3, (int)game.User["TUTORIAL"]);

			// RoundOff: the status window opened and closed (its slide-out ends in PopUI), then [외출] ends the day
			game.TapUntil(() => Line == 2);
			Point(game, 3);
			Assert.NotNull(GameSession.Layer<UIStatus>());
			game.TapUntil(() => Line == 4);
			Point(game, 4);
			game.Run("end UIStatus PopUI");
			Assert.Null(GameSession.Layer<UIStatus>());
			game.TapUntil(() => Line == 6);
			Point(game, 7);
			game.TapUntil(() => Stage == 4);
			game.Run("seconds 2");

			var user = game.User;
			Assert.Equal(4, (int)user["TUTORIAL"]);
			Assert.Equal(1, (int)user["DAYS"]);
			Assert.Contains("m_LabelOfDayOfTheWeek \"" + GameSession.Text(940005) + "\"", game.Screen);
			Assert.False(TutorialManager.Instance.IsTutorial());
			Assert.Null(GameSession.Layer<UITutorialInput>());
			Assert.Empty(UnityEngine.StandIn.Errors);
		}
	}
}
