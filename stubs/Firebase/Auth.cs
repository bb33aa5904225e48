// Stand-in for Firebase Authentication: anonymous sign-in gives a new user id; Google, Facebook and
// Twitter credentials sign in one local account per provider and token.
using System.Threading.Tasks;

namespace Firebase.Auth
{
	public sealed class FirebaseAuth
	{
		static readonly FirebaseAuth s_Default = new FirebaseAuth();
		FirebaseUser m_User;

		FirebaseAuth() { }

		public static FirebaseAuth DefaultInstance { get { return s_Default; } }

		public Task<FirebaseUser> SignInAnonymouslyAsync()
		{
			m_User = new FirebaseUser(System.Guid.NewGuid().ToString("N"));
			return Task.FromResult(m_User);
		}

		public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
		{
			if (credential == null)
				return Task.FromException<FirebaseUser>(new System.ArgumentNullException("credential"));
			// Unlike Firebase, which checks the token with the provider, this accepts any token
			// and derives the id from the token itself, so a new token gives another id.
			m_User = new FirebaseUser(Server.AccountId(credential.m_Provider, credential.m_Token));
			return Task.FromResult(m_User);
		}

		public void SignOut()
		{
			m_User = null;
		}
	}

	public sealed class FirebaseUser
	{
		internal FirebaseUser(string _userId)
		{
			UserId = _userId;
		}

		public string UserId { get; private set; }
	}

	public class Credential
	{
		internal readonly string m_Provider;
		internal readonly string m_Token;

		internal Credential(string _provider, string _token)
		{
			m_Provider = _provider;
			m_Token = _token ?? string.Empty;
		}
	}

	public static class GoogleAuthProvider
	{
		public static Credential GetCredential(string idToken, string accessToken)
		{
			return new Credential("google.com", idToken);
		}
	}

	public static class FacebookAuthProvider
	{
		public static Credential GetCredential(string accessToken)
		{
			return new Credential("facebook.com", accessToken);
		}
	}

	public static class TwitterAuthProvider
	{
		public static Credential GetCredential(string token, string secret)
		{
			return new Credential("twitter.com", token);
		}
	}
}
