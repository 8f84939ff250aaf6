using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.ApplicationServer.Caching;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Instrumentation;
using Velneto.RetailPlatform.ObjectServices;

namespace TorvaDor
{
    /// <summary>
    /// Provides an interface to the AppFabricSDK.
    /// </summary>
    class TokenCacheHelper
    {
        /// <summary>
        /// For those machines that do not have AppFabric 'Server' installed, use the ObjectStore feature of RetailFramework
        /// By default, App fabric will be used., i.e. mUseAppFabric is null
        /// </summary>
        private static Nullable<bool> mUseAppFabric = null;

        /// <summary>
        /// Singleton Instance of the cache.
        /// </summary>
        private static DataCache mCache = null;

        /// <summary>
        /// Thread safe locking semaphore
        /// </summary>
        static Object mLock = new Object();
        /// <summary>
        /// MinValue lets the first DoInit call pass the retry-interval check.
        /// </summary>
        static DateTime mInitTime = DateTime.MinValue;
        /// <summary>
        /// This is read once from config and then cached.
        /// </summary>
        static Nullable<double> mMinutesBetweenInitAttempts = null;
        static DataCacheFactory mDataCacheFactory = null;

        /// <summary>
        /// Time in milliseconds an expiration token will exist. This value is not changeable. 
        /// </summary>
        private static TimeSpan mObjectExpiration;

        /// <summary>
        /// Set if user wishes to reset token's expiration upon extracting it fromt the cache on 'GET'
        /// Resetting expiration time with GET *is* supported.
        /// Zero or 'false' means reset is off, non-zero or 'true' means reset is on.
        /// </summary>
        private static bool mResetExpirationOnGet = false;

        /// <summary>
        /// Set if user wishes to reset tokens's expiration upon extracting it from the cache, updating it and placing
        /// it back into the cache.
        /// Resetting expiration time with PUT is *not* supported.
        /// Zero or 'false means reset is off, non-zero or 'true' means reset is on.
        /// </summary>
        private static bool mResetExpirationOnPut = false;

        // Controls whether token get/put operations fail rapidly or attempt to complete (and possibily timeout at AppFabric) 
        // when initialization fails on AppFabric. 
        // If non-null, initialization failed; get/put will fail rapidly and return an error 
        static string mInitFailure = "not initialized";

        static TokenCacheHelper()
        {
            // !! NOTE !!: we can *not* call DoInit() here; DoInit throws TypeInitializationExceptions whenever communcation with AppFabric fails!
            // consequently, constructors will have to allow for the case where mCache was not initialized on object construction.
        }

        static ITraceLoggingHelper mLog = null;
        static ITraceLoggingHelper Log
        {
            get
            {
                if (mLog == null) mLog = new SimpleTraceLoggingHelper("TokenCacheHelper");
                return mLog;
            }
        }

        static bool UseAppFabric
        {
            get
            {
                // This is read once, so switching between AppFabric and ObjectStore requires a
                // restart.
                if (mUseAppFabric == null)
                {
                    string key = "TokenCache";
                    string val = "UseAppFabric";

                    try
                    {
        // A missing or unreadable value leaves this null, and the default below applies.
        if (Cfg.ValueExists(key, val)) mUseAppFabric = Cfg.GetBool(key, val);
                    }
                    catch (Exception e)
                    {
                        // for some reason cfg exam tools don't have this good synatctical sugar and ignore the exception declared in the method signtaure, so
                        // do it here just to keep them happy.
                        Log.LogErr("Exception getting bool Cfg value {0}\\{1}: {2}", key, val, e.Message);
                    }

                    // The default value for this key is 'true'
                    if (mUseAppFabric == null)
                    {
                        // AppFabric is the default store.
                        mUseAppFabric = true;
                    }
                }
                return (bool)mUseAppFabric;
            }
        }

