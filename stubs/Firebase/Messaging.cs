// Stand-in for Firebase Cloud Messaging: handlers may subscribe; no token or message ever comes.
using System;

namespace Firebase.Messaging
{
	public sealed class FirebaseMessaging
	{
		FirebaseMessaging() { }

		public static event EventHandler<TokenReceivedEventArgs> TokenReceived;

		public static event EventHandler<MessageReceivedEventArgs> MessageReceived;
	}

	public sealed class TokenReceivedEventArgs : EventArgs
	{
	}

	public sealed class MessageReceivedEventArgs : EventArgs
	{
	}
}
