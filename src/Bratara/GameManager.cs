#region
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
#endregion

namespace Bratara
{
    /// <summary>
    /// Singleton that owns every pushed screen, keyed by the type name of T, so at most one
    /// instance of each screen type exists at a time.
    /// </summary>
    public sealed class GameManager : SingletonGameObject<GameManager>
    {
        #region Private Fields
        /// <summary>
        /// Key is typeof(T) as a string; the stored component may be a subclass of T, but lookups
        /// always use the requested T's name.
        /// </summary>
        private Dictionary<string, H5Object> m_Dic = new Dictionary<string, H5Object>(); //추가된 오브젝트
        private Transform m_TransUIRoot; //UI Root
        private bool m_bCleaning; //비우는 중
        private float m_fTick; //타이머 지원
        private float m_fPauseTime; //일시 정지 시간
        /// <summary>
        /// Subscribers are dropped in DisposeObject; callers should pair AddApplicationFocusEvent
        /// with RemoveApplicationFocusEvent.
        /// </summary>
        private event Action<bool> m_EventOfApplicationFocus;
        #endregion

        #region Properties
        public Vector2 Ratio { get; set; } //비율에 대한 데이터
        public Vector2 DeviceScreenSize { get; set; }
        public Vector2 GameScreenSize { get; set; } //기준에 대한 비율
        #endregion

        #region Private Constructor
        GameManager() { }
        #endregion

        #region Public Methods
        /// <summary>
        /// 오브젝트 지우기
        /// </summary>
        public override void DisposeObject()
        {
            m_EventOfApplicationFocus = null;
        }

        /// <summary>
        /// 앱 초기화
        /// </summary>
        public override void Initialization()
        {
            // The lambda is never removed, so every call to Initialization adds another log
            // handler and each log message is then recorded once per call.
            Application.logMessageReceived += (_logString, _stackTrace, _type) =>
            {
                //기록
                H5LogList.AddLog(_logString, _stackTrace, _type);
            };
            Application.targetFrameRate = 60;                                       //프레임 설정                       
            Screen.sleepTimeout = SleepTimeout.NeverSleep;                          //화면 꺼짐 설정
        }

        /// <summary>
        /// 앱에 집중했을 경우
        /// </summary>
        /// <param name="hasFocus">집중 여부</param>
        void OnApplicationFocus(bool hasFocus)
        {
            //집중상태가 아닐경우
            if (!hasFocus)
            {
                // Records where the tick started on the real clock, so the gap can be folded into
                // the tick when focus returns.
                m_fPauseTime = Time.realtimeSinceStartup - m_fTick;
            }
            else
            {
                // Brings the tick up to the real time since it started, as Update and deltaTime may
                // or may not run while the app is out of focus. Example: focus lost at 100.0 s and
                // regained at 130.0 s adds 30.0 to the tick, once.
                m_fTick = Mathf.Max(m_fTick, Time.realtimeSinceStartup - m_fPauseTime);
            }
            // The tick is adjusted before subscribers run, so a handler that reads GetTick sees
            // the corrected value.
            if (m_EventOfApplicationFocus == null)
            {
                return;
            }
            m_EventOfApplicationFocus(hasFocus);
        }

        void Update()
        {
            // The tick advances every frame, even when no back key is pressed.
            m_fTick += Time.deltaTime;
            if (!Input.GetKeyDown(KeyCode.Escape))
            {
                return;
            }
            // The back key goes only to the active, escape-enabled layer with the highest Depth.
            // Non-layer objects are skipped. On equal depths the first one found in dictionary
            // order wins.
            H5Layer _layer = null;
            var _enumerator = m_Dic.GetEnumerator();
            while (_enumerator.MoveNext())
            {
                var _item = _enumerator.Current.Value as H5Layer;
                if (_item == null)
                {
                    continue;
                }
                if (!_item.CacheGameObject.activeSelf)
                {
                    continue;
                }
                if (!_item.EscapeEvent)
                {
                    continue;
                }
                if (_layer == null || _layer.Depth < _item.Depth)
                {
                    _layer = _item;
                }
            }
            if (_layer == null)
            {
                return;
            }
            _layer.OnEscapeEvent();
        }

