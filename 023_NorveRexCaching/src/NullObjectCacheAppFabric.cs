/*
 * Implements the cache interface without storing anything: every Get misses with null, and Remove
 * and RemoveAll report success while doing nothing.
 */
using System;

using RPCommonDefs;
using Velneto.RetailPlatform.Instrumentation;

namespace NorveRex.Caching
{
	public class NullObjectCacheAppFabric : IObjectCache
	{
        /// <summary>
        /// The name is only handed back by Name; it selects no storage.
        /// </summary>
        public NullObjectCacheAppFabric(string cacheName = "NullObjectCacheAppFabric")
        {
			mCacheName = cacheName;
		}

		public string Name() 
		{
			return mCacheName;
		}

		public Object Get(string id) 
		{
			return null;
		}

		public bool Remove(string id) 
		{
			return true;
		}

		public bool RemoveAll() 
		{
			return true;
		}

		public void Save(string id, Object obj) 
		{
			// no-op
		}

		private static ITraceLoggingHelper Log 
		{
			get 
			{
				if (mLog == null) 
				{ 
					mLog = new SimpleTraceLoggingHelper( "CSH" );
				}

				return mLog;
			}
		}
		private string mCacheName;
		private static ITraceLoggingHelper mLog = null;
	}
}
