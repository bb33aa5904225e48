/*
 * Sends gameplay and purchase events to Firebase Analytics, reading context from ScriptManager
 * (current script file name and index) and DataManager (round, day, time) at the moment of each
 * call. The flag set through SetActiveAnalytics gates SetUserID and the three generic LogEvent
 * overloads, which stay silent until it is set to true, since a bool field starts false. The named
 * helpers from LogEventFirstPurchase down build their own parameter lists and call
 * FirebaseAnalytics without reading that flag. Event names come from enum member names, so
 * renaming a kTRACKING_NAME member changes the name Firebase receives.
 */
using Firebase.Analytics;
using System;

namespace Bratara
{
    public class AnalyticsManager : SingletonObject<AnalyticsManager>
    {
        /// <summary>
        /// Starts false, so nothing passes the generic logging methods until SetActiveAnalytics(
        /// true ) runs; nothing here resets it.
        /// </summary>
        private bool m_bUseAnalytics;

        #region Setting
        public void SetActiveAnalytics( bool _active )
        {
            m_bUseAnalytics = _active;
        }

        public void SetUserID( string _userId )
        {
            if (false == m_bUseAnalytics)
                return;
            
            FirebaseAnalytics.SetUserId( _userId );
        }

        /// <summary>
        /// The event name is _name.ToString(), the member identifier, so members of the same name
        /// in two different enums log to the same event.
        /// </summary>
        public void LogEvent( Enum _name )
        {
            if (false == m_bUseAnalytics)
                return;

            FirebaseAnalytics.LogEvent( _name.ToString() );
        }

        /// <summary>
        /// Sends one integer parameter, named by _property, with the event.
        /// </summary>
        public void LogEvent( Enum _name, string _property, int _value )
        {
            if (false == m_bUseAnalytics)
                return;

            FirebaseAnalytics.LogEvent( _name.ToString(), _property, _value );
        }

        /// <summary>
        /// Passes the caller's Parameter array straight through; a call with no parameters sends an
        /// empty array.
        /// </summary>
        public void LogEvent( Enum _name, params Parameter[] _param )
        {
            if (false == m_bUseAnalytics)
                return;

            FirebaseAnalytics.LogEvent( _name.ToString(), _param );
        }
        #endregion Setting

        /// <summary>
        /// Records the first purchase of _productId with the in-game day, time and round; which
        /// parameters are sent depends on whether ScriptManager reports play.
        /// </summary>
        public void LogEventFirstPurchase( int _productId )
        {
            // While a script plays, its file name and current index are added as NAME and INDEX.
            if (true == SingletonGameObject<ScriptManager>.Instance.IsPlay())
            {
                string _cs = SingletonGameObject<ScriptManager>.Instance.GetCurrentFileName();
                int _index = SingletonGameObject<ScriptManager>.Instance.GetCurrentIndex();

                int _round = SingletonObject<DataManager>.Instance.UserData.ROUND;
                int _day = SingletonObject<DataManager>.Instance.Date.DAYS;
                int _time = SingletonObject<DataManager>.Instance.Date.TIME;

                FirebaseAnalytics.LogEvent( 
                    kTRACKING_NAME.First_Purchase.ToString(),
                    new Parameter( "DAY", _day ),
                    new Parameter( "TIME", _time ),
                    new Parameter( "NAME", _cs ),
                    new Parameter( "INDEX", _index ),
                    new Parameter( "ROUND", _round ),
                    new Parameter( "PID", _productId ) );
            }
            else
            {
                // Outside play, NAME and INDEX are left out, leaving DAY, TIME, ROUND and PID.
                int _day = SingletonObject<DataManager>.Instance.Date.DAYS;
                int _time = SingletonObject<DataManager>.Instance.Date.TIME;
                int _round = SingletonObject<DataManager>.Instance.UserData.ROUND;

                FirebaseAnalytics.LogEvent( 
                    kTRACKING_NAME.First_Purchase.ToString(),
                    new Parameter( "DAY", _day ),
                    new Parameter( "TIME", _time ),
                    new Parameter( "ROUND", _round ),
                    new Parameter( "PID", _productId ) );
            }
        }

        /// <summary>
        /// Reports the current script by file name and round; no INDEX is sent, unlike the escape
        /// event.
        /// </summary>
        public void LogEventEpisodeStart()
        {
            string _cs = SingletonGameObject<ScriptManager>.Instance.GetCurrentFileName();
            int _round = SingletonObject<DataManager>.Instance.UserData.ROUND;

            FirebaseAnalytics.LogEvent( kTRACKING_NAME.Episode_Start.ToString(), new Parameter( "NAME", _cs ),
                                                                                 new Parameter( "ROUND", _round ) );
        }

        /// <summary>
        /// Adds INDEX so the event records the script's current index at the time of the call.
        /// </summary>
        public void LogEventEpisodeEscape()
        {
            string _cs = SingletonGameObject<ScriptManager>.Instance.GetCurrentFileName();
            int _index = SingletonGameObject<ScriptManager>.Instance.GetCurrentIndex();
            int _round = SingletonObject<DataManager>.Instance.UserData.ROUND;

            FirebaseAnalytics.LogEvent( kTRACKING_NAME.Episode_Escape.ToString(), new Parameter( "NAME", _cs ),
                                                                                   new Parameter( "INDEX", _index ),
                                                                                   new Parameter( "ROUND", _round ) );
        }

        /// <summary>
        /// Same parameters as the start event, under Episode_End.
        /// </summary>
        public void LogEventEpisodeEnd()
        {
            string _cs = SingletonGameObject<ScriptManager>.Instance.GetCurrentFileName();
            int _round = SingletonObject<DataManager>.Instance.UserData.ROUND;

            FirebaseAnalytics.LogEvent( kTRACKING_NAME.Episode_End.ToString(), new Parameter( "NAME", _cs ),
                                                                               new Parameter( "ROUND", _round ) );
        }

        public void LogEventUseHint( int _choiceCode, bool _use )
        {
            string _cs = SingletonGameObject<ScriptManager>.Instance.GetCurrentFileName();
            int _index = SingletonGameObject<ScriptManager>.Instance.GetCurrentIndex();
            int _round = SingletonObject<DataManager>.Instance.UserData.ROUND;
            // A true _use reports Hint_Use and false reports Hint_Not_Used; both carry the same
            // four parameters, with the choice code as SELECT_CODE.
            string _eventName = true == _use ? kTRACKING_NAME.Hint_Use.ToString() : kTRACKING_NAME.Hint_Not_Used.ToString();

            FirebaseAnalytics.LogEvent( _eventName, new Parameter( "NAME", _cs ),
                                                   new Parameter( "INDEX", _index ),
                                                   new Parameter( "SELECT_CODE", _choiceCode ),
                                                   new Parameter( "ROUND", _round ) );
        }

        /// <summary>
        /// Reports a bought choice under Choice_Buy with its code, the script name, the index and
        /// the round.
        /// </summary>
        public void LogEventBuyChoice( int _choiceCode )
        {
            string _cs = SingletonGameObject<ScriptManager>.Instance.GetCurrentFileName();
            int _index = SingletonGameObject<ScriptManager>.Instance.GetCurrentIndex();
            int _round = SingletonObject<DataManager>.Instance.UserData.ROUND;

            FirebaseAnalytics.LogEvent( kTRACKING_NAME.Choice_Buy.ToString(), new Parameter( "NAME", _cs ),
                                                                              new Parameter( "INDEX", _index ), 
                                                                              new Parameter( "SELECT_CODE", _choiceCode ),
                                                                              new Parameter( "ROUND", _round ) );
        }
    }
}
