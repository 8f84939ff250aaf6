/*
 * Holds one host's run-once result and the time it was attempted; its properties are set only by
 * the constructor.
 */
using System;

namespace MhuLib
{
    public class RunOnceInfo
    {
        public RunOnceInfo(string host, bool runOnceSuccess, DateTime currentDateTimeAttempted)
        {
            HostName = host;
            RunOnceSuccessful = runOnceSuccess;
            DateTimeAttempted = currentDateTimeAttempted;
        }

        public string HostName { get; private set; }
        public bool RunOnceSuccessful { get; private set; }
        public DateTime DateTimeAttempted { get; private set; }
    }

}
