/*
 * Checks the client and gets asset bundles ready before the game goes on. It first asks for the
 * server time, then for server data. From that data it checks for a server notice window and a
 * required version, then picks a bundle version and loads bundles either through
 * H5LocalBundleManager or from server storage through H5BundleManager. UpdateProgress is the
 * shared callback for loading and downloading: it counts finished packets and, after the last one,
 * either re-checks bundles (after a download) or pops the layer (after a load). On disposal it
 * hands control back to UITitle, or restarts the game when no title is present.
 */
using System;
using UnityEngine;

using Bratara;

public sealed class UIValidClient : H5Layer
{
    [SerializeField] private AssetBundleConstants m_AssetBundleConstans = null;
    
    [SerializeField] private UILabel m_LabelOfProgress = null;
    [SerializeField] private UILabel m_LabelOfCount = null;
    [SerializeField] private UILabel m_LabelOfCurrentState = null;

    /// <summary>
    /// The number of the packet now in progress, starting at 1. UpdateProgress moves it past
    /// m_nMaxProgressIndex to signal that every packet is done.
    /// </summary>
    private int m_nCurProgressIndex = 0;
    private int m_nMaxProgressIndex = 0;
    /// <summary>
    /// True while downloading, false while loading. It picks the progress text and what
    /// UpdateProgress does after the last packet.
    /// </summary>
    private bool m_bDownloadProgress = false;

    /// <summary>
    /// The last shown percentage, from 0 to 100, so the label is rebuilt only when the rounded
    /// value changes.
    /// </summary>
    private float m_CurrentPer = 0f;

    /// <summary>
    /// Counts the five local downloads still pending. Only the callback that brings it to zero
    /// continues.
    /// </summary>
    private int m_nCheckReviewBundleCount = 0;

    public UIValidClient() { }
    public override void DisposeObject()
    {
        // Hides the network progress shown for local downloads, whichever path led here.
        SingletonGameObject<GameManager>.Instance.Hide<UINetworkProgress>();

        if (SingletonGameObject<GameManager>.Instance.HasKey<UITitle>())
        {
            // UITitle 에 자동로그인 체크 Notify
            SingletonGameObject<GameManager>.Instance.Notify<UITitle>(UITitle.kNOTIFY.ValidClient);
        }
        else
        {
            // Without UITitle on the stack there is no one to notify, so the bootstrap restarts
            // the game, for example after the confirm of the 900107 popup.
            Initialization _bootStrap = SingletonObject<UtilManager>.Instance.FindObject<Initialization>(kTAG.Initialization.ToString());
            _bootStrap.RestartGame();
        }
    }

    public override void Initialization()
    {
        base.Initialization();

        m_LabelOfCount.text = string.Empty;
        m_LabelOfProgress.text = string.Empty;

        // Server data is asked for only once the server time has arrived, because CheckValidServer
        // compares against NetworkManager.ServerTime.
        SingletonObject<NetworkManager>.Instance.ReqGetServerTime(() =>
        {
            ReqGetServerData();
        });
    }

    private void UpdateProgress(float _per)
    {
        // Turns the 0–1 fraction into a whole percentage. For example, 0.456 becomes 46. A first
        // call with 0 matches the initial 0 and leaves the label as it was.
        float _value = Mathf.Round(_per * 100);
        if (m_CurrentPer != _value)
        {
            m_CurrentPer = _value;

            // 현재 진행이 다운로드인지 아닌지에 따라 텍스트가 바뀜
            int _code = m_bDownloadProgress ? 900034 : 900035;
            m_LabelOfProgress.text = SingletonGameObject<TextManager>.Instance.GetTextFormat(_code, m_CurrentPer.ToString());
        }

        // Each report of 1.0 or more finishes one packet. With a maximum of 3 the index goes 1, 2,
        // 3, 4, and only the step to 4 ends the run.
        if (_per >= 1.0f)
        {
            if (++m_nCurProgressIndex > m_nMaxProgressIndex)
            {
                if (m_bDownloadProgress)
                {
                    // Once every download is done, the bundle manager is disposed and the bundle
                    // check runs again, so the new cache is compared and then loaded through the
                    // None branch.
                    SingletonGameObject<H5BundleManager>.Instance.DisposeObject();

                    CLIENT_CHECK_DATA _clientCheck = SingletonObject<DataManager>.Instance.ServerData.PLATFORM_DATA;
                    CheckValidBundle(_clientCheck);
                }
                else
                {
                    SingletonGameObject<GameManager>.Instance.Pop<UIValidClient>();
                }
            }
            else
            {
                UpdateProgressCount();
            }
        }
    }

