/*
 * Item slot that shows an item icon fitted into a square cell and, unless it is marked as only
 * one, a quantity label. Clicks go to a callback given by the caller, along with the item data.
 * Slots come from the pool and return to it.
 */
using Bratara;
using UnityEngine;

public sealed class UIItemSlot : H5Object
{
    [SerializeField] private int kMAX_CELL_SIZE = 130;

    [SerializeField] private UISprite m_SpriteOfIcon = default;
    [SerializeField] private UISprite m_SpriteOfBlackOut = default;
    [SerializeField] private UILabel m_LabelOfQTY = default;

    private ITEM_DATA m_Data = default;

    private System.Action<ITEM_DATA> m_Action = default;
    
    private int m_nLimitedQty = default;

    private bool m_bOnlyOne = default;

    public override void DisposeObject()
    {
        m_Data = null;
        m_Action = null;
        SingletonGameObject<PoolManager>.Instance.Push<UIItemSlot>(new GameObject[] { CacheGameObject });
    }

    public void UpdateUI(ITEM_DATA _data, bool _onlyOne, System.Action<ITEM_DATA> _callback = null)
    {
        m_Data = _data;

        // A null item falls through to item code 0, which draws an empty slot.
        if (m_Data == null)
        {
            UpdateUI(0, 0, _onlyOne, _callback);
        }
        else
        {
            UpdateUI(m_Data.ITEM_CODE, m_Data.QTY, _onlyOne, _callback);
        }
    }

    /// <summary>
    /// This overload does not touch m_Data, so OnBtn passes whatever the data overload last stored.
    /// </summary>
    public void UpdateUI(int _itemCode, int _qty, bool _onlyOne, System.Action<ITEM_DATA> _callback = null)
    {
        m_bOnlyOne = _onlyOne;
        m_Action = _callback;

        // Each update clears the blackout overlay; callers that want it must set it afterwards.
        SetBlackOut(false);

        if (_itemCode == 0)
        {
            m_SpriteOfIcon.enabled = false;
            m_LabelOfQTY.enabled = false;
        }
        else
        {
            SingletonObject<SpriteManager>.Instance.SetItemIcon(m_SpriteOfIcon, _itemCode);
            // Scales the icon to fit a kMAX_CELL_SIZE square.
            SingletonObject<SpriteManager>.Instance.MakePixelPerfect(m_SpriteOfIcon, kMAX_CELL_SIZE, kMAX_CELL_SIZE);

            m_SpriteOfIcon.enabled = true;

            if (m_bOnlyOne)
            {
                m_LabelOfQTY.enabled = false;
            }
            else
            {
                m_LabelOfQTY.text = _qty.ToString();
                m_LabelOfQTY.enabled = true;
            }
        }

        Show();
    }

    public void OnBtn()
    {
        if (m_Action == null) return;

        // During the inventory tutorial, a click also advances the tutorial script before the
        // callback runs.
        if (SingletonGameObject<TutorialManager>.Instance.GetTutorialType() == TutorialManager.kTUTORIAL.Inventory)
        {
            SingletonGameObject<ScriptManager>.Instance.MoveToNext();
        }

        SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);
        m_Action(m_Data);
    }
    
    public void SetBlackOut(bool _active)
    {
        m_SpriteOfBlackOut.enabled = _active;
    }

    public ITEM_DATA GetItemData()
    {
        return m_Data;
    }
}
