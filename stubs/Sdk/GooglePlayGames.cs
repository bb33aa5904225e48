// Stand-in for the Google Play Games plugin (GooglePlayGames, GooglePlayGames.BasicApi): once activated, Social.localUser signs in one local account and gives its id token.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
	public struct PlayGamesClientConfiguration
	{
		internal bool m_bRequestEmail;
		internal bool m_bRequestIdToken;

		public class Builder
		{
			bool m_bRequestEmail;
			bool m_bRequestIdToken;

			public Builder RequestEmail()
			{
				m_bRequestEmail = true;
				return this;
			}

			public Builder RequestIdToken()
			{
				m_bRequestIdToken = true;
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration { m_bRequestEmail = m_bRequestEmail, m_bRequestIdToken = m_bRequestIdToken };
			}
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static PlayGamesPlatform s_Instance;
		static PlayGamesClientConfiguration s_Configuration;

		readonly PlayGamesLocalUser m_LocalUser = new PlayGamesLocalUser();

		PlayGamesPlatform() { }

		static PlayGamesPlatform() { StandIn.Resetting += () => { s_Instance = null; s_Configuration = default; }; }

		public static bool DebugLogEnabled { get; set; }

		internal static PlayGamesClientConfiguration Configuration
		{
			get { return s_Configuration; }
		}

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			s_Configuration = configuration;
		}

		/// <summary>Makes Play Games the platform behind Social.localUser.</summary>
		public static PlayGamesPlatform Activate()
		{
			if (s_Instance == null)
				s_Instance = new PlayGamesPlatform();
			Social.SetLocalUser(s_Instance.m_LocalUser);
			return s_Instance;
		}
	}

	public class PlayGamesLocalUser : ILocalUser
	{
		bool m_bAuthenticated;

		internal PlayGamesLocalUser() { }

		/// <summary>Signs in the local account; the answer comes on the frame loop's thread.</summary>
		public void Authenticate(Action<bool, string> callback)
		{
			StandIn.Post(() =>
			{
				m_bAuthenticated = true;
				callback(true, string.Empty);
			});
		}

		/// <summary>The signed-in account's id token, if the configuration asked for one; empty otherwise.</summary>
		public string GetIdToken()
		{
			if (m_bAuthenticated == false || PlayGamesPlatform.Configuration.m_bRequestIdToken == false)
				return string.Empty;
			return "standin-google-id-token";
		}
	}
}
