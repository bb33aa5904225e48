// Stand-in for Twitter Kit for Unity (TwitterKit.Unity): signs in one local account, posts tweets with an image, and lists the followers of the game's account.
using System;
using System.IO;
using UnityEngine;

namespace TwitterKit.Unity
{
	public class TwitterAuthToken
	{
		public string token;
		public string secret;
	}

	public class TwitterSession
	{
		public long id;
		public string userName;
		public TwitterAuthToken authToken;
	}

	public class Twitter
	{
		const long kLOCAL_ACCOUNT_ID = 1000000001;

		static TwitterSession s_Session;
		static long s_TweetCount = 0;

		public static void Init()
		{
		}

		/// <summary>The signed-in session, or null before LogIn.</summary>
		public static TwitterSession Session
		{
			get { return s_Session; }
		}

		/// <summary>Signs in the local account and hands its session to success.</summary>
		public static void LogIn(Action<TwitterSession> success, Action<string> failure)
		{
			StandIn.Post(() =>
			{
				if (s_Session == null)
				{
					s_Session = new TwitterSession
					{
						id = kLOCAL_ACCOUNT_ID,
						userName = "local_player",
						authToken = new TwitterAuthToken { token = "standin-twitter-token", secret = "standin-twitter-secret" },
					};
				}
				success(s_Session);
			});
		}

		/// <summary>Posts a tweet with the image file at imagePath; success gets the new tweet's id. Fails without a session or without the image file.</summary>
		public static void Compose(TwitterSession session, string imagePath, string text, string[] hashtags, Action<string> success, Action<string> failure)
		{
			string error = null;
			if (session == null || session != s_Session)
				error = "not signed in";
			else if (File.Exists(imagePath) == false)
				error = "image not found: " + imagePath;

			StandIn.Post(() =>
			{
				if (error != null)
				{
					failure(error);
					return;
				}
				s_TweetCount++;
				success(s_TweetCount.ToString());
			});
		}

		/// <summary>The followers of the game's account as JSON text {"ids":[...], cursors}; the local account is one of them.</summary>
		public static void FollowerIds(Action<string> success, Action<string> failure)
		{
			StandIn.Post(() =>
			{
				success("{\"ids\":[\"" + kLOCAL_ACCOUNT_ID + "\"],\"next_cursor\":0,\"next_cursor_str\":\"0\",\"previous_cursor\":0,\"previous_cursor_str\":\"0\"}");
			});
		}
	}
}