    private void UpdateProgressCount()
    {
        m_LabelOfCount.text = string.Format("( {0} / {1} )", m_nCurProgressIndex, m_nMaxProgressIndex);
    }

    private void ReqGetServerData()
    {
        SingletonObject<NetworkManager>.Instance.ReqGetServerData(() =>
        {
            CLIENT_CHECK_DATA _clientCheck = SingletonObject<DataManager>.Instance.ServerData.PLATFORM_DATA;

            // Each check that fails has already shown its own blocking popup, so the callback
            // simply stops here.
            if (!CheckValidServer(_clientCheck.CHECK_SERVER))
            {
                return;
            }

            if (!CheckValidClient(_clientCheck))
            {
                return;
            }

            // When bundles are turned off, the layer pops at once without touching any bundle
            // manager.
            if (!m_AssetBundleConstans.UseBundle)
            {
                SingletonGameObject<GameManager>.Instance.Pop<UIValidClient>();
                return;
            }

            CheckValidBundle(_clientCheck);
        });
    }

    private bool CheckValidServer(SERVER_CHECK_DATA _data)
    {
        // TYPE 0 means no server notice is set. Any other TYPE is also used as the text code of
        // the notice.
        if (_data.TYPE == 0)
        {
            return true;
        }

        float _dictTime = SingletonGameObject<GameManager>.Instance.GetTick();
        long _serverTime = SingletonObject<NetworkManager>.Instance.ServerTime;
        // When the server time, adjusted by the game tick, falls between STDT and EDDT, the start
        // and end are converted to local time and placed into the notice using FORMAT. The only
        // button ends the application.
        if (SingletonObject<UtilManager>.Instance.IsValidTime(_data.STDT, _serverTime, _dictTime, _data.EDDT))
        {
            string _notice = SingletonGameObject<TextManager>.Instance.GetText(_data.TYPE);
                
            DateTime _st = SingletonObject<UtilManager>.Instance.ParseToLocalTime(_data.STDT);
            DateTime _et = SingletonObject<UtilManager>.Instance.ParseToLocalTime(_data.EDDT);

            _notice = string.Format(_notice, _st.ToString(_data.FORMAT), _et.ToString(_data.FORMAT));

            UIPopup _popup = SingletonGameObject<GameManager>.Instance.GetObject<UIPopup>();
            _popup.UpdateUI(_notice);
            _popup.UpdateConfirmBtn(true, SingletonObject<UtilManager>.Instance.KillApp, Constants.kTEXT_CONFIRM);
            _popup.Show();
                
            return false;
        }

        return true;
    }

    private bool CheckValidClient(CLIENT_CHECK_DATA _data)
    {
        // 강제 업데이트 체크
        if (Constants.kVERSION_CODE < _data.ESSENTIAL_VERSION)
        {
            string _url = _data.URL;

            string _notice = SingletonGameObject<TextManager>.Instance.GetText(980001);
                
            UIPopup _popup = SingletonGameObject<GameManager>.Instance.GetObject<UIPopup>();
            _popup.UpdateUI(_notice);
            _popup.UpdateConfirmBtn(true, () => Application.OpenURL(_url), Constants.kTEXT_CONFIRM);
            _popup.Show();

            return false;
        }

        return true;
    }

    private void CheckValidBundle(CLIENT_CHECK_DATA _data)
    {
        int _bundleVersion = GetBundleVersion(_data);
        // Local bundles are used only when IsReviewVersion is true and the kiOS_CDN_PREFERENCE key
        // has never been saved. In every other case the server path is used.
        if (SingletonObject<DataManager>.Instance.IsReviewVersion() && !PlayerPrefs.HasKey(Constants.kiOS_CDN_PREFERENCE))
        {
            LoadLocalBundle(_bundleVersion);
        }
        else
        {
            LoadServerBundle(_bundleVersion);
        }
    }

