/*
 * Checks mail from the lobby: the daily attendance mail, claiming and deleting, remove-all, a
 * tutorial hint mail, live mail arrival, server mail copied into a player's box, and the scrolling
 * loudspeaker line. Tests move time through Firebase.Server.ClockOffset, and xUnit calls Dispose
 * after each test, which resets it to zero so one test's shift does not reach the next. Restart
 * reloads the same player into the lobby, so checks after it read the server's data instead of the
 * open session. MailRewards and Slot turn saved mails and the visible list into values the asserts
 * compare.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Bratara;
using UnityEngine;
using Xunit;

namespace GameTests
{
	public class MailTests : IDisposable
	{
		/// <summary>The seed's server mails: posted 2026-01-01, one of rubies and a sweet, one of limited hints.</summary>
		const long kPOSTED = 1767225600000;

		public void Dispose() { Firebase.Server.ClockOffset = TimeSpan.Zero; }

		/// <summary>
		/// The same Uuid signs in again and returns to the lobby.
		/// </summary>
		static void Restart(GameSession _game)
		{
			_game.Start();
			_game.Run(GameSession.kRETURN);
		}

		/// <summary>The rewards of the player's mails of a type, oldest first, as "codexqty" lists, one per mail.</summary>
		static string[] MailRewards(GameSession _game, kMAIL_TYPE _type) => (_game.User["MAIL"]?.AsObject() ?? new System.Text.Json.Nodes.JsonObject())
			.Where(mail => (int)mail.Value["TYPE"] == (int)_type).OrderBy(mail => mail.Key, StringComparer.Ordinal)
			.Select(mail => string.Join(",", mail.Value["REWARD"].AsArray().Select(r => r["ITEM_CODE"] + "x" + r["QTY"]))).ToArray();

		/// <summary>The list slot of a mail, as "UIMailSlot#n".</summary>
		internal static string Slot(Func<MAIL_DATA, bool> _mail) =>
			"UIMailSlot#" + Enumerable.Range(1, 20).First(n => _mail(((UIMailSlot)GameHost.Host.Find("UIMailSlot#" + n)).GetData()));

		/// <summary>
		/// Reads the private m_SpriteOfMailAlarm of the current UILobby by reflection; it throws if
		/// the lobby layer is absent or the field is renamed.
		/// </summary>
		static bool MailAlarm => ((UISprite)typeof(UILobby).GetField("m_SpriteOfMailAlarm", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameSession.Layer<UILobby>())).enabled;

		[Fact]
		public void AttendanceMailComesOnceADayAndDoubleWithTheAttendanceItem()
		{
			var game = GameSession.InLobby();
			// The expected reward is built from data, so a change in the attendance quantity moves
			// the test with it.
			string reward = "110002x" + DataManager.Instance.GetIValue(Constants.kIVALUE_ATTENDANCE_REWARD_QTY);
			Assert.Equal(new[] { reward }, MailRewards(game, kMAIL_TYPE.Attendance));
			// The first day shows no text 900003; it appears only once the attendance item is
			// held.
			Assert.DoesNotContain(GameSession.Text(900003), game.Screen);

			// Item 220001 is written straight to the server and the clock moved a day, so the next
			// start counts as a new attendance day.
			Firebase.Server.Set("USERS/" + game.Uuid + "/ITEM/220001", 1);
			Firebase.Server.ClockOffset = TimeSpan.FromDays(1);
			Restart(game);

			string doubled = "110002x" + 2 * DataManager.Instance.GetIValue(Constants.kIVALUE_ATTENDANCE_REWARD_QTY);
			// Mails are ordered by key with ordinal comparison, so the first day's single reward
			// comes before the doubled one.
			Assert.Equal(new[] { reward, doubled }, MailRewards(game, kMAIL_TYPE.Attendance));
			Assert.Contains(GameSession.Text(900003), game.Screen);
		}

		[Fact]
		public void ClaimedMailAddsItsRubiesAndOnlyThenCanBeDeleted()
		{
			var game = GameSession.InLobby();
			int rubies = (int)game.User["ITEM"]["110002"], reward = DataManager.Instance.GetIValue(Constants.kIVALUE_ATTENDANCE_REWARD_QTY);
			// The unclaimed attendance mail lights the lobby alarm.
			Assert.True(MailAlarm);

			// Deleting before the claim is refused: the attendance mail stays.
			game.Run("press UILobby OnBtnMail", "frames 10", "press UIMailSlot OnBtnShow", "press UIMailPopup OnBtnDelete", "frames 10");
			Assert.Single(MailRewards(game, kMAIL_TYPE.Attendance));

			game.Run("press UIMailPopup OnBtnConfirm", "frames 10");
			// Claiming adds exactly the attendance quantity, and the cash label shows the new sum.
			Assert.Equal(rubies + reward, (int)game.User["ITEM"]["110002"]);
			Assert.Contains("m_LabelOfCash \"" + (rubies + reward) + "\"", game.Screen);

			game.Run("press UIMailPopup OnBtnDelete", "frames 10");
			// With the only mail gone the alarm is off; the restart then shows the deletion
			// reached the server.
			Assert.False(MailAlarm);
			Restart(game);
			Assert.Empty(MailRewards(game, kMAIL_TYPE.Attendance));
		}

		[Fact]
		public void RemoveAllDropsAMailWithoutRewardsAndKeepsAnUnclaimedOne()
		{
			// The seeded mail has TYPE 0, no REWARD and OBTAIN_DT 0; remove-all drops it, while
			// the unclaimed attendance mail, which has a reward, stays.
			var game = GameSession.InLobby(("MAIL/1767225600500", new Dictionary<string, object> {
				{ "MAIL_ID", "1767225600500" }, { "TYPE", 0 }, { "TITLE", "공지" }, { "MESSAGE", "점검 안내" }, { "OBTAIN_DT", 0 } }));
			game.Run("press UILobby OnBtnMail", "frames 10", "press UIMail OnBtnRemoveAll", "frames 10");
			Assert.Null(game.User["MAIL"]["1767225600500"]);
			Assert.Single(MailRewards(game, kMAIL_TYPE.Attendance));
		}

		[Fact]
		public void TutorialHintMailOfTheFirstSundayNightIsListedAtOnce()
		{
			// DAYS 7 at DAY_OF_TIME 4: the episode played from the map moves DAYS to 8, and text
			// 891012 must be in the mail list when it opens.
			var game = GameSession.InLobby(("DAYS", 7), ("DAY_OF_TIME", 4));
			game.Run("press UILobby OnBtnMap", "frames 60", "press UILobbyCharacter OnBtn", "frames 200", "press UILobby OnBtnMail", "frames 10");
			Assert.Equal(8, (int)game.User["DAYS"]);
			Assert.Contains(GameSession.Text(891012), game.Screen);
		}

		[Fact]
		public void NewMailReloadsTheListAndAFullInventoryRefusesIt()
		{
			// ten bonus items (121xxx) fill the ten slots of the first inventory step
			var game = GameSession.InLobby(("ITEM/121002", 10));
			// Mail keys are millisecond timestamps, so the new mail is keyed by the current time.
			string id = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
			Firebase.Server.Set("USERS/" + game.Uuid + "/MAIL/" + id, new Dictionary<string, object> {
				{ "MAIL_ID", id }, { "TYPE", 0 }, { "TITLE", "도서관 선물" }, { "MESSAGE", "책 한 권을 보냅니다." }, { "OBTAIN_DT", 0 },
				{ "REWARD", new[] { new Dictionary<string, object> { { "ITEM_CODE", 121001 }, { "QTY", 1 } } } } });
			// NEW_MAIL set to 1 is picked up within the next frames, and the list must then hold
			// the new slot.
			Firebase.Server.Set("USERS/" + game.Uuid + "/NEW_MAIL", 1);

			game.Run("frames 10", "press UILobby OnBtnMail", "frames 10");
			// Slot scans UIMailSlot#1 to #20 and throws if none matches, so it must run after the
			// list has opened.
			game.Run("press " + Slot(mail => mail.MAIL_ID == id) + " OnBtnShow", "press UIMailPopup OnBtnConfirm", "frames 10");
			Assert.Contains(GameSession.Text(900022), game.Screen);
			// The full bag refuses the claim: item 121001 is absent and OBTAIN_DT stays 0, the
			// value of an unclaimed mail.
			Assert.Null(game.User["ITEM"]["121001"]);
			Assert.Equal(0, (long)game.User["MAIL"][id]["OBTAIN_DT"]);
		}

		[Fact]
		public void ServerMailIsCopiedOnceToAPlayerWhoSignedInBeforeIt()
		{
			var posted = DateTimeOffset.FromUnixTimeMilliseconds(kPOSTED);
			// The clock is set two days before kPOSTED, so the first sign-in is dated before the
			// posting.
			Firebase.Server.ClockOffset = posted.AddDays(-2) - DateTimeOffset.UtcNow;
			var game = GameSession.InLobby();
			int rubies = (int)game.User["ITEM"]["110002"];

			// One day after the posting, the restart copies the server mails into this player's
			// box.
			Firebase.Server.ClockOffset = posted.AddDays(1) - DateTimeOffset.UtcNow;
			Restart(game);
			Assert.NotNull(GameSession.Layer<UILobby>());
			var mails = game.User["MAIL"];
			// No nested MAIL key: each server mail is copied under its own key.
			Assert.Null(mails["MAIL"]);
			// Copied mails keep STDT, EDDT and LIMITED_MIN as the server holds them.
			Assert.Equal(kPOSTED, (long)mails[kPOSTED.ToString()]["STDT"]);
			Assert.Equal(4102444800000, (long)mails[kPOSTED.ToString()]["EDDT"]);
			Assert.Equal(60, (int)mails[(kPOSTED + 1).ToString()]["LIMITED_MIN"]);

			game.Run("press UIPopup OnBtnConfirm", "press UILobby OnBtnMail", "frames 10");
			game.Run("press " + Slot(mail => mail.MAIL_ID == kPOSTED.ToString()) + " OnBtnShow", "frames 2");
			// EDDT is formatted in local time, so the expected text matches whatever the machine's
			// time zone.
			string expire = string.Format(GameSession.Text(910004), DateTimeOffset.FromUnixTimeMilliseconds(4102444800000).LocalDateTime.ToString("yyyy-MM-dd HH:mm:ss"));
			Assert.Contains("m_LabelOfExpire \"" + expire + "\"", game.Screen);
			game.Run("press UIMailPopup OnBtnConfirm", "frames 10");
			// The claim adds 30 rubies.
			Assert.Equal(rubies + 30, (int)game.User["ITEM"]["110002"]);

			Restart(game);
			// After a restart the mail is still claimed and rubies have not risen again, so the
			// copy is made once.
			Assert.NotEqual(0, (long)game.User["MAIL"][kPOSTED.ToString()]["OBTAIN_DT"]);
			Assert.Equal(rubies + 30, (int)game.User["ITEM"]["110002"]);
		}

		[Fact]
		public void LoudSpeakerScrollsOnlyMessagesNewerThanTheSignIn()
		{
			var game = GameSession.InLobby();
			long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			// DT is 86400000 ms, one day, before now, older than the sign-in, so it must not
			// scroll.
			Firebase.Server.Set("LOUD_SPEAKER", new Dictionary<string, object> { { "DT", now - 86400000L }, { "NICK", "운영자" }, { "MESSAGE", "어제의 소식" }, { "USE_BBCODE", 0 } });
			game.Run("frames 2");
			Assert.DoesNotContain("어제의 소식", game.Screen);

			Firebase.Server.Set("LOUD_SPEAKER", new Dictionary<string, object> { { "DT", now }, { "NICK", "운영자" }, { "MESSAGE", "오늘 밤 왕궁에서 불꽃놀이가 열립니다!" }, { "USE_BBCODE", 0 } });
			game.Run("frames 2");
			// The label joins NICK and MESSAGE with a colon and a space.
			Assert.Contains("m_LabelOfMessage \"운영자: 오늘 밤 왕궁에서 불꽃놀이가 열립니다!\"", game.Screen);
			// m_TransOfRoot is read by reflection to see whether the speaker is on show.
			var root = (Transform)typeof(UILoudSpeaker).GetField("m_TransOfRoot", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameSession.Layer<UILoudSpeaker>());
			Assert.True(root.gameObject.activeSelf);

			// After 60 s of game time the root is hidden again.
			game.Run("seconds 60");
			Assert.False(root.gameObject.activeSelf);
		}
	}
}
