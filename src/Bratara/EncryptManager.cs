/*
 * Turns text into Base64 of its UTF-8 bytes and back, so DecryptBase64(EncryptBase64(s)) gives s
 * again.
 */
#region
using System;
using System.Text;
#endregion

namespace Bratara
{
    /// <summary>
    /// Encodings for saved data: Base64 of the UTF-8 text.
    /// </summary>
    public sealed class EncryptManager : SingletonObject<EncryptManager>
    {
        public enum kTYPE { None, Base64 }

        #region Public Methods
        public string EncryptBase64(string _text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(_text));
        }

        public string DecryptBase64(string _text)
        {
            // Input that is not valid Base64 throws FormatException from Convert.
            return Encoding.UTF8.GetString(Convert.FromBase64String(_text));
        }
        #endregion
    }
}
