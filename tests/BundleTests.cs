using System.IO;
using System.Linq;
using Bratara;
using UnityEngine;
using Xunit;

namespace GameTests
{
	public class BundleTests
	{
		[Fact]
		public void FirstStartAsksTheRealSizeDownloadsAndLoadsASecondStartAsksNothing()
		{
			var game = new GameSession(true);
			game.Run("frames 5", "logo", "frames 30");
			string bundleData = Path.Combine(StandIn.RootPath, "Assets", "Editor Default Resources", "BundleResources");
			double size = Directory.GetFiles(bundleData, "*", SearchOption.AllDirectories).Sum(f => new FileInfo(f).Length) / (1024.0 * 1024.0);
			// BundleData.json holds the sizes as of the last bundle build (stubs/Storage/build-bundles)
			Assert.Contains(string.Format(GameSession.Text(900007), size.ToString("f2")), game.Screen);

			game.Run("press UIPopup OnBtnConfirm");
			Assert.Contains(string.Format(GameSession.Text(900034), 100), game.Screen);
			game.Run("frames 120", "press UITitle OnBtnSignInGuest", "press UIPopup OnBtnConfirm", "frames 60", "back", "tap", "frames 300");
			game.Run(GameSession.kPROLOGUE);
			Assert.Contains("m_LabelOfCash \"30\"", game.Screen);
			// the support mail tells the bundle version loaded
			game.Run("press UIAsset OnBtnConfig", "press UIConfig OnBtnMail");
			Assert.EndsWith(System.Uri.EscapeDataString("BUNDLE : 1"), StandIn.OpenedUrls[0]);

			game.Start(true);
			game.Run("frames 5", "logo", "frames 60");
			Assert.Null(GameSession.Layer<UIValidClient>());
			Assert.NotNull(GameSession.Layer<UINotice>());
			Assert.NotNull(ResourceManager.Instance.LoadBundleResource<TextAsset>(kBUNDLE.Scripts, "Scripts/PRODUCT.json"));
		}

		[Fact]
		public void MissingBundleDataGoesBackToTheServerDataInsteadOfHanging()
		{
			var game = new GameSession(true);
			Firebase.Server.Set("SERVER_DATA/PLATFORM_DATA/ANDROID/VERSION/0/BUNDLE_VERSION", 2);
			game.Run("frames 5", "logo", "frames 60");
			Assert.Empty(StandIn.Errors);
			Assert.NotNull(GameSession.Layer<UIValidClient>());
		}

		[Fact]
		public void AFailedManifestDownloadGoesBackToTheServerDataInsteadOfThrowing()
		{
			var game = new GameSession(true);
			// the manifest's address kept from an earlier start no longer opens
			Directory.CreateDirectory(Path.Combine(game.PersistentPath, "1"));
			File.WriteAllText(Path.Combine(game.PersistentPath, "1", "Android"), "file:///nowhere/Android");
			game.Run("frames 5", "logo", "frames 60");
			Assert.Empty(StandIn.Errors);
			Assert.NotNull(GameSession.Layer<UIValidClient>());
		}

		[Fact]
		public void BundlesMissingFromTheStorageReportOneErrorForTheCheck()
		{
			// version 3 on the storage holds its bundle data and manifest, and none of the bundles
			string storage = Path.Combine(StandIn.RootPath, "stubs", "Storage", "Android");
			Directory.CreateDirectory(Path.Combine(storage, "3", "Android"));
			try
			{
				File.Copy(Path.Combine(storage, "1", "BundleData.json"), Path.Combine(storage, "3", "BundleData.json"));
				foreach (var file in Directory.GetFiles(Path.Combine(storage, "1", "Android"))) File.Copy(file, Path.Combine(storage, "3", "Android", Path.GetFileName(file)));
				var game = new GameSession(true);
				Firebase.Server.Set("SERVER_DATA/PLATFORM_DATA/ANDROID/VERSION/0/BUNDLE_VERSION", 3);
				game.Run("frames 5", "logo", "frames 120");
				// one retry at a time queues at most the ten addresses the manifest lists; a retry for each failure, ten for each
				Assert.InRange(FirebaseManager.Instance.GetRemainPacketCount(), 0, 10);
				Assert.Empty(StandIn.Errors);
			}
			finally { Directory.Delete(Path.Combine(storage, "3"), true); }
		}

		[Fact]
		public void ReviewBuildLoadsTheShippedBundlesWithPartOfThemEvictedFromTheCache()
		{
			var game = new GameSession(true);
			Firebase.Server.Set("SERVER_DATA/PLATFORM_DATA/ANDROID/REVIEW_VERSION", Constants.kVERSION_CODE);
			// the title loads five of the bundles, the prologue the rest
			game.Run("frames 5", "logo", "frames 100", "press UITitle OnBtnSignInGuest", "press UIPopup OnBtnConfirm", "frames 60", "tap", "frames 300");
			game.Run(GameSession.kPROLOGUE);
			Assert.NotNull(GameSession.Layer<UILobby>());

			game.Start(true);
			Directory.Delete(Path.Combine(game.PersistentPath, "Caching", "scripts"), true);
			game.Run("frames 5", "logo", "frames 100");
			Assert.Null(GameSession.Layer<UIValidClient>());
		}
	}
}
