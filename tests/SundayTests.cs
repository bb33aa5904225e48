using System;
using Bratara;
using Xunit;

namespace GameTests
{
	public class SundayTests
	{
		/// <summary>
		/// Week 1 asks for the blouse 125202 and the skirt 125302 (30 points) and intellect and charm 15
		/// (a new player has 10); the second answer scores 40. Dressed: 70, Good; not dressed: 40, Normal.
		/// </summary>
		[Theory]
		[InlineData(true, 900041, "ASSESS_GOOD", 11, 13, 110002)]
		[InlineData(false, 900040, "ASSESS_NORMAL", 5, 10, 121005)]
		public void TheLetterLeadsToTheGradedEventAndTheGradeArrivesAsMailAndStatus(bool _dressed, int _body, string _counter, int _appeal, int _charm, int _gift)
		{
			var game = new GameSession();
			game.ToLobby();
			string user = "USERS/" + game.Uuid + "/";
			Firebase.Server.Set(user + "TUTORIAL", 4);
			Firebase.Server.Set(user + "DAYS", 6);
			Firebase.Server.Set(user + "DAY_OF_TIME", 4);
			if (_dressed)
			{
				Firebase.Server.Set(user + "MY_CLOTHES_DATA/TOP", 125202);
				Firebase.Server.Set(user + "MY_CLOTHES_DATA/BOTTOM", 125302);
			}
			game.Start();
			game.Run(GameSession.kRETURN);

			// Saturday night's event ends on Sunday morning, which waits in the lobby for the letter
			game.Run("press UILobby OnBtnMap", "frames 60");
			game.TapUntil(() => ScriptManager.Instance.IsPlay());
			game.TapUntil(() => !ScriptManager.Instance.IsPlay());
			game.Run("frames 200");
			Assert.False(ScriptManager.Instance.IsPlay());
			Assert.Equal(7, (int)game.User["DAYS"]);

			game.Run("press UILobby OnBtnMap", "frames 60");
			Assert.Contains(GameSession.Text(910038), game.Screen);
			Assert.Contains(GameSession.Text(910046), game.Screen);
			Assert.Contains("m_LabelOfName \"" + GameSession.Text(125202) + "\"", game.Screen);
			Assert.Contains("m_LabelOfStatusName \"" + GameSession.Text(190002) + "\"", game.Screen);

			game.Run("press UILetter OnBtnGo", "frames 10");
			Assert.Equal(!_dressed, game.Screen.Contains(GameSession.Text(900066)));
			if (!_dressed) game.Run("press UIPopup OnBtnConfirm");
			game.Run("frames 200");
			Assert.True(ScriptManager.Instance.IsPlay());

			game.TapUntil(() => game.Screen.Contains("UIChoiceSlot"));
			game.Run("frames 120", "end UIChoiceSlot EndShowAnimation", "press UIChoiceSlot#2 OnBtn", "frames 120");

			// the last tap starts the reward effects (appeal, status, item); taps while they run do not end the episode
			game.TapUntil(() => game.Screen.Contains("UIItemObtain"));
			game.Run("tap", "frames 30", "tap", "frames 30");
			Assert.Equal(1, (int)game.User["DAY_OF_TIME"]);
			game.Run("back", "frames 30");
			game.TapUntil(() => !ScriptManager.Instance.IsPlay());
			game.Run("frames 120");

			var record = game.User;
			Assert.Equal(2, (int)record["DAY_OF_TIME"]);
			Assert.Equal(1, (int)record[_counter]);
			Assert.Equal(_appeal, (int)record["ITEM"]["3"]);
			Assert.Equal(_charm, (int?)record["STATUS"]["190002"] ?? 10);
			Assert.Equal(12, (int)record["STATUS"]["190004"]);
			Assert.Equal(13, (int)record["STATUS"]["190001"]);
			bool mailed = false;
			foreach (var mail in record["MAIL"].AsObject())
			{
				if ((string)mail.Value["MESSAGE"] != GameSession.Text(_body)) continue;
				Assert.Equal(string.Format(GameSession.Text(891004), GameSession.Text(3)), (string)mail.Value["TITLE"]);
				Assert.Equal(_gift, (int)mail.Value["REWARD"][0]["ITEM_CODE"]);
				mailed = true;
			}
			Assert.True(mailed);
		}
	}
}
