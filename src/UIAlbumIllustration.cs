/*
 * Shows a character's two ending illustrations in an album layer and opens the illustration viewer
 * when one is chosen. UpdateUI gives the entry whose ILLUSTRATION is 1 to the friend slot and the
 * entry with 2 to the happy slot. Both slots report back to OnSelectedIllustration, which waits
 * for the fade-out before creating or reusing UIIllustration.
 */
using System.Collections.Generic;
using UnityEngine;
using Bratara;

public sealed class UIAlbumIllustration : H5Layer
{
    [SerializeField]
    private UIAlbumIllustSlot m_AlbumFriendIllust;
    [SerializeField]
    private UIAlbumIllustSlot m_AlbumHappyIllust;

    public override void DisposeObject()
    {
        Hide();
    }

    public override void Initialization()
    {
        base.Initialization();
        GameManager.Instance.Notify<UIAlbum>(UIAlbum.kNOTIFY.ShowPackageBtn);
        GameManager.Instance.Notify<UIAlbum>(UIAlbum.kNOTIFY.RefreshPackageBtn);
        Show();
    }

    public void UpdateUI(int _charIndex)
    {
        List<ENDING_DIRECTION_SEQ_DATA> arrayIllustData = SingletonObject<DataManager>.Instance.GetEndingIllustrationData(_charIndex);
        // Only the first entry with each ILLUSTRATION value is used; later duplicates are ignored.
        ENDING_DIRECTION_SEQ_DATA friendIllustData = arrayIllustData.Find(delegate(ENDING_DIRECTION_SEQ_DATA foundData){
            return foundData.ILLUSTRATION == 1;
        });

        ENDING_DIRECTION_SEQ_DATA happyIllustData = arrayIllustData.Find(delegate(ENDING_DIRECTION_SEQ_DATA foundData){
            return foundData.ILLUSTRATION == 2;
        });

        m_AlbumFriendIllust.UpdateUI(friendIllustData.INDEX, OnSelectedIllustration);
        m_AlbumHappyIllust.UpdateUI(happyIllustData.INDEX, OnSelectedIllustration);
    }

    public bool IsPop()
    {
        // Returns false in every case, after asking UIAlbum to hide its profile view.
        GameManager.Instance.Notify<UIAlbum>(UIAlbum.kNOTIFY.HideProfile);
        return false;
    }

    void OnSelectedIllustration(int _index)
    {
        SoundManager.Instance.PlayEffect(kSOUND_EFFECT.Touch);
        SpriteManager.Instance.BeginFade((_fadeOut)=> {
            // The fade callback runs for both fade phases, but the viewer is only set up when the
            // fade-out half fires.
            if(_fadeOut == false) return;
            if(GameManager.Instance.HasKey<UIIllustration>() == false)
                GameManager.Instance.Push<UIIllustration>(Constants.kPREFAB_UI_INGAME_ILLUSTRATION, null);

            UIIllustration ui = GameManager.Instance.GetObject<UIIllustration>();
            ui.UpdateAlbumUI(_index);
        }, UIFade.kNOTIFY.FadeOutIn, 1f);
    }
}
