/*
 * Buys and applies a wallpaper from the deco inventory, then checks that the record, the lobby
 * texture and a restart all keep it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace GameTests
{
	public class DecoTests
	{
		[Fact]
		public void BoughtWallpaperAppliedShowsInTheLobbyAndStaysAfterARestart()
		{
			var game = GameSession.InLobby();

			// 장미 벽지 (124101), 20 rubies of 30: a tap on the slot buys it, the next one applies it
			game.Run("press UILobby OnBtnDecoInventory");
			// Slot commands address enabled UIDecoSlots by 1-based position in the scene, so the
			// index of slot "124101" is looked up here.
			var slots = StandIn.SceneObjects(false).SelectMany(g => g.GetComponents<MonoBehaviour>()).OfType<UIDecoSlot>().Where(s => s.enabled).ToList();
			string slot = "UIDecoSlot#" + (slots.FindIndex(s => s.name == "124101") + 1);
			game.Run("press " + slot + " OnBtn", "press UIPopup OnBtnConfirm", "frames 10", "press " + slot + " OnBtn", "back", "frames 10");

			var user = game.User;
			// 30 starting rubies minus the 20 the wallpaper costs leaves 10.
			Assert.Equal(10, (int)user["ITEM"]["110002"]);
			Assert.Equal(1, (int)user["ITEM"]["124101"]);
			Assert.Equal(124101, (int)user["DECO_DATA"]["WALL_PAPER"]);
			Assert.Null(GameSession.Layer<UIDeco>());
			Assert.Contains("m_TextureOfWallPaper [texture ITEM_124101]", game.Screen);

			game.Start();
			game.Run(GameSession.kRETURN);
			Assert.Contains("m_TextureOfWallPaper [texture ITEM_124101]", game.Screen);
		}
	}
}
