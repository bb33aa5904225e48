using System.Collections.Generic;
using System.Text.RegularExpressions;
using Bratara;
using UnityEngine;
using Xunit;

namespace GameTests
{
	public class EpisodeTests
	{
		static string Talk(GameSession _game) => Regex.Match(_game.Screen, "m_LabelTalk \"(.*)\"").Groups[1].Value;

		static string Header(GameSession _game, string _field) => Regex.Match(_game.Screen, _field + " \"(.*)\"").Groups[1].Value;

		/// <summary>Day 1 morning: the first main event (EP_MAIN_001) from the lobby to its choice (SELECT 110).</summary>
		static void ToFirstChoice(GameSession _game)
		{
			_game.Run("press UILobby OnBtnMap", "frames 150");
			for (int i = 0; i < 3; i++) _game.Run("tap", "frames 2", "tap", "frames 2");
			_game.Run("frames 60", "end UIChoiceSlot EndShowAnimation");
		}

		[Fact]
		public void FirstMainEventPlaysThroughAChoiceAndTheRecordMovesOn()
		{
			var game = GameSession.InLobby();
			ToFirstChoice(game);
			Assert.Equal(4, ScriptManager.Instance.GetCurrentIndex());
			Assert.True(SettingsTests.Shown<UITalkBox>("m_RootOfHint"));

			// SELECT 110, first button: Elliot (2) +5, mental (190005) +2 on the starting 10
			game.Run("press UIChoiceSlot#1 OnBtn", "frames 20");
			Assert.Contains("m_LabelOfPlusStatus \"" + GameSession.Text(190005) + "\"", game.Screen);
			Assert.Contains("m_LabelOfPlusStatusValue \"+2\"", game.Screen);
			game.Run("frames 300");
			while (ScriptManager.Instance.IsPlay()) game.Run("tap", "frames 2", "tap", "frames 2");
			game.Run("frames 200");

			var user = game.User;
			Assert.Equal(5, (int)user["ITEM"]["2"]);
			Assert.Equal(12, (int)user["STATUS"]["190005"]);
			Assert.NotNull(user["CHOICE"]["110"]);
			Assert.NotNull(user["COMPLETE_EPISODE"]["1001"]);
			Assert.Null(user["FOLLOWING"]);
			Assert.Equal(1, (int)user["DAYS"]);
			Assert.Equal((int)kDAY_OF_TIME.Day, (int)user["DAY_OF_TIME"]);
			Assert.NotNull(GameSession.Layer<UIMap>());

			game.Start();
			game.Run(GameSession.kRETURN);
			Assert.Equal(GameSession.Text(940002), Header(game, "m_LabelOfDayOfTime"));
		}

		/// <summary>
		/// Day 1 night (EP_MAIN_002): lines 4-7 need charm on top, the blue blouse worn, a herb tea
		/// held and Elliot at appeal level 2; line 9 stops the episode without a tea-party invitation.
		/// Each line types out in full as written, a colour tag in one step; a tap ends line 2's
		/// shaking at once.
		/// </summary>
		[Theory]
		[InlineData(false, new[] { 1, 2, 3, 8 })]
		[InlineData(true, new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9 })]
		public void LinesAreSkippedByTheirConditions(bool _meets, int[] _shown)
		{
			var game = _meets
				? GameSession.InLobby(("DAY_OF_TIME", 4), ("STATUS/190002", 30), ("MY_CLOTHES_DATA/TOP", 125202), ("ITEM/125202", 1), ("ITEM/121005", 1), ("ITEM/2", 20), ("ITEM/121003", 1))
				: GameSession.InLobby(("DAY_OF_TIME", 4), ("STATUS/190001", 30));

			game.Run("press UILobby OnBtnMap", "frames 150");
			var shown = new List<int>();
			while (ScriptManager.Instance.IsPlay())
			{
				if (ScriptManager.Instance.GetCurrentIndex() == 2)
				{
					game.Run("tap");
					Assert.DoesNotContain("UIScreenEffect", game.Screen);
				}
				for (int step = 0; step < 120; step++)
				{
					game.Run("seconds 0.25");
					Assert.Equal(Talk(game).Split('[').Length, Talk(game).Split(']').Length);
				}
				int index = ScriptManager.Instance.GetCurrentIndex();
				string script = ScriptManager.Instance.GetScript(index);
				if (index == 3) script = string.Format(script, GameSession.Text(120002));
				Assert.Equal("[474747ff]" + script + "[-]", Talk(game));
				shown.Add(index);
				game.Run("tap", "frames 2");
			}

			Assert.Equal(_shown, shown.ToArray());
			Assert.Empty(StandIn.Errors);
		}

		/// <summary>
		/// Cedric's garden event (day 2) saved on its reward line (appeal +3, sociability +1) and gone on
		/// from after a restart: the line shows its filled text and the record ends as played straight
		/// through on the first answer (appeal 5 + 3, sociability 10 + 1).
		/// </summary>
		[Fact]
		public void AnEpisodeSavedOnItsRewardLineGoesOnAfterARestartAsPlayedStraightThrough()
		{
			var game = GameSession.InLobby(("DAYS", 2), ("DAY_OF_TIME", 2));
			game.Run("press UILobby OnBtnMap", "frames 120", "press UIMap OnBtnRoyalPalace", "frames 10", "press UIMapPlaceSlot#1 OnBtn", "frames 120");
			game.TapUntil(() => game.Screen.Contains("UIChoiceSlot"));
			game.Run("frames 120", "end UIChoiceSlot EndShowAnimation", "press UIChoiceSlot#1 OnBtn", "frames 120");
			game.TapUntil(() => ScriptManager.Instance.GetCurrentIndex() == 6);
			game.Run("focus off");

			game.Start();
			game.Run(GameSession.kRETURN);
			game.Run("press UILobby OnBtnMap", "frames 150", "seconds 30");
			Assert.Equal("[474747ff]" + string.Format(ScriptManager.Instance.GetScript(6), GameSession.Text(3)) + "[-]", Talk(game));
			game.TapUntil(() => !ScriptManager.Instance.IsPlay());
			game.Run("frames 200");

			var user = game.User;
			Assert.Equal(8, (int)user["ITEM"]["3"]);
			Assert.Equal(11, (int)user["STATUS"]["190003"]);
		}

