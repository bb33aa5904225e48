/*
 * Shows the saved conversation as a scrollable list. UpdateUI pops one pooled UITalkLogSlot per
 * entry, newest first, and SortList then stacks them upward from a fixed base using each slot's
 * row height. DisposeObject hands every slot back to the pool, and escape pops this layer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Bratara;

public sealed class UITalkLog : H5Layer
{
    [SerializeField]
    private UIScrollView m_ScrollView;

    [SerializeField]
    private float kINTERVAL_HEIGHT = 20f;

    List<UITalkLogSlot> m_List = new List<UITalkLogSlot>();

    public override void DisposeObject()
    {
        for (int i = 0, imax = m_List.Count; i < imax; i++)
        {
            m_List[i].DisposeObject();
        }

        m_List.Clear();
    }

    public override void Initialization()
    {
        base.Initialization();
        EscapeEvent = true;
    }

    public override void OnEscapeEvent()
    {
        SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);
        SingletonGameObject<GameManager>.Instance.Pop<UITalkLog>();
    }

    public void UpdateUI(IList<TALK_LOG_DATA> _logList)
    {
        int Len = _logList.Count;
        // Walks the log backwards so m_List holds the newest entry at index 0; entries A, B, C
        // become C, B, A.
        for (int i = Len - 1; 0 <= i; i--)
        {
            TALK_LOG_DATA data = _logList[i];
            UITalkLogSlot log = SingletonGameObject<PoolManager>.Instance.Pop<UITalkLogSlot>(m_ScrollView.transform);
            log.UpdateUI(data.CHAR_INDEX, data.TALK);
            m_List.Add(log);
        }

        StartCoroutine(SortList());
    }

    private IEnumerator SortList()
    {
        // Placement waits one frame after the slots were filled with text.
        yield return null;

        float fixedY = 0f;
        int len = m_List.Count;
        for (int i = 0; i < len; i++)
        {
            UITalkLogSlot slot = m_List[i];
            // Each slot sits at -400 plus the heights of the slots before it. With heights 100 and
            // 80, the first three land at -400, -300 and -220, so older lines rise higher.
            slot.CacheTransform.localPosition = new Vector3(0f, -400f + fixedY);
            slot.Show();
            // Must run before GetHeight, which reads the collider size set here.
            slot.UpdateCollider(kINTERVAL_HEIGHT);
            fixedY += slot.GetHeight();
        }

        m_ScrollView.ResetPosition();
    }
}