        /// <summary>
        /// 애플리케이션 포커싱으로 인한 이벤트
        /// </summary>
        /// <param name="_callback"></param>
        public void AddApplicationFocusEvent(Action<bool> _callback)
        {
            m_EventOfApplicationFocus += _callback;
        }

        /// <summary>
        /// 애플리케이션 포커싱으로 인한 이벤트 삭제
        /// </summary>
        /// <param name="_callback">포커싱 이벤트 대리자</param>
        public void RemoveApplicationFocusEvent(Action<bool> _callback)
        {
            m_EventOfApplicationFocus -= _callback;
        }

        /// <summary>
        /// UI Root 설정
        /// </summary>
        /// <param name="_tag">태그명</param>
        public void SetUIRootTag(string _tag)
        {
            GameObject _obj = GameObject.FindWithTag(_tag);
            if (_obj == null)
            {
                return;
            }
            m_TransUIRoot = _obj.transform;
        }

        /// <summary>
        /// 기본 해상도 설정
        /// </summary>
        /// <param name="_width">해상도 넓이</param>
        /// <param name="_height">해상도 높이</param>
        public void SetDefaultScreenSize(float _width, float _height)
        {
            // Ratio is the aspect stretch relative to the reference size. Only the larger axis
            // gets a value above 1, and the other axis stays at 1.
            DeviceScreenSize = new Vector2(Screen.width, Screen.height);         //기기 크기 설정            
            GameScreenSize = new Vector2(_width, _height);                         //기준 크기에 대한 비율 계산
            var _ratioWidth = Screen.width / _width;
            var _ratioHeight = Screen.height / _height;
            // Example: a 2560x1080 screen against a 1280x720 reference gives 2.0 and 1.5, so Ratio
            // becomes (1.333, 1). A zero width or height gives infinity or NaN.
            if (_ratioWidth > _ratioHeight)
            {
                Ratio = new Vector2(_ratioWidth / _ratioHeight, 1.0f);  //들어오는 비율 반대값 계산
            }
            else
            {
                Ratio = new Vector2(1.0f, _ratioHeight / _ratioWidth);  //세로 비율
            }
        }

        /// <summary>
        /// 프리팹 붙이기
        /// </summary>
        /// <typeparam name="T">오브젝트 타입</typeparam>
        /// <param name="_prefabPath">프리팹 경로</param>
        /// <param name="_parent">부모 정하고 싶을 때</param>
        public void Push<T>(string _prefabPath, Transform _parent = null) where T : H5Object
        {
            // Push is ignored while Clear is running so that nothing is added during the teardown.
            if (m_bCleaning)
            {
                return;
            }
            string _key = typeof(T) + "";
            // Pushing a type that is already present does nothing: no second instance and no
            // second Initialization.
            if (m_Dic.ContainsKey(_key))
            {
                return;
            }
            // If the path does not load or the prefab has no H5Object, the push silently does
            // nothing. In the second case the instantiated object is left in the scene and is not
            // tracked.
            var _prefab = Resources.Load(_prefabPath);
            // With no parent given and SetUIRootTag never succeeding, the object is created at the
            // scene root.
            var _gameObject = Instantiate(_prefab, _parent == null ? m_TransUIRoot : _parent) as GameObject;
            if (_gameObject == null)
            {
                return;
            }
            var _content = _gameObject.GetComponent<H5Object>();
            if (_content == null)
            {
                return;
            }
            // The object is registered before Initialization, so code run from Initialization can
            // already find it through GetObject.
            m_Dic.Add(_key, _content);
            _content.Initialization();
        }

        /// <summary>
        /// 프리팹 붙이기
        /// </summary>
        /// <typeparam name="T">오브젝트 타입</typeparam>
        /// <param name="_prefabPath">프리팹 경로</param>
        /// <param name="_notify">Enum 값</param>
        /// <param name="_parent">부모 정하고 싶을 때</param>
        public void Push<T>(string _prefabPath, Enum _notify, Transform _parent = null) where T : H5Object
        {
            // The notify is only delivered when the push registered the object, or when the object
            // already existed.
            Push<T>(_prefabPath, _parent);
            Notify<T>(_notify);
        }

