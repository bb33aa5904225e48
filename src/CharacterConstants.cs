/*
 * Holds two serialized lists that map integer codes to 2D positions, one for faces and one for
 * masks, as a ScriptableObject asset. Each getter scans its list in order by CODE and the first
 * match wins.
 */
using System;
using UnityEngine;

public sealed class CharacterConstants : ScriptableObject
{
    [Serializable]
    public sealed class POS_DATA
    {
        public int      CODE;
        public Vector2  POS;
    }

    [SerializeField]
    private System.Collections.Generic.List<POS_DATA> m_ListOfFacePos;
    [SerializeField]
    private System.Collections.Generic.List<POS_DATA> m_ListOfMaskPos;

    public Vector2 GetFacePos(int _code)
    {
        var temp = m_ListOfFacePos.Find(_data =>
        {
            return _data.CODE == _code;
        });

        // Vector2.zero doubles as "not found", so a code placed exactly at the origin can't be
        // told apart from a missing code.
        if (temp == null)
            return Vector2.zero;
        else
            return temp.POS;
    }

    public Vector2 GetMaskPos(int _code)
    {
        var temp = m_ListOfMaskPos.Find(_data =>
        {
            return _data.CODE == _code;
        });

        if (temp == null)
            return Vector2.zero;
        else
            return temp.POS;
    }
}