    private void LoadLocalBundle(int _bundleVersion)
    {
        SingletonGameObject<H5LocalBundleManager>.Instance.Initialization(_bundleVersion);

        // 번들 데이터 로드
        SingletonGameObject<H5LocalBundleManager>.Instance.LoadBundleData("BundleData.json", (H5LocalBundleManager.kRESULT_TYPE _result) =>
        {
            // Error starts over from the server data request. None means nothing needs
            // downloading, so the bundles are loaded. Any other result downloads first.
            if (_result == H5LocalBundleManager.kRESULT_TYPE.Error)
            {
                // 다시 서버 데이터 요청부터
                ReqGetServerData();
            }
            else if (_result == H5LocalBundleManager.kRESULT_TYPE.None)
            {
                m_bDownloadProgress = false;

                // The count starts at 1, so the label reads "( 1 / n )" while the first packet
                // loads.
                m_nCurProgressIndex = 1;
                m_nMaxProgressIndex = SingletonGameObject<H5LocalBundleManager>.Instance.GetLoadCount();
                UpdateProgress(0f);
                UpdateProgressCount();

                // 로드
                SingletonGameObject<H5LocalBundleManager>.Instance.ReqBundleLoad(UpdateProgress);
            }
            else
            {
                SingletonGameObject<GameManager>.Instance.Show<UINetworkProgress>();

                // The counter is set to 5 before the five requests, one for each bundle below.
                // Every completion calls CheckReviewBundleCount.
                m_nCheckReviewBundleCount = 5;

                // 번들 다운로드
                SingletonGameObject<H5LocalBundleManager>.Instance.ReqBundleDownload(kBUNDLE.Scripts, CheckReviewBundleCount);
                SingletonGameObject<H5LocalBundleManager>.Instance.ReqBundleDownload(kBUNDLE.Atlas, CheckReviewBundleCount);
                SingletonGameObject<H5LocalBundleManager>.Instance.ReqBundleDownload(kBUNDLE.Sound, CheckReviewBundleCount);
                SingletonGameObject<H5LocalBundleManager>.Instance.ReqBundleDownload(kBUNDLE.Prologue, CheckReviewBundleCount);
                SingletonGameObject<H5LocalBundleManager>.Instance.ReqBundleDownload(kBUNDLE.Clothes, CheckReviewBundleCount);
            }
        });
    }

