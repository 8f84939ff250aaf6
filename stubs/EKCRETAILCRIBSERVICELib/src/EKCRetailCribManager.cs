// Stand-in for the EKCRETAILCRIBSERVICELib COM library (the kiosk's print/fulfilment request
// service), which cannot be had here: only the members that the code calls. The service's
// requests are the files of the folder that CribServicePrivate/RequestFolder names: a file's
// name is the request cookie, its text the request's CribState.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Velneto.RetailPlatform.Config;

namespace EKCRETAILCRIBSERVICELib
{
    public enum CribRequestFilter
    {
        ECF_ALL_NON_TERMINATED
    }

    public enum CribState
    {
        CS_QUEUED,
        CS_PROCESSING,
        CS_COMPLETED,
        CS_ABORTED
    }

    public delegate void _IEKCRetailCribManagerEvents_CribRequestAddedEventHandler(string requestCookie);
    public delegate void _IEKCRetailCribManagerEvents_CribRequestDeletedEventHandler(string requestCookie);
    public delegate void _IEKCRetailCribManagerEvents_CribRequestAbortedEventHandler(string requestCookie);
    public delegate void _IEKCRetailCribManagerEvents_CribRequestStateChangedEventHandler(string requestCookie, CribState newState, int transitionCode);

    public interface IEKCRetailCribManager2
    {
        /// <summary>The cookies (object[] of string) of the requests that the filter selects.</summary>
        object GetRequests(CribRequestFilter filter, object reserved);

        /// <summary>Removes the request; CribRequestDeleted confirms it later.</summary>
        void DeleteRequest(string requestCookie);
    }

    public interface _IEKCRetailCribManagerEvents_Event
    {
        event _IEKCRetailCribManagerEvents_CribRequestAddedEventHandler CribRequestAdded;
        event _IEKCRetailCribManagerEvents_CribRequestDeletedEventHandler CribRequestDeleted;
        event _IEKCRetailCribManagerEvents_CribRequestAbortedEventHandler CribRequestAborted;
        event _IEKCRetailCribManagerEvents_CribRequestStateChangedEventHandler CribRequestStateChanged;
    }

    public class EKCRetailCribManagerClass : IEKCRetailCribManager2, _IEKCRetailCribManagerEvents_Event
    {
        public const string SettingsKey = "CribServicePrivate";

        public event _IEKCRetailCribManagerEvents_CribRequestAddedEventHandler CribRequestAdded;
        public event _IEKCRetailCribManagerEvents_CribRequestDeletedEventHandler CribRequestDeleted;
        public event _IEKCRetailCribManagerEvents_CribRequestAbortedEventHandler CribRequestAborted;
        public event _IEKCRetailCribManagerEvents_CribRequestStateChangedEventHandler CribRequestStateChanged;

        private static string RequestFolder
        {
            get { return PathAccessor.Qualify(Cfg.GetString(SettingsKey, "RequestFolder", string.Empty)); }
        }

        public object GetRequests(CribRequestFilter filter, object reserved)
        {
            List<object> cookies = new List<object>();
            string folder = RequestFolder;
            if (Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder))
                {
                    CribState state;
                    if (!Enum.TryParse(File.ReadAllText(file).Trim(), out state))
                    {
                        state = CribState.CS_QUEUED;
                    }
                    if (state != CribState.CS_COMPLETED && state != CribState.CS_ABORTED)
                    {
                        cookies.Add(Path.GetFileName(file));
                    }
                }
            }
            return cookies.ToArray();
        }

        public void DeleteRequest(string requestCookie)
        {
            string file = Path.Combine(RequestFolder, requestCookie ?? string.Empty);
            if (string.IsNullOrEmpty(requestCookie) || !File.Exists(file))
            {
                throw new ArgumentException("No CRIB request '" + requestCookie + "'");
            }
            File.Delete(file);
            ThreadPool.QueueUserWorkItem(delegate
            {
                _IEKCRetailCribManagerEvents_CribRequestDeletedEventHandler handler = CribRequestDeleted;
                if (handler != null)
                {
                    handler(requestCookie);
                }
            });
        }
    }
}
