/*
 * Checks the map screen: which places it lists, whether tapping a place starts its talk, and how
 * day number and time of day change the map. Each test seeds DAYS and DAY_OF_TIME, opens the map
 * from the lobby and reads place labels by their text ids.
 */
using Bratara;
using Xunit;

namespace GameTests
{
	public class MapTests
	{
		[Fact]
		public void AnOpenPlacePlaysItsTalkAndTheMapComesBackInTheAfternoon()
		{
			var game = GameSession.InLobby(("DAY_OF_TIME", 2));

			game.Run("press UILobby OnBtnMap", "frames 120", "press UIMap OnBtnAcademy", "frames 10");
			Assert.Contains("m_Label \"" + GameSession.Text(700201) + "\"", game.Screen);
			Assert.Contains("m_Label \"" + GameSession.Text(700202) + "\"", game.Screen);

			// the training ground opens on day 3: the tap is refused and the map stays
			game.Run("press UIMapPlaceSlot#2 OnBtn", "frames 60");
			// IsPlay stays false and UIMap stays on screen, so the closed place started nothing.
			Assert.False(ScriptManager.Instance.IsPlay());
			Assert.Contains("UIMap", game.Screen);

			// the library plays its talk of the day, then the afternoon opens the map again
			game.Run("press UIMapPlaceSlot#1 OnBtn", "frames 60");
			Assert.True(ScriptManager.Instance.IsPlay());
			Assert.DoesNotContain("UIMap", game.Screen);
			// Taps every 30 frames until the talk ends, stopping after 20 rounds so a stuck script
			// cannot hold the test forever.
			for (int i = 0; i < 20 && ScriptManager.Instance.IsPlay(); i++) game.Run("tap", "frames 30");
			game.Run("frames 120");

			Assert.Contains("UIMap", game.Screen);
			Assert.Contains("m_LabelOfDayOfTime \"" + GameSession.Text(940003) + "\"", game.Screen);
			// DAY_OF_TIME goes from 2 to 3, and episode 4001 is recorded as complete.
			Assert.Equal(3, (int)game.User["DAY_OF_TIME"]);
			Assert.NotNull(game.User["COMPLETE_EPISODE"]["4001"]);
		}

		[Fact]
		public void TheFreeHintShowsCedricsFaceOnThePalaceGarden()
		{
			var game = GameSession.InLobby(("DAYS", 2), ("DAY_OF_TIME", 2));
			game.Run("press UILobby OnBtnMap", "frames 120", "press UIMap OnBtnRoyalPalace", "frames 10");
			// The face is matched by the sprite name the screen prints.
			Assert.Contains("m_SpriteOfFace [sprite CHAR_MINI_FACE_3]", game.Screen);
		}

		[Fact]
		public void TheFestivalPlacesLeaveWithTheFestivalMap()
		{
			// day 6 opens on the festival map and its two places
			var game = GameSession.InLobby(("DAYS", 6), ("DAY_OF_TIME", 2));
			game.Run("press UILobby OnBtnMap", "frames 120");
			Assert.Contains("m_Label \"" + GameSession.Text(700501) + "\"", game.Screen);

			// Notify switches the layer to the first map without a button press, after which the
			// academy label is back and the festival's is gone.
			GameSession.Layer<UIMap>().Notify(UIMap.kNOTIFY.ShowMap1);
			game.Run("frames 2", "press UIMap OnBtnAcademy", "frames 10");
			Assert.Contains("m_Label \"" + GameSession.Text(700201) + "\"", game.Screen);
			Assert.DoesNotContain("m_Label \"" + GameSession.Text(700501) + "\"", game.Screen);
		}
	}
}