        /// <summary>
        /// 프리팹 제거
        /// </summary>
        /// <typeparam name="T">오브젝트 타입</typeparam>
        public void Pop<T>() where T : H5Object
        {
            if (m_bCleaning)
            {
                return;
            }
            string _key = typeof(T) + "";
            H5Object _content;
            if (!m_Dic.TryGetValue(_key, out _content))
            {
                return;
            }
            // DisposeObject runs while the object is still live, then the entry is removed before
            // Destroy, which only takes effect at the end of the frame.
            _content.DisposeObject();
            m_Dic.Remove(_key);
            // ReSharper disable once Unity.NoNullPropagation
            Destroy(_content.CacheGameObject);
        }

        /// <summary>
        /// 프리팹 초기화
        /// </summary>
        /// <typeparam name="T">오브젝트 타입</typeparam>
        public void Init<T>()
        where T : H5Object
        {
            string _key = typeof(T) + "";
            H5Object _content;
            if (!m_Dic.TryGetValue(_key, out _content))
            {
                return;
            }
            _content.Initialization();
        }

        /// <summary>
        /// 모든 오브젝트에게 값을 보냄
        /// </summary>
        /// <param name="_notify">Enum 값</param>
        public void NotifyAll(Enum _notify)
        {
            // Iterates the live dictionary; a Notify handler that pushes or pops would invalidate
            // the enumerator and throw.
            foreach (var _iter in m_Dic)
            {
                _iter.Value.Notify(_notify);
            }
        }

        /// <summary>
        /// 값을 보냄
        /// </summary>
        /// <typeparam name="T">오브젝트 타입</typeparam>
        /// <param name="_notify">Enum 값</param>
        public void Notify<T>(Enum _notify) where T : H5Object
        {
            string _key = typeof(T) + "";
            H5Object _content;
            if (!m_Dic.TryGetValue(_key, out _content))
            {
                return;
            }
            _content.Notify(_notify);
        }

        /// <summary>
        /// 오브젝트를 보여줘
        /// </summary>
        /// <typeparam name="T">오브젝트 타입</typeparam>
        public void Show<T>() where T : H5Object
        {
            string _key = typeof(T) + "";
            H5Object _content;
            if (!m_Dic.TryGetValue(_key, out _content))
            {
                return;
            }
            _content.Show();
        }

        /// <summary>
        /// 오브젝트를 숨겨
        /// </summary>
        /// <typeparam name="T">오브젝트 타입</typeparam>
        public void Hide<T>() where T : H5Object
        {
            string _key = typeof(T) + "";
            H5Object _content;
            if (!m_Dic.TryGetValue(_key, out _content))
            {
                return;
            }
            _content.Hide();
        }

        /// <summary>
        /// 패널 강제 갱신
        /// </summary>
        /// <typeparam name="T">오브젝트 타입</typeparam>
        public void RefreshPanel<T>() where T : H5Object
        {
            string _key = typeof(T) + "";
            H5Object _content;
            if (!m_Dic.TryGetValue(_key, out _content))
            {
                return;
            }
            var _layer = _content as H5Layer;
            if (_layer == null)
            {
                return;
            }
            _layer.RefreshPanel();
        }

        /// <summary>
        /// 키값이 있는지?
        /// </summary>
        /// <typeparam name="T">오브젝트 타입</typeparam>
        /// <returns>존재 여부</returns>
        public bool HasKey<T>() where T : H5Object
        {
            string _key = typeof(T) + "";
            return m_Dic.ContainsKey(_key);
        }

        /// <summary>
        /// 오브젝트 존재 확인
        /// </summary>
        /// <typeparam name="T">오브젝트 타입</typeparam>
        /// <param name="_t">오브젝트</param>
        /// <returns>true or false</returns>
        public bool TryGetObject<T>(out T _t)
            where T : H5Object
        {
            string _key = typeof(T) + "";
            H5Object _value;
            if (m_Dic.TryGetValue(_key, out _value))
            {
                // The component is fetched fresh from the stored object, so if the stored object
                // is not a T, this returns null even though the method returns true.
                _t = _value.GetComponent<T>();  //컴포넌트를 돌려줌                
                return true;
            }

            _t = default(T);                    //Default 값 돌려줌
            return false;
        }