        /// <summary>
        /// Timeouts are configured in milliseconds: 3 s to open a channel and 15 s per request.
        /// </summary>
        static TimeSpan ChannelOpenTimeout { get { return GetTimeSpan(@"TokenCache\AppFabric\DataCacheFactory", "ChannelOpenTimeoutMsecs", 3000); } }
        static int MaxConnectionsToServer { get { return Cfg.GetInt(@"TokenCache\AppFabric\DataCacheFactory", "MaxConnectionsToServer", 1); } }
        static TimeSpan RequestTimeout { get { return GetTimeSpan(@"TokenCache\AppFabric\DataCacheFactory", "RequestTimeoutMsecs", 15000); } }

        static TimeSpan TransportChannelInitializationTimeout { get { return GetTimeSpan(@"TokenCache\AppFabric\TransportProps", "ChannelInitializationTimeoutMsecs", 60000); } }
        /// <summary>
        /// The defaults are 0x20000 = 131,072 bytes per connection buffer, 0x10000000 = 268,435,456
        /// for the pool, and 0x800000 = 8,388,608 for the maximum buffer.
        /// </summary>
        static int TransportConnectionBufferSize { get { return Cfg.GetInt(@"TokenCache\AppFabric\TransportProps", "ConnectionBufferSize", 0x00020000); } }
        /// <summary>
        /// The value is read as int and widened to long, so configured values above int range
        /// cannot be expressed.
        /// </summary>
        static long TransportMaxBufferPoolSize { get { return Cfg.GetInt(@"TokenCache\AppFabric\TransportProps", "MaxBufferPoolSize", 0x10000000); } }
        static int TransportMaxBufferSize { get { return Cfg.GetInt(@"TokenCache\AppFabric\TransportProps", "MaxBufferSize", 0x0800000); } }
        static TimeSpan TransportMaxOutputDelay { get { return GetTimeSpan(@"TokenCache\AppFabric\TransportProps", "MaxOutputDelayMsecs", 2); } }
        static TimeSpan TransportReceiveTimeout { get { return GetTimeSpan(@"TokenCache\AppFabric\TransportProps", "TransportReceiveTimeoutMsecs", 600000); } }
        static DataCacheTransportProperties TransportProps
        {
            get
            {
                return new DataCacheTransportProperties
                {
                    ChannelInitializationTimeout = TransportChannelInitializationTimeout,
                    ConnectionBufferSize = TransportConnectionBufferSize,
                    MaxBufferPoolSize = TransportMaxBufferPoolSize,
                    MaxBufferSize = TransportMaxBufferSize,
                    MaxOutputDelay = TransportMaxOutputDelay,
                    ReceiveTimeout = TransportReceiveTimeout
                };
            }
        }

        static long NotificationMaxQueueLength { get { return Cfg.GetInt(@"TokenCache\AppFabric\NotificationProps", "MaxQueueLength", 10000); } }
        static TimeSpan NotificationPollInterval { get { return GetTimeSpan(@"TokenCache\AppFabric\NotificationProps", "PollIntervalMsecs", 300000); } }
        static DataCacheNotificationProperties NotificationProps
        {
            get
            {
                return new DataCacheNotificationProperties(NotificationMaxQueueLength, NotificationPollInterval);
            }
        }

        /// <summary>
        /// Enum.Parse is case-sensitive and throws on an unknown name. Because this runs inside
        /// DoInit, a bad value becomes an init failure.
        /// </summary>
        static DataCacheProtectionLevel SecurityProtectionLevel { get { return (DataCacheProtectionLevel)Enum.Parse(typeof(DataCacheProtectionLevel), Cfg.GetString(@"TokenCache\AppFabric\SecurityProps", "ProtectionLevel", "None")); } }
        static DataCacheSecurityMode SecurityMode { get { return (DataCacheSecurityMode)Enum.Parse(typeof(DataCacheSecurityMode), Cfg.GetString(@"TokenCache\AppFabric\SecurityProps", "SecurityMode", "None")); } }
        static DataCacheSecurity Security
        {
            get
            {
                return new DataCacheSecurity(SecurityMode, SecurityProtectionLevel);
            }
        }

