/*
 * Implements the cache interface over a per-instance Dictionary, so entries exist only in this
 * object and vanish with it; Save overwrites an existing id, Remove reports whether the id was
 * present, and RemoveAll always succeeds.
 */
using System;
using System.Collections.Generic;

using RPCommonDefs;
using Velneto.RetailPlatform.Instrumentation;

namespace NorveRex.Caching
{
	public class ObjectCacheAppFabricStub : IObjectCache
	{
        public ObjectCacheAppFabricStub(string cacheName = "ObjectCacheAppFabricStub")
        {
			mCacheName = cacheName;
			mCache = new Dictionary<string, Object>();
		}

		public string Name() 
		{
			return mCacheName;
		}

		public Object Get(string id) 
		{
			// No id check is made here; Dictionary.ContainsKey throws ArgumentNullException for a
			// null id instead of logging it.
			if (mCache.ContainsKey(id))
			{
				return mCache[id];
			}

			return null;
		}

		public bool Remove(string id) {
			if (mCache.ContainsKey(id))
			{
				mCache.Remove(id);
				return true;
			}

			return false;
		}

		public bool RemoveAll() 
		{
			mCache.Clear();
			return true;
		}

		public void Save(string id, Object obj) 
		{
			if (mCache.ContainsKey(id))
			{
				mCache[id] = obj;
			}
			else
			{
				mCache.Add(id, obj);
			}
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
		private Dictionary<string, Object> mCache;
		private static ITraceLoggingHelper mLog = null;
	}
}
