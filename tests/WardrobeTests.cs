/*
 * Drives the game host through scripted command strings to check the style shop and the wardrobe:
 * buying, wearing, and what the user record keeps after a restart. Each test starts a session in
 * the lobby, sometimes seeded with item or field values, runs presses and waits, then asserts on
 * the rendered screen text and the stored user data. Press turns a slot's name into the indexed
 * command the host expects. The one test that makes the server refuse writes resets that flag in a
 * finally block.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace GameTests
{
	public class WardrobeTests
	{
		/// <summary>"press TYPE#n METHOD" for the active slot of that type named so (tabs "01".., items by code), counted as the host counts.</summary>
		static string Press<T>(string _name, string _method) where T : MonoBehaviour
		{
			// Only enabled components count, in the order SceneObjects yields them; this position
			// has to match the host's own count for the index to hit the right slot.
			var slots = StandIn.SceneObjects(false).SelectMany(g => g.GetComponents<MonoBehaviour>()).OfType<T>().Where(s => s.enabled).ToList();
			// FindIndex gives -1 when no slot has the name, so n is 0 and the assert below fails
			// naming the type and slot; a match at list index 2 becomes "#3".
			int n = slots.FindIndex(s => s.name == _name) + 1;
			Assert.True(n > 0, typeof(T).Name + " " + _name);
			return "press " + typeof(T).Name + "#" + n + " " + _method;
		}

		[Fact]
		public void TopBoughtInTheShopIsWornAndStaysOnAfterARestart()
		{
			var game = GameSession.InLobby();
			game.Run("press UILobby OnBtnShop");
			game.Run(Press<UIStyleShopTab>("02", "OnBtn"));
			game.Run(Press<UIStyleShopSlot>("125202", "OnBtn"), "press UIItemDetail OnBtnBuy");
			Assert.Contains(string.Format(GameSession.Text(900011), GameSession.Text(125202)), game.Screen);
			game.Run("press UIPopup OnBtnConfirm", "frames 10", "back");
			// Item 110002 starts at 30 as in the other tests, so 10 left means the top cost 20.
			Assert.Equal(10, (int)game.User["ITEM"]["110002"]);
			Assert.Equal(1, (int)game.User["ITEM"]["125202"]);

			game.Run("press UILobby OnBtnWearInventory", "press UIWardrobe OnBtnTop");
			game.Run(Press<UIWardrobeSlot>("125202", "OnBtn"), "back", "frames 10");
			Assert.Equal(125202, (int)game.User["MY_CLOTHES_DATA"]["TOP"]);

			// The restart means the texture check reads the worn top after a fresh start, not the
			// view left in memory.
			game.Start();
			game.Run(GameSession.kRETURN);
			Assert.Contains("m_TextureOfTop [texture ITEM_125202]", game.Screen);
		}

		[Fact]
		public void RefusedSaveOfTheClothesRestartsToTheTitle()
		{
			// the map, opened and left first, has the restart tear the wardrobe down after the lobby character
			var game = GameSession.InLobby(("ITEM/125203", 1), ("DAY_OF_TIME", 2));
			game.Run("press UILobby OnBtnMap", "frames 120", "back", "frames 400");
			game.Run("press UILobby OnBtnWearInventory", "press UIWardrobe OnBtnTop");
			game.Run(Press<UIWardrobeSlot>("125203", "OnBtn"), "frames 2");
			// Writes are refused only after the slot is picked, so the refused save is the one
			// that leaving the wardrobe with back sets off.
			Firebase.Server.RefuseWrites = true;
			try
			{
				game.Run("back", "frames 300");
				Assert.Contains(GameSession.Text(900015), game.Screen);
				game.Run("press UIPopup OnBtnConfirm", "frames 60");
			}
			finally { Firebase.Server.RefuseWrites = false; }

			Assert.Empty(StandIn.Errors);
			Assert.NotNull(GameSession.Layer<UITitle>());
		}

		[Fact]
		public void ItemDearerThanTheRubiesOffersTheRubyShopAndBuysNothing()
		{
			var game = GameSession.InLobby();
			game.Run("press UILobby OnBtnShop");
			game.Run(Press<UIStyleShopTab>("04", "OnBtn"));
			// 은빛 티아라: 50 rubies, the player has 30
			game.Run(Press<UIStyleShopSlot>("125403", "OnBtn"), "press UIItemDetail OnBtnBuy", "frames 5");

			Assert.Contains(GameSession.Text(920000), game.Screen);
			Assert.Equal(30, (int)game.User["ITEM"]["110002"]);
			// A null entry shows the tiara was never added at all, not merely held at zero.
			Assert.Null(game.User["ITEM"]["125403"]);
		}

		[Fact]
		public void OnePieceTopTakesOffTheBottomsAndBottomsPutTheBaseTopBack()
		{
			var game = GameSession.InLobby(("ITEM/125203", 1), ("ITEM/125302", 1));
			game.Run("press UILobby OnBtnWearInventory", "press UIWardrobe OnBtnTop");
			game.Run(Press<UIWardrobeSlot>("125203", "OnBtn"), "frames 2");
			Assert.Contains("m_TextureOfTop [texture ITEM_125203]", game.Screen);
			Assert.DoesNotContain("m_TextureOfBottoms", game.Screen);

			game.Run("press UIWardrobe OnBtnBottom");
			game.Run(Press<UIWardrobeSlot>("125302", "OnBtn"), "back", "frames 10");
			var clothes = game.User["MY_CLOTHES_DATA"];
			// Picking bottoms while the one-piece is on swaps the top to 125201.
			Assert.Equal(125201, (int)clothes["TOP"]);
			Assert.Equal(125302, (int)clothes["BOTTOM"]);
		}

		[Fact]
		public void StatLockedItemCanNeitherBeBoughtNorWornBelowItsCondition()
		{
			// 은빛 티아라 needs 매력 30; the player has 10
			string toast = string.Format(GameSession.Text(892003), GameSession.Text(190002), GameSession.Text(125403));
			var game = GameSession.InLobby(("ITEM/110002", 60));
			game.Run("press UILobby OnBtnShop");
			game.Run(Press<UIStyleShopTab>("04", "OnBtn"));
			game.Run(Press<UIStyleShopSlot>("125403", "OnBtn"), "press UIItemDetail OnBtnBuy", "frames 5");
			Assert.Contains(toast, game.Screen);
			Assert.Equal(60, (int)game.User["ITEM"]["110002"]);
			Assert.Null(game.User["ITEM"]["125403"]);

			// owned (a gift, say), it still can't be worn
			Firebase.Server.Set("USERS/" + game.Uuid + "/ITEM/125403", 1);
			game.Start();
			game.Run(GameSession.kRETURN);
			game.Run("press UILobby OnBtnWearInventory", "press UIWardrobe OnBtnAcc");
			game.Run(Press<UIWardrobeSlot>("125403", "OnBtn"), "frames 2");
			Assert.Contains(toast, game.Screen);
			// The front accessory still shows 125401, so the locked tiara was not put on.
			Assert.Contains("m_TextureOfAccFront [texture ITEM_125401]", game.Screen);
		}
	}
}
