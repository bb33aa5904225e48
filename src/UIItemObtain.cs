/*
 * Popup announcing an obtained item. It pops a pooled UIItemSlot onto itself, places it above the
 * labels and fills the name, notice and description texts. There are three ways to fill it: from
 * item data with a tip text, from an item code with free text and a callback, and for an ending,
 * which adds an ending button and restarts the game on escape. Escape runs the stored action and
 * then pops the popup; disposal returns the slot to the pool.
 */
using Bratara;
using UnityEngine;

public sealed class UIItemObtain : H5Layer
{
    [SerializeField] private UILabel m_LabelOfItemName = default;
    [SerializeField] private UILabel m_LabelOfItemNotice = default;
    [SerializeField] private UILabel m_LabelOfDesc = default;
    [SerializeField] private GameObject m_RootOfEndingBtn = default;
    [SerializeField] private UILabel m_LabelOfEndingName = default;

    private UIItemSlot m_ItemSlot = default;

    private System.Action m_Action = default;

    public override void DisposeObject()
    {
        m_Action = null;

        m_ItemSlot.DisposeObject();
        m_ItemSlot = null;
    }

    public override void Initialization()
    {
        base.Initialization();

        EscapeEvent = true;
        m_RootOfEndingBtn.SetActive(false);
        SingletonGameObject<SoundManager>.Instance.PlayEffect(kBUNDLE.Sound.ToString(), "Sound09_StatusUP");
    }

    public override void OnEscapeEvent()
    {
        if (m_Action != null) m_Action();

        SingletonGameObject<GameManager>.Instance.Pop<UIItemObtain>();
    }

    /// <summary>
    /// Leaves m_Action as it was, so escape only pops the popup unless an earlier call set an
    /// action. The slot shows the data's quantity.
    /// </summary>
    public void UpdateUI(ITEM_DATA _data, int _tipTextCode)
    {
        m_ItemSlot = SingletonGameObject<PoolManager>.Instance.Pop<UIItemSlot>(CacheTransform);
        m_ItemSlot.UpdateUI(_data, false);
        m_ItemSlot.CacheTransform.localPosition = new Vector3(0f, 150f);

        m_LabelOfItemName.text = SingletonGameObject<TextManager>.Instance.GetText(_data.ITEM_CODE);
        m_LabelOfDesc.text = SingletonGameObject<TextManager>.Instance.GetText(_tipTextCode);
        m_LabelOfItemNotice.text = SingletonGameObject<TextManager>.Instance.GetText(900049);
    }

    public void UpdateUI(int _itemCode, string _text, System.Action _callback)
    {
        m_Action = _callback;

        m_ItemSlot = SingletonGameObject<PoolManager>.Instance.Pop<UIItemSlot>(CacheTransform);
        // Quantity 1 with the only-one flag, so the slot hides its quantity label.
        m_ItemSlot.UpdateUI(_itemCode, 1, true);
        m_ItemSlot.CacheTransform.localPosition = new Vector3(0f, 150f);

        m_LabelOfItemName.text = SingletonGameObject<TextManager>.Instance.GetText(_itemCode);
        m_LabelOfDesc.text = _text;
        m_LabelOfItemNotice.text = SingletonGameObject<TextManager>.Instance.GetText(900049);
    }

    public void UpdateEndingUI(int _itemCode)
    {
        m_Action = OnBtnConfirmEnding;

        m_RootOfEndingBtn.SetActive(true);
        m_ItemSlot = SingletonGameObject<PoolManager>.Instance.Pop<UIItemSlot>(CacheTransform);
        m_ItemSlot.UpdateUI(_itemCode, 1, true);
        m_ItemSlot.CacheTransform.localPosition = new Vector3(0f, 150f);

        // The ending texts are derived from the item code: code 123 gives description code 1230
        // and name code 1231.
        var endNameCode = _itemCode * 10 + 1;
        var endDescCode = _itemCode * 10;

        m_LabelOfItemName.text = SingletonGameObject<TextManager>.Instance.GetText(_itemCode);
        m_LabelOfDesc.text = SingletonGameObject<TextManager>.Instance.GetText(endDescCode);
        m_LabelOfItemNotice.text = SingletonGameObject<TextManager>.Instance.GetText(900063);
        m_LabelOfEndingName.text = SingletonGameObject<TextManager>.Instance.GetText(endNameCode);
    }

    public void OnBtnConfirmEnding()
    {
        // Finds the Initialization object by its tag and restarts the game through it.
        var init = SingletonObject<UtilManager>.Instance.FindObject<Initialization>(kTAG.Initialization.ToString());
        init.RestartGame();
    }
}
