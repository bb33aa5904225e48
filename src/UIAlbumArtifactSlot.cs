/*
 * One artifact entry in the album. It shows the item icon and name, and for an owned item the
 * description and a replay button; otherwise it shows "???" and a disabled overlay. The overlay's
 * enabled state also serves as the owned flag that OnBtn reads.
 */
using UnityEngine;

using Bratara;

public sealed class UIAlbumArtifactSlot : H5Object
{
    [SerializeField]
    private UISprite m_SpriteOfIcon;

    [SerializeField]
    private UILabel m_LabelOfItemName;

    [SerializeField]
    private UILabel m_LabelOfDesc;

    [SerializeField]
    private UISprite m_SpriteOfDisable;

    [SerializeField]
    private GameObject m_RootOfReplay;
    
    private ARTIFACT_DATA m_Data;

    /// <summary>
    /// Drops the data reference and returns the object to the pool.
    /// </summary>
    public override void DisposeObject()
    {
        m_Data = null;

        SingletonGameObject<PoolManager>.Instance.Push<UIAlbumArtifactSlot>(CacheGameObject);
    }

    public void UpdateUI(ARTIFACT_DATA _data, bool _hasItem)
    {
        m_Data = _data;

        SingletonObject<SpriteManager>.Instance.SetItemIcon(m_SpriteOfIcon, m_Data.ITEM_CODE);
        m_LabelOfItemName.text  = SingletonGameObject<TextManager>.Instance.GetText(m_Data.ITEM_CODE);

        if (_hasItem)
        {
            // The description key is item code times ten plus one, so 3001 uses 30011, while
            // OnBtn's toast uses times ten, 30010.
            int descCode                = m_Data.ITEM_CODE * 10 + 1;

            m_LabelOfDesc.text          = SingletonGameObject<TextManager>.Instance.GetText(descCode);
            m_SpriteOfDisable.enabled   = false;
            m_RootOfReplay.SetActive(true);
        }
        else
        {
            m_LabelOfDesc.text          = "???";
            m_SpriteOfDisable.enabled   = true;
            m_RootOfReplay.SetActive(false);
        }

        Show();
    }
	
    public void OnBtn()
    {
        // An enabled overlay means the item is not owned, so a "???" toast appears instead of the
        // text.
        if (m_SpriteOfDisable.enabled)
        {
            SingletonGameObject<PoolManager>.Instance.Pop<UIToast>().Show("???");
            return;
        }

        int descCode        = m_Data.ITEM_CODE * 10;
        string desc         = SingletonGameObject<TextManager>.Instance.GetText(descCode);

        SingletonGameObject<PoolManager>.Instance.Pop<UIToast>().Show(desc);
    }

    public void OnBtnReplay()
    {
        SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);
        
        // Starts the ending replay for this artifact's ENDING_INDEX, then closes the album.
        SingletonGameObject<ScriptManager>.Instance.PlayEndingReplay(kENDING_TYPE.CharCommon, m_Data.ENDING_INDEX);
        SingletonGameObject<GameManager>.Instance.Pop<UIAlbum>();
    }
}
