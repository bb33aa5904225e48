/*
 * Bridges calls to the Android activity: Initialization looks up UnityPlayer.currentActivity once
 * and keeps it, the CallMethod overloads and local push methods call Java methods on it by name,
 * and ReceiveCallback hands a string result to the most recently stored Action<bool>. Exceptions
 * in Initialization and CallMethod are swallowed, so if the lookup fails the object stays null,
 * plain CallMethod does nothing and the callback overloads report false at once.
 */
using UnityEngine;

namespace Bratara
{
    public sealed class AndroidManager : SingletonGameObject<AndroidManager>
    {
        private AndroidJavaObject m_JavaObject;
        /// <summary>
        /// Holds one pending callback at a time; each callback overload replaces it, and
        /// ReceiveCallback does not clear it.
        /// </summary>
        private System.Action<bool> m_Action;

        private AndroidManager()
        {
        }

        #region Initialize
        public override void DisposeObject()
        {
            m_JavaObject = null;
        }
        #endregion Initialize

        public override void Initialization()
        {
            try
            {
                AndroidJavaClass _playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                m_JavaObject = _playerClass.GetStatic<AndroidJavaObject>("currentActivity");
            }
            catch (System.Exception)
            {
            }
        }

        public void CallMethod( string _methodName, object _obj )
        {
            try
            {
                m_JavaObject.Call( _methodName, _obj );
            }
            catch (System.Exception)
            {
            }
        }

        // success, cancel
        public void CallMethod( string _methodName, System.Action<bool> _successCallback )
        {
            try
            {
                // Stored before the Java call so a result arriving through ReceiveCallback finds
                // it; if the call throws, the caller gets false directly while the stored action
                // stays set.
                m_Action = _successCallback;
                m_JavaObject.Call( _methodName );
            }
            catch (System.Exception)
            {
                _successCallback.Invoke( false );
            }
        }

        // success, cancel
        public void CallMethod( string _methodName, object _obj, System.Action<bool> _successCallback )
        {
            try
            {
                m_Action = _successCallback;
                m_JavaObject.Call( _methodName, _obj );
            }
            catch (System.Exception)
            {
                _successCallback.Invoke( false );
            }
        }

        #region Local Push
        // UID, TITLE, CONTENT, TIME
        public void RegistLocalPush( int _uid, string _title, string _content, long _addSec )
        {
            // Not wrapped in try, so a missing activity or a Java error surfaces to the caller.
            m_JavaObject.Call( "RegistLocalPush", _uid, _title, _content, _addSec );
        }

        public void UnregistLocalPush( int _uid )
        {
            m_JavaObject.Call( "UnregistLocalPush", _uid );
        }
        #endregion Local Push

        // callback from android
        public void ReceiveCallback( string _result )
        {
            if (null == m_Action)
                return;

            // Only the exact, case-sensitive string "true" maps to true; "True", null or anything
            // else gives false.
            m_Action.Invoke( string.Equals( _result, "true" ) ? true : false );
        }
    }
}
