/*
 * A pooled album slot that shows one ending's illustration, puts a lock sprite over it while that
 * ending is not owned, and forwards taps on unlocked slots to the callback given by UpdateUI.
 */
using System;
using UnityEngine;
using Bratara;

public sealed class UIAlbumIllustSlot : H5Object
{
    [SerializeField]
    private UISprite m_SpriteOfIllust;
    [SerializeField]
    private UISprite m_SpriteOfLock;

    Action<int> m_Callback;

    int m_nEndingIndex;
    public override void DisposeObject()
    {
        SingletonGameObject<PoolManager>.Instance.Push<UIAlbumIllustSlot>(this.CacheGameObject);
    }

    public void UpdateUI(int _endingCode, Action<int> _callback)
    {
        m_nEndingIndex  = _endingCode;
        m_Callback      = _callback;

        SpriteManager.Instance.SetIllustrationUI(m_SpriteOfIllust, m_nEndingIndex);
        m_SpriteOfLock.enabled = !DataManager.Instance.HasEnding(m_nEndingIndex);
        Show();
    }

    public void OnBtn()
    {
        SoundManager.Instance.PlayEffect(kSOUND_EFFECT.Touch);
        // Locked slots still play the touch sound but never invoke the callback.
        if(m_SpriteOfLock.enabled) return;
        m_Callback(m_nEndingIndex);
    }
}
