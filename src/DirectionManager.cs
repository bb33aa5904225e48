/*
 * Picks and starts the scripted scene for the current moment. Most Play methods check a condition
 * from DataManager, such as the date, the time of day, or a lookup that may return null. They
 * return false so the caller can try another option, or return true at once after scheduling work.
 * The scene itself starts later inside SpriteManager.BeginFade's callback, and only when that
 * callback receives true. Some methods first show a UILobbyCharacter tutorial message (9002, 9007,
 * 9020) and start the fade from its completion callback, so a true return means the work was
 * queued, not finished.
 */
using UnityEngine;
using Bratara;

public sealed class DirectionManager : Bratara.SingletonGameObject<DirectionManager>
{
    /// <summary>
    /// This class keeps no fields, so there is nothing to release.
    /// </summary>
    override public void DisposeObject()
    {
    }

	/// <summary>
	/// Returns false when there is nothing to follow up, either because FOLLOWING is null or
	/// because its INDEX is zero. The fade callback captures the local reference, so the same
	/// FOLLOWING_DATA object is played even if UserData.FOLLOWING is reassigned before the fade
	/// finishes.
	/// </summary>
	public bool PlayFollowingData()
    {
        var followingData = SingletonObject<DataManager>.Instance.UserData.FOLLOWING;
        if(followingData == null)
        {
            return false;
        }

        if(followingData.INDEX == 0)
        {
            return false;
        }

        SingletonObject<SpriteManager>.Instance.BeginFade((_fadeOut) => {
            if (!_fadeOut) return;

            SingletonGameObject<ScriptManager>.Instance.PlayFollowingData(followingData);
        });

        return true;
    }

	/// <summary>
	/// Requires both Sunday and morning. Unlike the other Play methods, it pushes UILetter
	/// directly, without a fade.
	/// </summary>
	public bool PlaySundayMorning()
	{
		var date = SingletonObject<DataManager>.Instance.Date;
		if (!date.IsSunday()){ return false; }
		if (date.TIME != (int)kDAY_OF_TIME.Morning){ return false; }

        SingletonGameObject<GameManager>.Instance.Push<UILetter>(Constants.kPREFAB_UI_LETTER);
        return true;
	}

	/// <summary>
	/// The main direction data is looked up now, before the fade, so a null result returns false
	/// without starting any fade.
	/// </summary>
	public bool PlayMainEvent()
	{
        var data = SingletonObject<DataManager>.Instance.GetMainDirectionData();
        if(data == null)
        {
            return false;
        }

        SingletonObject<SpriteManager>.Instance.BeginFade((_fade) => {
            if (!_fade) return;

            SingletonGameObject<ScriptManager>.Instance.PlayMainEvent(data);
        });

        return true;
	}

    /// <summary>
    /// Weekday mornings show tutorial 9002 first, and the fade starts only after it completes. Date
    /// is read again inside the callback, so PlayAcademy gets the day held at that later time.
    /// </summary>
    public bool PlayWeekMorning()
    {
        var date = SingletonObject<DataManager>.Instance.Date;
        if (!date.IsWeekday()) { return false; }
        if (date.TIME != (int)kDAY_OF_TIME.Morning) { return false; }

        var ui = SingletonGameObject<GameManager>.Instance.GetObject<UILobbyCharacter>();
        ui.Show();
        ui.Notify(UILobbyCharacter.kNOTIFY.MoveToTutorial);

        ui.UpdateTutorial(9002, () => {
            SingletonObject<SpriteManager>.Instance.BeginFade((_fade) => {
                if (!_fade) return;

                ui.Hide();
                SingletonGameObject<ScriptManager>.Instance.PlayAcademy(SingletonObject<DataManager>.Instance.Date.DAY_OF_THE_WEEK);
            });
        });

        return true;
    }

