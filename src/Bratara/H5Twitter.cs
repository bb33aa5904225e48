/*
 * Wraps TwitterKit's static Twitter API behind bool or string callbacks: Authenticate reuses the
 * current session or logs in, and Tweet runs Authenticate first, then posts. Initialization should
 * run before Tweet, since the URL it stores is appended to every tweet's text.
 */
#region
using System;
using TwitterKit.Unity;
#endregion

namespace Bratara
{
    /// <summary>
    /// Twitter through TwitterKit: sign-in, tweets with an image, follower ids.
    /// </summary>
    public sealed class H5Twitter : SingletonObject<H5Twitter>
    {
        #region Private Fields
        private string m_sUrl; //앱 주소
        private string m_sBundleId;
        #endregion

        #region Public Methods
        public void Initialization(string _url, string _accessToken, string _accessTokenSecret, string _consumerKey, string _consumerSecret, string _bundleId)
        {
            m_sUrl = _url;
            m_sBundleId = _bundleId;
        }

        /// <summary>
        /// 로그인 (세션이 있으면 그대로 사용)
        /// </summary>
        public void Authenticate(Action<bool> _callback)
        {
            // A live session skips the login flow and reports success at once, before this method
            // returns.
            if (Twitter.Session != null)
            {
                _callback(true);
                return;
            }
            Twitter.LogIn((_session) => _callback(true), (_error) => _callback(false));
        }

        /// <summary>
        /// 이미지와 글 올리기
        /// </summary>
        public void Tweet(string _imagePath, string _text, string[] _hashtags, Action<bool> _callback)
        {
            Authenticate((_success) =>
            {
                if (!_success)
                {
                    _callback(false);
                    return;
                }
                // Example: text "Hi" with stored URL u is posted as "Hi u"; a null URL leaves "Hi
                // " with a trailing space.
                Twitter.Compose(Twitter.Session, _imagePath, _text + " " + m_sUrl, _hashtags, (_tweetId) => _callback(true), (_error) => _callback(false));
            });
        }

        /// <summary>
        /// 팔로워 목록 (json)
        /// </summary>
        public void FollowerIds(Action<string, string> _callback)
        {
            // One of the two callback arguments is filled: an empty error with the JSON, or the
            // error with empty JSON.
            Twitter.FollowerIds((_json) => _callback(string.Empty, _json), (_error) => _callback(_error, string.Empty));
        }

        public string GetSessionID()
        {
            // Empty string rather than null when nobody is signed in.
            return Twitter.Session == null ? string.Empty : Twitter.Session.id.ToString();
        }

        public TwitterSession GetSession()
        {
            return Twitter.Session;
        }
        #endregion
    }
}
