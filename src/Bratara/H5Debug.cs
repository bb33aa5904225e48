/*
 * Wraps Unity's Debug output so each message is also added to H5LogList with a stack trace, and
 * adds a pooled on-screen toast and an assert that throws. Every method except isDebugBuild
 * carries Conditional("H5Debug"), so calls to them, arguments included, are compiled out wherever
 * that symbol is not defined.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Bratara
{
    public static class H5Debug
    {
        public static bool isDebugBuild => UnityEngine.Debug.isDebugBuild;

        [Conditional( "H5Debug" )]
        public static void Toast( string _text )
        {
            // Takes a UIToast from PoolManager; the toast pushes itself back to the pool when
            // disposed.
            UIToast _toast = SingletonGameObject<PoolManager>.Instance.Pop<UIToast>();
            _toast.Show( "[ Dev ] " + _text );

            // 로그 리스트 -> Debug Mode
            H5LogList.AddLog( _text, Environment.StackTrace, LogType.Log );
        }

        #region LOG
        [Conditional( "H5Debug" )]
        public static void Log( object message, bool _printStackTrace = true )
        {
            Debug.Log( message );
            // Passing false stores an empty stack trace instead of Environment.StackTrace; a null
            // message throws NullReferenceException here, after Debug.Log has already run.
            H5LogList.AddLog( message.ToString(), true == _printStackTrace ? Environment.StackTrace : string.Empty, LogType.Log );
        }

        [Conditional( "H5Debug" )]
        public static void Log( object message, string _stackTrace )
        {
            Debug.Log( message );
            H5LogList.AddLog( message.ToString(), _stackTrace, LogType.Log );
        }

        [Conditional( "H5Debug" )]
        public static void LogError( object _message )
        {
            Debug.LogError( _message );
            H5LogList.AddLog( _message.ToString(), Environment.StackTrace, LogType.Error );
        }

        [Conditional( "H5Debug" )]
        public static void LogError( object _message, string _stackTrace )
        {
            Debug.LogError( _message );
            H5LogList.AddLog( _message.ToString(), _stackTrace, LogType.Error );
        }

        [Conditional( "H5Debug" )]
        public static void LogWarning( object _message )
        {
            Debug.LogWarning( _message.ToString() );
            H5LogList.AddLog( _message.ToString(), Environment.StackTrace, LogType.Warning );
        }

        [Conditional( "H5Debug" )]
        public static void LogWarning( object _message, string _stackTrace )
        {
            Debug.LogWarning( _message.ToString() );
            H5LogList.AddLog( _message.ToString(), _stackTrace, LogType.Warning );
        }
        #endregion

        [Conditional( "H5Debug" )]
        public static void DrawLine( Vector3 _start, Vector3 _end, Color _color = default, float _duration = 0.0f, bool _depthTest = true )
        {
            Debug.DrawLine( _start, _end, _color, _duration, _depthTest );
        }

        [Conditional( "H5Debug" )]
        public static void DrawRay( Vector3 _start, Vector3 _dir, Color _color = default, float _duration = 0.0f, bool _depthTest = true )
        {
            Debug.DrawRay( _start, _dir, _color, _duration, _depthTest );
        }

        [Conditional( "H5Debug" )]
        public static void Assert( bool _condition )
        {
            // Throws a plain Exception with no message; in builds without H5Debug neither the call
            // nor its condition is evaluated.
            if (false == _condition)
                throw new Exception();
        }
    }
}
