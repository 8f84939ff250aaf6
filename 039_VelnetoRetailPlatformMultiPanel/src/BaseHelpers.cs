/*
 * Gives derived classes a logger created on first use from ClassName; the logger field is skipped
 * during serialization and rebuilt on the next read.
 */
using System;
using Velneto.RetailPlatform.Logging;

namespace Velneto.RetailPlatform.MultiPanel
{
    [Serializable]
    public class BaseHelpers
    {
        [NonSerialized]
        LoggingHelper mLog = null;
        protected string ClassName { get; set; }
        /// <summary>
        /// ClassName must be set before the first read, because the logger keeps the name it was
        /// created with.
        /// </summary>
        protected LoggingHelper Log
        {
            get
            {
                if (mLog == null)
                    mLog = new LoggingHelper(this.ClassName);
                return mLog;
            }
        }
        internal string DLXConnectionString
        {
            get
            {
                return "";
            }
        }
    }
}
