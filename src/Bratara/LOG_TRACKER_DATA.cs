/*
 * Plain record for one logged entry: preview, message, stack trace, log type, animation time and
 * selected flag.
 */
using UnityEngine;

namespace Bratara
{
    public sealed class LOG_TRACKER_DATA
    {
        public string       PREVIEW;
        public string       MESSAGE;
        public string       STRACK_TRACE;
        public LogType      LOG_TYPE;
        public float        ANIMATION_TIME;
        public bool         SELECT;
    }
}
