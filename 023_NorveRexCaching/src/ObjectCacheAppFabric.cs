/*
 * Wraps a named AppFabric DataCache behind the cache interface. Each public method first checks
 * its arguments, throwing ArgumentNullException, then calls DoInit to connect on first use.
 * DataCache handles are shared between instances by cache name in a static dictionary guarded by a
 * lock, and whether AppFabric is configured is read once per process. Errors from the cache are
 * logged and turned into null or false rather than thrown, so callers see a miss when AppFabric is
 * absent or failing.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

using RPCommonDefs;

using Microsoft.ApplicationServer.Caching;

using Velneto.RetailPlatform.Instrumentation;

namespace NorveRex.Caching
{
	public class ObjectCacheAppFabric : IObjectCache
	{
        private static Object mLock = new object();

        /// <summary>
        /// Keyed by cache name, so every instance with the same name reuses the first handle
        /// obtained instead of calling GetCache again.
        /// </summary>
        private static Dictionary<string, DataCache> mCaches = new Dictionary<string, DataCache>();

		/// <summary>
		/// mAppFabricAvailable is cached because AppFabricHelper.AppFabricConfigured is
		/// non-trivial and will query the config file every time called.
		/// </summary>
		private static bool? mAppFabricAvailable = null;

		private static ITraceLoggingHelper mLog = null;

		private string mCacheName;
		/// <summary>
		/// Null until DoInit succeeds; once set, DoInit returns true at once without taking the
		/// lock.
		/// </summary>
		private DataCache mCache;

		public ObjectCacheAppFabric(String cacheName) 
		{
			if ( String.IsNullOrEmpty( cacheName ) )
			{
				Log.LogConcern("ObjectCacheAppFabric constructor passed null or empty cacheName" );
				throw new ArgumentNullException("cacheName", "ObjectCacheAppFabric constructor requires a cache name");
			}
			mCacheName = cacheName;
		}

		public string Name() 
		{
			return mCacheName;
		}

		public Object Get(string id) 
		{
			// Argument checks run before DoInit, so bad input throws even when AppFabric is not
			// configured.
			if ( String.IsNullOrEmpty( id ) )
			{
				Log.LogConcern("ObjectCacheAppFabric.Get passed null or empty id (cache name = {0})", mCacheName);
				throw new ArgumentNullException("id", "ObjectCacheAppFabric.Get requires a non-null, non-empty id");
			}

			if (DoInit())
			{
				try
				{
					// A missing key comes back as null, which is only logged at debug level.
					Object rsp = mCache.Get(id);
					if (rsp == null)
					{
						Log.LogDebug("DataCache.Get(\"{0}\") (cache name = {1}) returned null", id, mCacheName);
					}
					return rsp;
				}
				catch (DataCacheException ex)
				{
					Log.LogErr("DataCacheException in ObjectCacheAppFabric.Get(\"{0}\") (cache name = {1}) (error code = {2}) (substatus = {3}): {4}", id, mCacheName, ex.ErrorCode, ex.SubStatus, ex.Message );
				}
				catch (Exception ex)
				{
					Log.LogErr("Exception in ObjectCacheAppFabric.Get(\"{0}\") (cache name = {1}): {2}", id, mCacheName, ex.Message );
				}
			}
			// Reached when AppFabric is unavailable or Get threw, so the caller cannot tell an
			// error from a miss.
			return null;
		}

		public bool Remove(string id) {

			if ( String.IsNullOrEmpty( id ) )
			{
				Log.LogConcern("ObjectCacheAppFabric.Remove passed null or empty id (cache name = {0})", mCacheName);
				throw new ArgumentNullException("id", "ObjectCacheAppFabric.Remove requires a non-null, non-empty id");
			}

			if (DoInit())
			{
				try
				{
					return mCache.Remove(id);
				}
				catch (DataCacheException ex)
				{
					Log.LogErr("DataCacheException in ObjectCacheAppFabric.Remove(\"{0}\") (cache name = {1}) (error code = {2}) (substatus = {3}): {4}", id, mCacheName, ex.ErrorCode, ex.SubStatus, ex.Message );
				}
				catch (Exception ex)
				{
					Log.LogErr( "Exception in ObjectCacheAppFabric.Remove(\"{0}\") (cache name = {1}): {2}", id, mCacheName, ex.Message );
				}
			}
			return false;
		}

		public bool RemoveAll() 
		{
			if (DoInit())
			{
				try
				{
					// Get list of region names
					IEnumerable<string> regions = mCache.GetSystemRegions();

					// Clear each of the regions in parallel
	   				Action<string> clearRegionAction = (region) =>
					{
						mCache.ClearRegion(region);

						var sysRegionName = mCache.GetSystemRegionName(region);
						mCache.ClearRegion(sysRegionName);
					};
					// Regions are cleared in parallel; an exception from any task arrives wrapped
					// in an AggregateException, so it is caught by the general Exception handler
					// rather than the DataCacheException one.
					System.Threading.Tasks.Parallel.ForEach(regions, clearRegionAction);
					// True only after every region and its system region name have been cleared
					// without an exception.
					return ( true );
				}
				catch (DataCacheException ex)
				{
					Log.LogErr("DataCacheException in ObjectCacheAppFabric.RemoveAll() (cache name = {0}) (error code = {1}) (substatus = {2}): {3}",mCacheName, ex.ErrorCode, ex.SubStatus, ex.Message );
				}
				catch (Exception ex)
				{
					Log.LogErr( "Exception in ObjectCacheAppFabric.RemoveAll() (cache name = {0}): {1}", mCacheName, ex.Message );
				}
			}
			return ( false );
		}

		public void Save(string id, Object obj) 
		{
			if ( String.IsNullOrEmpty( id ) )
			{
				Log.LogConcern("ObjectCacheAppFabric.Save passed null or empty id (cache name = {0})", mCacheName);
				throw new ArgumentNullException("id", "ObjectCacheAppFabric.Save requires a non-null, non-empty id");
			}
			if ( obj == null )
			{
				Log.LogConcern("ObjectCacheAppFabric.Save passed null obj (cache name = {0})", mCacheName);
				throw new ArgumentNullException("obj", "ObjectCacheAppFabric.Save requires a non-null obj");
			}

			if (DoInit())
			{
				try
				{
					// Put replaces any entry already stored under id; a failure is logged and not
					// rethrown, so the caller cannot see that the save was lost.
					mCache.Put(id, obj);
				}
				catch (DataCacheException ex)
				{
					Log.LogErr("DataCacheException in ObjectCacheAppFabric.Save(\"{0}\",{1}) (cache name = {2}) (error code = {3}) (substatus = {4}): {5}", id, obj.GetType(), mCacheName, ex.ErrorCode, ex.SubStatus, ex.Message );
				}
				catch (Exception ex)
				{
					Log.LogErr( "Exception in ObjectCacheAppFabric.Save(\"{0}\",{1}) (cache name = {2}): {3}", id, obj.GetType(), mCacheName, ex.Message );
				}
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


		/// <summary>
		/// Returns true when mCache holds a handle. The configuration answer is cached in
		/// mAppFabricAvailable on the first call, so a false answer disables every instance for the
		/// rest of the process.
		/// </summary>
		private bool DoInit()
		{
			if (mCache != null)
			{
				return true;
			}

			// Is AppFabricHelper available and configured?
			if ( !mAppFabricAvailable.HasValue )
			{
				// Read outside the lock, so concurrent first calls may each query the
				// configuration.
				mAppFabricAvailable = AppFabricHelper.AppFabricConfigured;
			}
			if ( mAppFabricAvailable.Value == false )
			{
				return ( false );
			}

			lock(mLock)
			{
				try
				{
					// The out argument writes straight into mCache: a hit adopts the shared
					// handle, and a miss resets it to null before the factory is tried.
					if (!mCaches.TryGetValue(mCacheName, out mCache))
					{
						// mCache will remain null if DataCacheFactory is null
						if (AppFabricHelper.DataCacheFactory != null)
						{
							mCache = AppFabricHelper.DataCacheFactory.GetCache(mCacheName);
							if ( mCache == null )
							{
								// A null handle is not stored in mCaches, so a later call tries
								// GetCache again.
								Log.LogErr("DataCacheFactory.GetCache({0}) returned null", mCacheName);
								return ( false );
							}
							mCaches[mCacheName] = mCache;
						}
						else
						{
							// With no factory, mCache stays null and the next call retries.
							return ( false );
						}
					}
					return ( true );
				}
				catch (DataCacheException ex)
				{
					// Resetting mCache makes the next call start over instead of skipping straight
					// to success.
					mCache = null;
					Log.LogErr("DataCacheException creating AppFabric data cache for cache name = \"{0}\" (error code = {1}) (substatus = {2}): {3}", mCacheName, ex.ErrorCode, ex.SubStatus, ex.Message);
				}
				catch (Exception ex)
				{
					mCache = null;
					Log.LogErr("Exception creating AppFabric data cache for cache name = \"{0}\": {1}", mCacheName, ex.Message);
				}
			}
			return ( false );
		}
	}
}
