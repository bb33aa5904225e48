/*
 * Runs database packets one at a time from a queue on Unity's frame loop, times each one out after
 * a limit, and signs the player in with anonymous, Facebook, Twitter or Google credentials,
 * keeping the resulting user id in PlayerPrefs. Update starts the packet at the head of the queue;
 * its completion callback or the timeout calls RemovePacket, which disposes it and frees the slot
 * for the next frame. The OnConnectedDB delegate receives true when a packet starts and false when
 * the queue empties. GetUUID exposes the stored id for use as a database path segment.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using Firebase.Auth;
using Firebase.Messaging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using TwitterKit.Unity;
using Firebase.Database;
using Firebase.Extensions;

namespace Bratara
{
	public sealed class FirebaseManager : SingletonGameObject<FirebaseManager>
	{
		/// <summary>
		/// PlayerPrefs key for the signed-in user id. Any sign-in method reports success at once,
		/// without contacting a provider, while this key exists; SignOut deletes it.
		/// </summary>
		private readonly  string kUUID_KEY = "LucyDreamUUID";

		private Queue<FBBasedPacket> m_QueueOfPacket = new Queue<FBBasedPacket>();

		/// <summary>
		/// m_bConnectedDB is true while the head packet is running; m_fConnectingTime counts its
		/// elapsed seconds against the 10-second limit.
		/// </summary>
		private OnConnectedDB        m_ConnectedDB         = null;
		private bool                 m_bConnectedDB        = false;
		private float                m_fConnectingTime     = 0; 
		private float                m_fLimitedConnectingTime = 10f;
		private float                m_fExecuteTime       = 0f;

        private string               m_sDatabaseURL        = string.Empty;

        private bool                 m_bPush               = false;

		private FirebaseManager(){}
		public override void DisposeObject()
		{

		}
        public override void Initialization()
		{
		}
        /// <summary>
        /// The early return stops the message handlers from being added twice, or removed when they
        /// were never added.
        /// </summary>
        public void SetPushable(bool _enable)
        {
			if (m_bPush == _enable)
			{
				return;
			}

			if (_enable)
			{
				Firebase.Messaging.FirebaseMessaging.TokenReceived += OnTokenReceived;
				Firebase.Messaging.FirebaseMessaging.MessageReceived += OnMessageReceived;
			}
			else
			{
				Firebase.Messaging.FirebaseMessaging.TokenReceived -= OnTokenReceived;
				Firebase.Messaging.FirebaseMessaging.MessageReceived -= OnMessageReceived;
			}

			m_bPush = _enable;
        }
        public void InitEditorDatabaseUrl(string _url)
		{
			m_sDatabaseURL = _url;
		}

		/// <summary>
		/// At most one packet runs at a time. While one is running, the frame only advances its
		/// timer; otherwise the next queued packet starts.
		/// </summary>
		private void Update()
		{
			if(m_bConnectedDB == true)
			{
				// Uses scaled frame time; at 60 frames per second the 10-second limit is reached
				// after about 600 frames.
				m_fConnectingTime += Time.deltaTime;

				if (m_fConnectingTime >= m_fLimitedConnectingTime)
                {
					RemovePacket(true);
				}

				return;
			}

			if (m_QueueOfPacket.Count == 0)
                return;

			m_fConnectingTime   = 0;
			m_bConnectedDB      = true;

			// Fires true for each packet that starts, not only the first one after the queue was
			// empty.
			ExecuteConnectedDBCallback(true);
			m_fExecuteTime  = Time.realtimeSinceStartup;

			// The packet stays at the head of the queue until it finishes or times out, so
			// RemovePacket always dequeues the one that ran; one that timed out is no longer there
			// when it finishes late, and leaves the queue alone.
			FBBasedPacket packet = m_QueueOfPacket.Peek();
			packet.Execute(()=>
			{
				// Checks both that a packet is running and that this packet is still the head, so
				// a late completion after a timeout removes nothing.
				if (m_bConnectedDB == true && m_QueueOfPacket.Peek() == packet)
					RemovePacket(false);
			});
		}

        /// <summary>
        /// Requires a non-empty queue whose head is the packet that ran. The timeout callback runs
        /// before DisposeObject because disposing clears every callback.
        /// </summary>
        private void RemovePacket(bool _timeOut)
        {
            FBBasedPacket packet = m_QueueOfPacket.Dequeue();

			if(_timeOut == true)
                packet.ExecuteTimeOut();

            packet.DisposeObject();
            packet              = null;
			m_bConnectedDB      = false;

			// False is reported only once the queue is empty, so a caller sees one true-to-false
			// span across a run of queued packets.
			if (m_QueueOfPacket.Count == 0)
				ExecuteConnectedDBCallback(false);
        }

        //Token Received
        public void OnTokenReceived(object _sender, TokenReceivedEventArgs _token)
		{

		}

		public void OnMessageReceived(object _sender, MessageReceivedEventArgs _e)
		{

		}

        #region Client Login
        /// <summary>
        /// Signs in anonymously when no user id is stored. On success it stores the new id; on
        /// failure it stores nothing, so a later call tries again.
        /// </summary>
        public void SignInGuest(Action<bool> _callback)
        {
			if (PlayerPrefs.HasKey(kUUID_KEY) == true)
			{
				_callback(true);
				return;
			}

			// The continuation runs on Unity's main thread, where PlayerPrefs and the callback may
			// be used.
			FirebaseAuth.DefaultInstance.SignInAnonymouslyAsync().ContinueWithOnMainThread(task =>
			{
				string errorMsg = GetErrorMessage(task);

				if (string.IsNullOrEmpty(errorMsg) == false)
				{
					_callback(false);
					return;
				}

				PlayerPrefs.SetString(kUUID_KEY, task.Result.UserId);
				_callback(true);
			});
		}

        public void SignInWithFacebook(Action<bool> _callback)
        {
            if (PlayerPrefs.HasKey(kUUID_KEY) == true)
            {
                _callback(true);
                return;
            }

            // An empty or null token from the Facebook request counts as failure, and Firebase is
            // not called.
            SingletonGameObject<iOSManager>.Instance.ReqSignInWithFacebook((_token) =>
            {
                if (string.IsNullOrEmpty(_token) == true)
                {
                    _callback(false);
                    return;
                }

                var auth = FirebaseAuth.DefaultInstance;
                var credential = Firebase.Auth.FacebookAuthProvider.GetCredential(_token);

                auth.SignInWithCredentialAsync(credential).ContinueWithOnMainThread(task =>
                {
                    if (string.IsNullOrEmpty(GetErrorMessage(task)) == false)
                    {
                        _callback(false);
                        return;
                    }

                    PlayerPrefs.SetString(kUUID_KEY, task.Result.UserId);
                    _callback(true);
                });
            });
        }

        public void SignInWithTwitter(Action<bool> _callback)
        {
            if (PlayerPrefs.HasKey(kUUID_KEY) == true)
            {
                _callback(true);
                return;
            }

            SingletonObject<H5Twitter>.Instance.Authenticate((_success) =>
            {
                //Twitter error
                if (_success == false)
                {
                    _callback(false);
                    return;
                }

                // The Twitter token and secret from the session become the Firebase credential; a
                // failed Twitter step reports false before this point.
                TwitterSession session = SingletonObject<H5Twitter>.Instance.GetSession();
                FirebaseAuth auth = FirebaseAuth.DefaultInstance;

                Firebase.Auth.Credential credential = Firebase.Auth.TwitterAuthProvider.GetCredential(session.authToken.token, session.authToken.secret);

                auth.SignInWithCredentialAsync(credential).ContinueWithOnMainThread(task =>
                {
                    if (string.IsNullOrEmpty(GetErrorMessage(task)) == false)
                    {
                        _callback(false);
                        return;
                    }

                    PlayerPrefs.SetString(kUUID_KEY, task.Result.UserId);
                    _callback(true);
                });
            });
        }

        public void SignInWithGoogle(Action<bool> _callback)
        {
			if (PlayerPrefs.HasKey(kUUID_KEY) == true)
			{
				_callback(true);
				return;
			}

            // The ID token requested here is the one RequestLoginGoogle polls for and turns into a
            // Firebase credential.
            var config = new PlayGamesClientConfiguration.Builder().RequestIdToken().RequestEmail().Build();

            PlayGamesPlatform.InitializeInstance(config);
			PlayGamesPlatform.DebugLogEnabled = false;
			PlayGamesPlatform.Activate();

			Social.localUser.Authenticate((bool success, string result) =>
			{
                //Google Play Games Auth Error
				if (success == false)
				{
					_callback(false);
					return;
				}

				StartCoroutine(RequestLoginGoogle(_callback));
			});
		}


        
        /// <summary>
        /// Polls once per frame, yielding between attempts, until the Play Games user returns a
        /// non-empty ID token; only then does it sign in to Firebase.
        /// </summary>
        private IEnumerator RequestLoginGoogle(Action<bool> _callback)
		{
			string token = string.Empty;

			//Keep going until you get token
			do
			{
				token = ((PlayGamesLocalUser)Social.localUser).GetIdToken();
				yield return null;
			} while (string.IsNullOrEmpty(token));

			var auth = FirebaseAuth.DefaultInstance;
			Credential credential = GoogleAuthProvider.GetCredential(token, null);

			auth.SignInWithCredentialAsync(credential).ContinueWithOnMainThread(task =>
			{
				if (string.IsNullOrEmpty(GetErrorMessage(task)) == false)
				{
					_callback(false);
					return;
				}

				PlayerPrefs.SetString(kUUID_KEY, task.Result.UserId);
				_callback(true);
			});
		}

        /// <summary>
        /// Deleting the key means the next sign-in call contacts its provider again instead of
        /// returning success at once.
        /// </summary>
        public void SignOut()
        {
			PlayerPrefs.DeleteKey(kUUID_KEY);
            FirebaseAuth.DefaultInstance.SignOut();
        }
        #endregion

		#region FirebaseDatabase 
		public void SetOnConnectedDB(OnConnectedDB _callback)
		{
			m_ConnectedDB = _callback;
		}

		/// <summary>
		/// The manager takes over the packet: a later Update runs it and RemovePacket disposes it,
		/// so its path and values should be set before that frame.
		/// </summary>
		public void AddPacket(FBBasedPacket _packet)
		{
			m_QueueOfPacket.Enqueue(_packet);
		}
        /// <summary>
        /// The path is relative to the database root. RemoveValueChanged needs the same path and
        /// the same delegate instance to detach the handler.
        /// </summary>
        public void AddValueChanged(string _path, EventHandler<ValueChangedEventArgs> _callback)
		{
			FirebaseDatabase.DefaultInstance.RootReference.Child(_path).ValueChanged += _callback;
		}
        public void RemoveValueChanged(string _path, EventHandler<ValueChangedEventArgs> _callback)
		{
			FirebaseDatabase.DefaultInstance.RootReference.Child(_path).ValueChanged -= _callback;
		}

        /// <summary>
        /// Returns an empty string when no sign-in has stored an id.
        /// </summary>
        public string GetUUID()
		{
			return PlayerPrefs.HasKey(kUUID_KEY) == true ? PlayerPrefs.GetString(kUUID_KEY) : string.Empty;
		}
        #endregion

        /// <summary>
        /// Returns an empty string for a task that completed without fault or cancellation; callers
        /// treat any non-empty result as failure.
        /// </summary>
        private string GetErrorMessage(Task _task)
        {
            bool bCompleted = _task.IsCompleted;
            bool bFaulted = _task.IsFaulted;
            bool bCanceled = _task.IsCanceled;

            string errorMsg = string.Empty;

            if (bCompleted == true && bFaulted == false && bCanceled == false)
                return errorMsg;

            // A canceled task has no exception.
            errorMsg = bCanceled == true ? "Canceled" : _task.Exception.Message;

            return errorMsg;
        }

        public int GetRemainPacketCount()
        {
			return m_QueueOfPacket.Count;
        }

        public string GetDatabaseURL()
		{
			return m_sDatabaseURL;
		}

		private void ExecuteConnectedDBCallback(bool _connected)
        {
			if (m_ConnectedDB == null)
				return;

			m_ConnectedDB(_connected);
        }

		/// <summary>
		/// Receives true when a packet starts running and false when the last queued packet has
		/// been removed.
		/// </summary>
		public delegate void OnConnectedDB(bool _connected);
	}
}
