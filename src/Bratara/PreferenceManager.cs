/*
 * Stores values in PlayerPrefs under keys taken from enum member names, and whole objects as
 * JsonUtility text under the class's short type name, with optional Base64 encoding through
 * EncryptManager. Load and Save must be given the same kTYPE, since Load decodes only when Base64
 * is requested.
 */
using System;
using UnityEngine;

namespace Bratara
{
    public sealed class PreferenceManager : SingletonObject<PreferenceManager>
    {
        public PreferenceManager() { }

        public void SaveString( Enum _type, string _value )
        {
            // Two enum types with a member of the same name share one PlayerPrefs key.
            PlayerPrefs.SetString( _type.ToString(), _value );
        }

        public string LoadString( Enum _type, string _defaultValue )
        {
            return PlayerPrefs.GetString( _type.ToString(), _defaultValue );
        }

        public void SaveInt( Enum _type, int _value )
        {
            PlayerPrefs.SetInt( _type.ToString(), _value );
        }

        public int LoadInt( Enum _type, int _defaultValue )
        {
            return PlayerPrefs.GetInt( _type.ToString(), _defaultValue );
        }

        public bool HasKey( Enum _type )
        {
            return PlayerPrefs.HasKey( _type.ToString() );
        }

        public void Save<T>( T _t, EncryptManager.kTYPE _type = EncryptManager.kTYPE.None ) where T : class
        {
            string _text = JsonUtility.ToJson( _t );
            if (_type == EncryptManager.kTYPE.Base64)
                _text = SingletonObject<EncryptManager>.Instance.EncryptBase64( _text );

            // typeof( T ).Name carries no namespace, so classes of the same name in different
            // namespaces overwrite each other.
            PlayerPrefs.SetString( typeof( T ).Name, _text );
        }

        public T Load<T>( EncryptManager.kTYPE _type = EncryptManager.kTYPE.None ) where T : class, new()
        {
            string _text = PlayerPrefs.GetString( typeof( T ).Name );
            // A missing or empty entry yields a fresh new T() round-tripped through JsonUtility
            // rather than null.
            if (true == string.IsNullOrEmpty( _text ))
            {
                _text = JsonUtility.ToJson( new T() );
            }

            else if (_type == EncryptManager.kTYPE.Base64)
                _text = SingletonObject<EncryptManager>.Instance.DecryptBase64( _text );

            return JsonUtility.FromJson<T>( _text );
        }

        public bool HasKey<T>()
        {
            return PlayerPrefs.HasKey( typeof( T ).Name );
        }
    }
}
