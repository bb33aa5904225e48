/*
 * Drives the asset bar: a countdown of days, the weekday and time of day with a sun or moon icon,
 * and the cash total, plus an escape button and an event-shop tag that callers switch on. Callers
 * steer it through Notify with kNOTIFY values. Refresh and the two update values re-read the data
 * manager, and a change in cash spawns a pooled UIAssetDirection showing the difference. Show must
 * run before SetEscapeCallback, since it disables the escape button and clears the callback.
 */
using Bratara;
using UnityEngine;

public sealed class UIAsset : H5Layer
{
    public enum kNOTIFY { Refresh, UpdateDate, UpdateCash, PlayShowAnimation, PlayHideAnimation, 
                            EnableEscapeButton, DisableEscapeButton, ShowEventShopTag }

    private static readonly string kANIMATION_SHOW_UI = "ShowAssetUI";
    private static readonly string kANIMATION_HIDE_UI = "HideAssetUI";

    [SerializeField] private Animation m_Animation = default;
    [SerializeField] private UILabel   m_LabelOfDay = default;
    [SerializeField] private UILabel   m_LabelOfDayOfTheWeek = default;
    [SerializeField] private UILabel   m_LabelOfDayOfTime = default;
    [SerializeField] private UISprite  m_SpriteOfSun = default;
    [SerializeField] private UISprite  m_SpriteOfMoon = default;
    [SerializeField] private UILabel   m_LabelOfCash = default;
    [SerializeField] private GameObject m_RootOfEscape = default;
    [SerializeField] private GameObject m_RootOfEventShop = default;

    private bool m_bInit = default;

    /// <summary>
    /// Run by OnBtnEscape. Only SetEscapeCallback sets it and DisableEscapeButton clears it, while
    /// EnableEscapeButton only shows the button.
    /// </summary>
    private System.Action m_EscapeCallback = default;

    public override void DisposeObject() { }

    public override void Initialization()
    {
        base.Initialization();

        TopCheckable = false;
        Show();
    }

    public override void Show()
    {
        // Refresh runs before m_bInit is set, so on the first Show CheckValueChange returns early
        // and the cash label is only filled in; on later Shows the change indicator is active.
        Notify(kNOTIFY.Refresh);
        Notify(kNOTIFY.DisableEscapeButton);

        m_bInit = true;
        m_RootOfEventShop.SetActive(false);

        base.Show();
    }

    public override void Notify(System.Enum _value)
    {
        switch (_value.Parse<kNOTIFY>())
        {
            case kNOTIFY.Refresh: UpdateDate(); UpdateCash(); break;
            case kNOTIFY.UpdateDate: UpdateDate(); break;
            case kNOTIFY.UpdateCash: UpdateCash(); break;

            case kNOTIFY.PlayShowAnimation: m_Animation.CrossFade(kANIMATION_SHOW_UI); break;
            case kNOTIFY.PlayHideAnimation: m_Animation.CrossFade(kANIMATION_HIDE_UI); break;

            case kNOTIFY.EnableEscapeButton: m_RootOfEscape.SetActive(true); break;
            case kNOTIFY.DisableEscapeButton: m_EscapeCallback = null; m_RootOfEscape.SetActive(false); break;

            case kNOTIFY.ShowEventShopTag: m_RootOfEventShop.SetActive(true); break;
        }
    }
    
    private void UpdateDate()
    {
        var timePhase = string.Empty;
        // The time-of-day phase picks the label text and, below, whether the sun or the moon
        // shows. A value outside the four cases leaves the label empty.
        var dayOfTime = SingletonObject<DataManager>.Instance.UserData.DAY_OF_TIME.Parse<kDAY_OF_TIME>();

        switch (dayOfTime)
        {
            case kDAY_OF_TIME.Morning: timePhase = SingletonGameObject<TextManager>.Instance.GetText(940001); break;
            case kDAY_OF_TIME.Day: timePhase = SingletonGameObject<TextManager>.Instance.GetText(940002); break;
            case kDAY_OF_TIME.Afternoon: timePhase = SingletonGameObject<TextManager>.Instance.GetText(940003); break;
            case kDAY_OF_TIME.Night: timePhase = SingletonGameObject<TextManager>.Instance.GetText(940004); break;
        }

        var date = SingletonObject<DataManager>.Instance.Date;
        // The weekday text sits at an offset from a base code set by the date's weekday value, so
        // a weekday of 2 reads code 940007.
        var dayOfWeek = SingletonGameObject<TextManager>.Instance.GetText(940005 + date.DAY_OF_THE_WEEK);
        var dayText = SingletonGameObject<TextManager>.Instance.GetText(940000);

        // Shows the days remaining, as the ending day minus the elapsed day count.
        m_LabelOfDay.text = (Constants.kENDING_DAY - date.DAYS).ToString();
        m_LabelOfDayOfTheWeek.text = dayOfWeek;
        m_LabelOfDayOfTime.text = timePhase;

        // Morning and Day show the sun; Afternoon, Night and any other phase show the moon.
        var isMorning = dayOfTime == kDAY_OF_TIME.Morning || dayOfTime == kDAY_OF_TIME.Day ? true : false;
        m_SpriteOfSun.enabled = isMorning;
        m_SpriteOfMoon.enabled = !isMorning;
    }

    private void UpdateCash()
    {
        var cash = SingletonObject<DataManager>.Instance.GetItemCount(Constants.kITEM_CASH);
        // Must run before the label is overwritten, because CheckValueChange reads the previous
        // total back from the label text.
        CheckValueChange(Constants.kITEM_CASH, m_LabelOfCash, cash);

        m_LabelOfCash.text = cash.ToString();
    }

    public void OnBtnConfig()
    {
        SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);
        SingletonGameObject<GameManager>.Instance.Push<UIConfig>(Constants.kPREFAB_UI_CONFIG);
    }

    public void OnBtnBuyCash()
    {
        SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);
        SingletonGameObject<GameManager>.Instance.Push<UIShop>(Constants.kPREFAB_UI_SHOP);
    }

    public void OnBtnEscape()
    {
        if (m_EscapeCallback == null) return;

        SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);
        m_EscapeCallback();
    }

    /// <summary>
    /// Compares the number in the label with the new total and pops a UIAssetDirection on the
    /// label's transform carrying the difference. A label of 100 with a new total of 130 gives +30,
    /// and with 80 gives -20. Equal totals, or calls before the first Show, do nothing.
    /// </summary>
    private void CheckValueChange(int _itemCode, UILabel _before, int _afterQty)
    {
        if (m_bInit == false) return;

        var qty = int.Parse(_before.text);
        if (qty == _afterQty) return;

        var direction = SingletonGameObject<PoolManager>.Instance.Pop<UIAssetDirection>(_before.cachedTransform);
        direction.UpdateUI(_itemCode, _afterQty - qty);
    }

    public void SetEscapeCallback(System.Action _callback)
    {
        m_EscapeCallback = _callback;
    }
}
