/*
 * Drives the game through command strings to check the inventory: using a status item, reopening
 * the bag, drawing from random boxes, extending the bag and giving gifts. Each test seeds a player
 * through GameSession, runs presses and frame waits, then checks the saved record in game.User and
 * the printed text in game.Screen. Slot turns an item code into the numbered slot name that a
 * press command addresses, so it must run only after the inventory is open.
 */
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

namespace GameTests
{
	public class InventoryTests
	{
		/// <summary>The host's "TYPE#n" for the active slot holding the item, counted as the host counts.</summary>
		static string Slot(int _itemCode)
		{
			// Disabled slots are filtered out before the index is taken, so only enabled slots are
			// counted.
			var slots = StandIn.SceneObjects(false).SelectMany(g => g.GetComponents<MonoBehaviour>()).OfType<UIItemSlot>().Where(s => s.enabled).ToList();
			// FindIndex gives -1 when no enabled slot holds the code, which makes n zero and fails
			// the assert below; with the item in the third enabled slot n is 3.
			int n = slots.FindIndex(s => s.GetItemData()?.ITEM_CODE == _itemCode) + 1;
			Assert.True(n > 0, "UIItemSlot " + _itemCode);
			return "UIItemSlot#" + n;
		}

		[Fact]
		public void StatusItemRaisesItsStatUpToTheMaximumAndShowsTheChange()
		{
			// Stat 190004 starts at 98, so the item's +2 lands exactly on 100; the first use fits
			// and the second finds the stat already at its maximum.
			var game = GameSession.InLobby(("ITEM/120001", 2), ("STATUS/190004", 98));
			game.Run("press UILobby OnBtnInventory", "frames 10");
			// Text 800110 formatted with 2 and 10 is the exact title expected for this seed, so a
			// change in either count breaks the match.
			Assert.Contains("m_LabelOfTitle \"" + string.Format(GameSession.Text(800110), 2, 10) + "\"", game.Screen);

			// 감수성 +2 from 98: the stat stops at 100 and the change shows
			game.Run("press UIItemDetail OnBtnUse", "frames 5");
			Assert.Equal(100, (int)game.User["STATUS"]["190004"]);
			Assert.Equal(1, (int)game.User["ITEM"]["120001"]);
			Assert.Contains("m_LabelOfPlusStatusValue \"+2\"", game.Screen);

			// at the maximum the item is refused and kept
			game.Run("frames 120", "press UIItemDetail OnBtnUse", "frames 5");
			Assert.Contains(string.Format(GameSession.Text(900067), GameSession.Text(190004)), game.Screen);
			Assert.Equal(1, (int)game.User["ITEM"]["120001"]);

			// Start then kRETURN brings the same player back to the lobby, so the status screen
			// reads reloaded data rather than the open session.
			game.Start();
			game.Run(GameSession.kRETURN);
			game.Run("press UILobby OnBtnStatus", "frames 5");
			// The screen text escapes newlines, so the expected label holds a backslash and an n
			// between the stat name and 100.
			Assert.Contains("m_LabelOfStatus \"" + GameSession.Text(190004) + "\\n100\"", game.Screen);
		}

		[Fact]
		public void ReopenedBagTakesItsSlotsBackFromThePool()
		{
			var game = GameSession.InLobby(("ITEM/120001", 2));
			// Counts every scene object carrying a UIItemSlot, with SceneObjects called with true
			// rather than false as in Slot.
			int Slots() => StandIn.SceneObjects(true).Count(g => g.GetComponent<UIItemSlot>() != null);
			game.Run("press UILobby OnBtnInventory", "frames 10", "back", "frames 10");
			// The count after one open and close is the baseline; if reopening made fresh slots
			// instead of taking them back, the count after the second close would be larger.
			int made = Slots();

			game.Run("press UILobby OnBtnInventory", "frames 10");
			Assert.Contains("m_LabelOfTitle \"" + string.Format(GameSession.Text(800110), 2, 10) + "\"", game.Screen);
			game.Run("back", "frames 10");
			Assert.Equal(made, Slots());
		}

		[Fact]
		public void RandomBoxDrawGoesByMailWhenTheBagIsFullAndIntoTheBagWhenThereIsRoom()
		{
			// ten slots full: box 134503 (every draw takes a slot), box 134001 and eight items
			var game = GameSession.InLobby(("ITEM/134503", 1), ("ITEM/134001", 1), ("ITEM/120003", 8));
			game.Run("press UILobby OnBtnInventory", "frames 10");

			// Slot runs while this command string is built, which is after the inventory opened
			// above, so the slot it finds exists.
			game.Run("press " + Slot(134503) + " OnBtn", "press UIItemDetail OnBtnUse", "frames 5");
			var user = game.User;
			Assert.Contains(GameSession.Text(900030), game.Screen);
			Assert.Equal(0, (int)user["ITEM"]["134503"]);
			// Single both picks the one item mail and fails if the draw made none or several.
			var mail = user["MAIL"].AsObject().Single(m => (int)m.Value["TYPE"] == (int)kMAIL_TYPE.Item).Value;
			// The draw is random, so only membership in the three allowed codes is checked.
			Assert.Contains((int)mail["REWARD"][0]["ITEM_CODE"], new[] { 120001, 120002, 134001 });
			Assert.Equal(8, (int)user["ITEM"]["120003"]);

			// one slot free now: the draw of 134001 comes at once
			game.Run("press " + Slot(134001) + " OnBtn", "press UIItemDetail OnBtnUse", "frames 5");
			user = game.User;
			Assert.Contains(GameSession.Text(900031), game.Screen);
			Assert.Equal(0, (int)user["ITEM"]["134001"]);
			// Exactly one of the six possible draws must sit in the bag with quantity 1; codes
			// absent from ITEM read as null and do not count.
			Assert.Single(new[] { 121001, 121002, 121003, 121004, 110008, 810025 }, code => (int?)user["ITEM"][code.ToString()] == 1);
			// Still one item mail: this draw did not go by mail.
			Assert.Single(user["MAIL"].AsObject(), m => (int)m.Value["TYPE"] == (int)kMAIL_TYPE.Item);
		}

