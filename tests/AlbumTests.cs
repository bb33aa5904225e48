/*
 * Tests the album screens against a player record seeded through GameSession.InLobby. The tests
 * cover three things: opening an illustration the player has reached, sharing it for a ruby reward
 * that is paid only once, and replaying an ending without changing the next episode's rewards.
 * Each test presses named UI handlers and advances time. It then checks the server record, read
 * through game.User, and the text of game.Screen.
 */
using Bratara;
using Xunit;

namespace GameTests
{
	public class AlbumTests
	{
		/// <summary>A player past the tutorial who reached ending 1 (Arieta's, illustration 1) and holds its keepsake 150001.</summary>
		static GameSession PlayerWithEndingOne()
		{
			return GameSession.InLobby(("ENDING/1", 1), ("ITEM/150001", 1));
		}

		[Fact]
		public void ReachedIllustrationOpensAndItsFirstSharePaysRubiesOnce()
		{
			var game = PlayerWithEndingOne();
			int rubies = (int)game.User["ITEM"]["110002"];
			int reward = DataManager.Instance.GetIValue(Constants.kIVALUE_SHARED_ILLUSTRATION);

			game.Run("press UILobby OnBtnAlbum", "press UIAlbumCharacterSlot#1 OnBtn", "press UIAlbum OnToggleIllustration");
			// The record holds only ending 1, so slot 2 must stay closed.
			game.Run("press UIAlbumIllustSlot#2 OnBtn", "seconds 2");
			Assert.False(GameManager.Instance.IsActive<UIIllustration>());

			game.Run("press UIAlbumIllustSlot#1 OnBtn", "seconds 2");
			Assert.True(GameManager.Instance.IsActive<UIIllustration>());
			// Before sharing, the illustration screen shows the reward read from the
			// shared-illustration value.
			Assert.Contains("m_LabelOfReward \"" + reward + "\"", game.Screen);

			game.Run("press UIIllustration OnBtnSharedIllu", "frames 30");
			Assert.Equal(rubies + reward, (int)game.User["ITEM"]["110002"]);
			Assert.NotNull(game.User["SHARED_ILLUSTRATION"]["1"]);

			// The first share also wrote SHARED_ILLUSTRATION/1, so this second press must leave
			// the rubies as they are, both in the record and on the cash label.
			game.Run("press UIIllustration OnBtnSharedIllu", "frames 30");
			Assert.Equal(rubies + reward, (int)game.User["ITEM"]["110002"]);
			Assert.Contains("m_LabelOfCash \"" + (rubies + reward) + "\"", game.Screen);
		}

		[Fact]
		public void BothEndingsOfACharacterComeBackAsAnArrayAndTheAlbumShowsThem()
		{
			// the server hands {"1":..,"2":..} back as [null,..,..]
			var game = GameSession.InLobby(("ENDING/1", 1), ("ENDING/2", 1), ("SHARED_ILLUSTRATION/1", 1), ("SHARED_ILLUSTRATION/2", 1));
			int rubies = (int)game.User["ITEM"]["110002"];

			game.Run("press UILobby OnBtnAlbum", "press UIAlbumCharacterSlot#1 OnBtn", "press UIAlbum OnToggleIllustration");
			game.Run("press UIAlbumIllustSlot#2 OnBtn", "seconds 2");
			// Slot 2 opening shows that the album read ending 2 from the array form.
			Assert.True(GameManager.Instance.IsActive<UIIllustration>());
			game.Run("press UIIllustration OnBtnSharedIllu", "frames 30");
			// Both illustrations are already marked shared in the seeded record, so sharing pays
			// nothing.
			Assert.Equal(rubies, (int)game.User["ITEM"]["110002"]);
		}

		[Fact]
		public void ReplayedEndingGrantsNothingToTheNextEpisode()
		{
			var game = PlayerWithEndingOne();

			game.Run("press UILobby OnBtnAlbum", "press UIAlbum OnToggleArtifact", "press UIAlbumArtifactSlot#1 OnBtnReplay", "seconds 2");
			// Taps a second apart, at most 20 times, until the replay returns to the lobby.
			for (int i = 0; i < 20 && !GameManager.Instance.IsActive<UILobby>(); i++) game.Run("tap", "seconds 1");
			Assert.True(GameManager.Instance.IsActive<UILobby>());

			// the next episode: the first morning's main event, through its choice
			game.Run("seconds 2", "press UILobby OnBtnMap", "seconds 2");
			// At most 40 rounds; each ends the choice animation and picks the first button until
			// the time of day leaves 1.
			for (int i = 0; i < 40 && (int)game.User["DAY_OF_TIME"] == 1; i++)
			{
				game.Host.Execute("end UIChoiceSlot EndShowAnimation");
				game.Host.Execute("press UIChoiceSlot#1 OnBtn");
				game.Run("tap", "seconds 1");
			}

			Assert.Equal(2, (int)game.User["DAY_OF_TIME"]);
			// The replay left item 150001 at one copy and added no item 150003.
			Assert.Equal(1, (int)game.User["ITEM"]["150001"]);
			Assert.Null(game.User["ITEM"]["150003"]);
		}
	}
}
