#region
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
#endregion

namespace Bratara
{
    /// <summary>
    /// The text table of the chosen language (STRING_DATA rows by INDEX). It is read from Resources,
    /// since the texts are needed before any bundle is loaded.
    /// </summary>
    public sealed class TextManager : SingletonGameObject<TextManager>
    {
        #region Private Fields
        private Dictionary<int, string> m_DicText = new Dictionary<int, string>(); //텍스트
        #endregion

        #region Public Methods
        public override void DisposeObject()
        {
            m_DicText.Clear();
        }

        /// <summary>
        /// 텍스트 파일 로드
        /// </summary>
        /// <param name="_path">경로 (예: Scripts/Korean)</param>
        /// <param name="_name">파일명</param>
        public void LoadTextFile(string _path, string _name)
        {
            m_DicText.Clear();
            var _textAsset = Resources.Load<TextAsset>(_path + "/" + _name);
            if (_textAsset == null)
            {
                H5Debug.LogError("text file not found: " + _path + "/" + _name);
                return;
            }
            JSONArray _rows = JSON.Parse(_textAsset.text).AsArray;
            for (int i = 0; i < _rows.Count; i++)
            {
                if (_rows[i].AsObject == null)
                {
                    continue;
                }
                var _data = JsonUtility.FromJson<STRING_DATA>(_rows[i].ToString());
                m_DicText[_data.INDEX] = _data.STRING;
            }
        }

        /// <summary>
        /// 텍스트 가져오기
        /// </summary>
        /// <param name="_code">텍스트 코드</param>
        /// <returns>텍스트 (없으면 빈 문자열)</returns>
        public string GetText(int _code)
        {
            string _text;
            if (m_DicText.TryGetValue(_code, out _text))
            {
                return _text;
            }
            H5Debug.LogWarning("text not found: " + _code);
            return string.Empty;
        }

        /// <summary>
        /// 텍스트 코드들을 텍스트로 바꿔 포맷에 넣음
        /// </summary>
        /// <param name="_code">포맷 텍스트 코드</param>
        /// <param name="_textCodes">인자 텍스트 코드</param>
        public string GetTextFormat(int _code, params int[] _textCodes)
        {
            var _args = new string[_textCodes.Length];
            for (int i = 0; i < _textCodes.Length; i++)
            {
                _args[i] = GetText(_textCodes[i]);
            }
            return GetTextFormat(_code, _args);
        }

        /// <summary>
        /// 문자열을 포맷에 넣음
        /// </summary>
        /// <param name="_code">포맷 텍스트 코드</param>
        /// <param name="_args">인자</param>
        public string GetTextFormat(int _code, params string[] _args)
        {
            return string.Format(GetText(_code), _args);
        }
        #endregion
    }
}
