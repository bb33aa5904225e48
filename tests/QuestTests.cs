using System;
using System.Collections.Generic;
using System.Linq;
using Bratara;
using Xunit;

namespace GameTests
{
	public class QuestTests
	{
		/// <summary>A player past the tutorial, in the lobby; with a start time, quest 1 (reward group 134501) runs since that many seconds.</summary>
		static GameSession PlayerInLobby(int _startedSecondsAgo = -1)
		{
			if (_startedSecondsAgo < 0) return GameSession.InLobby();
			return GameSession.InLobby(("QUEST", new Dictionary<string, object> {
				{ "QUEST_INDEX", 1 }, { "STDT", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - _startedSecondsAgo * 1000L }, { "AD_COUNT", 0 }, { "AD_VIEW_DT", 0 }, { "USE_RUBY", 0 } }));
		}

		// 3600 s runs, priced 5 rubies a whole 600 s block left, at least one block
		[Theory]
		[InlineData(1000, 20)]
		[InlineData(3300, 5)]
		public void RubiesFinishTheQuestAtWholeBlocksLeftAndAtLeastOne(int _startedSecondsAgo, int _price)
		{
			var game = PlayerInLobby(_startedSecondsAgo);
			int rubies = (int)game.User["ITEM"]["110002"];

			game.Run("press UILobby OnBtnQuest", "frames 2", "press UIQuest OnBtnReductionWithRuby");
			Assert.Contains(string.Format(GameSession.Text(900056), _price), game.Screen);

			game.Run("press UIPopup OnBtnConfirm", "frames 10");
			Assert.Equal(rubies - _price, (int)game.User["ITEM"]["110002"]);
			Assert.Equal(_price, (int)game.User["QUEST"]["USE_RUBY"]);
			Assert.Contains("m_LabelOfState \"" + GameSession.Text(911002) + "\"", game.Screen);
		}

		[Fact]
		public void AdShortensTheStartedQuestOncePerCooldown()
		{
			var game = PlayerInLobby();
			game.Run("press UILobby OnBtnQuest", "frames 2", "press UIQuest OnBtnAction", "frames 2");
			Assert.NotEqual(0, (long)game.User["QUEST"]["STDT"]);

			game.Run("press UIQuest OnBtnReductionWithAd", "frames 2", "press UIQuest OnBtnReductionWithAd", "frames 2");
			Assert.Equal(1, (int)game.User["QUEST"]["AD_COUNT"]);
			// 3600 s less the 600 s of one ad
			Assert.Contains("m_LabelOfRemainTime \"00:49:5", game.Screen);

			game.Run("seconds 61", "press UIQuest OnBtnReductionWithAd", "frames 2");
			Assert.Equal(2, (int)game.User["QUEST"]["AD_COUNT"]);
		}

		[Fact]
		public void QuestFinishedByAnAdIsClaimedAsAMailOfItsRewardGroupAndChangedByAnotherAd()
		{
			// 300 s left: the 600 s of an ad finish it
			var game = PlayerInLobby(3300);
			game.Run("press UILobby OnBtnQuest", "frames 2", "press UIQuest OnBtnReductionWithAd", "frames 2");
			Assert.Contains("m_LabelOfState \"" + GameSession.Text(911002) + "\"", game.Screen);

			game.Run("press UIQuest OnBtnAction", "frames 2");
			Assert.Contains(GameSession.Text(900019), game.Screen);
			Assert.Equal(new[] { "134501x1" }, game.User["MAIL"].AsObject().Where(mail => (int)mail.Value["TYPE"] == (int)kMAIL_TYPE.Quest)
				.Select(mail => string.Join(",", mail.Value["REWARD"].AsArray().Select(r => r["ITEM_CODE"] + "x" + r["QTY"]))));
			var quest = game.User["QUEST"];
			Assert.Equal(0, (long)quest["STDT"]);
			Assert.Equal(0, (int)quest["AD_COUNT"]);
			int index = (int)quest["QUEST_INDEX"];

			// the change ad fires its own reward only, not the earlier shortening's
			game.Run("press UIQuest OnBtnRefresh", "press UIQuestRefreshPopup OnBtnAdView", "frames 5");
			quest = game.User["QUEST"];
			Assert.NotEqual(index, (int)quest["QUEST_INDEX"]);
			Assert.Equal(0, (int)quest["AD_COUNT"]);
			Assert.Equal(1, (int)game.User["ITEM"]["999003"]);

			// the mail draws one item of group 134501 (121005, 121001 or 5 rubies), not the group code itself
			int rubies = (int)game.User["ITEM"]["110002"];
			game.Run("back", "press UILobby OnBtnMail", "frames 10");
			game.Run("press " + MailTests.Slot(mail => mail.TYPE == (int)kMAIL_TYPE.Quest) + " OnBtnShow", "press UIMailPopup OnBtnConfirm", "frames 10");
			var item = game.User["ITEM"];
			Assert.Null(item["134501"]);
			Assert.Equal(1, ((int?)item["121005"] ?? 0) + ((int?)item["121001"] ?? 0) + ((int)item["110002"] - rubies) / 5);
			Assert.Contains(GameSession.Text(900050), game.Screen);
		}
	}
}