		[Fact]
		public void BagExtendsStepByStepForRubiesWhileAnAdWithoutFillGivesNothing()
		{
			// The 50 rubies (110002) are the whole budget: 20 for step 1 and 30 for step 2 leave
			// 0.
			var game = GameSession.PastTutorial(("ITEM/110002", 50));
			// NoFill is set before any ad request, so the ad offered at step 1 has nothing to
			// show.
			RewardBasedVideoAd.NoFill = true;
			game.Run(GameSession.kRETURN);
			game.Run("press UILobby OnBtnInventory", "frames 10");

			// step 1 (ADS 1, 20 rubies): no ad to show, then the ruby button
			game.Run("press UIInventoryExtend OnBtn", "press UIPopup OnBtnCancel", "frames 5");
			Assert.Contains(GameSession.Text(900013), game.Screen);
			// Cancelling leaves INVENTORY_STEP at 0; only the confirm below pays and raises it.
			Assert.Equal(0, (int)game.User["INVENTORY_STEP"]);
			game.Run("press UIInventoryExtend OnBtn", "press UIPopup OnBtnConfirm", "frames 5");
			Assert.Equal(1, (int)game.User["INVENTORY_STEP"]);
			// 50 − 20 = 30 rubies left.
			Assert.Equal(30, (int)game.User["ITEM"]["110002"]);

			// step 2 (ADS 0, 30 rubies): the ruby popup
			game.Run("press UIInventoryExtend OnBtn");
			Assert.Contains(string.Format(GameSession.Text(920001), 30), game.Screen);
			game.Run("press UIPopup OnBtnConfirm", "frames 5");
			Assert.Equal(2, (int)game.User["INVENTORY_STEP"]);
			Assert.Equal(0, (int)game.User["ITEM"]["110002"]);
			// The title's second count is 20 here, against 10 before any step.
			Assert.Contains("m_LabelOfTitle \"" + string.Format(GameSession.Text(800110), 0, 20) + "\"", game.Screen);
		}

		[Theory]
		[InlineData(120001, 13, 0)]	// liked by 세드릭: +3
		[InlineData(120004, 7, 0)]	// disliked: -3
		[InlineData(120003, 11, 0)]	// neither: NORMAL_VALUE 1
		[InlineData(120001, 13, 11)]	// liked, while a saved episode holds +11 for him: the episode adds it at its end
		public void GiftChangesTheAppealByTheItemsValueOnceADay(int _item, int _appeal, int _pending)
		{
			// With a pending value the seed also sets FOLLOWING/INDEX 6 and a FOLLOWING/REWARD
			// entry for character 3.
			var game = _pending == 0 ? GameSession.InLobby(("ITEM/3", 10), ("ITEM/" + _item, 2))
				: GameSession.InLobby(("ITEM/3", 10), ("ITEM/" + _item, 2), ("FOLLOWING/INDEX", 6), ("FOLLOWING/REWARD/3", _pending));
			game.Run("press UILobby OnBtnInventory", "frames 10", "press UIItemDetail OnBtnSendGift", "press UIAlbumCharacterSlot OnBtn", "frames 10");

			var user = game.User;
			// Appeal ITEM 3 starts at 10: 13, 7 and 11 in the data rows come from +3, −3 and +1,
			// with any pending reward not yet added.
			Assert.Equal(_appeal, (int)user["ITEM"]["3"]);
			Assert.Equal(1, (int)user["ITEM"][_item.ToString()]);
			// The character's DAY is stamped with the player's DAYS, the day on which he was given
			// his gift.
			Assert.Equal((int)user["DAYS"], (int)user["CHARACTER"]["3"]["DAY"]);
			Assert.Single(user["MAIL"].AsObject(), m => (int)m.Value["TYPE"] == (int)kMAIL_TYPE.FollowerKimu);
			// The gift-target layer closes once the gift lands.
			Assert.Null(GameSession.Layer<UIGiftTarget>());

			// 세드릭 has had today's gift: he can't be chosen again
			game.Run("press UIItemDetail OnBtnSendGift", "press UIAlbumCharacterSlot OnBtn", "frames 10");
			// The layer stays open because the pick is refused, and the item count stays at 1.
			Assert.NotNull(GameSession.Layer<UIGiftTarget>());
			Assert.Equal(1, (int)game.User["ITEM"][_item.ToString()]);
		}
	}
}
