/*
 * Shows an item icon named from the item code ("ITEM_" plus 5 gives "ITEM_5") and a signed
 * quantity, and returns itself to the pool on disposal.
 */
using Bratara;
using UnityEngine;

public sealed class UIAssetDirection : H5Object
{
    [SerializeField] private UISprite m_SpriteIcon = default;
    [SerializeField] private UILabel  m_LabelQTY = default;

    public override void DisposeObject()
    {
        SingletonGameObject<PoolManager>.Instance.Push<UIAssetDirection>(new GameObject[] { CacheGameObject });
    }

    public void UpdateUI(int _itemCode, int _qty)
    {
        m_SpriteIcon.spriteName = "ITEM_" + _itemCode;
        m_SpriteIcon.MakePixelPerfect();
        m_LabelQTY.text = _qty.ToString();
        Show();
    }
}
