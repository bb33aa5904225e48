/*
 * Bridges sign-in and third-party setup to native iOS functions linked into the app
 * ("__Internal"). Google and Facebook sign-in share one stored callback: a Req call saves it and
 * starts the native flow, and the matching Res method passes the returned token to it.
 */
using Bratara;
using System;
using UnityEngine;

public class iOSManager : SingletonGameObject<iOSManager>
{
    [System.Runtime.InteropServices.DllImport( "__Internal" )]
    private static extern void NativeCallSignInWithGoogle();
    [System.Runtime.InteropServices.DllImport( "__Internal" )]
    private static extern void NativeCallSignOutWithGoogle();

    [System.Runtime.InteropServices.DllImport( "__Internal" )]
    private static extern void NativeCallInitThirdParty();

    [System.Runtime.InteropServices.DllImport( "__Internal" )]
    private static extern void NativeCallSignInWithFacebook();
    [System.Runtime.InteropServices.DllImport( "__Internal" )]
    private static extern void NativeCallSignOutWithFacebook();

    /// <summary>
    /// A later sign-in request replaces this before an earlier one answers, and it is not cleared
    /// after use.
    /// </summary>
    private Action<string> m_SignInCallback;

    private iOSManager() { }

    #region Initialize
    public override void DisposeObject()
    {
    }
    #endregion Initialize

    public override void Initialization()
    {
        
    }

    public void ReqInitThirdParty()
    {
        NativeCallInitThirdParty();
    }

    public void ReqSignInWithGoogle( Action<string> _callback )
    {
        m_SignInCallback = _callback;
        NativeCallSignInWithGoogle();
    }

    public void ReqSignOutWithGoogle()
    {
        NativeCallSignOutWithGoogle();
    }

    public void ResSignInWithGoogle( string _token )
    {
        // Needs a sign-in request first; without one the field is null and Invoke throws
        // NullReferenceException.
        m_SignInCallback.Invoke( _token );
    }

    public void ReqSignInWithFacebook( Action<string> _callback )
    {
        m_SignInCallback = _callback;
        NativeCallSignInWithFacebook();
    }

    public void ReqSignOutWithFacebook()
    {
        NativeCallSignOutWithFacebook();
    }

    public void ResSignInWithFacebook( string _token )
    {
        m_SignInCallback.Invoke( _token );
    }

    #region Local Push
    // UID, TITLE, CONTENT, TIME
    public void RegistLocalPush( int _uid, string _title, string _content, long _addSec )
    {
    }

    public void UnregistLocalPush( int _uid )
    {
    }
    #endregion Local Push
}
