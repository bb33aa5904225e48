/*
 * Unity asset holding a script folder object and one set of character prefab parts (prefab, body,
 * face, emoji), plus plain records for episode images by atlas and sprite name and for episode
 * script text by index.
 */
using UnityEngine;

namespace Bratara
{
    public sealed class VNMaker : ScriptableObject
    {
        private Object m_ScriptFolder = null;

        public Object SCRIPT_FOLDER
        {
            get { return m_ScriptFolder; }
            set { m_ScriptFolder = value; }
        }

        /// <summary>
        /// Starts as an empty record, so reading the property right after creation gives a record,
        /// not null.
        /// </summary>
        private CHARACTER_PREFAB_DATA m_CharacterPrefabData = new CHARACTER_PREFAB_DATA();

        public CHARACTER_PREFAB_DATA CHARACTER_PREFAB_DATA
        {
            get { return m_CharacterPrefabData; }
            set { m_CharacterPrefabData = value; }
        }
    }

    public sealed class VNEPISODE_DATA
    {
        public int      INDEX;
        public string   ATLAS_NAME;
        public string   SPRITE_NAME;
    }

    public sealed class VNEPISODE_SCRIPT_DATA
    {
        public int      INDEX;
        public string   SCRIPT;
    }

    public sealed class CHARACTER_PREFAB_DATA
    {
        public Object   PREFAB;
        public Object   BODY;
        public Object   FACE;
        public Object   EMOJI;
    }
}
