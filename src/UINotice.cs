/*
 * Builds one slot per server notice inside a scroll view, then stacks the slots vertically as
 * their textures become available. Each slot asks for a new layout through Notify with
 * UpdateHeight, and every layout pass rebuilds all positions from the origin. Disposal tears down
 * every slot and then notifies the title layer that the notice screen has closed.
 */
using System.Collections.Generic;
using System;
using UnityEngine;


public class UINotice : Bratara.H5Layer
{
    public enum kNOTIFY : int
    {
        UpdateHeight,
    }

    // Serialize Fields..
    [SerializeField] private GameObject m_PrefabNoticeSlot = null;
    [SerializeField] private UILabel m_LabelExplain = null; /// 상단의 텍스트
    [SerializeField] private UIScrollView m_Scrollview = null;

    // Local Variables..
    /// <summary> 공지사항 슬롯들 </summary>
    private List<UINoticeSlot> m_ListSlot = new List<UINoticeSlot>();


    #region Override Methods..

    public override void DisposeObject()
    {
        for (int i = m_ListSlot.Count, j = 0; j < i; j++)
        {
            m_ListSlot[j].DisposeObject();
        }
        m_ListSlot.Clear();
        m_ListSlot = null;

        Bratara.SingletonGameObject<Bratara.GameManager>.Instance.Notify<UITitle>(UITitle.kNOTIFY.ExitNotice);
    }

    public override void Initialization()
    {
        base.Initialization();
        EscapeEvent = true;

        var list = Bratara.SingletonObject<DataManager>.Instance.ServerData.NOTICE;
        for (int i = list.Count, j = 0; j < i; j++)
        {
            GameObject obj = NGUITools.AddChild(m_Scrollview.gameObject, m_PrefabNoticeSlot);
            UINoticeSlot slot = obj.GetComponent<UINoticeSlot>();

            m_ListSlot.Add(slot);
            slot.UpdateUI(list[j]);
        }

        // Called after every slot has been added as a child, so the scroll view starts from its
        // initial position with the full content.
        m_Scrollview.ResetPosition();
    }

    public override void OnEscapeEvent()
    {
        Bratara.SingletonGameObject<Bratara.SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);
        Bratara.SingletonGameObject<Bratara.GameManager>.Instance.Pop<UINotice>();
    }

    public override void Notify(System.Enum _value)
    {
        kNOTIFY type = Bratara.ExtensionManager.Parse<kNOTIFY>(_value);
        switch (type)
        {
            case kNOTIFY.UpdateHeight: UpdateSlotHeight(); break;

            default: break;
        }
    }

    #endregion


    #region Methods..

    /// <summary> 공지사항 높이 재조정 </summary>
    private void UpdateSlotHeight()
    {
        // Each pass first returns every slot to the origin, then each ready slot pushes all later
        // slots down by its own texture height. Example: with heights 100 and 50, slot 0 stays at
        // 0, slot 1 moves to -100 and slot 2 to -150.
        int nSize = m_ListSlot.Count;
        for (int i = 0; i < nSize; i++)
        {
            m_ListSlot[i].CacheTransform.localPosition = Vector3.zero;
            m_ListSlot[i].name = i.ToString("00");
        }


        for (int i = 0; i < nSize; i++)
        {
            UINoticeSlot slot = m_ListSlot[i];

            int nTextureHeight = slot.GetTextureHeight();
            // Stopping at the first slot without a texture leaves that slot and all later ones
            // placed only by the heights above it. The next UpdateHeight, sent when another
            // download finishes, lays everything out again from scratch.
            if (nTextureHeight == 0)
            {
                // 텍스쳐가 없다면 요청중이므로 처리하지 않는다
                break;
            }

            // slot[i]이후의 slot들의 위치를 재설정
            for (int j = i + 1; j < nSize; j++)
            {
                m_ListSlot[j].CacheTransform.localPosition -= new Vector3(0.0f, nTextureHeight);
            }
        }
    }

    #endregion
}