	/// <summary>
	/// Checks only for the night time slot, on any day. The main direction lookup waits until
	/// message 9007 and the fade have finished, so this returns true even when no main event
	/// exists. In that case ReqFinishedTodo is sent with 0 and null, and the lobby is shown from
	/// its completion callback.
	/// </summary>
	public bool PlayGoodNight()
	{
		var date = SingletonObject<DataManager>.Instance.Date;
		if (date.TIME != (int)kDAY_OF_TIME.Night) { return false; }

        var ui = SingletonGameObject<GameManager>.Instance.GetObject<UILobbyCharacter>();
        ui.Show();
        ui.Notify(UILobbyCharacter.kNOTIFY.MoveToTutorial);
        ui.Notify(UILobbyCharacter.kNOTIFY.BlackTouchBG);

        ui.UpdateTutorial(9007, () => {
            SingletonObject<SpriteManager>.Instance.BeginFade((_fade) => {
                if (!_fade) return;

                ui.Hide();

                var data = SingletonObject<DataManager>.Instance.GetMainDirectionData();
                if (data == null)
                {
                    SingletonObject<NetworkManager>.Instance.ReqFinishedTodo(0, null, () => {
                        SingletonGameObject<GameManager>.Instance.Show<UILobby>();
                    });

                    return;
                }

                SingletonGameObject<ScriptManager>.Instance.PlayMainEvent(data);
            });
        });

        return true;
    }

    /// <summary>
    /// UIMap is popped inside the fade callback, once the screen is covered, and then the sub event
    /// starts. A null lookup leaves the map open and returns false.
    /// </summary>
    public bool PlaySubEvent(int _mainPlace, int _subPlace)
    {
		var data = SingletonObject<DataManager>.Instance.GetSubDirectionData(_mainPlace, _subPlace);
        if(data == null)
        {
            return false;
        }

        SingletonObject<SpriteManager>.Instance.BeginFade((_fade) => {
            if (!_fade) return;

            SingletonGameObject<GameManager>.Instance.Pop<UIMap>();
            SingletonGameObject<ScriptManager>.Instance.PlaySubEvent(data);
        });

        return true;
	}

    /// <summary>
    /// Follows the same flow as PlaySubEvent, but with event data and PlayEventTalk.
    /// </summary>
    public bool PlayEvent(int _mainPlace, int _subPlace)
    {
        var data = SingletonObject<DataManager>.Instance.GetEventDirectionData(_mainPlace, _subPlace);
        if (data == null)
        {
            return false;
        }

        SingletonObject<SpriteManager>.Instance.BeginFade((_fade) => {
            if (!_fade) return;

            SingletonGameObject<GameManager>.Instance.Pop<UIMap>();
            SingletonGameObject<ScriptManager>.Instance.PlayEventTalk(data);
        });

        return true;
    }

    /// <summary>
    /// The lobby is hidden, not popped, before the map is pushed; PlaySubEvent and PlayEvent pop
    /// UIMap again when an event starts.
    /// </summary>
    public void MoveToMap()
	{
		SingletonGameObject<GameManager>.Instance.Hide<UILobby>();
        SingletonGameObject<GameManager>.Instance.Push<UIMap>(Constants.kPREFAB_UI_MAP);
    }

    /// <summary>
    /// Runs only when DataManager.IsBoutique is true. After message 9020 it hides the character UI,
    /// tells UILobby to hide its UI and pushes UIBoutique, all without a fade.
    /// </summary>
    public bool ShowBoutique()
    {
        if (!SingletonObject<DataManager>.Instance.IsBoutique()) { return false; }

        var ui = SingletonGameObject<GameManager>.Instance.GetObject<UILobbyCharacter>();
        ui.Show();
        ui.Notify(UILobbyCharacter.kNOTIFY.BlackTouchBG);
        ui.Notify(UILobbyCharacter.kNOTIFY.MoveToTutorial);

        ui.UpdateTutorial(9020, () => {
            ui.Hide();

            SingletonGameObject<GameManager>.Instance.Notify<UILobby>(UILobby.kNOTIFY.HideUI);
            SingletonGameObject<GameManager>.Instance.Push<UIBoutique>(Constants.kPREFAB_UI_BOUTIQUE);
        });

        return true;
    }

    /// <summary>
    /// Picks a message code from the date's weekday and the saved UserData.DAY_OF_TIME, not
    /// Date.TIME. Saturday morning gives 9009 and Sunday morning gives 9011. Any other case, such
    /// as Saturday night or a weekday morning, gives 9001.
    /// </summary>
    int GetMessageCode()
	{
        var date = SingletonObject<DataManager>.Instance.Date;
        var day_of_time = SingletonObject<DataManager>.Instance.UserData.DAY_OF_TIME.Parse<kDAY_OF_TIME>();

        if (date.IsSaturday() && day_of_time == kDAY_OF_TIME.Morning)
        {
            return 9009;
        }

        if (date.IsSunday() && day_of_time == kDAY_OF_TIME.Morning)
        {
            return 9011;
        }

        return 9001;
    }
}
