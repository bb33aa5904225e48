/*
 * Collects stateless string, enum and date extension helpers: enum conversion through Enum.Parse,
 * text validation and joining, thousands-separated number formatting, handling of slashes in
 * slash-separated strings, and millisecond Unix epoch conversion.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Bratara
{
    public static class ExtensionManager
    {
        #region Parse To Enum
        /// <summary>
        /// Converts between enums by member name, so T needs a member with the same identifier or
        /// Enum.Parse throws ArgumentException; a non-enum T also throws.
        /// </summary>
        public static T Parse<T>( this Enum _e )
        {
            return (T)Enum.Parse( typeof( T ), _e.ToString() );
        }

        public static T Parse<T>( this int _value )
        {
            // The number is parsed as a numeric string, so a value with no named member in T still
            // converts without error, for example 99 becomes (T)99.
            return (T)Enum.Parse( typeof( T ), _value.ToString() );
        }

        public static T Parse<T>( this string _value )
        {
            return (T)Enum.Parse( typeof( T ), _value );
        }
        #endregion Parse To Enum

        /// <summary>
        /// True when the text holds only ASCII letters and digits, at least one of each, so "ab1!"
        /// fails.
        /// </summary>
        public static bool IsEnglishAndNumber( this string _text )
        {
            // The whole string must be ASCII letters and digits with at least one letter, so "123"
            // and an empty string fail here, while "abc" passes on and then fails the digit check.
            Regex regex = new Regex( @"^[a-zA-Z0-9]*[a-zA-Z][a-zA-Z0-9]*$" );
            if (false == regex.IsMatch( _text ))
                return false;

            regex = new Regex( @"[0-9]" );
            if (false == regex.IsMatch( _text ))
                return false;

            return true;
        }

        public static string Append( this string _text, params string[] _arr )
        {
            StringBuilder _builder = new StringBuilder();
            // A null or empty _text is skipped rather than throwing, so even a null receiver
            // returns the joined array.
            if (false == string.IsNullOrEmpty( _text ))
                _builder.Append( _text );

            int _length = _arr.Length;
            for (int i = 0; i < _length; ++i)
                _builder.Append( _arr[i] );

            return _builder.ToString();
        }

        public static string ParseToCashFormat( this int _value )
        {
            // Grouping follows the current culture; with comma grouping, 1234567 becomes
            // "1,234,567".
            return string.Format( "{0:#,##0}", _value );
        }

        public static string ParseToCashFormat( this string _text )
        {
            int _cash;
            // Text that is not a whole int, such as "12.5", comes back unchanged.
            if (false == int.TryParse( _text, out _cash ))
                return _text;

            return string.Format( "{0:#,##0}", _cash );
        }

        #region StringBuilder Extension
        public static void Clear( this StringBuilder _sb )
        {
            int _length = _sb.Length;

            _sb.Remove( 0, _length );
        }

        public static string LastOfSlashString( this string _text )
        {
            // Returns the segment after the last '/': "a/b/c" gives "c", and "a/b/" gives an empty
            // string because Split keeps the trailing empty segment.
            string[] _arr = _text.Split( '/' );

            int _length = _arr.Length;
            if (0 == _length)
                return _text;

            return _arr[_length - 1];
        }

        public static string AppendLastSlash( this string _text )
        {
            if (true == string.IsNullOrEmpty( _text ))
                return string.Empty;

            // 마지막에 '/' 예외처리
            int _length = _text.Length;
            if (true == _text[_length - 1].Equals( '/' ))
                return _text;

            return _text + "/";
        }

        public static string RemoveFirstSlash( this string _text )
        {
            if (true == string.IsNullOrEmpty( _text ))
                return string.Empty;

            // 첫 글자에 '/' 예외처리
            int _length = _text.Length;
            if (true == _text[0].Equals( '/' ))
            {
                // Only one leading slash is removed, so "//a" becomes "/a".
                _text = _text.Substring( 1, _length - 1 );
            }

            return _text;
        }

        #region Convert DateTime
        // 시간을 UTC 시간으로 변환 [밀리초 단위]
        public static long ParseToEpoch( this DateTime _date )
        {
            DateTime _epochTime = new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc );
            // ToUniversalTime treats Unspecified kind as local time, and Convert.ToInt64 rounds
            // the double to a whole millisecond, so one second past the Unix epoch in UTC gives
            // 1000.
            return Convert.ToInt64( (_date.ToUniversalTime() - _epochTime).TotalMilliseconds );
        }

        // 밀리초 단위 Epoch 시간을 UTC DateTime 으로 변환
        public static DateTime ParseToLocalTime( this long _ms )
        {
            DateTime _origin = new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc );
            // Returns a UTC-kind DateTime and reverses ParseToEpoch, so 1000 gives one second past
            // the epoch.
            return _origin.AddMilliseconds( _ms ).ToUniversalTime();
        }
        #endregion Convert DateTime
        #endregion StringBuilder Extension
    }
}
