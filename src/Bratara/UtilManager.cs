#region
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
#endregion

namespace Bratara
{
    /// <summary>
    /// Helpers shared by the screens: time arithmetic on epoch milliseconds, layout, touch lookup,
    /// data parsing, mail, vibration and quitting.
    /// </summary>
    public sealed class UtilManager : SingletonObject<UtilManager>
    {
        #region Private Fields
        private bool m_bVibrate = true; //진동 사용
        #endregion

        #region Object
        /// <summary>
        /// 태그로 컴포넌트 찾기
        /// </summary>
        public T FindObject<T>(string _tag) where T : Component
        {
            GameObject _obj = GameObject.FindWithTag(_tag);
            return _obj == null ? null : _obj.GetComponent<T>();
        }

        /// <summary>
        /// 터치 위치의 오브젝트
        /// </summary>
        public GameObject GetTouchObject(Camera _camera)
        {
            return GetTouchObject(_camera, Input.mousePosition, string.Empty);
        }

        /// <summary>
        /// 해당 위치의 오브젝트 (레이어가 비어 있으면 모든 레이어)
        /// </summary>
        public GameObject GetTouchObject(Camera _camera, Vector2 _pos, string _layer)
        {
            if (_camera == null)
            {
                return null;
            }
            int _mask = string.IsNullOrEmpty(_layer) ? ~0 : 1 << LayerMask.NameToLayer(_layer);
            RaycastHit _hit;
            if (!Physics.Raycast(_camera.ScreenPointToRay(_pos), out _hit, 100f, _mask))
            {
                return null;
            }
            return _hit.collider.gameObject;
        }

        /// <summary>
        /// UI 좌표 (기준 해상도, 가운데 원점)를 입력 좌표 (화면 픽셀, 왼쪽 아래 원점)로 변환
        /// </summary>
        public Vector2 UIPosToInputPos(Vector2 _uiPos)
        {
            Vector2 _game = SingletonGameObject<GameManager>.Instance.GameScreenSize;
            float _scale = Screen.height / _game.y;
            return new Vector2(_uiPos.x * _scale + Screen.width * 0.5f, _uiPos.y * _scale + Screen.height * 0.5f);
        }

        /// <summary>
        /// UI Root 기준 좌표
        /// </summary>
        public Vector2 GetRootCoord(Transform _trans)
        {
            Transform _root = SingletonGameObject<GameManager>.Instance.GetUIRoot();
            Vector3 _pos = Vector3.zero;
            for (Transform t = _trans; t != null && t != _root; t = t.parent)
            {
                _pos += t.localPosition;
            }
            return _pos;
        }

        public void ResetScrollView(UIScrollView _scrollView, UIGrid _grid)
        {
            _grid.Reposition();
            _scrollView.ResetPosition();
        }

        /// <summary>
        /// 가로로 가운데 정렬할 때 첫 오브젝트의 X
        /// </summary>
        public float GetFirstObjectPositionX(float _cellWidth, int _count)
        {
            return -(_count - 1) * _cellWidth * 0.5f;
        }

        /// <summary>
        /// 세로로 가운데 정렬할 때 첫 오브젝트의 Y
        /// </summary>
        public float GetFirstObjectPositionY(float _cellHeight, int _count)
        {
            return (_count - 1) * _cellHeight * 0.5f;
        }

        /// <summary>
        /// 비율을 지키며 최대 크기 안에 맞춤
        /// </summary>
        public Vector2 FixedToMaxSize(int _maxWidth, int _maxHeight, int _width, int _height)
        {
            if (_width <= 0 || _height <= 0)
            {
                return new Vector2(_width, _height);
            }
            float _scale = Math.Min((float)_maxWidth / _width, (float)_maxHeight / _height);
            return new Vector2(_width * _scale, _height * _scale);
        }
        #endregion

        #region Time
        /// <summary>
        /// 두 시간 (밀리초)의 차이를 초로
        /// </summary>
        public double GetDifferentSec(long _now, long _past)
        {
            return (_now - _past) / 1000.0;
        }

        /// <summary>
        /// 날짜가 다른지 (기기 시간대 기준)
        /// </summary>
        public bool IsDifferentDay(long _a, long _b)
        {
            return ParseToLocalTime(_a).Date != ParseToLocalTime(_b).Date;
        }

        /// <summary>
        /// 기간 안인지 (0은 제한 없음)
        /// </summary>
        public bool IsValidTime(long _st, long _now, long _ed)
        {
            return (_st == 0 || _st <= _now) && (_ed == 0 || _now <= _ed);
        }

        /// <summary>
        /// 서버 시간에 앱 틱을 더한 현재 시간으로 기간 확인
        /// </summary>
        public bool IsValidTime(long _st, long _serverTime, float _tick, long _ed)
        {
            return IsValidTime(_st, _serverTime + (long)(_tick * 1000f), _ed);
        }

        /// <summary>
        /// 밀리초 Epoch 시간을 기기 시간대로
        /// </summary>
        public DateTime ParseToLocalTime(long _ms)
        {
            return _ms.ParseToLocalTime().ToLocalTime();
        }
        #endregion

        #region Data
        /// <summary>
        /// json 배열을 파싱해서 리스트에 추가
        /// </summary>
        public void ParseToData<T>(TextAsset _json, List<T> _list)
        {
            JSONArray _rows = JSON.Parse(_json.text).AsArray;
            for (int i = 0; i < _rows.Count; i++)
            {
                if (_rows[i].AsObject == null)
                {
                    continue;
                }
                _list.Add(JsonUtility.FromJson<T>(_rows[i].ToString()));
            }
        }
        #endregion

        #region Device
        /// <summary>
        /// 메일 앱 열기 (기기 정보 포함)
        /// </summary>
        public void SendToMail(string _to, string _subject, string _body, string _uuid, string _loginType, int _bundleVersion)
        {
            string _text = _body + "\n\nUUID : " + _uuid + "\nLOGIN : " + _loginType + "\nBUNDLE : " + _bundleVersion;
            Application.OpenURL("mailto:" + _to + "?subject=" + Uri.EscapeDataString(_subject) + "&body=" + Uri.EscapeDataString(_text));
        }

        public void SetActiveVibrate(bool _active)
        {
            m_bVibrate = _active;
        }

        /// <summary>
        /// 진동 (0 이하는 무시)
        /// </summary>
        public void Vibrator(long _ms)
        {
            if (!m_bVibrate || _ms <= 0)
            {
                return;
            }
            Handheld.Vibrate();
        }

        public void KillApp()
        {
            Application.Quit();
        }
        #endregion
    }
}