    private void LoadServerBundle(int _bundleVersion)
    {
        // The storage path is the platform folder plus the bundle version, so version 12 gives
        // "Android/12/".
        string _platform = "Android";

        string _path = string.Format("{0}/{1}/", _platform, _bundleVersion);
        CONFIG_DATA _local = SingletonObject<DataManager>.Instance.GetConfigData();
        // When the server bundle version differs from the stored one, the cache for the old
        // version is cleared and the new version stored (saved with the config at sign-in) before
        // the new storage path is set.
        if (_local.BUNDLE_VERSION != _bundleVersion)
        {
            SingletonGameObject<H5BundleManager>.Instance.ClearCache(_local.BUNDLE_VERSION);
            _local.BUNDLE_VERSION = _bundleVersion;
        }
        SingletonGameObject<H5BundleManager>.Instance.InitFirebaseStoragePath(Constants.kROOT_FIRESTORE, _path, _bundleVersion);

        // 번들 데이터와 관련된 JSON 파일을 먼저 로드해서 다운로드 (캐시 비교 -> 리스트업)
        SingletonGameObject<H5BundleManager>.Instance.ReqBundleData("BundleData.json", (H5BundleManager.kRESULT_TYPE _result) =>
        {
            if (_result == H5BundleManager.kRESULT_TYPE.Error)
            {
                // 다시 서버 데이터 요청부터
                ReqGetServerData();
            }
            else if (_result == H5BundleManager.kRESULT_TYPE.None)
            {                
                m_bDownloadProgress = false;
                
                m_nCurProgressIndex = 1;
                m_nMaxProgressIndex = SingletonGameObject<H5BundleManager>.Instance.GetLoadPacketCount();
                UpdateProgress(0f);
                UpdateProgressCount();

                // 로드
                SingletonGameObject<H5BundleManager>.Instance.ReqBundleLoad(UpdateProgress);
            }
            else
            {
                // AssetBundle Download
                // 타이틀에서 최초 로드하는 경우의 UI 가 조금 다름
                if (SingletonGameObject<GameManager>.Instance.HasKey<UITitle>())
                {
                    // 캐시 사이즈 출력
                    string _size = SingletonGameObject<H5BundleManager>.Instance.GetDownloadSizeToString();
                    string _notice = SingletonGameObject<TextManager>.Instance.GetTextFormat(900007, _size);

                    UIPopup _popup = SingletonGameObject<GameManager>.Instance.GetObject<UIPopup>();
                    _popup.UpdateUI(_notice);
                    _popup.UpdateCancelBtn(true, SingletonObject<UtilManager>.Instance.KillApp, Constants.kTEXT_CANCEL);
                    _popup.UpdateConfirmBtn(true, DownloadBundle, Constants.kTEXT_CONFIRM);
                    _popup.Show();
                }
                else
                {
                    // 캐시 사이즈 출력
                    string _size = SingletonGameObject<H5BundleManager>.Instance.GetDownloadSizeToString();
                    string _notice = SingletonGameObject<TextManager>.Instance.GetTextFormat(900107, _size);

                    UIPopup _popup = SingletonGameObject<GameManager>.Instance.GetObject<UIPopup>();
                    _popup.UpdateUI(_notice);
                    _popup.UpdateCancelBtn(true, SingletonObject<UtilManager>.Instance.KillApp, Constants.kTEXT_CANCEL);
                    _popup.UpdateConfirmBtn(true, () =>
                    {
                        SingletonGameObject<GameManager>.Instance.Pop<UIValidClient>();
                    }, Constants.kTEXT_CONFIRM);
                    _popup.Show();
                }
            }
        });
    }

    private void DownloadBundle()
    {
        // Marks this run as a download, so that after the last packet UpdateProgress re-checks
        // bundles instead of popping.
        m_bDownloadProgress = true;

        m_nCurProgressIndex = 1;
        m_nMaxProgressIndex = SingletonGameObject<H5BundleManager>.Instance.GetDownloadPacketCount();
        UpdateProgress(0f);
        UpdateProgressCount();

        // 다운로드
        SingletonGameObject<H5BundleManager>.Instance.ReqBundleDownload(UpdateProgress);
    }

    private int GetBundleVersion(CLIENT_CHECK_DATA _data)
    {
        // List.Find returns the first entry whose VERSION_CODE matches this build, or null.
        VERSION_DATA _version = _data.VERSION.Find(foundData =>
        {
            return (foundData.VERSION_CODE == Constants.kVERSION_CODE);
        });

        if (_version == null)
        {
            // A build with no matching entry gets bundle version 0. The server path then becomes
            // "Android/0/".
            return 0;
        }

        return _version.BUNDLE_VERSION;
    }

    private void CheckReviewBundleCount()
    {
        // Pre-decrement means only the callback that brings 5 down to 0 goes past this point.
        if (--m_nCheckReviewBundleCount != 0)  
        {
            return;
        }

        // If the downloaded local bundles still have packets to load, they load with progress.
        // Otherwise the layer pops straight away.
        if (SingletonGameObject<H5LocalBundleManager>.Instance.GetLoadCount() != 0)
        {
            m_bDownloadProgress = false;

            m_nCurProgressIndex = 1;
            m_nMaxProgressIndex = SingletonGameObject<H5LocalBundleManager>.Instance.GetLoadCount();
            UpdateProgress(0f);
            UpdateProgressCount();

            // 로드
            SingletonGameObject<H5LocalBundleManager>.Instance.ReqBundleLoad(UpdateProgress);
        }
        else
        {
            SingletonGameObject<GameManager>.Instance.Pop<UIValidClient>();
        }
    }
}
