/*
 * Sends the game's user-data requests to a Firebase realtime database and keeps the local
 * DataManager cache in step with them. Most Req methods read current counts from DataManager,
 * compute absolute new values, put them as key/value pairs under the user's node in a packet, and
 * queue that packet with FirebaseManager. The packet's callback then applies the same change to
 * local data and runs the caller's callback. Rewards that don't go straight into the inventory are
 * written as mail entries by AddMailToPacket and claimed later through ReqObtainMail. Login runs
 * ReqSignIn, then a FirebaseManager sign-in, then ReqGetAll, which downloads user data, registers
 * database listeners in RegistTracker and copies missing server-wide mail. Timestamps come from
 * GetCurrentUTCTime, which needs ReqGetServerTime to have set ServerTime first; errors and
 * timeouts end in a popup whose only button restarts the game.
 */
using Firebase.Database;
using Bratara;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Singleton whose own state is just the login type and the server time. Every request is queued
/// and returns at once, and results reach callers only through the callbacks they pass in.
/// </summary>
public sealed class NetworkManager : SingletonObject<NetworkManager>
{
    #region Private Field
    /// <summary>
    /// Set by ReqSignIn and read later inside ReqGetAll's download callback to store the auto-login
    /// choice, so it has to be set before the sign-in finishes.
    /// </summary>
    private kLOGIN_TYPE m_LoginType;
    #endregion
    /// <summary>
    /// Base epoch for GetCurrentUTCTime, which adds the GameManager tick to it. Until
    /// ReqGetServerTime succeeds it keeps its default of 0, and every timestamp and mail id built
    /// here is counted from that.
    /// </summary>
    public long ServerTime { get; set; }
    /// <summary>
    /// 서버 시간을 가져온다.
    /// </summary>
    /// <param name="_callback"></param>
    public void ReqGetServerTime(Action _callback)
    {
        // The download callback receives an error string and the body. An error or an empty body
        // shows the restart popup through ErrorToCrash, and the caller's callback never runs.
        DownloadTextPacket packet = new DownloadTextPacket((_error, _json) =>
        {
            if (IsError(_error) || string.IsNullOrEmpty(_json))
            {
                ErrorToCrash();

                return;
            }

            // long.Parse expects the body to be a bare integer; any other text throws inside this
            // callback.
            ServerTime = long.Parse(_json);
            // The tick is cleared right after ServerTime is stored, so GetCurrentUTCTime measures
            // elapsed seconds from this moment. Without it, seconds counted before this response
            // would be added on top of the new server time.
            SingletonGameObject<GameManager>.Instance.ClearTick();
            _callback.Invoke();
        });

        packet.SetPath("https://cloud-functions.example/getServerTime");
        // Plain text requests go through DownloadManager, while the database reads and writes in
        // the rest of this class go through FirebaseManager.
        SingletonGameObject<DownloadManager>.Instance.AddPacket(packet);
    }
    /// <summary>
    /// 서버 데이터를 가져온다.
    /// </summary>
    /// <param name="_callback"></param>
    public void ReqGetServerData(Action _callback)
    {
        // Server data is fetched once per session. If DataManager already holds it, the callback
        // runs synchronously and no request is sent.
        if(SingletonObject<DataManager>.Instance.ServerData != null)
        {
            _callback.Invoke();

            return;
        }

        // The raw JSON is handed to DataManager before the callback runs, so the callback can
        // already read ServerData.
        FBGetDBPacket packet = new FBGetDBPacket(ResError, (_json) =>
        {
            SingletonObject<DataManager>.Instance.SetServerData(_json);

            _callback.Invoke();
        });

        packet.AddPath(Constants.kROOT_SERVER);
        // Only this read has a timeout handler. It leads to ResTimeOut, which offers a restart and
        // nothing else.
        packet.SetTimeOutCallback(ResTimeOut);
        SingletonGameObject<FirebaseManager>.Instance.AddPacket(packet);
    }
    /// <summary>
    /// 로그인을 요청한다.
    /// </summary>
    /// <param name="_type"></param>
    public void ReqSignIn(kLOGIN_TYPE _type)
    {
        // Stored before the sign-in starts because the sign-in completes asynchronously and
        // ReqGetAll reads it afterwards.
        m_LoginType = _type;
        
        // The progress UI shown here is hidden by ReqGetAll when the sign-in fails, or by IsError
        // when the user-data download reports an error.
        SingletonGameObject<GameManager>.Instance.Show<UINetworkProgress>();

        // Each branch passes ReqGetAll as the completion callback. A value not listed here, such
        // as None, starts no sign-in, and the progress UI stays on screen.
        switch(m_LoginType)
        {
            case kLOGIN_TYPE.Guest:
                SingletonGameObject<FirebaseManager>.Instance.SignInGuest(ReqGetAll);
                break;
            case kLOGIN_TYPE.Google:
                SingletonGameObject<FirebaseManager>.Instance.SignInWithGoogle(ReqGetAll);
                break;
            case kLOGIN_TYPE.Facebook:
                SingletonGameObject<FirebaseManager>.Instance.SignInWithFacebook(ReqGetAll);
                break;
            case kLOGIN_TYPE.Twitter:
                SingletonGameObject<FirebaseManager>.Instance.SignInWithTwitter(ReqGetAll);
                break;
        }
    }
    /// <summary>
    /// 서버에 저장된 유저 정보와 게임 전체 특전(ex. 이벤트) 정보를 가져온다.
    /// </summary>
    /// <param name="_success"></param>
    private void ReqGetAll(bool _success)
    {
        // A failed sign-in hides the progress UI and tells the title screen. No analytics are
        // enabled and no data is requested.
        if(!_success)
        {
            SingletonGameObject<GameManager>.Instance.Hide<UINetworkProgress>();

            SingletonGameObject<GameManager>.Instance.Notify<UITitle>(UITitle.kNOTIFY.SignInFail);

            return;
        }

        // Analytics are switched on and tied to the Firebase UUID only after sign-in, because the
        // UUID exists only then.
        SingletonObject<AnalyticsManager>.Instance.SetActiveAnalytics(true);
        SingletonObject<AnalyticsManager>.Instance.SetUserID(SingletonGameObject<FirebaseManager>.Instance.GetUUID());

        // On an error or empty body, auto login is turned off and nothing else happens here; the
        // title screen gets no completion notice from this path.
        DownloadTextPacket packet = new DownloadTextPacket((_error, _json) =>
        {
            if (IsError(_error) || string.IsNullOrEmpty(_json))
            {
                SingletonObject<DataManager>.Instance.SetAutoLogin(false, kLOGIN_TYPE.None);
                
                return;
            }

            // Database listeners are registered only after the user data has arrived, since every
            // watched path except the loud-speaker root sits under this user's UUID.
            RegistTracker(false);
            
            // Auto login stores the login type kept by ReqSignIn, so the next start can reuse the
            // same provider.
            SingletonObject<DataManager>.Instance.SetAutoLogin(true, m_LoginType);
            SingletonObject<DataManager>.Instance.SetUserData(_json);

            // When CheckMailServer queues a packet it returns true, and that packet's callback
            // sends GetAllComplete after storing the copied mail. Returning here keeps the title
            // screen from being notified twice, or before the mail is in place.
            if (CheckMailServer())
            {
                return;
            }

            SingletonGameObject<GameManager>.Instance.Notify<UITitle>(UITitle.kNOTIFY.GetAllComplete);
        });

        packet.SetPath("https://cloud-functions.example/getAllUserData");
        // The UUID parameter picks which user's data the function returns.
        packet.AddParameter("UUID", SingletonGameObject<FirebaseManager>.Instance.GetUUID());

        SingletonGameObject<DownloadManager>.Instance.AddPacket(packet);
    }
    /// <summary>
    /// 출석을 요청한다.
    /// </summary>
    /// <param name="_callback"></param>
    public void ReqAttendance(Action _callback)
    {
        // One epoch serves as both the mail id and ATTENDANCE_DT, so the two values written by
        // this request match.
        long epoch = GetCurrentUTCTime();
        int rewardQty = SingletonObject<DataManager>.Instance.GetIValue(Constants.kIVALUE_ATTENDANCE_REWARD_QTY);

        // Holding at least one double-attendance item doubles the reward: a base quantity of 10
        // becomes 20.
        if(SingletonObject<DataManager>.Instance.HasItem(Constants.kITEM_DOUBLE_ATTENDANCE, 1))
        {
            rewardQty += rewardQty;
        }

        ITEM_DATA rewardData = new ITEM_DATA();
        rewardData.ITEM_CODE = Constants.kITEM_CASH;
        rewardData.QTY = rewardQty;

        MAIL_DATA mailData = new MAIL_DATA();
        // MAIL_ID also becomes the key under MAIL/ in AddMailToPacket, so the mail's database path
        // is built from the same epoch.
        mailData.MAIL_ID = epoch.ToString();
        mailData.TYPE = (int)kMAIL_TYPE.Attendance;
        mailData.REWARD = new List<ITEM_DATA>();
        mailData.REWARD.Add(rewardData);

        // The callback adds the mail locally and sets ATTENDANCE_DT and AD_VIEW_COUNT to the
        // values written in this same packet.
        FBUpdateDBPacket packet = new FBUpdateDBPacket(ResError, () =>
        {
            SingletonObject<DataManager>.Instance.AddMail(mailData);

            SingletonObject<DataManager>.Instance.UserData.ATTENDANCE_DT = epoch;
            SingletonObject<DataManager>.Instance.UserData.AD_VIEW_COUNT = 0;
            
            _callback.Invoke();
        });

        packet.AddPath(Constants.kROOT_USERS);
        // kROOT_USERS followed by AddPathForUUID forms the base that every relative key below is
        // written under. The same pair opens nearly every write in this class.
        packet.AddPathForUUID();

        packet.AddValue("ATTENDANCE_DT", epoch);
        // AD_VIEW_COUNT goes back to 0 together with the attendance date, so the count that
        // ReqRewardAdView raises restarts with each attendance.
        packet.AddValue("AD_VIEW_COUNT", 0);

        // The cash reward is put in a mail, not into ITEM. It reaches the inventory only when the
        // mail is claimed through ReqObtainMail, which logs it as ObtainAttendance.
        AddMailToPacket(packet, mailData);

        SingletonGameObject<FirebaseManager>.Instance.AddPacket(packet);
    }
    /// <summary>
    /// 우편을 연다.
    /// </summary>
    /// <param name="_data"></param>
    public void ReqOpenMail(MAIL_DATA _data, Action _callback)
    {
        // A non-zero OPEN_DT means the mail was already opened, so the callback runs without any
        // write.
        if(0 != _data.OPEN_DT)
        {
            _callback.Invoke();

            return;
        }

        // The current epoch is turned into a DateTime by ParseToLocalTime and back into an epoch
        // by ParseToEpoch before it is stored.
        DateTime time = SingletonObject<UtilManager>.Instance.ParseToLocalTime(GetCurrentUTCTime());

        // This uses SetValue on one full path, ending at MAIL/<id>/OPEN_DT, instead of the key
        // list that the update packets carry.
        FBSetDBPacket packet = new FBSetDBPacket(ResError, _callback);
        packet.AddPath(Constants.kROOT_USERS);
        packet.AddPathForUUID();
        packet.AddPath("MAIL");
        packet.AddPath(_data.MAIL_ID);
        packet.AddPath("OPEN_DT");

        packet.SetValue(time.ParseToEpoch());

        SingletonGameObject<FirebaseManager>.Instance.AddPacket(packet);
    }
    /// <summary>
    /// Claims one gacha reward from a mail. If IsRemainInventorySlot says the item won't fit, the
    /// source mail is marked obtained and the item is sent again as a new Item mail. Otherwise the
    /// item count is raised directly. Both branches stamp the source mail's OBTAIN_DT with the same
    /// epoch.
    /// </summary>
    public void ReqObtainGachaMail(MAIL_DATA _data, ITEM_DATA _rewardData, Action _callback)
    {
        long epoch = GetCurrentUTCTime();

        if(!SingletonObject<DataManager>.Instance.IsRemainInventorySlot(_rewardData))
        {
            // The replacement mail uses the current epoch as its id. Its only reward is the item
            // that didn't fit.
            MAIL_DATA newMail = new MAIL_DATA();
            newMail.MAIL_ID = epoch.ToString();
            newMail.TYPE = (int)kMAIL_TYPE.Item;
            newMail.REWARD = new List<ITEM_DATA>();
            newMail.REWARD.Add(_rewardData);

            FBUpdateDBPacket packet = new FBUpdateDBPacket(ResError, () =>
            {
                SingletonObject<DataManager>.Instance.AddMail(newMail);

                // The toast appears only in the full-inventory branch, after the new mail has been
                // stored locally.
                SingletonGameObject<PoolManager>.Instance.Pop<UIToast>().Show(900030);

                _callback.Invoke();
            });

            packet.AddPath(Constants.kROOT_USERS);
            packet.AddPathForUUID();
            // Keys containing slashes write nested fields under the user node, so one update marks
            // the old mail and creates the new one.
            packet.AddValue("MAIL/" + _data.MAIL_ID + "/OBTAIN_DT", epoch);
            AddMailToPacket(packet, newMail);

            SingletonGameObject<FirebaseManager>.Instance.AddPacket(packet);
        }
        else
        {
            int qty = SingletonObject<DataManager>.Instance.GetItemCount(_rewardData.ITEM_CODE);

            FBUpdateDBPacket packet = new FBUpdateDBPacket(ResError, _callback);
            packet.AddPath(Constants.kROOT_USERS);
            packet.AddPathForUUID();
            // The count is written as an absolute value: 4 held plus a reward of 2 is written as
            // 6. That is right only while the local count matches the server's.
            packet.AddValue("ITEM/" + _rewardData.ITEM_CODE, qty + _rewardData.QTY);
            packet.AddValue("MAIL/" + _data.MAIL_ID + "/OBTAIN_DT", epoch);

            SingletonGameObject<FirebaseManager>.Instance.AddPacket(packet);
        }
    }
    /// <summary>
    /// 히든 힌트 보상 받음.
    /// </summary>
    /// <param name="_data"></param>
    /// <param name="_callback"></param>
    public void ReqObtainLimitedHintItem(MAIL_DATA _data, Action _callback)
    {
        // This epoch becomes the start of the limited hint period, both on the server and locally.
        long epoch = GetCurrentUTCTime();

        FBUpdateDBPacket packet = new FBUpdateDBPacket(ResError, () =>
        {
            // The local hint start and duration take the values written below, pairing the start
            // time with the mail's LIMITED_MIN.
            SingletonObject<DataManager>.Instance.UserData.LIMITED_HINT_STDT = epoch;
            SingletonObject<DataManager>.Instance.UserData.LIMITED_HINT_MIN = _data.LIMITED_MIN;

            _callback.Invoke();
        });

        packet.AddPath(Constants.kROOT_USERS);
        packet.AddPathForUUID();
        packet.AddValue("MAIL/" + _data.MAIL_ID + "/OBTAIN_DT", GetCurrentUTCTime());
        packet.AddValue("LIMITED_HINT_STDT", epoch);        
        packet.AddValue("LIMITED_HINT_MIN", _data.LIMITED_MIN);

        // Logged with key and value 0. Every AddLogToPacket call sets the same three LOG keys, so
        // a packet holds one log entry's worth of keys.
        AddLogToPacket(packet, kLOG.ObtainLimitedHintItem, 0, 0);

        SingletonGameObject<FirebaseManager>.Instance.AddPacket(packet);
    }
    /// <summary>
    /// 우편의 보상을 받는다.
    /// </summary>
    /// <param name="_data"></param>
    /// <param name="_callback"></param>
    public void ReqObtainMail(MAIL_DATA _data, Action _callback)
    {
        // The caller's callback goes straight to the packet, so this method changes no local data
        // itself.
        FBUpdateDBPacket packet = new FBUpdateDBPacket(ResError, _callback);
        packet.AddPath(Constants.kROOT_USERS);
        packet.AddPathForUUID();

        packet.AddValue("MAIL/" + _data.MAIL_ID +"/OBTAIN_DT", GetCurrentUTCTime());

        // A mail with a null REWARD list writes only its OBTAIN_DT.
        if(_data.REWARD != null)
        {
            int count = _data.REWARD.Count;

            for(int i = 0; i < count; ++i)
            {
                ITEM_DATA rewardData = _data.REWARD[i];

                int qty = SingletonObject<DataManager>.Instance.GetItemCount(rewardData.ITEM_CODE);

                // Restore mails skip any item already held. For a restore mail, an item with count
                // 1 is skipped, while an item with count 0 is written as 0 plus the reward
                // quantity.
                if(0 != _data.RESTORE && 1 <= qty)
                {
                    continue;
                }

                // The base count comes from DataManager, not from values already put in this
                // packet as AddRewardToPacket does.
                packet.AddValue("ITEM/" + rewardData.ITEM_CODE, qty + rewardData.QTY);

                // Only cash rewards are logged, and the mail type picks the log tag. Other types,
                // such as Quest or Item mails, add no log entry.
                if (rewardData.ITEM_CODE == Constants.kITEM_CASH)
                {
                    switch (_data.TYPE.Parse<kMAIL_TYPE>())
                    {
                        case kMAIL_TYPE.Attendance:
                            AddLogToPacket(packet, kLOG.ObtainAttendance, 0, rewardData.QTY);
                            break;
                        case kMAIL_TYPE.InApp:
                            AddLogToPacket(packet, kLOG.ObtainIAP, 0, rewardData.QTY);
                            break;
                        case kMAIL_TYPE.Coupon:
                            AddLogToPacket(packet, kLOG.ObtainCoupon, 0, rewardData.QTY);
                            break;
                        case kMAIL_TYPE.FreeCharging:
                            AddLogToPacket(packet, kLOG.ObtainFreeCharging, 0, rewardData.QTY);
                            break;
                    }
                }
            }
        }

        SingletonGameObject<FirebaseManager>.Instance.AddPacket(packet);
    }
    /// <summary>
    /// 우편을 삭제한다.
    /// </summary>
    /// <param name="_data"></param>
    public void ReqRemoveMail(params MAIL_DATA[] _arr)
    {
        // The null callback means no local state changes here. The local mail list is updated when
        // the MAIL ChildRemoved listener registered in RegistTracker fires.
        FBUpdateDBPacket packet = new FBUpdateDBPacket(ResError, null);
        packet.AddPath(Constants.kROOT_USERS);
        packet.AddPathForUUID();
        // MAIL is appended as a path segment, so each key added below is a mail id directly under
        // MAIL.
        packet.AddPath("MAIL");

        int count = _arr.Length;

        for(int i = 0; i < count; ++i)
        {
            MAIL_DATA data = _arr[i];
            // Each mail id gets a null value, and that null is what this method relies on to
            // remove the mail. Appending string.Empty turns a null MAIL_ID into an empty key.
            packet.AddValue(data.MAIL_ID + string.Empty, null);
        }

        SingletonGameObject<FirebaseManager>.Instance.AddPacket(packet);
    }
    /// <summary>
    /// 기한이 만료된 우편을 삭제한다.
    /// </summary>
    /// <param name="_callback"></param>
    public void ReqCleanMail(Action _callback)
    {
        // The packet is created only when the first expired mail is found, so nothing is sent when
        // no mail has expired.
        FBUpdateDBPacket packet = null;

        List<MAIL_DATA> list = SingletonObject<DataManager>.Instance.UserData.MAIL;

        int count = list.Count;

        for(int i = 0; i < count; ++i)
        {
            MAIL_DATA data = list[i];

            // Mails whose STDT and EDDT are both 0 have no time window and are never cleaned here.
            if (data.STDT == 0 && data.EDDT == 0)
            {
                continue;
            }

            // Mails still inside their STDT to EDDT window, as judged by IsValidTime at the
            // current server-based time, are kept.
            if (SingletonObject<UtilManager>.Instance.IsValidTime(data.STDT, GetCurrentUTCTime(), data.EDDT))
            {
                continue;
            }

            if (packet == null)
            {
                packet = new FBUpdateDBPacket(ResError, _callback);
                packet.AddPath(Constants.kROOT_USERS);
                packet.AddPathForUUID();
                packet.AddPath("MAIL");
            }

            // Each expired mail id is set to null under the shared MAIL path.
            packet.AddValue(data.MAIL_ID, null);
        }

        if (packet != null)
        {
            SingletonGameObject<FirebaseManager>.Instance.AddPacket(packet);
        }
        else
        {
            // With nothing expired, the callback runs synchronously before this method returns.
            // With expired mail, it runs later from the packet.
            _callback.Invoke();
        }
    }
    /// <summary>
    /// 퀘스트를 선택한다..
    /// </summary>
    /// <param name="_questIndex"></param>
    public void ReqChoiceQuest(int _questIndex, Action _callback)
    {
        // Only QUEST/QUEST_INDEX is written, and no local field changes here.
        FBUpdateDBPacket packet = new FBUpdateDBPacket(ResError, _callback);
        packet.AddPath(Constants.kROOT_USERS);
        packet.AddPathForUUID();
        packet.AddPath("QUEST");

        packet.AddValue("QUEST_INDEX", _questIndex);

        SingletonGameObject<FirebaseManager>.Instance.AddPacket(packet);
    }
    /// <summary>
    /// 0루비 퀘스트를 변경한다.(광고)
    /// </summary>
    /// <param name="_questIndex"></param>
    public void ReqChangeQuestWithAd(int _questIndex, Action _callback)
    {
        // kLOG_QUEST_CHANGE_WITH_AD is used as an item code whose ITEM count tallies ad-paid quest
        // changes. A count of 2 is written as 3, and the callback raises the local count by 1.
        int count = SingletonObject<DataManager>.Instance.GetItemCount(Constants.kLOG_QUEST_CHANGE_WITH_AD);
        long epoch = GetCurrentUTCTime();

        FBUpdateDBPacket packet = new FBUpdateDBPacket(ResError, () => 
        {
            SingletonObject<DataManager>.Instance.AddItem(Constants.kLOG_QUEST_CHANGE_WITH_AD, 1);

            MY_QUEST_DATA questData = SingletonObject<DataManager>.Instance.UserData.QUEST;

            questData.QUEST_INDEX = _questIndex;
            // AD_VIEW_DT is set locally to the epoch written below, so both sides record the same
            // ad-view time.
            questData.AD_VIEW_DT = epoch;

            _callback.Invoke();
        });

        packet.AddPath(Constants.kROOT_USERS);
        packet.AddPathForUUID();
        packet.AddValue("QUEST/QUEST_INDEX", _questIndex);
        packet.AddValue("QUEST/AD_VIEW_DT", epoch);
        packet.AddValue("ITEM/" + Constants.kLOG_QUEST_CHANGE_WITH_AD, count + 1);

        SingletonGameObject<FirebaseManager>.Instance.AddPacket(packet);
    }
    /// <summary>
    /// 유료 변경하기 퀘스트를 요청한다.
    /// </summary>
    /// <param name="_questIndex"></param>
    public void ReqChangeQuestWithRuby(int _questIndex, Action _callback)
    {
        // The cash count and price are read before the packet is built, and the written balance is
        // count minus price: 50 cash and a price of 10 store 40.
        int count = SingletonObject<DataManager>.Instance.GetItemCount(Constants.kITEM_CASH);
        int price = SingletonObject<DataManager>.Instance.GetIValue(Constants.kIVALUE_QUEST_RETRY_CHOICE_PRICE);
        
        FBUpdateDBPacket packet = new FBUpdateDBPacket(ResError, () => 
        {
            // The local deduction happens only in the callback, mirroring the balance written to
            // ITEM.
            SingletonObject<DataManager>.Instance.UseItem(Constants.kITEM_CASH, price);
            
            MY_QUEST_DATA questData = SingletonObject<DataManager>.Instance.UserData.QUEST;

            questData.QUEST_INDEX = _questIndex;

            SingletonGameObject<GameManager>.Instance.Notify<UIAsset>(UIAsset.kNOTIFY.UpdateCash);

            _callback.Invoke();
        });

        packet.AddPath(Constants.kROOT_USERS);
        packet.AddPathForUUID();
        packet.AddValue("QUEST/QUEST_INDEX", _questIndex);
        packet.AddValue("ITEM/" + Constants.kITEM_CASH, count - price);

        // The spend is logged as ChangeQuest, with the price as the value.
        AddLogToPacket(packet, kLOG.ChangeQuest, 0, price);

        SingletonGameObject<FirebaseManager>.Instance.AddPacket(packet);
    }
    /// <summary>
    /// 퀘스트를 시작한다.
    /// </summary>
    /// <param name="_callback"></param>
    public void ReqStartQuest(Action<long> _callback)
    {
        // The returned epoch is the STDT written to the server, so the caller can time the quest
        // from the same value.
        long epoch = GetCurrentUTCTime();

        FBUpdateDBPacket packet = new FBUpdateDBPacket(ResError, () =>
        {
            _callback.Invoke(epoch);
        });

        packet.AddPath(Constants.kROOT_USERS);
        packet.AddPathForUUID();
        packet.AddPath("QUEST");
        packet.AddValue("STDT", epoch);
        // AD_VIEW_DT is reset when a quest starts, so ad timing begins fresh for each quest.
        packet.AddValue("AD_VIEW_DT", 0);

        SingletonGameObject<FirebaseManager>.Instance.AddPacket(packet);
    }
    /// <summary>
    /// 퀘스트의 시간을 감축한다.
    /// </summary>
    /// <param name="_epoch"></param>
    public void ReqReductionQuest(bool _adView, int _price, Action<long> _callback)
    {
        long epoch = GetCurrentUTCTime();
        
        MY_QUEST_DATA data = SingletonObject<DataManager>.Instance.UserData.QUEST;

        FBUpdateDBPacket packet = new FBUpdateDBPacket(ResError, () =>
        {
            _callback.Invoke(epoch);
        });

        packet.AddPath(Constants.kROOT_USERS);
        packet.AddPathForUUID();

        // The ad path raises AD_COUNT from the local quest data and stamps AD_VIEW_DT. The paid
        // path deducts _price from cash and stores it as USE_RUBY. Neither path changes local data
        // here; the callback only receives the epoch.
        if (_adView)
        {
            packet.AddValue("QUEST/AD_COUNT", data.AD_COUNT + 1);
            packet.AddValue("QUEST/AD_VIEW_DT", epoch);
        }
        else
        {
            int count = SingletonObject<DataManager>.Instance.GetItemCount(Constants.kITEM_CASH);

            packet.AddValue("ITEM/" + Constants.kITEM_CASH, count - _price);
            // USE_RUBY is set to this price, replacing any earlier value rather than adding to it.
            packet.AddValue("QUEST/USE_RUBY", _price);
            
            // Paid reductions are logged under QuestComplete, with the price as the value.
            AddLogToPacket(packet, kLOG.QuestComplete, 0, _price);
        }

        SingletonGameObject<FirebaseManager>.Instance.AddPacket(packet);
    }
    /// <summary>
    /// 퀘스트를 보상받는다.
    /// </summary>
    public void ReqObtainQuest(int _nextIndex, Action _callback)
    {
        // The reward comes from the quest table entry for the current QUEST_INDEX, read before
        // _nextIndex replaces that index on the server.
        QUEST_DATA questData = SingletonObject<DataManager>.Instance.GetQuestData(SingletonObject<DataManager>.Instance.UserData.QUEST.QUEST_INDEX);

        ITEM_DATA itemData = new ITEM_DATA();
        itemData.ITEM_CODE = questData.REWARD_CODE;
        itemData.QTY = questData.REWARD_QTY;

        // The quest reward is delivered as a Quest mail, so it reaches the inventory only when the
        // mail is claimed.
        MAIL_DATA newMail = new MAIL_DATA();
        newMail.MAIL_ID = GetCurrentUTCTime().ToString();
        newMail.TYPE = (int)kMAIL_TYPE.Quest;
        newMail.REWARD = new List<ITEM_DATA>();
        newMail.REWARD.Add(itemData);

        FBUpdateDBPacket packet = new FBUpdateDBPacket(ResError, () =>
        {
            SingletonObject<DataManager>.Instance.AddMail(newMail);

            _callback.Invoke();
        });

        packet.AddPath(Constants.kROOT_USERS);
        packet.AddPathForUUID();

        // All quest progress fields go back to 0 and the next index is set, so the next
        // ReqStartQuest begins from a clean quest node.
        packet.AddValue("QUEST/STDT", 0);
        packet.AddValue("QUEST/AD_COUNT", 0);
        packet.AddValue("QUEST/AD_VIEW_DT", 0);
        packet.AddValue("QUEST/REDUCTION_COUNT", 0);
        packet.AddValue("QUEST/QUEST_INDEX", _nextIndex);
        packet.AddValue("QUEST/USE_RUBY", 0);

        AddMailToPacket(packet, newMail);

        SingletonGameObject<FirebaseManager>.Instance.AddPacket(packet);
    }
    /// <summary>
    /// 사건을 해결한다.
    /// </summary>
    /// <param name="_episodeIndex"></param>
    /// <param name="_assessRewardData"></param>
    /// <param name="_callback"></param>
    /// <param name="_type"></param>
    public void ReqFinishedTodo(int _episodeIndex, ASSESS_REWARD_DATA _assessRewardData, Action _callback, kEVENT_TYPE _type = kEVENT_TYPE.None)
    {
        // Ends an event. It advances in-game time, grants the rewards that ReqChoice gathered in
        // FOLLOWING, may build a gift mail and a tutorial mail, and writes all of it in one
        // update. The callback applies the same changes locally and clears FOLLOWING.
        MAIL_DATA newGiftMail = null;
        MAIL_DATA newTutorialMail = null;
        // followingData is the live FOLLOWING object. The packet build below iterates its CHOICE
        // and REWARD before the callback clears it.
        FOLLOWING_DATA followingData = SingletonObject<DataManager>.Instance.UserData.FOLLOWING;
        int days = SingletonObject<DataManager>.Instance.UserData.DAYS;
        kDAY_OF_TIME dayOfTime = SingletonObject<DataManager>.Instance.UserData.DAY_OF_TIME.Parse<kDAY_OF_TIME>();
        kENTER_THE_PALACE_GRADE assesGrade = followingData.ENTER_THE_PALACE.Parse<kENTER_THE_PALACE_GRADE>();

        // Non-tutorial events move time forward one step. Night on day 4 becomes Morning on day 5;
        // any other time moves to the next enum value on the same day.
        if (kEVENT_TYPE.Tutorial != _type)
        {
            if (dayOfTime == kDAY_OF_TIME.Night)
            {
                days++;
                dayOfTime = kDAY_OF_TIME.Morning;
            }
            else
            {
                dayOfTime += 1;
            }
        }

        // The RoundOff tutorial forces the next day's Morning after the normal step. A
        // non-tutorial event at Night on day 4 under RoundOff therefore ends at Morning on day 6.
        if(SingletonGameObject<TutorialManager>.Instance.GetTutorialType() == TutorialManager.kTUTORIAL.RoundOff)
        {
            days++;
            dayOfTime = kDAY_OF_TIME.Morning;
        }

        // A gift mail is built only when an assess reward with a non-zero item code exists. The
        // body text is chosen by grade: one text for Good and another for every other grade.
        if (_assessRewardData != null && 0 != _assessRewardData.ITEM_CODE)
        {
            string title = SingletonGameObject<TextManager>.Instance.GetTextFormat(891004, 3);
            int bodyFormatCode = assesGrade == kENTER_THE_PALACE_GRADE.Good ? 900041 : 900040;

            ITEM_DATA rewardData = new ITEM_DATA();
            rewardData.ITEM_CODE = _assessRewardData.ITEM_CODE;
            rewardData.QTY = _assessRewardData.ITEM_QTY;

            newGiftMail = new MAIL_DATA();
            newGiftMail.MAIL_ID = GetCurrentUTCTime().ToString();
            newGiftMail.TYPE = (int)kMAIL_TYPE.FollowerKimu;
            newGiftMail.TITLE = title;
            newGiftMail.MESSAGE = SingletonGameObject<TextManager>.Instance.GetText(bodyFormatCode);
            newGiftMail.REWARD = new List<ITEM_DATA>();
            newGiftMail.REWARD.Add(rewardData);
        }

        // The tutorial mail is sent only in round 0, when the advanced day and time equal
        // kTUTORIAL_MAIL_DAYS and kTUTORIAL_MAIL_TIME, and it carries 10 hint items.
        if (0 == SingletonObject<DataManager>.Instance.Round && days == Constants.kTUTORIAL_MAIL_DAYS && (int)dayOfTime == Constants.kTUTORIAL_MAIL_TIME)
        {
            ITEM_DATA rewardData = new ITEM_DATA();
            rewardData.ITEM_CODE = Constants.kITEM_HINT;
            rewardData.QTY = 10;

            newTutorialMail = new MAIL_DATA();
            newTutorialMail.MAIL_ID = GetCurrentUTCTime().ToString();
            newTutorialMail.TYPE = (int)kMAIL_TYPE.Tutorial;
            newTutorialMail.TITLE = SingletonGameObject<TextManager>.Instance.GetText(891012);
            newTutorialMail.MESSAGE = SingletonGameObject<TextManager>.Instance.GetText(8910120);
            newTutorialMail.REWARD = new List<ITEM_DATA>();
            newTutorialMail.REWARD.Add(rewardData);
        }

        FBUpdateDBPacket packet = new FBUpdateDBPacket(ResError, () =>
        {
            // The callback assigns the day, time and hint flag computed above, so the local values
            // equal what the packet wrote.
            SingletonObject<DataManager>.Instance.UserData.DAYS = days;
            SingletonObject<DataManager>.Instance.UserData.DAY_OF_TIME = (int)dayOfTime;
            SingletonObject<DataManager>.Instance.UserData.USE_CHAR_HINT = 0;

            // 우편이 아닌 현재 가진 보상에 즉각 보상함.
            foreach(ITEM_DATA data in followingData.REWARD)
            {
                AddRewardToUserData(data.ITEM_CODE, data.QTY);
            }

            // The assess reward grants VALUE to code 3 plus two status pairs. AddRewardToUserData
            // ignores a zero code or a zero value, so unused pairs change nothing.
            if (_assessRewardData != null)
            {
                AddRewardToUserData(3, _assessRewardData.VALUE);
                AddRewardToUserData(_assessRewardData.STATUS_TYPE_1, _assessRewardData.STATUS_VALUE_1);
                AddRewardToUserData(_assessRewardData.STATUS_TYPE_2, _assessRewardData.STATUS_VALUE_2);
            }

            SingletonObject<DataManager>.Instance.AddMail(newGiftMail);
            SingletonObject<DataManager>.Instance.AddMail(newTutorialMail);

            foreach (int index in followingData.CHOICE)
            {
                SingletonObject<DataManager>.Instance.AddChoice(index);
            }

            // FOLLOWING is cleared only after its rewards and choices have been applied, because
            // Clear empties the same lists those loops read.
            followingData.Clear();

            if (_type == kEVENT_TYPE.Tutorial)
            {
                // The local TUTORIAL count rises by one, matching the TUTORIAL + 1 written in the
                // packet.
                SingletonObject<DataManager>.Instance.UserData.TUTORIAL++;
            }

            switch (assesGrade)
            {
                case kENTER_THE_PALACE_GRADE.Good:
                    SingletonObject<DataManager>.Instance.UserData.ASSESS_GOOD++;
                    break;
                case kENTER_THE_PALACE_GRADE.Normal:
                    SingletonObject<DataManager>.Instance.UserData.ASSESS_NORMAL++;
                    break;
                case kENTER_THE_PALACE_GRADE.Bad:
                    SingletonObject<DataManager>.Instance.UserData.ASSESS_BAD++;
                    break;
            }

            SingletonObject<DataManager>.Instance.AddCompleteEpisode(_episodeIndex);
            SingletonObject<AnalyticsManager>.Instance.LogEventEpisodeEnd();

            // This method allows a null callback, unlike most requests here, which invoke theirs
            // unchecked.
            if (_callback != null)
            {
                _callback();
            }
        });

        packet.AddPath(Constants.kROOT_USERS);
        packet.AddPathForUUID();
        packet.AddValue("DAYS", days);
        packet.AddValue("DAY_OF_TIME", (int)dayOfTime);
        packet.AddValue("USE_CHAR_HINT", 0);
        // FOLLOWING is removed on the server in the same update that moves each pending choice to
        // CHOICE/<index>.
        packet.AddValue("FOLLOWING", null);

        foreach (int index in followingData.CHOICE)
        {
            // Each pending choice is recorded under CHOICE with the current time as its value.
            packet.AddValue("CHOICE/" + index, GetCurrentUTCTime());
        }

        foreach (ITEM_DATA data in followingData.REWARD)
        {
            // Rewards go through AddRewardToPacket, which reads values already in the packet.
            // Several rewards to one status or item therefore add up, and statuses are clamped.
            AddRewardToPacket(packet, data.ITEM_CODE, data.QTY);
        }

        if (_assessRewardData != null)
        {
            AddRewardToPacket(packet, 3, _assessRewardData.VALUE);
            AddRewardToPacket(packet, _assessRewardData.STATUS_TYPE_1, _assessRewardData.STATUS_VALUE_1);
            AddRewardToPacket(packet, _assessRewardData.STATUS_TYPE_2, _assessRewardData.STATUS_VALUE_2);
            // The gift mail is written only inside this block; AddMailToPacket also returns at
            // once for a null mail.
            AddMailToPacket(packet, newGiftMail);
        }

        if (_type == kEVENT_TYPE.Tutorial)
        {
            // Computed from the current local TUTORIAL before the callback raises it, so both
            // sides end one higher.
            packet.AddValue("TUTORIAL", SingletonObject<DataManager>.Instance.UserData.TUTORIAL + 1);
        }

        // Only the counter for the current grade is raised. A grade outside Good, Normal and Bad
        // writes no assess counter.
        switch (assesGrade)
        {
            case kENTER_THE_PALACE_GRADE.Good:
                packet.AddValue("ASSESS_GOOD", SingletonObject<DataManager>.Instance.UserData.ASSESS_GOOD + 1);
                break;
            case kENTER_THE_PALACE_GRADE.Normal:
                packet.AddValue("ASSESS_NORMAL", SingletonObject<DataManager>.Instance.UserData.ASSESS_NORMAL + 1);
                break;
            case kENTER_THE_PALACE_GRADE.Bad:
                packet.AddValue("ASSESS_BAD", SingletonObject<DataManager>.Instance.UserData.ASSESS_BAD + 1);
                break;
        }

        // Episode index 0 is not recorded under COMPLETE_EPISODE.
        if (0 != _episodeIndex)
        {
            packet.AddValue("COMPLETE_EPISODE/" + _episodeIndex, GetCurrentUTCTime());
        }

        AddMailToPacket(packet, newTutorialMail);

        SingletonGameObject<FirebaseManager>.Instance.AddPacket(packet);
    }
    /// <summary>
    /// 엔딩을 끝냈을 때
    /// </summary>
    /// <param name="_index"></param>
    /// <param name="_callback"></param>
    public void ReqFinishedEnding(int _index, Action _callback)
    {
        // Resets the run for a new round: day 1 Morning, with choices, status, following,
        // completed episodes, character data and assess counters cleared, and items 1 to 10
        // zeroed. It then raises the ending count and ROUND. The rewards pending in FOLLOWING are
        // sent afterwards in a second packet.
        FOLLOWING_DATA followingData = SingletonObject<DataManager>.Instance.UserData.FOLLOWING;
        
        FBUpdateDBPacket packet = new FBUpdateDBPacket(ResError, () =>
        {
            USER_DATA userData = SingletonObject<DataManager>.Instance.UserData;

            userData.DAYS = 1;
            userData.DAY_OF_TIME = (int)kDAY_OF_TIME.Morning;
            userData.CHOICE.Clear();
            userData.STATUS.Clear();

            // Codes 1 to 10 inclusive are zeroed locally, matching the ITEM/1 to ITEM/10 writes
            // below. Codes missing from the local list are skipped.
            for (int i = 1; i < 11; ++i)
            {
                ITEM_DATA itemData = userData.ITEM.Find(foundData =>
                {
                    return foundData.ITEM_CODE == i;
                });

                if (itemData == null)
                {
                    continue;
                }

                itemData.QTY = 0;
            }

            // 보상은 초기화된 값 위에 다음 업데이트로 보낸다. (STATUS 와 STATUS/<code> 는 한 업데이트에 함께 쓸 수 없다.)
            FBUpdateDBPacket rewardPacket = new FBUpdateDBPacket(ResError, null);
            rewardPacket.AddPath(Constants.kROOT_USERS);
            rewardPacket.AddPathForUUID();

            // followingData still refers to the object read before the reset, so its rewards
            // survive this clearing. They are applied both to the new packet and to local data.
            foreach (ITEM_DATA data in followingData.REWARD)
            {
                AddRewardToPacket(rewardPacket, data.ITEM_CODE, data.QTY);
                AddRewardToUserData(data.ITEM_CODE, data.QTY);
            }

            // The reward packet is queued from inside the reset packet's callback, so it follows
            // the reset in the queue.
            SingletonGameObject<FirebaseManager>.Instance.AddPacket(rewardPacket);

            SingletonObject<DataManager>.Instance.AddEndingCount(_index);
            // The local Round rises by one, matching ROUND written as Round + 1.
            SingletonObject<DataManager>.Instance.Round ++;

            _callback();
        });

        packet.AddPath(Constants.kROOT_USERS);
        packet.AddPathForUUID();

        // Initialize
        packet.AddValue("DAYS", 1);
        packet.AddValue("DAY_OF_TIME", (int)kDAY_OF_TIME.Morning);
        packet.AddValue("CHOICE", null);
        packet.AddValue("STATUS", null);
        packet.AddValue("FOLLOWING", null);
        packet.AddValue("COMPLETE_EPISODE", null);
        packet.AddValue("USE_CHAR_HINT", 0);
        packet.AddValue("ASSESS_BAD", 0);
        packet.AddValue("ASSESS_GOOD", 0);
        packet.AddValue("ASSESS_NORMAL", 0);
        packet.AddValue("CHARACTER", null);

        // The ending is logged with key and value 0.
        AddLogToPacket(packet, kLOG.EndingDT, 0, 0);

        // The ending count is written as an absolute value, one above the current local count.
        packet.AddValue("ENDING/" + _index, SingletonObject<DataManager>.Instance.GetEndingCount(_index) + 1);
        packet.AddValue("ROUND", SingletonObject<DataManager>.Instance.Round + 1);

        // Server-side zeroing of ITEM/1 to ITEM/10, matching the local loop in the callback.
        for(int i = 1; i < 11; ++i)
        {
            packet.AddValue("ITEM/" + i, 0);
        }

        SingletonGameObject<FirebaseManager>.Instance.AddPacket(packet);
    }
    /// <summary>
    /// 상품을 구매할 때
    /// </summary>
    /// <param name="_data"></param>
    /// <param name="_transactionID"></param>
    /// <param name="_dt"></param>
    public void ReqPurchase(BASED_PRODUCT_DATA _data, string _transactionID, long _dt, bool _restore, Action _callback)
    {
        // Purchased rewards always go into an InApp mail. When claimed through ReqObtainMail, cash
        // rewards in it are logged as ObtainIAP.
        MAIL_DATA newMail = new MAIL_DATA();
        newMail.MAIL_ID = GetCurrentUTCTime().ToString();
        newMail.TYPE = (int)kMAIL_TYPE.InApp;
        // The mail keeps the payload that was current when the purchase was recorded.
        newMail.PAYLOAD = SingletonObject<DataManager>.Instance.Payload;
        newMail.TRANSACTION_ID = _transactionID;
        newMail.REWARD = new List<ITEM_DATA>();
        // A RESTORE flag of 1 makes ReqObtainMail skip items the user already holds.
        newMail.RESTORE = _restore ? 1 : 0;

        int count = _data.REWARD.Count;

        for (int i = 0; i < count; ++i)
        {
            // A restore keeps only items that IsRestoreItem accepts. In the review version, the
            // remove-ads item is dropped from every purchase. The mail can end up with an empty
            // REWARD list.
            if (_restore && !SingletonObject<DataManager>.Instance.IsRestoreItem(_data.REWARD[i].ITEM_CODE))
            {
                continue;
            }

            if (SingletonObject<DataManager>.Instance.IsReviewVersion() && _data.REWARD[i].ITEM_CODE == Constants.kITEM_REMOVE_ADS)
            {
                continue;
            }
            
            ITEM_DATA rewardData = new ITEM_DATA();
            rewardData.ITEM_CODE = _data.REWARD[i].ITEM_CODE;
            rewardData.QTY = _data.REWARD[i].QTY;

            newMail.REWARD.Add(rewardData);
        }

        FBUpdateDBPacket packet = new FBUpdateDBPacket(ResError, () =>
        {
            SingletonObject<DataManager>.Instance.AddMail(newMail);

            _callback();
        });

        packet.AddPath(Constants.kROOT_USERS);
        packet.AddPathForUUID();

        int purchaseID = SingletonObject<DataManager>.Instance.GetCurrentPlatformPurchaseID(_data);
        // The purchase record path indexes by purchase count: purchase id 7 with a count of 2
        // gives PURCHASE/7/2/, followed by DT or TRANSACTION_ID.
        string purchasePath = string.Format("PURCHASE/{0}/{1}/", purchaseID, SingletonObject<DataManager>.Instance.GetPurchasedCount(purchaseID));

        if (!_restore)
        {
            packet.AddValue(purchasePath + "DT", _dt);
        }

        // A store purchase that has a transaction id records that id and replaces PAYLOAD with a
        // fresh random value from GetRandomPayload.
        if (!_restore && !string.IsNullOrEmpty(_transactionID))
        {
            packet.AddValue(purchasePath + "TRANSACTION_ID", _transactionID);
            packet.AddValue("PAYLOAD", GetRandomPayload());
        }
        else
        {
            // The other branch covers restores and purchases without a transaction id. These are
            // charged PRICE from the item named by PAY_CODE and logged as BuyShopItem with the
            // product CODE as the key.
            int cashQty = SingletonObject<DataManager>.Instance.GetItemCount(_data.PAY_CODE);

            packet.AddValue((string)"ITEM/" + _data.PAY_CODE, cashQty - _data.PRICE);
            AddLogToPacket(packet, kLOG.BuyShopItem, _data.CODE, _data.PRICE);
        }

        AddMailToPacket(packet, newMail);

        SingletonGameObject<FirebaseManager>.Instance.AddPacket(packet);
    }
    /// <summary>
    /// 아이템을 수령할 때
    /// </summary>
    /// <param name="_itemCode"></param>
    /// <param name="_qty"></param>
    /// <param name="_callback"></param>
    public void ReqObtainItem(int _itemCode, int _qty, Action _callback)
    {
        // The item goes straight into the inventory rather than into a mail. The callback adds the
        // same quantity locally.
        FBUpdateDBPacket packet = new FBUpdateDBPacket(ResError, () =>
        {
            SingletonObject<DataManager>.Instance.AddItem(_itemCode, _qty);

            _callback();
        });

        packet.AddPath(Constants.kROOT_USERS);
        packet.AddPathForUUID();
        // Written as the local count plus _qty, an absolute value like the other ITEM writes.
        packet.AddValue(string.Concat("ITEM/", _itemCode), SingletonObject<DataManager>.Instance.GetItemCount(_itemCode) + _qty);

        SingletonGameObject<FirebaseManager>.Instance.AddPacket(packet);
    }
    /// <summary>
    /// 랜덤박스를 사용할 때
    /// </summary>
    /// <param name="_itemCode"></param>
    public void ReqUseRandomBox(int _itemCode)
    {
        MAIL_DATA newMail = null;
        // The reward is picked once by GetGachaRewardData, and the same object feeds the server
        // write, the overflow mail and the obtain popup.
        ITEM_DATA rewardData = SingletonObject<DataManager>.Instance.GetGachaRewardData(_itemCode);
        // remainSlot is decided once, so the callback takes the same branch that the packet build
        // below took.
        bool remainSlot = SingletonObject<DataManager>.Instance.IsRemainInventorySlot(rewardData);

        if (!remainSlot)
        {
            newMail = new MAIL_DATA();
            newMail.MAIL_ID = GetCurrentUTCTime().ToString();
            newMail.TYPE = (int)kMAIL_TYPE.Item;
            newMail.REWARD = new List<ITEM_DATA>();
            newMail.REWARD.Add(rewardData);
        }

        FBUpdateDBPacket packet = new FBUpdateDBPacket(ResError, () =>
        {
            if (remainSlot)
            {
                SingletonObject<DataManager>.Instance.AddItem(rewardData.ITEM_CODE, rewardData.QTY);

                SingletonGameObject<GameManager>.Instance.Push<UIItemObtain>(Constants.kPREFAB_UI_ITEM_OBTAIN, null);

                UIItemObtain obj = SingletonGameObject<GameManager>.Instance.GetObject<UIItemObtain>();
                obj.UpdateUI(rewardData, 900031);
            }
            else
            {
                SingletonGameObject<PoolManager>.Instance.Pop<UIToast>().Show(900030);
            }

            // The box is used up locally in both branches, matching its server count minus 1.
            SingletonObject<DataManager>.Instance.UseItem(_itemCode, 1);
            SingletonObject<DataManager>.Instance.AddMail(newMail);
            SingletonGameObject<GameManager>.Instance.Notify<UIAsset>(UIAsset.kNOTIFY.UpdateCash);
            SingletonGameObject<GameManager>.Instance.Notify<UIInventory>(UIInventory.kNOTIFY.CheckUseItem);
        });

        packet.AddPath(Constants.kROOT_USERS);
        packet.AddPathForUUID();
        // One box is removed from the server count whatever the reward turns out to be.
        packet.AddValue(string.Concat("ITEM/", _itemCode), SingletonObject<DataManager>.Instance.GetItemCount(_itemCode) - 1);

        if (remainSlot)
        {
            int qty = SingletonObject<DataManager>.Instance.GetItemCount(rewardData.ITEM_CODE);
            
            packet.AddValue(string.Concat("ITEM/", rewardData.ITEM_CODE), qty + rewardData.QTY);
        }
        else
        {
            AddMailToPacket(packet, newMail);
        }

        // Only cash rewards are logged, with the box's item code as the key.
        if (rewardData.ITEM_CODE == Constants.kITEM_CASH)
        {
            AddLogToPacket(packet, kLOG.ObtainRandomBox, _itemCode, rewardData.QTY);
        }

        SingletonGameObject<FirebaseManager>.Instance.AddPacket(packet);
    }
    /// <summary>
    /// 일반 아이템 사용 시
    /// </summary>
    /// <param name="_itemCode"></param>
    /// <param name="_qty"></param>
    /// <param name="_callback"></param>
    public void ReqUseItem(int _itemCode, int _qty, Action _callback)
    {
        // The caller's callback goes straight to the packet, so local item and status values are
        // not changed by this method.
        FBUpdateDBPacket packet = new FBUpdateDBPacket(ResError, _callback);
        packet.AddPath(Constants.kROOT_USERS);
        packet.AddPathForUUID();
        packet.AddValue(string.Concat("ITEM/", _itemCode), SingletonObject<DataManager>.Instance.GetItemCount(_itemCode) - _qty);

        // With no attribute data, only the item count changes. Otherwise each of the five status
        // effects passes through AddRewardToPacket, which skips zero values and clamps to the
        // valid range.
        ITEM_ATTRIBUTE_DATA itemAttributeData = SingletonObject<DataManager>.Instance.GetItemAttributeData(_itemCode);

        if (itemAttributeData != null)
        {
            AddRewardToPacket(packet, (int)kSTATUS.Intellect, itemAttributeData.USE_ARI_INTELLECT);
            AddRewardToPacket(packet, (int)kSTATUS.Charm, itemAttributeData.USE_ARI_CHARM);
            AddRewardToPacket(packet, (int)kSTATUS.Sociality, itemAttributeData.USE_ARI_SOCIALITY);
            AddRewardToPacket(packet, (int)kSTATUS.Sensitivity, itemAttributeData.USE_ARI_SENSITIVITY);
            AddRewardToPacket(packet, (int)kSTATUS.Mental, itemAttributeData.USE_ARI_MENTAL);
        }

        SingletonGameObject<FirebaseManager>.Instance.AddPacket(packet);
    }
    /// <summary>
    /// 우편 정보를 패킷에 넣는다.
    /// </summary>
    /// <param name="_packet"></param>
    /// <param name="_data"></param>
    private void AddMailToPacket(FBUpdateDBPacket _packet, MAIL_DATA _data)
    {
        // A null mail writes nothing, so callers can pass a mail that was built only under some
        // conditions.
        if(_data == null)
        {
            return;
        }

        // MAIL_ID is both the key under MAIL and a field inside it, so the path and the stored id
        // always agree.
        string path = "MAIL/" + _data.MAIL_ID;

        _packet.AddValue(path + "/MAIL_ID",      _data.MAIL_ID);
        _packet.AddValue(path + "/TYPE",         _data.TYPE);
        _packet.AddValue(path + "/ROUND",        _data.ROUND);
        _packet.AddValue(path + "/DAYS",         _data.DAYS);
        _packet.AddValue(path + "/RESTORE",      _data.RESTORE);
        _packet.AddValue(path + "/TITLE",        _data.TITLE);
        _packet.AddValue(path + "/MESSAGE",      _data.MESSAGE);
        _packet.AddValue(path + "/OPEN_DT",      _data.OPEN_DT);
        _packet.AddValue(path + "/OBTAIN_DT",    _data.OBTAIN_DT);
        _packet.AddValue(path + "/ENABLE_DAY",   _data.ENABLE_DAY);
        _packet.AddValue(path + "/STDT",         _data.STDT);
        _packet.AddValue(path + "/EDDT",         _data.EDDT);
        _packet.AddValue(path + "/LIMITED_MIN",  _data.LIMITED_MIN);

        if (_data.REWARD == null)
        {
            return;
        }

        int count = _data.REWARD.Count;

        for (int i = 0; i < count; ++i)
        {
            ITEM_DATA itemData = _data.REWARD[i];
            // Rewards are stored as indexed children. Two rewards give REWARD/0/ITEM_CODE,
            // REWARD/0/QTY, REWARD/1/ITEM_CODE and REWARD/1/QTY.
            string itemCodePath = string.Format("{0}/REWARD/{1}/ITEM_CODE", path, i);
            string qtyPath = string.Format("{0}/REWARD/{1}/QTY", path, i);

            _packet.AddValue(itemCodePath, itemData.ITEM_CODE);
            _packet.AddValue(qtyPath, itemData.QTY);
        }
    }
    /// <summary>
    /// 로그 정보를 패킷에 넣는다.
    /// </summary>
    /// <param name="_packet"></param>
    /// <param name="_tag"></param>
    /// <param name="_key"></param>
    /// <param name="_value"></param>
    private void AddLogToPacket(FBUpdateDBPacket _packet, kLOG _tag, int _key, int _value)
    {
        // The tag is stored as the enum member's name. Every call writes the same three keys under
        // LOG.
        _packet.AddValue("LOG/TAG", _tag.ToString());
        _packet.AddValue("LOG/KEY", _key);
        _packet.AddValue("LOG/VALUE", _value);
    }
    /// <summary>
    /// 보상 정보를 패킷에 넣는다.
    /// </summary>
    /// <param name="_packet"></param>
    /// <param name="_code"></param>
    /// <param name="_value"></param>
    private void AddRewardToPacket(FBUpdateDBPacket _packet, int _code, int _value)
    {
        // A zero code or a zero value writes nothing.
        if (0 == _code || 0 == _value)
        {
            return;
        }

        // Status codes write STATUS/<code>, clamped between 0 and GetMaxStatus. The Sum code
        // applies the value to every status from Intellect to Mental.
        if(SingletonObject<DataManager>.Instance.GetItemType(_code) == kITEM_TYPE.Status)
        {
            if(_code.Parse<kSTATUS>() == kSTATUS.Sum)
            {
                for (kSTATUS i = kSTATUS.Intellect; i <= kSTATUS.Mental; ++i)
                {
                    int maxValue = SingletonObject<DataManager>.Instance.GetMaxStatus(i);
                    // A value already in the packet is used as the base; otherwise the local
                    // status is used, so repeated rewards add up. With Intellect at 5 and a max of
                    // 10, +3 then +4 gives 8, then 12, clamped to 10.
                    int value = _packet.GetValue("STATUS/" + (int)i, SingletonObject<DataManager>.Instance.GetStatusValue((int)i, false)) + _value;
                    value = Mathf.Max(0, value);
                    value = Mathf.Min(value, maxValue);
                    _packet.AddValue("STATUS/" + (int)i, value);
                }
            }
            else
            {
                int maxValue = SingletonObject<DataManager>.Instance.GetMaxStatus(_code.Parse<kSTATUS>());
                int value = _packet.GetValue("STATUS/" + _code, SingletonObject<DataManager>.Instance.GetStatusValue(_code, false)) + _value;
                value = Mathf.Max(0, value);
                value = Mathf.Min(value, maxValue);
                _packet.AddValue("STATUS/" + _code, value);
            }
        }
        else if(_code <= Constants.kMAX_CHARACTER)
        {
            int value = _packet.GetValue("ITEM/" + _code, SingletonObject<DataManager>.Instance.GetItemCount(_code)) + _value;
            _packet.AddValue("ITEM/" + _code, Mathf.Max(0, value));
        }
        else
        {
            int value = _packet.GetValue("ITEM/" + _code, SingletonObject<DataManager>.Instance.GetItemCount(_code)) + _value;
            _packet.AddValue("ITEM/" + _code, Mathf.Max(0, value));
        }
    }
    /// <summary>
    /// 보상 정보를 유저 데이터에 호환되도록 입력한다.
    /// </summary>
    /// <param name="_code"></param>
    /// <param name="_value"></param>
    private void AddRewardToUserData(int _code, int _value)
    {
        // Local counterpart of AddRewardToPacket, with the same zero checks and code ranges.
        // Values pass straight to DataManager, and the clamping done in AddRewardToPacket is not
        // repeated here.
        if (0 == _code || 0 == _value)
        {
            return;
        }

        if(SingletonObject<DataManager>.Instance.GetItemType(_code) == kITEM_TYPE.Status)
        {
            if(_code.Parse<kSTATUS>() == kSTATUS.Sum)
            {
                for(kSTATUS i = kSTATUS.Intellect; i <= kSTATUS.Mental; ++i)
                {
                    SingletonObject<DataManager>.Instance.AddStatusValue((int)i, _value);
                }
            }
            else
            {
                SingletonObject<DataManager>.Instance.AddStatusValue(_code, _value);
            }
        }
        else if(_code <= Constants.kMAX_CHARACTER)
        {
            // Codes up to kMAX_CHARACTER are treated as character appeal. ReqSendGift likewise
            // stores appeal under ITEM/<charIndex>.
            SingletonObject<DataManager>.Instance.AddAppeal(_code, _value);
        }
        else
        {
            SingletonObject<DataManager>.Instance.AddItem(_code, _value);
        }
    }
    /// <summary>
    /// 처리되지 못한 상품 정보가 있는지 확인한다.
    /// </summary>
    /// <returns></returns>
    public bool CheckIncompletePurchase()
    {
        PURCHASE_DATA productData;

        // Looks for a purchase that IAPManager recorded under the current Payload but that has not
        // been processed. It returns false when there is none or when no product matches.
        if (!SingletonGameObject<IAPManager>.Instance.GetUntreatedProduct(SingletonObject<DataManager>.Instance.Payload, out productData))
        {
            return false;
        }

        // int.Parse throws if PRODUCT_ID is not numeric.
        int productID = int.Parse(productData.PRODUCT_ID);

        BASED_PRODUCT_DATA data = SingletonObject<DataManager>.Instance.ProductData.Find(o =>
        {
            // Products are matched by ANDROID_ID only.
            return o.ANDROID_ID == productID;
        });

        if (data == null)
        {
            return false;
        }

        // The purchase is replayed as a normal, non-restore purchase. Only after its packet
        // callback is it added locally and deleted from IAPManager. Returning true means a replay
        // was queued, not that it finished.
        SingletonObject<NetworkManager>.Instance.ReqPurchase(data, productData.TRANSACTION_ID, productData.DT, false, () =>
        {
            SingletonObject<DataManager>.Instance.AddPurchase(productID);

            SingletonGameObject<IAPManager>.Instance.DeletePurchaseProduct(SingletonObject<DataManager>.Instance.Payload);
        });

        return true;
    }
    /// <summary>
    /// 선물을 줄 때
    /// </summary>
    /// <param name="_charIndex"></param>
    /// <param name="_itemCode"></param>
    /// <param name="_callback"></param>
    public void ReqSendGift(int _charIndex, int _itemCode, Action _callback)
    {
        // Current appeal is read as the item count whose code is the character index.
        int charAppeal = SingletonObject<DataManager>.Instance.GetItemCount(_charIndex);
        int addAppeal = SingletonObject<DataManager>.Instance.GetGiftAppealValue(_charIndex, _itemCode);
        int itemCode = 0;

        MAIL_DATA newMail = new MAIL_DATA();
        newMail.MAIL_ID = GetCurrentUTCTime().ToString();
        newMail.TYPE = (int)kMAIL_TYPE.FollowerKimu;
        newMail.ROUND = SingletonObject<DataManager>.Instance.Round;
        newMail.DAYS = SingletonObject<DataManager>.Instance.Date.DAYS;

        // 선물 이벤트가 이뤄지는 경우
        if (SingletonObject<DataManager>.Instance.IsGiftReward(_charIndex, _itemCode))
        {
            itemCode = SingletonObject<DataManager>.Instance.GetNPCRandomItem();

            ITEM_DATA itemData = new ITEM_DATA();
            itemData.ITEM_CODE = itemCode;
            itemData.QTY = 1;

            newMail.REWARD = new List<ITEM_DATA>();
            newMail.REWARD.Add(itemData);
        }

        string giftMessage = string.Empty;
        StringBuilder messageSb = new StringBuilder();

        // 선물의 보상 여부 메시지
        if (itemCode != 0)
        {
            giftMessage = SingletonGameObject<TextManager>.Instance.GetTextFormat(891005, new int[]{ _charIndex, itemCode });
            messageSb.Append(giftMessage);
            messageSb.Append("\n");
        }

        // 매력치 증감에 따른 메시지 출력
        string messageFormat = string.Empty;

        // The text code is built from the character index: index 3 with positive appeal and a
        // reward gives "8910130", which int.Parse turns into the code passed to GetText. Zero or
        // negative appeal uses the third format.
        if (addAppeal > 0 && itemCode != 0)
        {
            messageFormat = "89101{0}0";
        }
        else if (addAppeal > 0)
        {
            messageFormat = "89102{0}0";
        }
        else
        {
            messageFormat = "89103{0}0";
        }

        giftMessage = string.Format(messageFormat, _charIndex);
        giftMessage = SingletonGameObject<TextManager>.Instance.GetText(int.Parse(giftMessage));
        // The looked-up text is formatted with the character's name text as argument 0 and the
        // appeal change as argument 1.
        giftMessage = string.Format(giftMessage, SingletonGameObject<TextManager>.Instance.GetText(_charIndex), addAppeal);

        messageSb.Append(giftMessage);

        newMail.TITLE = SingletonGameObject<TextManager>.Instance.GetTextFormat(891004, new int[]{ _charIndex });
        newMail.MESSAGE = messageSb.ToString();

        FBUpdateDBPacket packet = new FBUpdateDBPacket(ResError, () =>
        {
            // Local changes happen only here: the gift item is used, appeal is added, the gift is
            // recorded through SendGift, and the mail is stored.
            SingletonObject<DataManager>.Instance.UseItem(_itemCode, 1);
            SingletonObject<DataManager>.Instance.AddAppeal(_charIndex, addAppeal);
            SingletonObject<DataManager>.Instance.SendGift(_charIndex);
            SingletonObject<DataManager>.Instance.AddMail(newMail);

            _callback();
        });

        packet.AddPath(Constants.kROOT_USERS);
        packet.AddPathForUUID();
        packet.AddValue("ITEM/" + _itemCode, SingletonObject<DataManager>.Instance.GetItemCount(_itemCode) - 1);

        string characterPath = string.Format("CHARACTER/{0}", _charIndex);
        // CHARACTER/<index> records the current day and the index.
        packet.AddValue(characterPath + "/DAY", SingletonObject<DataManager>.Instance.UserData.DAYS);
        packet.AddValue(characterPath + "/INDEX", _charIndex);
        // New appeal is written as an absolute value, current plus change, under the character's
        // item code.
        packet.AddValue("ITEM/" + _charIndex, charAppeal + addAppeal);

        AddMailToPacket(packet, newMail);

        SingletonGameObject<FirebaseManager>.Instance.AddPacket(packet);
    }
    /// <summary>
    /// 헤어 스타일을 구매한다.
    /// </summary>
    /// <param name="_itemCode"></param>
    /// <param name="_price"></param>
    /// <param name="_callback"></param>
    public void ReqBuyStyleItem(int _itemCode, int _price, Action _callback)
    {
        // The callback moves cash and the style item locally and refreshes the cash display and
        // the style shop.
        FBUpdateDBPacket packet = new FBUpdateDBPacket(ResError, () =>
        {
            SingletonObject<DataManager>.Instance.UseItem(Constants.kITEM_CASH, _price);
            SingletonObject<DataManager>.Instance.AddItem(_itemCode, 1);

            SingletonGameObject<GameManager>.Instance.Notify<UIAsset>(UIAsset.kNOTIFY.UpdateCash);
            SingletonGameObject<GameManager>.Instance.Notify<UIStyleShop>(UIStyleShop.kNOTIFY.UpdateItemState);

            _callback.Invoke();
        });

        packet.AddPath(Constants.kROOT_USERS);
        packet.AddPathForUUID();


        int itemCount = SingletonObject<DataManager>.Instance.GetItemCount(_itemCode);
        int cashItemQty = SingletonObject<DataManager>.Instance.GetItemCount(Constants.kITEM_CASH);


        // Cash minus price and item count plus 1 are written as absolute values, and the purchase
        // is logged with the item code as the key.
        packet.AddValue("ITEM/" + Constants.kITEM_CASH, cashItemQty - _price);
        packet.AddValue("ITEM/" + _itemCode, itemCount + 1);

        AddLogToPacket(packet, kLOG.BuyStyleItem, _itemCode, _price);

        SingletonGameObject<FirebaseManager>.Instance.AddPacket(packet);
    }
    /// <summary>
    /// 헤어 스타일을 판매한다.
    /// </summary>
    /// <param name="_itemCode"></param>
    /// <param name="_price"></param>
    /// <param name="_callback"></param>
    public void ReqSellItem(int _itemCode, int _price, Action _callback)
    {
        // Sale callback: cash rises by _price and the item drops by one locally, mirroring the
        // writes below.
        FBUpdateDBPacket packet = new FBUpdateDBPacket(ResError, () =>
        {
            SingletonObject<DataManager>.Instance.AddItem(Constants.kITEM_CASH, _price);
            SingletonObject<DataManager>.Instance.UseItem(_itemCode, 1);

            SingletonGameObject<GameManager>.Instance.Notify<UIAsset>(UIAsset.kNOTIFY.UpdateCash);

            _callback.Invoke();
        });

        packet.AddPath(Constants.kROOT_USERS);
        packet.AddPathForUUID();

        int itemCount = SingletonObject<DataManager>.Instance.GetItemCount(_itemCode);
        int cashItemQty = SingletonObject<DataManager>.Instance.GetItemCount(Constants.kITEM_CASH);

        // The sale writes cash plus price and the item count minus 1, and logs ObtainSellItem with
        // the item code.
        packet.AddValue("ITEM/" + Constants.kITEM_CASH, cashItemQty + _price);
        packet.AddValue("ITEM/" + _itemCode, itemCount - 1);

        AddLogToPacket(packet, kLOG.ObtainSellItem, _itemCode, _price);

        SingletonGameObject<FirebaseManager>.Instance.AddPacket(packet);
    }
    /// <summary>
    /// 선택 이벤트를 구매한다.
    /// </summary>
    /// <param name="_data"></param>
    /// <param name="_callback"></param>
    public void ReqBuySelect(SELECT_DATA _data, bool _useTicket, Action _callback)
    {
        // The purchase is recorded under SELECT/<code> with the current time. It is paid either
        // with one free-choice ticket or with the select's PRICE in cash, and only cash payments
        // are logged.
        FBUpdateDBPacket packet = new FBUpdateDBPacket(ResError, () =>
        {
            SingletonObject<DataManager>.Instance.AddSelect(_data.SELECT_CODE);

            if (_useTicket)
            {
                SingletonObject<DataManager>.Instance.UseItem(Constants.kITEM_FREE_CHOICE, 1);
            }
            else
            {
                SingletonObject<DataManager>.Instance.UseItem(Constants.kITEM_CASH, _data.PRICE);
            }

            SingletonGameObject<GameManager>.Instance.Notify<UIAsset>(UIAsset.kNOTIFY.UpdateCash);

            _callback();
        });

        packet.AddPath(Constants.kROOT_USERS);
        packet.AddPathForUUID();
        packet.AddValue("SELECT/" + _data.SELECT_CODE, GetCurrentUTCTime());

        if (_useTicket)
        {
            int count = SingletonObject<DataManager>.Instance.GetItemCount(Constants.kITEM_FREE_CHOICE);
            packet.AddValue("ITEM/" + Constants.kITEM_FREE_CHOICE, count - 1);
        }
        else
        {
            int count = SingletonObject<DataManager>.Instance.GetItemCount(Constants.kITEM_CASH);

            packet.AddValue("ITEM/" + Constants.kITEM_CASH, count - _data.PRICE);
            AddLogToPacket(packet, kLOG.BuyChoice, _data.SELECT_CODE, _data.PRICE);
        }

        SingletonGameObject<FirebaseManager>.Instance.AddPacket(packet);
    }
    /// <summary>
    /// 확성기 아이템을 사용한다.
    /// </summary>
    /// <param name="_nick"></param>
    /// <param name="_message"></param>
    public void ReqLoudSpeaker(string _nick, string _message, Action _callback)
    {
        // The caller's callback goes straight to the packet; no local data is changed here.
        FBUpdateDBPacket packet = new FBUpdateDBPacket(ResError, _callback);
        packet.AddPath(Constants.kROOT_USERS);
        packet.AddPathForUUID();
        packet.AddPath("LOUD_SPEAKER");
        packet.AddPath();
        packet.AddValue("NICK",     _nick);
        packet.AddValue("MESSAGE",  _message);
        packet.AddValue("USE_BBCODE", 0);

        SingletonGameObject<FirebaseManager>.Instance.AddPacket(packet);
    }
    /// <summary>
    /// 사건 날짜를 수정한다. (디버그 용)
    /// </summary>
    /// <param name="_day"></param>
    public void ReqDebugChangeDate(int _day)
    {

    }
    /// <summary>
    /// 광고 시청 포인트로 보상금을 받을 수 있는 금액으로 변경한다.
    /// </summary>
    /// <param name="_offerwallName"></param>
    /// <param name="_rewardCash"></param>
    public void ReqExchangeAdPointToCash(string _offerwallName, int _reward)
    {
        // The exchange only creates a Fyber mail carrying the cash; ITEM is not written here. The
        // cash arrives when the mail is claimed.
        ITEM_DATA rewardData = new ITEM_DATA();
        rewardData.ITEM_CODE = Constants.kITEM_CASH;
        rewardData.QTY = _reward;

        MAIL_DATA newMail = new MAIL_DATA();
        newMail.MAIL_ID = GetCurrentUTCTime().ToString();
        newMail.TYPE = (int)kMAIL_TYPE.Fyber;
        newMail.TITLE = SingletonGameObject<TextManager>.Instance.GetTextFormat(900057, _offerwallName);
        newMail.MESSAGE = SingletonGameObject<TextManager>.Instance.GetTextFormat(900058, _reward.ToString());
        newMail.REWARD = new List<ITEM_DATA>();
        newMail.REWARD.Add(rewardData);

        int count = SingletonObject<DataManager>.Instance.GetItemCount(Constants.kITEM_CASH);

        FBUpdateDBPacket packet = new FBUpdateDBPacket(ResError, () =>
        {
            SingletonObject<DataManager>.Instance.AddMail(newMail);

            // The notice popup appears only when no UIPopup is already active, so an open popup is
            // not replaced.
            if(!SingletonGameObject<GameManager>.Instance.IsActive<UIPopup>())
            {
                UIPopup popup = SingletonGameObject<GameManager>.Instance.GetObject<UIPopup>();
                popup.UpdateUI(900019);
                popup.UpdateCancelBtn(false, null, 0);
                popup.UpdateConfirmBtn(true, null, Constants.kTEXT_CONFIRM);
                popup.Show();
            }
        });

        packet.AddPath(Constants.kROOT_USERS);
        packet.AddPathForUUID();

        AddMailToPacket(packet, newMail);

        SingletonGameObject<FirebaseManager>.Instance.AddPacket(packet);
    }
    /// <summary>
    /// 코디 정보를 저장한다.
    /// </summary>
    /// <param name="_callback"></param>
    public void ReqApplyWearStyle(Action _callback)
    {
        // Writes the current local wear selection as a whole under MY_CLOTHES_DATA. The caller has
        // to update UserData first.
        MY_CLOTHES_DATA data = SingletonObject<DataManager>.Instance.UserData.MY_CLOTHES_DATA;

        FBUpdateDBPacket packet = new FBUpdateDBPacket(ResError, _callback);
        packet.AddPath(Constants.kROOT_USERS);
        packet.AddPathForUUID();
        packet.AddPath("MY_CLOTHES_DATA");
        packet.AddValue("HAIR", data.HAIR);
        packet.AddValue("TOP", data.TOP);
        packet.AddValue("BOTTOM", data.BOTTOM);
        packet.AddValue("ACC", data.ACC);
        packet.AddValue("DYEING_TOP", data.DYEING_TOP);
        packet.AddValue("DYEING_BOTTOM", data.DYEING_BOTTOM);
        packet.AddValue("DYEING_ACC", data.DYEING_ACC);

        SingletonGameObject<FirebaseManager>.Instance.AddPacket(packet);
    }
    /// <summary>
    /// 데코 정보를 저장한다.
    /// </summary>
    /// <param name="_callback"></param>
    public void ReqApplyDecoStyle(Action _callback)
    {
        // Writes the current local decoration selection as a whole under DECO_DATA.
        CURRENT_DECO_DATA data = SingletonObject<DataManager>.Instance.UserData.DECO_DATA;

        FBUpdateDBPacket packet = new FBUpdateDBPacket(ResError, _callback);
        packet.AddPath(Constants.kROOT_USERS);
        packet.AddPathForUUID();
        packet.AddPath("DECO_DATA");
        packet.AddValue("WALL_PAPER", data.WALL_PAPER);
        packet.AddValue("CARPET", data.CARPET);
        packet.AddValue("PROPS", data.PROPS);
        packet.AddValue("BED", data.BED);
        packet.AddValue("FRAME", data.FRAME);

        SingletonGameObject<FirebaseManager>.Instance.AddPacket(packet);
    }
    /// <summary>
    /// 인벤토리 단계를 확장한다.
    /// </summary>
    /// <param name="_data"></param>
    /// <param name="_callback"></param>
    public void ReqExtendInventory(INVENTORY_DATA _data, bool _showAds, Action _callback)
    {
        // The inventory step is always set to the data's INDEX. Cash is charged and logged only
        // when the extension was not paid for by an ad.
        int count = SingletonObject<DataManager>.Instance.GetItemCount(Constants.kITEM_CASH);

        FBUpdateDBPacket packet = new FBUpdateDBPacket(ResError, _callback);
        packet.AddPath(Constants.kROOT_USERS);
        packet.AddPathForUUID();
        packet.AddValue("INVENTORY_STEP", _data.INDEX);

        if (!_showAds)
        {
            packet.AddValue("ITEM/" + Constants.kITEM_CASH, count - _data.PRICE);
            AddLogToPacket(packet, kLOG.ExtensionInventory, _data.INDEX, _data.PRICE);
        }

        SingletonGameObject<FirebaseManager>.Instance.AddPacket(packet);
    }
    /// <summary>
    /// 코드 번호로 정보를 획득함.
    /// </summary>
    /// <param name="_couponCode"></param>
    public void ReqGetCouponData(string _couponCode)
    {
        // Coupons already looked up are served from DataManager's cache, with no database read.
        COUPON_DATA data = SingletonObject<DataManager>.Instance.GetCouponData(_couponCode);

        if (data != null)
        {
            ResGetCouponData(_couponCode, data);

            return;
        }

        // The first four characters of the code choose the bucket node under kROOT_COUPON. A code
        // shorter than 4 characters makes Substring throw ArgumentOutOfRangeException.
        string count = _couponCode.Substring(0, 4);

        FBGetDBPacket packet = new FBGetDBPacket(ResError, (_result) =>
        {
            // An empty result shows a toast and caches nothing, so the same code is looked up
            // again next time.
            if(string.IsNullOrEmpty(_result))
            {
                SingletonGameObject<PoolManager>.Instance.Pop<UIToast>().Show(900023);
                return;
            }

            // The parsed coupon is cached before validation, so later lookups of this code skip
            // the read.
            data = SingletonObject<DataManager>.Instance.ParseToCoupon(_result);
            SingletonObject<DataManager>.Instance.AddCouponData(_couponCode, data);

            ResGetCouponData(_couponCode, data);
        });

        packet.AddPath(Constants.kROOT_COUPON);
        packet.AddPath(count);
        packet.AddPath(_couponCode);

        SingletonGameObject<FirebaseManager>.Instance.AddPacket(packet);
    }
    #region Use
    /// <summary>
    /// 제한 없는 쿠폰을 사용한다.
    /// </summary>
    /// <param name="_couponCode"></param>
    /// <param name="_data"></param>
    public void ReqUseCouponTypeZero(string _couponCode, COUPON_DATA _data)
    {
        // One epoch serves as the mail id and as the DT of the used-coupon entry.
        long epoch = GetCurrentUTCTime();

        MAIL_DATA newMail = new MAIL_DATA();
        newMail.MAIL_ID = epoch.ToString();
        newMail.TYPE = (int)kMAIL_TYPE.Coupon;
        newMail.REWARD = new List<ITEM_DATA>();

        int count = _data.REWARD.Count;

        for (int i = 0; i < count; ++i)
        {
            ITEM_DATA rewardData = _data.REWARD[i];
            newMail.REWARD.Add(rewardData);
        }

        // The live list is captured. Its count gives the next index below, and the callback
        // appends to it.
        List<USED_COUPON_DATA> usedCouponData = SingletonObject<DataManager>.Instance.UserData.USED_COUPON_DATA;

        FBUpdateDBPacket packet = new FBUpdateDBPacket(ResError, () =>
        {
            USED_COUPON_DATA usedData = new USED_COUPON_DATA();
            usedData.TYPE = _data.TYPE;
            usedData.CODE = _couponCode;

            usedCouponData.Add(usedData);
            SingletonObject<DataManager>.Instance.AddMail(newMail);

            SingletonGameObject<PoolManager>.Instance.Pop<UIToast>().Show(900019);
        });

        packet.AddPath(Constants.kROOT_USERS);
        packet.AddPathForUUID();

        // Used coupons are stored by list position: with two already used, the new entry goes to
        // USED_COUPON_DATA/2. The local Add in the callback keeps the next index in step.
        string root = "USED_COUPON_DATA/" + usedCouponData.Count;
        packet.AddValue(root + "/DT", epoch);
        packet.AddValue(root + "/CODE", _couponCode);
        packet.AddValue(root + "/TYPE", _data.TYPE);
        
        AddMailToPacket(packet, newMail);

        SingletonGameObject<FirebaseManager>.Instance.AddPacket(packet);
    }
    /// <summary>
    /// 하나의 기기에서 한번씩만 사용할 수 있는 쿠폰을 사용한다.
    /// </summary>
    /// <param name="_couponCode"></param>
    /// <param name="_data"></param>
    public void ReqUseCouponTypeNotZero(string _couponCode, COUPON_DATA _data)
    {
        // Uses the same four-character bucket as ReqGetCouponData.
        string countString = _couponCode.Substring(0, 4);

        // The transaction packet writes this user's UUID into the coupon node. Only its callback
        // grants the reward through ReqUseCouponTypeZero, so both coupon kinds end with the same
        // mail and used-coupon record.
        FBSetTransactionDBPacket packet = new FBSetTransactionDBPacket("UUID", ResError, () =>
        {
            ReqUseCouponTypeZero(_couponCode, _data);
        });

        packet.AddPath(Constants.kROOT_COUPON);
        packet.AddPath(countString);
        packet.AddPath(_couponCode);
        packet.SetValue(SingletonGameObject<FirebaseManager>.Instance.GetUUID());

        SingletonGameObject<FirebaseManager>.Instance.AddPacket(packet);
    }
    #endregion
    /// <summary>
    /// 광고 시청시 보상
    /// </summary>
    /// <param name="_callback"></param>
    public void ReqRewardAdView(Action _callback)
    {
        // ServerData has to be loaded through ReqGetServerData first; the reward amount is read
        // from its AD section.
        int rewardQty = SingletonObject<DataManager>.Instance.ServerData.AD.REWARD_CASH;
        // kLOG_ITEM_AD_VIEW_COUNT is an item code used as a lifetime counter of rewarded ads,
        // alongside the AD_VIEW_COUNT field that ReqAttendance resets.
        int itemQty = SingletonObject<DataManager>.Instance.GetItemCount(Constants.kLOG_ITEM_AD_VIEW_COUNT);
        int cashItemQty = SingletonObject<DataManager>.Instance.GetItemCount(Constants.kITEM_CASH);

        FBUpdateDBPacket packet = new FBUpdateDBPacket(ResError, () =>
        {
            SingletonObject<DataManager>.Instance.UserData.AD_VIEW_COUNT++;
            SingletonObject<DataManager>.Instance.AddItem(Constants.kLOG_ITEM_AD_VIEW_COUNT, 1);
            SingletonObject<DataManager>.Instance.AddItem(Constants.kITEM_CASH, rewardQty);

            SingletonGameObject<GameManager>.Instance.Notify<UIAsset>(UIAsset.kNOTIFY.UpdateCash);

            _callback();
        });

        packet.AddPath(Constants.kROOT_USERS);
        packet.AddPathForUUID();

        packet.AddValue("ITEM/" + Constants.kLOG_ITEM_AD_VIEW_COUNT, itemQty + 1);
        // Cash is granted directly here, not by mail, as the current count plus REWARD_CASH.
        packet.AddValue("ITEM/" + Constants.kITEM_CASH, cashItemQty + rewardQty);
        packet.AddValue("AD_VIEW_COUNT", SingletonObject<DataManager>.Instance.UserData.AD_VIEW_COUNT + 1);

        SingletonGameObject<FirebaseManager>.Instance.AddPacket(packet);
    }
    /// <summary>
    /// 선택 이벤트만 진행시키는 요청
    /// </summary>
    /// <param name="_data"></param>
    /// <param name="_callback"></param>
    public void ReqChoice(SELECT_DATA _data, Action _callback)
    {
        // During the tutorial nothing is written, and the callback runs synchronously.
        if(SingletonGameObject<TutorialManager>.Instance.IsTutorial())
        {
            _callback.Invoke();

            return;
        }

        MAIL_DATA newMail = null;

        // A non-zero ITEM_CODE attaches one of that item through a Shop mail.
        if (0 != _data.ITEM_CODE)
        {
            ITEM_DATA rewardData = new ITEM_DATA();
            rewardData.ITEM_CODE = _data.ITEM_CODE;
            rewardData.QTY = 1;

            newMail = new MAIL_DATA();
            newMail.MAIL_ID = GetCurrentUTCTime().ToString();
            newMail.TYPE = (int)kMAIL_TYPE.Shop;
            newMail.REWARD = new List<ITEM_DATA>();
            newMail.REWARD.Add(rewardData);
        }

        // The palace grade is computed before the write and stored both on the server and in
        // FOLLOWING. ReqFinishedTodo later reads it to pick the assess counter.
        int enterThePalaceGrade = SingletonObject<DataManager>.Instance.GetEnterThePalaceGrade(_data.INDEX);
        FOLLOWING_DATA followingData = SingletonObject<DataManager>.Instance.UserData.FOLLOWING;

        FBUpdateDBPacket packet = new FBUpdateDBPacket(ResError, () =>
        {
            followingData.ENTER_THE_PALACE = enterThePalaceGrade;
            followingData.CHOICE.Add(_data.SELECT_CODE);
            // The rewards are only added to FOLLOWING here. They reach the real statuses and items
            // when ReqFinishedTodo applies and clears FOLLOWING.
            SingletonObject<DataManager>.Instance.AddFollowingRewardQTY(_data.STATUS_TYPE_1, _data.STATUS_VALUE_1);
            SingletonObject<DataManager>.Instance.AddFollowingRewardQTY(_data.STATUS_TYPE_2, _data.STATUS_VALUE_2);
            SingletonObject<DataManager>.Instance.AddFollowingRewardQTY(_data.TARGET, _data.VALUE);
            SingletonObject<DataManager>.Instance.AddMail(newMail);
            
            _callback();
        });

        packet.AddPath(Constants.kROOT_USERS);
        packet.AddPathForUUID();
        packet.AddValue("FOLLOWING/CHOICE/" + _data.SELECT_CODE, GetCurrentUTCTime());
        packet.AddValue("FOLLOWING/ENTER_THE_PALACE", enterThePalaceGrade);
        
        // Each non-zero type writes its pending amount plus the new value: pending 2 plus a value
        // of 3 stores 5 under FOLLOWING/REWARD/<type>.
        if (_data.STATUS_TYPE_1 != 0)
        {
            int count = SingletonObject<DataManager>.Instance.GetFollowingRewardQTY(_data.STATUS_TYPE_1);
            packet.AddValue("FOLLOWING/REWARD/" + _data.STATUS_TYPE_1, count + _data.STATUS_VALUE_1);
        }

        if (_data.STATUS_TYPE_2 != 0)
        {
            int count = SingletonObject<DataManager>.Instance.GetFollowingRewardQTY(_data.STATUS_TYPE_2);
            packet.AddValue("FOLLOWING/REWARD/" + _data.STATUS_TYPE_2, count + _data.STATUS_VALUE_2);
        }

        if (_data.TARGET != 0)
        {
            int count = SingletonObject<DataManager>.Instance.GetFollowingRewardQTY(_data.TARGET);
            packet.AddValue("FOLLOWING/REWARD/" + _data.TARGET, count + _data.VALUE);
        }
        
        AddMailToPacket(packet, newMail);

        SingletonGameObject<FirebaseManager>.Instance.AddPacket(packet);
    }
    /// <summary>
    /// 현재 에피소드의 진행 상황을 요청.
    /// </summary>
    /// <param name="_scriptIndex"></param>
    public void ReqSaveCurrentEpisode(int _scriptIndex, int _eventType, int _endingType, int _index)
    {
        // Saves the current script position under FOLLOWING. The callback copies the same four
        // values into the local FOLLOWING.
        FBUpdateDBPacket packet = new FBUpdateDBPacket(ResError, () => 
        {
            FOLLOWING_DATA data = SingletonObject<DataManager>.Instance.UserData.FOLLOWING;

            data.SCRIPT_INDEX = _scriptIndex;
            data.EVENT_TYPE = _eventType;
            data.ENDING_TYPE = _endingType;
            data.INDEX = _index;
        });

        packet.AddPath(Constants.kROOT_USERS);
        packet.AddPathForUUID();
        packet.AddPath("FOLLOWING");
        packet.AddValue("SCRIPT_INDEX", _scriptIndex);
        packet.AddValue("EVENT_TYPE", _eventType);
        packet.AddValue("ENDING_TYPE", _endingType);
        packet.AddValue("INDEX", _index);

        // Pending rewards are rewritten with their current absolute quantities, so the saved
        // FOLLOWING node holds the complete reward state.
        foreach (ITEM_DATA data in SingletonObject<DataManager>.Instance.UserData.FOLLOWING.REWARD)
        {
            packet.AddValue("REWARD/" + data.ITEM_CODE, data.QTY);
        }

        SingletonGameObject<FirebaseManager>.Instance.AddPacket(packet);
    }
    /// <summary>
    /// 염색 아이템 획득 시
    /// </summary>
    /// <param name="_itemCode"></param>
    public void ReqDyeing(int _itemCode, Action _callback)
    {
        // One dyeing ticket is spent. The dyed item is recorded under DYEING/<code> with the
        // current time, and locally as a new entry with that item code.
        int count = SingletonObject<DataManager>.Instance.GetItemCount(Constants.kITEM_DYEING_TICKET);

        FBUpdateDBPacket packet = new FBUpdateDBPacket(ResError, () =>
        {
            INDEX_DT_DATA data = new INDEX_DT_DATA();
            data.ITEM_CODE = _itemCode;

            SingletonObject<DataManager>.Instance.UserData.DYEING.Add(data);
            SingletonObject<DataManager>.Instance.UseItem(Constants.kITEM_DYEING_TICKET, 1);

            _callback();
        });

        packet.AddPath(Constants.kROOT_USERS);
        packet.AddPathForUUID();
        packet.AddValue("ITEM/" + Constants.kITEM_DYEING_TICKET, count - 1);
        packet.AddValue("DYEING/" + _itemCode, GetCurrentUTCTime());

        SingletonGameObject<FirebaseManager>.Instance.AddPacket(packet);
    }
    /// <summary>
    /// NPC 힌트 아이템 사용 시
    /// </summary>
    /// <param name="_callback"></param>
    public void ReqUseCharHint(Action _callback)
    {
        // Sets USE_CHAR_HINT to 1 while spending one hint. ReqFinishedTodo and ReqFinishedEnding
        // set it back to 0.
        int count = SingletonObject<DataManager>.Instance.GetItemCount(Constants.kITEM_HINT);

        FBUpdateDBPacket packet = new FBUpdateDBPacket(ResError, () =>
        {
            SingletonObject<DataManager>.Instance.UseItem(Constants.kITEM_HINT, 1);
            SingletonObject<DataManager>.Instance.UserData.USE_CHAR_HINT = 1;

            _callback();
        });

        packet.AddPath(Constants.kROOT_USERS);
        packet.AddPathForUUID();
        packet.AddValue("ITEM/" + Constants.kITEM_HINT, count - 1);
        packet.AddValue("USE_CHAR_HINT", 1);

        SingletonGameObject<FirebaseManager>.Instance.AddPacket(packet);
    }
    /// <summary>
    /// 우편함 목록을 요청한다.
    /// </summary>
    private void ReqGetMailList()
    {
        // Reloads the user's whole MAIL node. The local list is cleared and parsed again, then
        // expired mail is removed on the server and locally before the UI is told.
        FBGetDBPacket packet = new FBGetDBPacket(ResError, (_json) =>
        {
            SingletonObject<DataManager>.Instance.UserData.MAIL.Clear();
            SingletonObject<DataManager>.Instance.ParseToMail(SingletonObject<DataManager>.Instance.UserData.MAIL, SimpleJSON.JSON.Parse(_json));
            // 만료된 우편 삭제.
            ReqCleanMail(() => 
            {
                SingletonObject<DataManager>.Instance.CleanMail();

                if (SingletonGameObject<GameManager>.Instance.IsActive<UIMail>())
                {
                    SingletonGameObject<GameManager>.Instance.Notify<UIMail>(UIMail.kNOTIFY.Refresh);
                }

                // The lobby is always told to check for new mail, while the mail screen is
                // refreshed only when it is active.
                SingletonGameObject<GameManager>.Instance.Notify<UILobby>(UILobby.kNOTIFY.CheckNewMail);
            });
        });

        packet.AddPath(Constants.kROOT_USERS);
        packet.AddPathForUUID();
        packet.AddPath("MAIL");

        SingletonGameObject<FirebaseManager>.Instance.AddPacket(packet);
    }
    /// <summary>
    /// 공유하기 아이템 획득
    /// </summary>
    /// <param name="_endingCode"></param>
    /// <param name="_callback"></param>
    public void ReqSharedIllustration(int _endingCode, Action _callback)
    {
        // The share reward is read from the IValue table. It is granted directly as cash, and the
        // ending is recorded under SHARED_ILLUSTRATION.
        int count = SingletonObject<DataManager>.Instance.GetItemCount(Constants.kITEM_CASH);
        int reward = SingletonObject<DataManager>.Instance.GetIValue(Constants.kIVALUE_SHARED_ILLUSTRATION);

        FBUpdateDBPacket packet = new FBUpdateDBPacket(ResError, () =>
        {
            SingletonObject<DataManager>.Instance.AddSharedIllu(_endingCode);
            SingletonObject<DataManager>.Instance.AddItem(Constants.kITEM_CASH, reward);

            SingletonGameObject<GameManager>.Instance.Notify<UIAsset>(UIAsset.kNOTIFY.UpdateCash);
            _callback.Invoke();
        });

        packet.AddPath(Constants.kROOT_USERS);
        packet.AddPathForUUID();
        packet.AddValue("SHARED_ILLUSTRATION/" + _endingCode, GetCurrentUTCTime());
        packet.AddValue("ITEM/" + Constants.kITEM_CASH, count + reward);

        SingletonGameObject<FirebaseManager>.Instance.AddPacket(packet);
    }

