// Stand-in for Unity's social API (UnityEngine.Social, UnityEngine.SocialPlatforms.ILocalUser): the local user of the active platform; with none active, sign-in fails.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool, string> callback);
	}

	sealed class NoLocalUser : ILocalUser
	{
		public void Authenticate(Action<bool, string> callback)
		{
			StandIn.Post(() => callback(false, "No social platform is active."));
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		static ILocalUser s_LocalUser = new NoLocalUser();

		static Social() { StandIn.Resetting += () => s_LocalUser = new NoLocalUser(); }

		public static ILocalUser localUser
		{
			get { return s_LocalUser; }
		}

		/// <summary>For the platform stand-ins: sets the user that localUser gives.</summary>
		internal static void SetLocalUser(ILocalUser _user)
		{
			s_LocalUser = _user;
		}
	}
}
