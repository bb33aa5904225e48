/*
 * Posts an image with localized text to Twitter through the H5Twitter singleton, and checks
 * whether the session id appears in the follower id list. Each request authenticates first and
 * makes its API call inside the authentication callback. Every failure path shows the same toast
 * and reports false to the caller.
 */
using System.IO;
using UnityEngine;

using Bratara;

public class TwitterManager : SingletonObject<TwitterManager>
{
    /// <summary>
    /// The PNG to tweet is written to this fixed path in the app's data folder, so Tweet calls that
    /// overlap share one file.
    /// </summary>
    private readonly string kTMP_FILE_PATH = Application.persistentDataPath + "/TwitterTmp.png";

    public void Tweet(int _endingCode, Texture2D _texture, System.Action<bool> _callback)
    {
        SingletonObject<H5Twitter>.Instance.Authenticate((_success) =>
        {
            if (false == _success)
            {
                ShowFailurToast();

                _callback(false);
                return;
            }

            File.WriteAllBytes(kTMP_FILE_PATH, _texture.EncodeToPNG());

            // The description key is the ending code times ten, so ending 90005 uses text 900050.
            string desc         = SingletonGameObject<TextManager>.Instance.GetText(_endingCode * 10);    //  900XX0
            // The hashtags come from a single text entry split on commas.
            string[] multiTags  = SingletonGameObject<TextManager>.Instance.GetText(900071).Split(',');
            
            SingletonObject<H5Twitter>.Instance.Tweet(kTMP_FILE_PATH, desc, multiTags, (_tweetSuccess) =>
            {
                // Cleanup runs before the success check, so the temporary file is removed whether
                // the tweet succeeded or not.
                if (File.Exists(kTMP_FILE_PATH))
                {
                    File.Delete(kTMP_FILE_PATH);
                }

                if (false == _tweetSuccess)
                {
                    ShowFailurToast();

                    _callback(false);
                    return;
                }

                _callback(_tweetSuccess);
            });
        });

    }

    public void ReqCheckFollow(System.Action<bool> _callback)
    {
        SingletonObject<H5Twitter>.Instance.Authenticate((_success) =>
        {
            if (false == _success)
            {
                ShowFailurToast();

                _callback(false);
                return;
            }


            SingletonObject<H5Twitter>.Instance.FollowerIds((_error, _result) =>
            {
                if (false == string.IsNullOrEmpty(_error))
                {
                    ShowFailurToast();

                    _callback(false);
                    return;
                }

                // The user counts as following when any id in the parsed FOLLOW_DATA.ids equals
                // the session id string.
                string sessionId    = SingletonObject<H5Twitter>.Instance.GetSessionID();
                FOLLOW_DATA data    = JsonUtility.FromJson<FOLLOW_DATA>(_result);

                bool isFollowing    = (null == data.ids.Find(id => id.Equals(sessionId))) ? false : true;

                _callback(isFollowing);
            });
        });
    }

    /// <summary>
    /// Shows text entry 900013 in a toast taken from the pool.
    /// </summary>
    private void ShowFailurToast()
    {
        SingletonGameObject<PoolManager>.Instance.Pop<UIToast>().Show(900013);
    }
}