    #region Response
    /// <summary>
    /// 에러 콜백
    /// </summary>
    /// <param name="_error">에러 메시지</param>
    private void ResError(string _error)
    {
        if(string.IsNullOrEmpty(_error))
        {
            return;
        }
    }
    /// <summary>
    /// 코드 번호로 쿠폰 정보를 획득할 때
    /// </summary>
    /// <param name="_couponCode"></param>
    /// <param name="_data"></param>
    private void ResGetCouponData(string _couponCode, COUPON_DATA _data)
    {
        long epoch = SingletonObject<NetworkManager>.Instance.GetCurrentUTCTime();

        // Checks run in order: time window, then prior use, then coupon type. Each failure shows
        // its own toast and stops.
        if (!SingletonObject<UtilManager>.Instance.IsValidTime(_data.STDT, epoch, _data.EDDT))
        {
            SingletonGameObject<PoolManager>.Instance.Pop<UIToast>().Show(900024);
            return;
        }

        if (SingletonObject<DataManager>.Instance.HasUsedCoupon(_couponCode, _data))
        {
            SingletonGameObject<PoolManager>.Instance.Pop<UIToast>().Show(900028);
            return;
        }

        // A non-zero type is a one-time coupon. A non-empty UUID on it means it has already been
        // claimed, so it is refused.
        if (0 != _data.TYPE)
        {
            if (!string.IsNullOrEmpty(_data.UUID))
            {
                SingletonGameObject<PoolManager>.Instance.Pop<UIToast>().Show(900025);
                return;
            }

            SingletonObject<NetworkManager>.Instance.ReqUseCouponTypeNotZero(_couponCode, _data);
        }
        else
        {
            SingletonObject<NetworkManager>.Instance.ReqUseCouponTypeZero(_couponCode, _data);
        }
    }
    /// <summary>
    /// 트래커를 등록한다.
    /// </summary>
    /// <param name="_deregist"></param>
    public void RegistTracker(bool _deregist)
    {
        // Adds the four database listeners, or removes them when _deregist is true. ReqGetAll
        // calls it with false after user data has loaded.
        StringBuilder sb = new StringBuilder();
        
        sb.Append(Constants.kROOT_USERS);
        sb.Append("/");
        sb.Append(SingletonGameObject<FirebaseManager>.Instance.GetUUID());
        sb.Append("/MAIL");

        if (_deregist)
        {
            // A ChildRemoved listener on MAIL, so mail deletions from ReqRemoveMail or
            // ReqCleanMail reach TrackerOfRemovedMail.
            FirebaseDatabase.DefaultInstance.GetReference(sb.ToString()).ChildRemoved -= TrackerOfRemovedMail;
        }
        else
        {
            FirebaseDatabase.DefaultInstance.GetReference(sb.ToString()).ChildRemoved += TrackerOfRemovedMail;
        }

        // The builder is passed to ExtensionManager.Clear before the next path is appended, so one
        // builder serves all four paths.
        ExtensionManager.Clear(sb);

        sb.Append(Constants.kROOT_USERS);
        sb.Append("/");
        sb.Append(SingletonGameObject<FirebaseManager>.Instance.GetUUID());
        sb.Append("/PAYLOAD");

        if (_deregist)
        {
            FirebaseDatabase.DefaultInstance.GetReference(sb.ToString()).ChildChanged -= TrackerOfChangePayload;
        }
        else
        {
            // PAYLOAD changes reach TrackerOfChangePayload, which keeps DataManager.Payload
            // current.
            FirebaseDatabase.DefaultInstance.GetReference(sb.ToString()).ChildChanged += TrackerOfChangePayload;
        }

        ExtensionManager.Clear(sb);

        sb.Append(Constants.kROOT_USERS);
        sb.Append("/");
        sb.Append(SingletonGameObject<FirebaseManager>.Instance.GetUUID());
        sb.Append("/NEW_MAIL");

        if (_deregist)
        {
            FirebaseDatabase.DefaultInstance.GetReference(sb.ToString()).ValueChanged -= TrackerOfNewMail;
        }
        else
        {
            // NEW_MAIL value changes reach TrackerOfNewMail, which reloads the mail list when the
            // value is 1.
            FirebaseDatabase.DefaultInstance.GetReference(sb.ToString()).ValueChanged += TrackerOfNewMail;
        }

        ExtensionManager.Clear(sb);

        // The loud-speaker path is a global root, not a path under this user's UUID.
        sb.Append(Constants.kROOT_LOUD_SPEAKER);

        if (_deregist)
        {
            FirebaseDatabase.DefaultInstance.GetReference(sb.ToString()).ValueChanged -= TrackerOfAddedLoudSpeaker;
        }
        else
        {
            FirebaseDatabase.DefaultInstance.GetReference(sb.ToString()).ValueChanged += TrackerOfAddedLoudSpeaker;
        }
    }
    /// <summary>
    /// 삭제된 우편을 추적한다.
    /// </summary>
    /// <param name="_sender"></param>
    /// <param name="_args"></param>
    private void TrackerOfRemovedMail(object _sender, ChildChangedEventArgs _args)
    {
        // Any database error in a listener shows the restart popup and skips the event.
        if(_args.DatabaseError != null)
        {
            ErrorToCrash();
            return;
        }

        // The removed child's JSON is parsed into a MAIL_DATA and removed locally. An open mail
        // popup is closed before the mail screen refreshes.
        MAIL_DATA newData = JsonUtility.FromJson<MAIL_DATA>(_args.Snapshot.GetRawJsonValue());
        SingletonObject<DataManager>.Instance.RemoveMail(newData);

        if (SingletonGameObject<GameManager>.Instance.IsActive<UIMailPopup>())
        {
            SingletonGameObject<GameManager>.Instance.Pop<UIMailPopup>();
        }

        SingletonGameObject<GameManager>.Instance.Notify<UIMail>(UIMail.kNOTIFY.Refresh);
    }
    /// <summary>
    /// Copies the changed PAYLOAD child's raw JSON into DataManager.Payload.
    /// CheckIncompletePurchase and ReqPurchase read that value.
    /// </summary>
    private void TrackerOfChangePayload(object _sender, ChildChangedEventArgs _args)
    {
        if(_args.DatabaseError != null)
        {
            ErrorToCrash();
            return;
        }

        SingletonObject<DataManager>.Instance.Payload = _args.Snapshot.GetRawJsonValue();
    }
    /// <summary>
    /// 새로운 우편을 추적한다.
    /// </summary>
    /// <param name="_sender"></param>
    /// <param name="_args"></param>
    private void TrackerOfNewMail(object _sender, ValueChangedEventArgs _args)
    {
        if(_args.DatabaseError != null)
        {
            ErrorToCrash();
            return;
        }
        
        // A missing snapshot or empty value is ignored.
        if(_args.Snapshot == null)
        {
            return;
        }
        
        string rawJson = _args.Snapshot.GetRawJsonValue();

        if(string.IsNullOrEmpty(rawJson))
        {
            return;
        }
        
        int key = 0;

        // Only an integer value of exactly 1 triggers a reload. Values such as "0" or non-numeric
        // text are ignored.
        if(int.TryParse(rawJson, out key))
        {
            if(key != 1)
            {
                return;
            }
            
            ReqGetMailList();
        }
    }
    /// <summary>
    /// 확성기를 추적한다.
    /// </summary>
    /// <param name="_sender"></param>
    /// <param name="_args"></param>
    private void TrackerOfAddedLoudSpeaker(object _sender, ValueChangedEventArgs _args)
    {
        if(_args.DatabaseError != null)
        {
            ErrorToCrash();
            return;
        }
        
        string rawJson = _args.Snapshot.GetRawJsonValue();

        if(string.IsNullOrEmpty(rawJson))
        {
            return;
        }
        
        LOUD_SPEAKER_DATA newData = JsonUtility.FromJson<LOUD_SPEAKER_DATA>(rawJson);

        // A message is dropped when GetDifferentSec from UserData.DT to the message's DT is
        // positive. CheckMailServer filters server mail ids with the same comparison.
        if (SingletonObject<UtilManager>.Instance.GetDifferentSec(SingletonObject<DataManager>.Instance.UserData.DT, newData.DT) > 0)
        {
            return;
        }

        SingletonObject<DataManager>.Instance.AddLoudSpeaker(newData);
    }
    /// <summary>
    /// 응답 정보를 받는데 실패했을 때
    /// </summary>
    private void ResTimeOut()
    {
        // 인터넷 연결 오류.
        UIPopup popup = SingletonGameObject<GameManager>.Instance.GetObject<UIPopup>();
        // The popup has no cancel button, and its confirm button restarts the game through the
        // Initialization object found by tag.
        popup.UpdateUI(900015);
        popup.UpdateCancelBtn(false, null, 0);
        popup.UpdateConfirmBtn(true, () =>
        {
            Initialization initialization = SingletonObject<UtilManager>.Instance.FindObject<Initialization>(kTAG.Initialization.ToString());
            initialization.RestartGame();
        }, Constants.kTEXT_CONFIRM);
        popup.Show();
    }
    /// <summary>
    /// 에러 콜백
    /// </summary>
    private void ResError()
    {
        // Routes a failed packet to the same restart popup used for timeouts.
        ErrorToCrash();
    }
    /// <summary>
    /// 에러 메시지가 비어있지 않을 때
    /// </summary>
    /// <param name="_error"></param>
    /// <returns></returns>
    private bool IsError(string _error)
    {
        // An empty message means no error. A non-empty one hides the progress UI and returns true,
        // and each caller then decides whether to show the popup or turn off auto login.
        if(string.IsNullOrEmpty(_error))
        {
            return false;
        }

        SingletonGameObject<GameManager>.Instance.Hide<UINetworkProgress>();
        
        return true;
    }
    /// <summary>
    /// 에러가 발생했을 때
    /// </summary>
    private void ErrorToCrash()
    {
        // Every error path ends in the same restart popup as a timeout.
        ResTimeOut();
    }
    /// <summary>
    /// 서버데이터에 있는 우편 정보가 혹시 누락된 게 있는지 확인.
    /// </summary>
    /// <returns></returns>
    private bool CheckMailServer()
    {
        // Server-wide mail comes from ServerData. A null list means there is nothing to copy, and
        // ReqGetAll goes on to notify the title screen itself.
        List<MAIL_DATA> serverList = SingletonObject<DataManager>.Instance.ServerData.MAIL;

        if(serverList == null)
        {
            return false;
        }
        
        long myDT = SingletonObject<DataManager>.Instance.UserData.DT;
        FBUpdateDBPacket packet = null;
        List<MAIL_DATA> newMailList = new List<MAIL_DATA>();
        int count = serverList.Count;

        for (int i = 0; i < count; ++i)
        {
            MAIL_DATA data = serverList[i];

            // Only mails inside their time window at the current server-based time are considered.
            if (!SingletonObject<UtilManager>.Instance.IsValidTime(data.STDT, GetCurrentUTCTime(), data.EDDT))
            {
                continue;
            }

            // Server mail ids are parsed as epochs with long.Parse and compared with the user's
            // DT, so a non-numeric id throws.
            if (SingletonObject<UtilManager>.Instance.GetDifferentSec(myDT, long.Parse(data.MAIL_ID)) > 0)
            {
                continue;
            }

            if (packet == null)
            {
                // The packet is created for the first qualifying mail. Its callback adds every
                // collected mail locally and only then sends GetAllComplete.
                packet = new FBUpdateDBPacket(ResError, () =>
                {
                    int newMailCount = newMailList.Count;

                    for (int newMailIndex = 0; newMailIndex < newMailCount; ++newMailIndex)
                    {
                        SingletonObject<DataManager>.Instance.AddMail(newMailList[newMailIndex]);
                    }

                    SingletonGameObject<GameManager>.Instance.Notify<UITitle>(UITitle.kNOTIFY.GetAllComplete);
                });

                packet.AddPath(Constants.kROOT_USERS);
                packet.AddPathForUUID();
            }

            // Each server mail is written under the user's MAIL with its own id and also kept for
            // the local add.
            AddMailToPacket(packet, data);
            newMailList.Add(data);
        }

        if(packet == null)
        {
            return false;
        }

        SingletonGameObject<FirebaseManager>.Instance.AddPacket(packet);
        
        return true;
    }
    #endregion
    /// <summary>
    /// 현재 UTC 시간을 확인한다.
    /// </summary>
    /// <returns></returns>
    public long GetCurrentUTCTime()
    {
        // The tick counts seconds since ReqGetServerTime cleared it. With ServerTime T and a tick
        // of 12.5, the result is T advanced 12.5 seconds and turned back into an epoch by
        // ParseToEpoch.
        float second = SingletonGameObject<GameManager>.Instance.GetTick();
        
        return SingletonObject<UtilManager>.Instance.ParseToLocalTime(ServerTime).AddSeconds(second).ParseToEpoch();
    }
    /// <summary>
    /// Turns the 16 random bytes of a new Guid into Base64, giving a 24-character string that ends
    /// in "==".
    /// </summary>
    private string GetRandomPayload()
    {
        byte[] guid = System.Guid.NewGuid().ToByteArray();

        return System.Convert.ToBase64String(guid);
    }
}