		/// <summary>
		/// Day 5 night (EP_MAIN_003) with both cat events done, saved on line 2 and gone on from after a
		/// restart: as played straight through, the next tap shows the cats' line 3, not line 5.
		/// </summary>
		[Fact]
		public void AMainEventSavedBeforeItsSubEventLinesTakesTheirBranchAfterARestart()
		{
			var game = GameSession.InLobby(("DAYS", 5), ("DAY_OF_TIME", 4), ("COMPLETE_EPISODE/2001", 1), ("COMPLETE_EPISODE/2002", 1));
			game.Run("press UILobby OnBtnMap", "frames 150");
			game.TapUntil(() => ScriptManager.Instance.GetCurrentIndex() == 2);
			game.Run("focus off");

			game.Start();
			game.Run(GameSession.kRETURN);
			game.Run("press UILobby OnBtnMap", "frames 150", "seconds 30", "tap", "frames 2");
			Assert.Equal(3, ScriptManager.Instance.GetCurrentIndex());
		}

		/// <summary>
		/// The first Sunday's graded event (EP_SUNDAY_01) saved on the first answer's line (5) and gone
		/// on from after a restart: as played straight through, the next tap skips the other answers'
		/// lines (6, 7) and goes on at line 8.
		/// </summary>
		[Fact]
		public void AnEpisodeSavedInsideAChoiceBranchGoesOnPastTheOtherBranches()
		{
			var game = GameSession.InLobby(("DAYS", 7), ("DAY_OF_TIME", 1));
			game.Run("press UILobby OnBtnMap", "frames 60", "press UILetter OnBtnGo", "frames 10", "press UIPopup OnBtnConfirm", "frames 200");
			game.TapUntil(() => game.Screen.Contains("UIChoiceSlot"));
			game.Run("frames 120", "end UIChoiceSlot EndShowAnimation", "press UIChoiceSlot#1 OnBtn", "frames 120");
			Assert.Equal(5, ScriptManager.Instance.GetCurrentIndex());
			game.Run("focus off");

			game.Start();
			game.Run(GameSession.kRETURN);
			game.Run("press UILobby OnBtnMap", "frames 150", "seconds 30");
			Assert.Equal(5, ScriptManager.Instance.GetCurrentIndex());
			game.Run("tap", "frames 2");
			Assert.Equal(8, ScriptManager.Instance.GetCurrentIndex());
		}

		[Theory]
		[InlineData(0)]
		[InlineData(1)]
		public void PaidChoiceWithoutRubiesAsksForTheShopUnlessAFreeTicketPays(int _tickets)
		{
			var game = GameSession.InLobby(("ITEM/110002", 3), ("ITEM/810024", _tickets));
			ToFirstChoice(game);

			// the third button costs 5 rubies
			game.Run("press UIChoiceSlot#3 OnBtn", "frames 30");

			var user = game.User;
			Assert.Equal(3, (int)user["ITEM"]["110002"]);
			if (_tickets == 0)
			{
				Assert.Contains(GameSession.Text(920000), game.Screen);
				Assert.Null(user["SELECT"]);
				game.Run("press UIPopup OnBtnConfirm", "frames 10");
				Assert.NotNull(GameSession.Layer<UIShop>());
			}
			else
			{
				Assert.DoesNotContain(GameSession.Text(920000), game.Screen);
				Assert.NotNull(user["SELECT"]["110"]);
				Assert.Equal(0, (int)user["ITEM"]["810024"]);
			}
		}

		[Fact]
		public void HintIsNotOfferedWhereOnlyAPaidChoiceHasAValue()
		{
			// Monday class (SELECT 200): only the third button, for 5 rubies, counts
			var game = GameSession.InLobby(("DAYS", 8), ("DAY_OF_TIME", 1), ("ITEM/810025", 1));
			game.Run("press UILobby OnBtnMap", "frames 60", "press UILobbyCharacter OnBtn", "frames 150");
			game.TapUntil(() => game.Screen.Contains("UIChoiceSlot"));
			game.Run("end UIChoiceSlot EndShowAnimation", "frames 60");
			Assert.False(SettingsTests.Shown<UITalkBox>("m_RootOfHint"));
		}

		[Fact]
		public void GoodNightWithoutAMainEventEndsTheDay()
		{
			// day 2 (Tuesday) has no night event
			var game = GameSession.InLobby(("DAYS", 2), ("DAY_OF_TIME", 4));
			game.Run("press UILobby OnBtnMap", "frames 60");
			Assert.Contains(GameSession.Text(9007), game.Screen);

			game.Run("press UILobbyCharacter OnBtn", "frames 200");

			var user = game.User;
			Assert.Equal(3, (int)user["DAYS"]);
			Assert.Equal((int)kDAY_OF_TIME.Morning, (int)user["DAY_OF_TIME"]);
			Assert.NotNull(GameSession.Layer<UILobby>());
			Assert.Equal((Constants.kENDING_DAY - 3).ToString(), Header(game, "m_LabelOfDay"));
			Assert.Equal(GameSession.Text(940005 + 2), Header(game, "m_LabelOfDayOfTheWeek"));
			Assert.Equal(GameSession.Text(940001), Header(game, "m_LabelOfDayOfTime"));
		}
	}
}
