using System;
using Bratara;
using Xunit;

namespace GameTests
{
	public class EndingTests
	{
		[Fact]
		public void TheEndingChoicePlaysBothEndingsAndConfirmStartsRoundTwo()
		{
			// Cedric at appeal level 3, Elliot at level 1 (his choice is left out)
			var game = GameSession.InLobby(("DAYS", 60), ("DAY_OF_TIME", 4), ("ITEM/3", 60), ("STATUS/190001", 30));
			game.Run("press UILobby OnBtnMap", "frames 60");
			game.TapUntil(() => game.Screen.Contains("UIChoiceSlot"));
			game.Run("frames 120", "end UIChoiceSlot EndShowAnimation");
			Assert.Null(GameHost.Host.Find("UIChoiceSlot#2"));
			game.Run("press UIChoiceSlot#1 OnBtn", "frames 120");

			game.TapUntil(() => game.Screen.Contains("UIItemObtain"));
			Assert.Contains("m_LabelOfEndingName \"" + GameSession.Text(1500081) + "\"", game.Screen);
			Assert.Contains("m_LabelOfItemNotice \"" + GameSession.Text(900063) + "\"", game.Screen);

			game.Run("press UIItemObtain OnBtnConfirmEnding", "frames 60", "back", "tap", "frames 300");
			Assert.Contains("m_LabelOfDay \"" + (Constants.kENDING_DAY - 1) + "\"", game.Screen);
			var record = game.User;
			Assert.Equal(1, (int)record["DAYS"]);
			Assert.Equal(1, (int)record["DAY_OF_TIME"]);
			Assert.Equal(1, (int)record["ROUND"]);
			Assert.Equal(1, (int)record["ENDING"]["8"]);
			Assert.Equal(0, (int)record["ITEM"]["3"]);
			Assert.Equal(1, (int)record["ITEM"]["150008"]);
			Assert.Null(record["STATUS"]);
			Assert.Null(record["FOLLOWING"]);
			Assert.Null(record["COMPLETE_EPISODE"]);
		}

		/// <summary>
		/// Cedric: level 3 gets the friend ending 8; level 4 with two or more Good grades and no Bad one
		/// the happy ending 9. Elliot at level 4 without the bookmark 150005 his happy ending asks for
		/// gets his friend ending 5.
		/// </summary>
		[Theory]
		[InlineData(3, 60, 8)]
		[InlineData(3, 120, 9)]
		[InlineData(2, 120, 5)]
		public void TheBestRowTheAppealLevelAllowsWins(int _char, int _appeal, int _ending)
		{
			GameSession.InLobby(("ITEM/" + _char, _appeal), ("STATUS/190001", 60), ("ASSESS_GOOD", 3));
			Assert.Equal(_ending, DataManager.Instance.GetEndingDirectionData(kENDING_TYPE.CharInherent, _char).INDEX);
		}

		[Fact]
		public void WithEveryEndingChoiceLeftOutTheCommonEndingStartsWithoutTheChoiceLine()
		{
			// neither Elliot nor Cedric reaches an ending of his own, so Arieta's ending 3 starts on the choice line
			var game = GameSession.InLobby(("DAYS", 60), ("DAY_OF_TIME", 4));
			game.Run("press UILobby OnBtnMap", "frames 60");
			game.TapUntil(() => ScriptManager.Instance.GetCurrentFileName() == "EP_ENDING_03");
			Assert.Equal(1, ScriptManager.Instance.GetCurrentIndex());
			Assert.Contains("m_Texture [texture BG_Night_Balcony]", game.Screen);
			Assert.DoesNotContain("UICharacter", game.Screen);
		}
	}
}
