/*
 * Shows a burst of status-change effects for an item's attributes, then closes itself. UpdateUI
 * pulls one UIStatusEffect from the pool per nonzero status and stacks gains above and losses
 * below a center line. Update adds frame time until kANIMATION_TIME passes, then runs the stored
 * callback and pops this layer. DisposeObject returns the effects to the pool.
 */
using System;
using System.Collections.Generic;
using Bratara;
using UnityEngine;

public sealed class UIStatusDirection : H5Layer
{
    #region SerializeField

    /// <summary>
    /// Y of the first effect placed; later effects are offset from it by multiples of kCELL_HEIGHT.
    /// </summary>
    [SerializeField] private float kEFFECT_CENTER_POS = 50f;
    [SerializeField] private float kCELL_HEIGHT       = 90f;

    [SerializeField] private float kANIMATION_TIME = 1f;

    #endregion

    #region Variable

    private float m_fTime;

    private Action m_Callback;

    private List<UIStatusEffect> m_List = new List<UIStatusEffect>();

    #endregion

    #region Callback

    public override void DisposeObject()
    {
        m_Callback = null;

        for (int i = 0, max = m_List.Count; i < max; i++)
            m_List[i].DisposeObject();

        m_List.Clear();
    }

    public override void Initialization()
    {
        base.Initialization();

        EscapeEvent = false;
    }

    #endregion

    private void Update()
    {
        m_fTime += Time.deltaTime;

        // Waits until the accumulated time reaches kANIMATION_TIME; the callback fires before the
        // layer is popped.
        if (m_fTime < kANIMATION_TIME)
            return;

        if (m_Callback != null)
            m_Callback();

        GameManager.Instance.Pop<UIStatusDirection>();
    }

    public void UpdateUI(ITEM_ATTRIBUTE_DATA _data, Action _callback = null)
    {
        m_Callback = _callback;

        int plusCnt  = 0;
        int minusCnt = 0;

        // Steps through the enum from Intellect to Mental by incrementing, so it relies on those
        // statuses having contiguous values.
        for (kSTATUS i_status = kSTATUS.Intellect; i_status <= kSTATUS.Mental; i_status++)
        {
            int value = 0;
            switch (i_status)
            {
                case kSTATUS.Intellect   : value = _data.USE_ARI_INTELLECT;    break;
                case kSTATUS.Charm       : value = _data.USE_ARI_CHARM;        break;
                case kSTATUS.Sociality   : value = _data.USE_ARI_SOCIALITY;    break;
                case kSTATUS.Sensitivity : value = _data.USE_ARI_SENSITIVITY;  break;
                case kSTATUS.Mental      : value = _data.USE_ARI_MENTAL;       break;
            }

            if (value == 0)
                continue;

            // Outside script playback, a change that DataManager reports as not usable gets no
            // effect.
            if (!ScriptManager.Instance.IsPlay() && !DataManager.Instance.IsStatusItemUsable(i_status, value))
                continue;

            float posY = kEFFECT_CENTER_POS;

            // The first effect sits at the center whatever its sign, and later gains step up while
            // losses step down. With the defaults, +3, -2, +1 land at Y 50, -40 and 140.
            if (m_List.Count != 0)
            {
                if (value > 0) posY += ++plusCnt  * kCELL_HEIGHT;
                else           posY -= ++minusCnt * kCELL_HEIGHT;
            }

            UIStatusEffect effect = PoolManager.Instance.Pop<UIStatusEffect>(CacheTransform);
            effect.CacheTransform.localPosition = new Vector3(0f, posY);

            effect.UpdateUI((int) i_status, value);

            m_List.Add(effect);
        }
    }
}
