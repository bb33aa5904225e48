/*
 * Artifact tab: loads ARTIFACT.json from the Scripts bundle and pops one pooled slot per entry
 * under the grid. Each slot is marked owned or not by whether the user holds at least one of that
 * item. DisposeObject returns every slot to the pool and clears the list, so a later
 * Initialization rebuilds the list without duplicates.
 */
using System.Collections.Generic;
using UnityEngine;

using Bratara;

public sealed class UIAlbumArtifact : H5Layer
{
    [SerializeField]
    private UIScrollView m_ScrollView;

    [SerializeField]
    private UIGrid m_Grid;

    /// <summary>
    /// Holds the popped slots so that DisposeObject can return each one to the pool.
    /// </summary>
    private List<UIAlbumArtifactSlot> m_ListOfArtifactSlot = new List<UIAlbumArtifactSlot>();
    
    public override void DisposeObject()
    {
        for (int index = 0, count = m_ListOfArtifactSlot.Count; index < count; ++index)
        {
            m_ListOfArtifactSlot[index].DisposeObject();
        }

        m_ListOfArtifactSlot.Clear();

        Hide();
    }

    public override void Initialization()
    {
        base.Initialization();
     
        UpdateArtifactList();

        // Hides the album's package button while this tab is open.
        SingletonGameObject<GameManager>.Instance.Notify<UIAlbum>(UIAlbum.kNOTIFY.HidePackageBtn);

        Show();
    }

    private void UpdateArtifactList()
    {
        List<ARTIFACT_DATA> dataList = new List<ARTIFACT_DATA>();
        TextAsset script = SingletonGameObject<ResourceManager>.Instance.LoadBundleResource<TextAsset>(kBUNDLE.Scripts, "Scripts/ARTIFACT.json");
        
        SingletonObject<UtilManager>.Instance.ParseToData<ARTIFACT_DATA>(script, dataList);

        for (int index = 0, count = dataList.Count; index < count; ++index)
        {
            ARTIFACT_DATA data = dataList[index];
            bool hasItem    = SingletonObject<DataManager>.Instance.HasItem(data.ITEM_CODE, 1);
            UIAlbumArtifactSlot slot = SingletonGameObject<PoolManager>.Instance.Pop<UIAlbumArtifactSlot>(m_Grid.transform);

            slot.UpdateUI(data, hasItem);
            // The name prefix separates owned from missing slots, so owned item 3001 is named
            // "A_3001" and missing is "B_3001".
            slot.name = (hasItem) ? "A_" + data.ITEM_CODE : "B_" + data.ITEM_CODE;
            m_ListOfArtifactSlot.Add(slot);
        }

        m_ScrollView.gameObject.SetActive(true);
        // The scroll reset and grid reposition run after every slot is added, so the layout covers
        // the whole list.
        m_ScrollView.ResetPosition();
        
        m_Grid.Reposition();
    }
    
    /// <summary>
    /// Always true, so escape on this tab closes the album.
    /// </summary>
    public bool IsPop()
    {
        return true;
    }    
}
