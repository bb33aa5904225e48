/*
 * Checks the shop: rubies paying for an item, store purchases that grant only when paid, a
 * one-time package, offerwall points turned into rubies, and coupon codes. Purchases arrive as
 * mails of a given type, which MailRewards lists as code-x-qty strings ordered by key; unlike the
 * copy in MailTests it does not replace a missing MAIL node, so it needs at least one mail
 * present. StandInStore.Pays and the Tapjoy points and refuse flags set what a purchase or a spend
 * answers.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Bratara;
using UnityEngine.Purchasing;
using Xunit;

namespace GameTests
{
	public class ShopTests
	{
		/// <summary>The rewards of the player's mails of a type, oldest first, as "codexqty" lists, one per mail.</summary>
		static string[] MailRewards(GameSession _game, kMAIL_TYPE _type) => _game.User["MAIL"].AsObject()
			.Where(mail => (int)mail.Value["TYPE"] == (int)_type).OrderBy(mail => mail.Key, System.StringComparer.Ordinal)
			.Select(mail => string.Join(",", mail.Value["REWARD"].AsArray().Select(r => r["ITEM_CODE"] + "x" + r["QTY"]))).ToArray();

		[Fact]
		public void ItemBoughtWithRubiesCostsItsPriceAndArrivesByMail()
		{
			var game = GameSession.InLobby();
			int rubies = (int)game.User["ITEM"]["110002"];

			// Item tab, first slot: 810201, five hints (810025) for 10 rubies
			game.Run("press UIAsset OnBtnBuyCash", "press UIShopTab#4 OnBtn", "press UIShopSlot#1 OnBtnPurchase", "frames 30");

			// The 10 rubies are taken at once, while the hints come as a mail rather than into the
			// bag.
			Assert.Equal(rubies - 10, (int)game.User["ITEM"]["110002"]);
			Assert.Equal(new[] { "810025x5" }, MailRewards(game, kMAIL_TYPE.InApp));
			Assert.Contains(GameSession.Text(900019), game.Screen);
		}

		[Fact]
		public void StorePurchaseGrantsOnlyWhenPaidAndIsRecorded()
		{
			var game = GameSession.InLobby();

			// Cash tab, first slot: 810101 (store id 20101), 50 rubies
			game.Run("press UIAsset OnBtnBuyCash", "press UIShopTab#2 OnBtn", "press UIShopSlot#1 OnBtnPurchase", "frames 30");
			// Without payment nothing is granted and no PURCHASE record is written.
			Assert.Empty(MailRewards(game, kMAIL_TYPE.InApp));
			Assert.Null(game.User["PURCHASE"]);

			// Pays stays set for the rest of this test, so the next press is paid.
			StandInStore.Pays = true;
			game.Run("press UIShopSlot#1 OnBtnPurchase", "frames 30");
			Assert.Equal(new[] { "110002x50" }, MailRewards(game, kMAIL_TYPE.InApp));
			// The purchase is recorded under store id 20101 with its transaction id.
			Assert.StartsWith("STANDIN.", (string)game.User["PURCHASE"]["20101"][0]["TRANSACTION_ID"]);
			Assert.Contains(GameSession.Text(900019), game.Screen);
		}

		[Fact]
		public void LimitedStoreProductSellsOutAfterItsPurchase()
		{
			var game = GameSession.InLobby();
			StandInStore.Pays = true;

			// Package tab, first slot: 810109 (store id 20109), limited to one
			game.Run("press UILobby OnBtnPackage", "press UIShopSlot#1 OnBtnPurchase", "frames 30", "press UIPopup OnBtnConfirm");
			Assert.Contains("B_01", game.Screen);

			game.Run("press UIShopSlot#1 OnBtnPurchase", "frames 30");
			// A second press grants nothing more: one mail and one purchase record remain.
			Assert.Single(MailRewards(game, kMAIL_TYPE.InApp));
			Assert.Single(game.User["PURCHASE"]["20109"].AsArray());
		}

		[Fact]
		public void OfferwallPointsBecomeRubiesOnlyWhenTheyAreSpent()
		{
			var game = GameSession.InLobby();
			// 30 points are available, and the first spend is refused.
			TapjoyUnity.Tapjoy.StandInPoints = 30;
			TapjoyUnity.Tapjoy.StandInRefusesSpend = true;

			// Free tab, second slot: the Tapjoy offerwall (810007); closing it reports the points
			game.Run("press UIAsset OnBtnBuyCash", "press UIShopTab#3 OnBtn", "press UIShopSlot#2 OnBtnPurchase", "frames 30");
			// The refused spend gives no Fyber mail, so points pay out only once spent.
			Assert.Empty(MailRewards(game, kMAIL_TYPE.Fyber));

			TapjoyUnity.Tapjoy.StandInRefusesSpend = false;
			game.Run("press UIShopSlot#2 OnBtnPurchase", "frames 30");
			Assert.Equal(new[] { "110002x30" }, MailRewards(game, kMAIL_TYPE.Fyber));
			// The successful spend leaves 0 points, and the 30 points became 30 rubies.
			Assert.Equal(0, TapjoyUnity.Tapjoy.StandInPoints);
		}

		[Fact]
		public void CouponIsRefusedWhenMalformedUnknownOutOfDateUsedOrTaken()
		{
			var game = GameSession.InLobby();
			// SOLO2NDCODE8 is claimed on the server by another UUID before the tests run.
			Firebase.Server.Set("COUPON/SOLO/SOLO2NDCODE8/UUID", "another-player");
			game.Run("press UIAsset OnBtnBuyCash", "press UIShopTab#5 OnBtn");

			string Redeem(string _code)
			{
				game.Run("type UIShopCoupon m_LabelOfCode " + _code, "press UIShopCoupon OnBtnSummit", "frames 30");
				// The toast text is the line right after UIToast in the screen dump, or empty when
				// no toast shows.
				string toast = game.Screen.Split('\n').SkipWhile(l => l != "UIToast").Skip(1).FirstOrDefault() ?? "";
				// Ending the toast clears it, so the next Redeem reads only its own toast.
				game.Run("end UIToast EndCallback");
				return toast;
			}
			string Toast(int _code) => "  m_LabelText \"" + GameSession.Text(_code) + "\"";

			// An empty code is refused with the same text as other malformed codes.
			Assert.Equal(Toast(900023), Redeem(""));
			Assert.Equal(Toast(900023), Redeem("RUBY2024GIFT1"));   // over 12 characters
			Assert.Equal(Toast(900023), Redeem("RUBYGIFTCODE"));    // no digit
			Assert.Equal(Toast(900023), Redeem("R1"));              // under 12: its group (first 4) is missing
			Assert.Equal(Toast(900023), Redeem("RUBY.024MORE"));    // not only letters and digits
			Assert.Equal(Toast(900023), Redeem("NONE2024CODE"));    // unknown
			Assert.Equal(Toast(900024), Redeem("OLD02019CODE"));    // out of dates
			Assert.Equal(Toast(900025), Redeem("SOLO2NDCODE8"));    // one-user coupon taken by another

			// The first valid use is accepted; the same code again is refused.
			Assert.Equal(Toast(900019), Redeem("RUBY2024GIFT"));
			Assert.Equal(Toast(900025), Redeem("RUBY2024GIFT"));    // used already

			Assert.Equal(Toast(900019), Redeem("SOLO1STCODE7"));
			// Redeeming a one-user coupon writes this player's Uuid under it on the server.
			Assert.Equal(game.Uuid, (string)JsonNode.Parse(Firebase.Server.GetJson("COUPON/SOLO/SOLO1STCODE7"))["UUID"]);
			Assert.Equal(Toast(900028), Redeem("SOLO2NDCODE8"));    // same type used

			// Only the two accepted coupons produced mails, in key order: 50 rubies, then 100.
			Assert.Equal(new[] { "110002x50", "110002x100" }, MailRewards(game, kMAIL_TYPE.Coupon));
		}
	}
}