        static DataCacheServerEndpoint Endpoint(string key)
        {
            string hostname = Cfg.GetString(key, "HostName");
            // There is no default port, so every endpoint subkey must define CachePort.
            int cachePort = Cfg.GetInt(key, "CachePort");
            DataCacheServerEndpoint ep = new DataCacheServerEndpoint(hostname, cachePort);
            return ep;
        }

        static List<DataCacheServerEndpoint> Endpoints
        {
            get
            {
                List<DataCacheServerEndpoint> endpoints = new List<DataCacheServerEndpoint>();
                // Each subkey under Endpoints contributes one cache server.
                string[] endpointNames = Cfg.GetSubKeyNames(@"TokenCache\AppFabric\Endpoints");
                foreach (string endpointName in endpointNames)
                {
                    endpoints.Add (Endpoint(@"TokenCache\AppFabric\Endpoints\" + endpointName));
                }

                return endpoints;
            }
        }

        static TimeSpan ObjectExpiration
        {
            get
            {
                const int MILLIS_PER_HR = (1000 * 60 * 60);
                try
                {
                    // The default is 3 × 3,600,000 = 10,800,000 ms.
                    return GetTimeSpan(@"TokenCache\AppFabric\Lifetime", "ObjectExpirationMsecs", 3 * MILLIS_PER_HR); // default is 3 hours
                }
                catch (Exception e)
                {
                    Log.LogErr("Exception getting/converting Cfg value {0}\\{1}: {2}", @"TokenCache\AppFabric\Lifetime", "ObjectExpirationMsecs", e.Message);
                    return new TimeSpan(3,0,0);
                }
            }
        }

        static bool ResetExpirationOnGet
        {
            get
            {
                try
                {
                    return Cfg.GetBool(@"TokenCache\AppFabric\Lifetime", "ResetExpirationOnGet", false);
                }
                catch (Exception e)
                {
                    Log.LogErr("Exception getting Cfg value {0}\\{1}: {2}", @"TokenCache\AppFabric\Lifetime", "ResetExpirationOnGet", e.Message);
                }
                return false;
            }
        }

        static bool ResetExpirationOnPut
        {
            get
            {
                try
                {
                    return Cfg.GetBool(@"TokenCache\AppFabric\Lifetime", "ResetExpirationOnPut", false);
                }
                catch (Exception e)
                {
                    Log.LogErr("Exception getting Cfg value {0}\\{1}: {2}", @"TokenCache\AppFabric\Lifetime", "ResetExpirationOnPut", e.Message);
                }
                return false;
            }
        }

        static double MinutesBetweenInitAttempts
        {
            get
            {
                if (mMinutesBetweenInitAttempts == null)
                {
                    double defaultMinutes = 1.0;
                    try
                    {
                        if (Cfg.ValueExists(@"TokenCache\AppFabric", "MinutesBetweenInitAttempts"))
                        {
                            mMinutesBetweenInitAttempts = Cfg.GetDouble(@"TokenCache\AppFabric", "MinutesBetweenInitAttempts");
                        }
                        else
                        {
                            mMinutesBetweenInitAttempts = defaultMinutes;
                        }
                    }
                    catch
                    {
                        mMinutesBetweenInitAttempts = defaultMinutes;
                    }
                }

                return (double)mMinutesBetweenInitAttempts;
            }
        }
        
        // utility method for get timespan from int config value
        static TimeSpan GetTimeSpan(string key, string value, int defaultMsecs)
        {
            int nTimeout = Cfg.GetInt(key, value, defaultMsecs);
            // Multiplying by a long keeps the ticks from overflowing int. For example, 600000 ms ×
            // 10000 = 6,000,000,000 ticks, which is 10 minutes.
            return new TimeSpan(nTimeout * 10000L); // 1 millisec = 10000 ticks
        }

        static void DoInit()
        {
            // One initializer runs at a time. It returns at once if another thread already
            // succeeded, or if less than MinutesBetweenInitAttempts (default 1.0) has passed since
            // the last attempt.
            lock (mLock)
            {
                // recurrent calls to DoInit() may occurr if we're unable to reach AppFabric,
                // in which case mInitFailure will be non-null here once we call DoInit the first time.
                // we will only proceed if mInitFailure is null, however, because that means that a DoInit call 
                // running in another thread succeeded while we were waiting for the lock.s

                if (mInitFailure == null) return;

                // only attempt periodically so we don't keep retrying at a high rate if we can't reach AppFabric.
                if ((DateTime.Now - mInitTime).TotalMinutes < MinutesBetweenInitAttempts) return;

                try
                {
                    try
                    {
                        // Every setting is read from config at this point, so config changes apply
                        // on the next successful init.
                        mDataCacheFactory = new DataCacheFactory(
                            new DataCacheFactoryConfiguration()
                            {
                                ChannelOpenTimeout = ChannelOpenTimeout,
                                MaxConnectionsToServer = MaxConnectionsToServer,
                                NotificationProperties = NotificationProps,
                                RequestTimeout = RequestTimeout,
                                SecurityProperties = Security,
                                Servers = Endpoints,
                                TransportProperties = TransportProps
                            });

                        // default is that App Fabric cache will be used 
                        mCache = mDataCacheFactory.GetCache("Tokens");

                        // A null cache from GetCache counts as a failed init.
                        if (mCache != null)
                        {
                            Log.LogDebug("Successfully created Tokens cache.");
                        }
                        else
                        {
                            Log.LogDebug("FAILED to create Tokens cache.");
                        }

                        // Resetting expiration time with GET *is* supported. Zero or 'false' means reset is off.
                        mResetExpirationOnGet = ResetExpirationOnGet;
                        mResetExpirationOnPut = ResetExpirationOnPut;
                        // The settings are copied into fields only on a successful path, where
                        // they are then used by Get and Save.
                        mObjectExpiration = ObjectExpiration;
                        // Only a non-null cache clears mInitFailure, and that is what Get and Save
                        // test.
                        mInitFailure = (mCache != null) ? null : "null DataCache from DataCacheFactory";
                    }
                    catch (DataCacheException dce)
                    {
                        Log.LogErr("TokenCacheHelper - DataCacheException during App Fabric Cache initialization (error code = {0}) (substatus = {1}): {2}", dce.ErrorCode, dce.SubStatus, dce.Message);
                        mInitFailure = string.Format("(App Fabric init attempted at {0}) DataCacheException (error code = {1}) (substatus = {2}): {3}", DateTime.Now, dce.ErrorCode, dce.SubStatus, dce.Message);
                    }
                    catch (FileNotFoundException fnfe)
                    {
                        Log.LogErr("TokenCacheHelper - FileNotFoundException during App Fabric Cache Initialization: {0}", fnfe.Message);
                        mInitFailure = string.Format("(App Fabric init attempted at {0}) {1}", DateTime.Now, fnfe.Message);
                    }
                    catch (Exception e)
                    {
                        Log.LogErr("TokenCacheHelper - Exception during App Fabric Cache Initialization: {0}", e.Message);
                        mInitFailure = string.Format("(App Fabric init attempted at {0}) {1}", DateTime.Now, e.Message);
                    }
                }
                finally
                {
                    // The attempt time is recorded even on success or exception, so failures are
                    // retried at most once per interval.
                    mInitTime = DateTime.Now;
                }

                // failed initialization; retry after MinutesBetweenInitAttempts
                if (mInitFailure != null)
                {
                    try
                    {
                        // After a failure, both the cache and the factory are dropped so the next
                        // attempt starts clean.
                        mCache = null;
                        if (mDataCacheFactory != null) mDataCacheFactory.Dispose();
                    }
                    catch (Exception) {}       // may through if DataCacheFactory dispose fails
                    finally { mDataCacheFactory = null; }
                }

            } // lock (mLock)
        }
        
        /// <summary>
        /// Gets a copy of the cache item for the specified id.
        /// </summary>
        /// <param name="id">The id of the CumulusAuthToken to find.</param>
        /// <returns>A new CumulusAuthToken object refreshed with data from the server.</returns>
        public CumulusAuthToken Get(string id)
        {
            if (UseAppFabric)
                return GetFromAppFabric(id);
            else
                return GetFromObjectStore(id);
            
        }

        private CumulusAuthToken GetFromAppFabric(string id)
        {
            object o = null;
            // if initialization failed, DoInit() will return as soon as it acquires the lock if the retry period hasn't elapsed yet, so by calling it after the failures we
            // expect AppFabric to be initialized one we run the Get's and Puts below.
            if (mInitFailure != null)
            {
                // Within the retry interval, this returns without trying, and the call fails fast
                // with null.
                DoInit();
                if (mInitFailure != null)
                {
                    Log.LogErr("TokenCacheHelper.Get: {0}", mInitFailure);
                    return null;
                }
            }

            o = mCache.Get(id);
            if (o != null &&  mResetExpirationOnGet)
            {
                // This gives a sliding expiration on reads, but only when ResetExpirationOnGet is
                // configured.
                ResetObjectTimeout(id);
            }
            return (CumulusAuthToken)o;
        }

        private CumulusAuthToken GetFromObjectStore(string id)
        {
            CumulusAuthToken retToken = null;
            ObjectStore store = null;

            try
            {
                // this way we can obtain tokens from DLL's that don't use GlobalContext instances.
                store = new ObjectStore(false);
                // An entry of another type yields null.
                retToken = store.Get(id) as CumulusAuthToken;
            }
            catch (Exception e)
            {
                Log.LogErr("Exception in TokenCacheHelper.Get({0}): {1}",  id != null ? "token" : "null", e.ToString());    
            }
            finally
            {
                if (store != null) 
                { 
                    // some senarios require us to close the store (e.g. to launch a new one) so we should
                    // avoid a failed attempt to close it multiple times on function exit 
                    try { store.Close(); } catch { }
                }
            }
            return retToken;
        }

        /// <summary>
        /// Stores a CumulusAuthToken into the cache.
        /// </summary>
        /// <param name="token">The CumulusAuthToken to store in cache.</param>
        /// <param name="firstTime">boolean flag indicating wheather or not this is the first time this token is being saved to the cache.  
        /// If it is the first, we should call 'Add' in the cache since 'Put' can't handle initializing the cache for the first time.</param>
        /// <returns>The CumulusAuthToken that was stored in cache.</returns>
        public CumulusAuthToken Save(CumulusAuthToken token, bool firstTime)
        {
            if (UseAppFabric)            
                return SaveToAppFabric(token, firstTime);            
            else                 
                return SaveToObjectStore(token, firstTime);
            
        }

        private CumulusAuthToken SaveToAppFabric(CumulusAuthToken token, bool firstTime)
        {
            try
            {
                // if initialization failed, DoInit() will return as soon as it acquires the lock if the retry period hasn't elapsed yet, 
                // so by calling it after the failures we expect AppFabric to be initialized one we run the Put below. 
                if (mInitFailure != null)
                {
                    DoInit();
                    if (mInitFailure != null)
                    {
                        Log.LogErr("TokenCacheHelper.Save: {0}", mInitFailure);
                        // The unsaved token is returned with only a log entry, so callers cannot
                        // tell that the store failed.
                        return token;
                    }
                }
                
                // if you don't want to reset expiration, it means you don't want the token's expiration period changing i.e. you want to
                // leave the token expiration as is.

                if (firstTime)
                {
                    // Add throws if the key already exists. That error is caught below and only
                    // logged. The refresh key gets a copy made by the CumulusAuthToken copy
                    // constructor.
                    mCache.Add(token.SOAToken, token, mObjectExpiration);
                    mCache.Add(token.RefreshToken, new CumulusAuthToken(token), mObjectExpiration);
                }
                else
                {
                    if (mResetExpirationOnPut)
                    {
                        // Put with a timeout restarts expiration. Put without one, in the branch
                        // below, leaves the entry's existing expiration as is.
                        mCache.Put(token.SOAToken, token, mObjectExpiration);
                        mCache.Put(token.RefreshToken, new CumulusAuthToken(token), mObjectExpiration);
                    }
                    else // mResetExpirationOnPut == false
                    {
                        mCache.Put(token.SOAToken, token);
                        mCache.Put(token.RefreshToken, new CumulusAuthToken(token));
                    }
                }
            }
            catch (Exception e)
            {
                Log.LogErr("SaveToAppFabric - Error saving CumulusAuthToken to Cache. firsttime={0}, UserId={1}, expires={2}, Msg={3}.",
                    firstTime, token.UserIdentification, token.Expires, e.Message);
            }
            return token;
        }

        private CumulusAuthToken SaveToObjectStore(CumulusAuthToken token, bool firstTime)
        {
            ObjectStore store = null;
            try
            {
                // this way we can save tokens from DLL's that don't use GlobalContext instances.
                store = new ObjectStore(false);

                // On first save, no existing entries are looked up, so both keys are always
                // written fresh.
                object cur_soatok = null, cur_refreshtok = null;
                if (!firstTime) 
                { 
                    cur_soatok = store.Get(token.SOAToken);
                    cur_refreshtok = store.Get(token.RefreshToken);
                }     

                if (cur_soatok == null)
                {
                    if (store.StoreWithId(token.SOAToken, token) == null)
                        Log.LogErr("TokenCacheHelper.Save: ObjectStore.StoreWithId returned null for SOA token of user {0}", token.UserIdentification);
                    store.Close(); // otherwise we get a 'write lock out of range', most likely due to RF Memory Middleware implementation
                    // Unlike AppFabric, the same object is stored under both keys.
                    if (store.StoreWithId(token.RefreshToken, token) == null)
                        Log.LogErr("TokenCacheHelper.Save: ObjectStore.StoreWithId returned null for refresh token of user {0}", token.UserIdentification);
                }
                else
                {
                    // An existing entry is replaced in memory. The refresh entry is fetched again
                    // after Close.
                    store.ReplaceInMemoryObject(cur_soatok, token);
                    store.Close();
                    cur_refreshtok = store.Get(token.RefreshToken);
                    store.ReplaceInMemoryObject(cur_refreshtok, token);
                }
            }
            catch (Exception e)
            {
                Log.LogErr("Exception in TokenCacheHelper.SaveToObjectStore( firsttime={0}, UserId={1}, Expires={2}, Msg={3}.",
                    firstTime, token.UserIdentification, token.Expires, e.Message);
            }
            finally
            {
                if (store != null)
                {
                    // some senarios require us to close the store (e.g. to launch a new one) so we should
                    // avoid a failed attempt to close it multiple times on function exit 
                    try { store.Close(); } catch { }
                }
            }

            return token;
        }

        private void ResetObjectTimeout(string id)
        {
            try
            {
                // Errors are ignored, and the entry keeps its previous expiration.
                mCache.ResetObjectTimeout(id, mObjectExpiration);
            }
            catch (Exception)  { }
        }

        /// <summary>
        /// This is null until a DoInit succeeds, and again after a failed attempt.
        /// </summary>
        internal static DataCache TheTokenCache { get { return mCache; } }
    }
}