        /// <summary>
        /// 오브젝트 가져옴
        /// </summary>
        /// <typeparam name="T">오브젝트</typeparam>
        /// <returns>오브젝트</returns>
        public T GetObject<T>()
            where T : H5Object
        {
            string _key = typeof(T) + "";
            H5Object _value;
            return m_Dic.TryGetValue(_key, out _value) ? _value.GetComponent<T>() : null;
        }

        /// <summary>
        /// 현재 인터페이스의 UIRoot를 알려줌
        /// </summary>
        /// <returns>트랜스폼</returns>
        public Transform GetUIRoot()
        {
            return m_TransUIRoot;
        }

        /// <summary>
        /// 모든 데이터 지우기
        /// </summary>
        /// <param name="_callback">완료시 실행될 콜백</param>
        public IEnumerator Clear(Action _callback)
        {
            // Waits one frame before clearing, so Push and Pop are still accepted until the
            // coroutine resumes.
            yield return null;
            m_bCleaning = true;
            var _enumerator = m_Dic.GetEnumerator();
            while (_enumerator.MoveNext())
            {
                var _item = _enumerator.Current.Value;
                if (_item == null)
                {
                    continue;
                }
                _item.DisposeObject();
                // ReSharper disable once Unity.NoNullPropagation
                Destroy(_item.CacheGameObject);
            }
            // Entries whose value is null are skipped during disposal but still removed here.
            m_Dic.Clear();
            m_bCleaning = false;
            // The callback must not be null; it runs only after the flag is reset, so it may push
            // new screens.
            _callback();
        }

        /// <summary>
        /// 해당 오브젝트가 맨 상단인지 확인
        /// </summary>
        /// <typeparam name="T">오브젝트</typeparam>
        /// <returns>여부</returns>
        public bool IsTop<T>() where T : H5Object
        {
            // ReSharper disable once InconsistentNaming
            var _layer = GetTopLayer();
            if (_layer == null)
            {
                return false;
            }
            var _type = typeof(T);
            // Exact type match only; a subclass of T at the top returns false.
            if (_type.Equals(_layer.GetType()))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 해당 오브젝트가 활성화되어 있는지?
        /// </summary>
        /// <typeparam name="T">오브젝트</typeparam>
        /// <returns>활설화 여부</returns>
        public bool IsActive<T>() where T : H5Object
        {
            var _type = typeof(T);
            var _enumerator = m_Dic.GetEnumerator();
            while (_enumerator.MoveNext())
            {
                var _item = _enumerator.Current.Value as H5Layer;
                if (_item == null)
                {
                    continue;
                }
                if (!_type.Equals(_item.GetType()))
                {
                    continue;
                }
                // Returns the state of the first H5Layer whose exact type is T. Non-layer
                // H5Objects are never reported as active.
                return _item.CacheGameObject.activeSelf;
            }
            return false;
        }

        /// <summary>
        /// 가장 높은 뎁스를 가진 레이어
        /// </summary>
        /// <returns>가장 높은 뎁스를 가진 레이어</returns>
        public H5Layer GetTopLayer()
        {
            // Same selection as the back key, but filtered by TopCheckable instead of EscapeEvent.
            H5Layer _layer = null;
            var _enumerator = m_Dic.GetEnumerator();
            while (_enumerator.MoveNext())
            {
                var _item = _enumerator.Current.Value as H5Layer;
                if (_item == null)
                {
                    continue;
                }
                if (!_item.CacheGameObject.activeSelf)
                {
                    continue;
                }
                if (!_item.TopCheckable)
                {
                    continue;
                }
                if (_layer == null || _layer.Depth < _item.Depth)
                {
                    _layer = _item;
                }
            }
            return _layer;
        }

        /// <summary>
        /// 앱 틱 초기화
        /// </summary>
        public void ClearTick()
        {
            m_fTick = 0f;
        }

        /// <summary>
        /// 현재 틱 가져오기
        /// </summary>
        /// <returns>시간 값</returns>
        public float GetTick()
        {
            return m_fTick;
        }
        #endregion
    }
}
