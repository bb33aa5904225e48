/*
 * Unity asset holding a list of map file objects and a list of editor grid entries, each with an
 * icon, a numeric type and a description, and handing them out whole or by index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Bratara
{
    [System.Serializable]
    public sealed class EDITOR_GRID_DATA
    {
        public Texture  ICON;
        public int      TYPE;
        public string   DESC;
    }

    public sealed class GridValleyMapData : ScriptableObject
    {
        [SerializeField]
        private List<Object> m_ListOfMapFile = new List<Object>();
        [SerializeField]
        private List<EDITOR_GRID_DATA> m_ListOfEditorGridData       = new List<EDITOR_GRID_DATA>();

        // Methods

        public List<Object> GetMapList()
        {
            return m_ListOfMapFile;
        }

        public Object GetMapObject(int _index)
        {
            // There is no bounds check here, so an index outside the list throws.
            return m_ListOfMapFile[_index];
        }

        public List<EDITOR_GRID_DATA> GetEditorGridList()
        {
            return m_ListOfEditorGridData;
        }

        public EDITOR_GRID_DATA GetEditorGridData(int _index)
        {
            // An index at or past the end returns null instead of throwing; a negative index
            // passes this check.
            if(m_ListOfEditorGridData.Count <= _index)
            {
                return null;
            }

            return m_ListOfEditorGridData[_index];
        }
    }
}
