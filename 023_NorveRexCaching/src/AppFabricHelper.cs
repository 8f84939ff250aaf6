using Instr = Velneto.RetailPlatform.Instrumentation;
using Cfg = Velneto.RetailPlatform.Config;
using AF = Microsoft.ApplicationServer.Caching;

namespace NorveRex.Caching {
  internal class AppFabricHelper {
    #region public interface
    //
    // Return true if this machine has been configured for AppFabric.
    //
    // Before introducing this property, the code checked CachingCapabilities at the root config node:
    // if it was non-None we assumed we were using some kind of caching that needed this helper;
    // otherwise we assumed we were not.
    //
    // This property uses a different heuristic: since we need configuration data to work with AppFabric,
    // do we actually have any?
    //
    // Advantages over the old method:
    //   1) Doesn't rely on particular configuration data to tell us if we're using AppFabric.
    //      (Some installations currently exist where the CachingCapabilities at the root node doesn't indicate
    //       AppFabric and yet they are using it.)
    //   2) Doesn't require changes to deployment scripts.
    //   3) Doesn't require changes to all deployment config files around the country.
    //
    // Disadvantages:
    //   1) Relies on a particular configuration data value that may not exist forever.
    //      A different mechanism will be required if we ever stop using Cfg to store this data.
    //      (For example, if we want to grab the information from some other central storage service.)
    public static bool AppFabricConfigured {
      // True when at least one endpoint sub-key exists; this is the same condition Endpoints needs
      // before creation can succeed.
      get {
        string[] subkeys = Cfg.Cfg.GetSubKeyNames("ObjectServices\\AppFabric\\Endpoints");
        return subkeys != null && subkeys.Length > 0;
      }
    }

    /// <summary>
    /// Can return null when creation failed or the retry window has not passed; callers must check
    /// for it.
    /// </summary>
    public static AF.DataCacheFactory DataCacheFactory {
      get {
        DoInit();
        return mDataCacheFactory;
      }
    }

    #region Support for Cfg Data
    // Use this method for TimeSpan values read from Cfg.
    //
    // Units for parms: msecs
    public static System.TimeSpan GetCfgTimeSpan(string key, string value, int defaultMsecs) {
      // Starting from the default means a Cfg exception also ends with the default value.
      int msecs = defaultMsecs;
      try {
        msecs = Cfg.Cfg.GetInt(key, value, defaultMsecs);
      }
      catch (System.Exception exc) {
        Log.LogErr("Exception getting msec Cfg value {0}\\{1}: {2}", key, value, exc.Message);
      }
      // Negative values fall back to the default. Zero is allowed through and gives a zero
      // TimeSpan.
      if (msecs < 0) {
        Log.LogErr("Invalid msec Cfg value {0}\\{1}", key, value);
        msecs = defaultMsecs;
      }
      // One millisecond is 10,000 ticks, so 3000 msecs becomes 30,000,000 ticks, or 3 seconds.
      return new System.TimeSpan(10000L * msecs);
    }

    // Use this method for int values read from Cfg.
    public static int GetCfgInt(string key, string value, int defaultVal) {
      try {
        return Cfg.Cfg.GetInt(key, value, defaultVal);
      }
      catch (System.Exception exc) {
        Log.LogErr("Exception getting int Cfg value {0}\\{1}: {2}", key, value, exc.Message);
      }
      return defaultVal;
    }

    // Use this method for double values read from Cfg.
    public static double GetCfgDouble(string key, string value, double defaultVal) {
      try {
        return Cfg.Cfg.GetDouble(key, value, defaultVal);
      }
      catch (System.Exception exc) {
        Log.LogErr("Exception getting double Cfg value {0}\\{1}: {2}", key, value, exc.Message);
      }
      return defaultVal;
    }

    // Use this method for bool values read from Cfg.
    public static bool GetCfgBool(string key, string value, bool defaultVal) {
      try {
        return Cfg.Cfg.GetBool(key, value, defaultVal);
      }
      catch (System.Exception exc) {
        Log.LogErr("Exception getting bool Cfg value {0}\\{1}: {2}", key, value, exc.Message);
      }
      return defaultVal;
    }

    // Use this method for string values read from Cfg.
    public static string GetCfgString(string key, string value, string defaultVal) {
      try {
        return Cfg.Cfg.GetString(key, value, defaultVal);
      }
      catch (System.Exception exc) {
        Log.LogErr("Exception getting string Cfg value {0}\\{1}: {2}", key, value, exc.Message);
      }
      return defaultVal;
    }
    #endregion
    #endregion

    #region private interface
    /// <summary>
    /// The lazy creation is unlocked, so concurrent first calls may each create a logger. Only one
    /// of them is kept.
    /// </summary>
    private static Instr::ITraceLoggingHelper Log {
      get {
        if (mLog == null) {
          mLog = new Instr::SimpleTraceLoggingHelper("AFH");
        }
        return mLog;
      }
    }

    //
    // Return false if unable to initialize mDataCacheFactory.
    // It can be called many, many times without doing much because this call needs to be as cheap as possible for every caller.
    //
    // After a failure, further attempts are made only once MinutesBetweenInitAttempts have passed
    // and a call asks for the value of DataCacheFactory.
    //
    // Creation of DataCacheFactory (and any subsequent Dispose) occur only on one thread (guarded by mLock) at a time.
    private static bool DoInit() {
      // Unlocked fast path: once creation has succeeded, mInitFailure stays null, so callers skip
      // the lock entirely. The check is repeated under the lock because another thread may have
      // finished creation while this one waited.
      if (mInitFailure == null)
        return true;

      lock (mLock) {
        if (mInitFailure == null)
          return true;

        // We've attempted initialization before without success, and haven't waited long enough to try again.
        if ((System.DateTime.Now - mInitTime).TotalMinutes < MinutesBetweenInitAttempts) {
          Log.LogErr(mInitFailure);
          return false;
        }

        try {
          Log.LogDebug("Creating DataCacheFactory");
          AF::DataCacheFactoryConfiguration cfg = new AF::DataCacheFactoryConfiguration();
          cfg.ChannelOpenTimeout      = ChannelOpenTimeout;
          cfg.MaxConnectionsToServer  = MaxConnectionsToServer;
          cfg.NotificationProperties  = NotificationProps;
          cfg.RequestTimeout          = RequestTimeout;
          cfg.SecurityProperties      = Security;
          cfg.Servers                 = Endpoints;
          cfg.TransportProperties     = TransportProps;
          // Every setting is re-read from Cfg on each attempt, so config changes take effect at
          // the next retry without a restart. Endpoints throws when config is unusable, and the
          // catches below turn that into a retryable failure.
          mDataCacheFactory = new AF::DataCacheFactory(cfg);
          // Clearing mInitFailure last marks success; an exception before this line leaves the
          // factory treated as not created.
          mInitFailure = null;
          Log.LogDebug("Created DataCacheFactory");
        }
        catch (AF::DataCacheException exc) {
          mInitFailure = string.Format("(init attempted at {0}) DataCacheException (error code = {1}) (substatus = {2}): {3}",
                                       System.DateTime.Now, exc.ErrorCode, exc.SubStatus, exc.Message);
        }
        catch (System.Exception exc) {
          mInitFailure = string.Format("(init attempted at {0}) {1}",
                                       System.DateTime.Now, exc.Message);
        }
        finally {
          // The time is stamped in finally, so success and failure both restart the retry window.
          mInitTime = System.DateTime.Now;
        }

        // On failure, any partly created factory is disposed and the field is cleared, so
        // DataCacheFactory never hands out a factory from a failed attempt. Errors from Dispose
        // are swallowed so the failure path still logs and returns false.
        if (mInitFailure != null) {
          try {
            // If we're able to Dispose then we know we're at a transaction boundary and won't hurt anyone.
            if (mDataCacheFactory != null) {
              mDataCacheFactory.Dispose();
            }
          }
          catch {
          }
          finally {
            mDataCacheFactory = null;
          }
          Log.LogErr(mInitFailure);
          return false;
        }
      }

      return true;
    }
    #endregion

    #region Settings required for cache connection
    #region DataCacheFactory properties
    private static System.TimeSpan ChannelOpenTimeout {
      get {
        return GetCfgTimeSpan("ObjectServices\\AppFabric\\DataCacheFactory", "ChannelOpenTimeoutMsecs", 3000);
      }
    }

    private static int MaxConnectionsToServer {
      get {
        // Recommended not to exceed 2 for machines with 1-2 cores, and not to exceed 100 for machines with 4 cores.
        //
        // Use lower values because:
        // 1) It reduces the amount of memory that we don't have a chance to claw back if something goes wrong.
        //      (The configured timeout finds this, but only after holding resources longer than it would otherwise need to.)
        // 2) We don't think we can get value out of another connection on the same machine, because to do so we'd have to make requests in parallel,
        //     and that's not what most cache requests would do. They'd probably stream sequentially, so all we could do is make a large number of
        //     asynchronous requests, and there's not really a need for that.
        return GetCfgInt("ObjectServices\\AppFabric\\DataCacheFactory", "MaxConnectionsToServer", 1);
      }
    }

    private static System.TimeSpan RequestTimeout {
      get {
        return GetCfgTimeSpan("ObjectServices\\AppFabric\\DataCacheFactory", "RequestTimeoutMsecs", 15000);
      }
    }
    #endregion

    #region Transport properties
    private static System.TimeSpan TransportChannelInitializationTimeout {
      get {
        return GetCfgTimeSpan("ObjectServices\\AppFabric\\TransportProps", "ChannelInitializationTimeoutMsecs", 60000);
      }
    }

    private static int TransportConnectionBufferSize {
      get {
        return GetCfgInt("ObjectServices\\AppFabric\\TransportProps", "ConnectionBufferSize", 131072);
      }
    }

    private static long TransportMaxBufferPoolSize {
      get {
        // The value is read as an int and widened to long, so it cannot exceed int.MaxValue.
        return GetCfgInt("ObjectServices\\AppFabric\\TransportProps", "MaxBufferPoolSize", 268435456);
      }
    }

    private static int TransportMaxBufferSize {
      get {
        return GetCfgInt("ObjectServices\\AppFabric\\TransportProps", "MaxBufferSize", 8388608);
      }
    }

    private static System.TimeSpan TransportMaxOutputDelay {
      get {
        // The default is 2 msecs.
        return GetCfgTimeSpan("ObjectServices\\AppFabric\\TransportProps", "MaxOutputDelayMsecs", 2);
      }
    }

    private static System.TimeSpan TransportReceiveTimeout {
      get {
        return GetCfgTimeSpan("ObjectServices\\AppFabric\\TransportProps", "TransportReceiveTimeoutMsecs", 600000);
      }
    }

    private static AF::DataCacheTransportProperties TransportProps {
      get {
        AF::DataCacheTransportProperties transportProps = new AF::DataCacheTransportProperties();
        transportProps.ChannelInitializationTimeout   = TransportChannelInitializationTimeout;
        transportProps.ConnectionBufferSize           = TransportConnectionBufferSize;
        transportProps.MaxBufferPoolSize              = TransportMaxBufferPoolSize;
        transportProps.MaxBufferSize                  = TransportMaxBufferSize;
        transportProps.MaxOutputDelay                 = TransportMaxOutputDelay;
        transportProps.ReceiveTimeout                 = TransportReceiveTimeout;
        return transportProps;
      }
    }
    #endregion

    #region Notification properties
    private static long NotificationMaxQueueLength {
      get {
        // The value is read as an int and widened to long.
        return GetCfgInt("ObjectServices\\AppFabric\\NotificationProps", "MaxQueueLength", 10000);
      }
    }

    private static System.TimeSpan NotificationPollInterval {
      get {
        return GetCfgTimeSpan("ObjectServices\\AppFabric\\NotificationProps", "PollIntervalMsecs", 300000);  // 5 minutes
      }
    }

    private static AF::DataCacheNotificationProperties NotificationProps {
      get {
        return new AF::DataCacheNotificationProperties(NotificationMaxQueueLength, NotificationPollInterval);
      }
    }
    #endregion

    #region Security properties
    private static AF::DataCacheProtectionLevel SecurityProtectionLevel {
      get {
        string key = "ObjectServices\\AppFabric\\SecurityProps";
        string value = "ProtectionLevel";
        try {
          // Enum.Parse is case-sensitive here, so a value that does not match a member name
          // exactly falls back to None after logging.
          return (AF::DataCacheProtectionLevel)System.Enum.Parse(typeof(AF::DataCacheProtectionLevel), Cfg.Cfg.GetString(key, value, "None"));
        }
        catch (System.Exception exc) {
          Log.LogErr("Exception getting Cfg value {0}\\{1}: {2}", key, value, exc.Message);
        }
        return AF::DataCacheProtectionLevel.None;
      }
    }

    private static AF::DataCacheSecurityMode SecurityMode {
      get {
        string key = "ObjectServices\\AppFabric\\SecurityProps";
        string value = "SecurityMode";
        try {
          return (AF::DataCacheSecurityMode)System.Enum.Parse(typeof(AF::DataCacheSecurityMode), Cfg.Cfg.GetString(key, value, "None"));
        }
        catch (System.Exception exc) {
          Log.LogErr("Exception getting Cfg value {0}\\{1}: {2}", key, value, exc.Message);
        }
        return AF::DataCacheSecurityMode.None;
      }
    }

    private static AF::DataCacheSecurity Security {
      get {
        return new AF::DataCacheSecurity(SecurityMode, SecurityProtectionLevel);
      }
    }
    #endregion

    #region List of endpoints
    private static AF::DataCacheServerEndpoint Endpoint(string key) {
      string value = "HostName";
      string hostname = null;
      try {
        hostname = Cfg.Cfg.GetString(key, value);
      }
      catch (System.Exception exc) {
        Log.LogErr("Exception getting Cfg value {0}\\{1}: {2}", key, value, exc.Message);
        // Failures are rethrown, not defaulted; an endpoint has no sensible default host or port,
        // so DoInit records the failure and retries later.
        throw;
      }
      value = "CachePort";
      int port = 0;
      try {
        port = Cfg.Cfg.GetInt(key, value);
      }
      catch (System.Exception exc) {
        Log.LogErr("Exception getting Cfg value {0}\\{1}: {2}", key, value, exc.Message);
        throw;
      }
      return new AF::DataCacheServerEndpoint(hostname, port);
    }

    // Throw exceptions if Cfg data is unusable.
    private static System.Collections.Generic.List<AF::DataCacheServerEndpoint> Endpoints {
      get {
        System.Collections.Generic.List<AF::DataCacheServerEndpoint> endpoints = new System.Collections.Generic.List<AF::DataCacheServerEndpoint>();

        string[] subkeys = null;
        string key = "ObjectServices\\AppFabric\\Endpoints";
        try {
          subkeys = Cfg.Cfg.GetSubKeyNames(key);
        }
        catch (System.Exception exc) {
          Log.LogErr("Exception getting sub-keys under Cfg key {0}: {1}", key, exc.Message);
          throw;
        }
        if (subkeys == null || subkeys.Length == 0) {
          Log.LogErr("No sub-keys under Cfg key {0}", key);
          throw new System.Exception(string.Format("No sub-keys under Cfg key {0}", key));
        }

        // Each sub-key names one server node whose HostName and CachePort values sit under it. A
        // single missing value aborts the whole list.
        key += @"\";
        foreach (string subkey in subkeys) {
          endpoints.Add(Endpoint(key + subkey));
        }

        return endpoints;
      }
    }
    #endregion
    #endregion

    #region Cfg-settable parameters from AppFabric Config portion of Cfg, that affect behavior at runtime.
    private static double MinutesBetweenInitAttempts {
        get {
            // Read once and cached for the life of the process; changing this value needs a
            // restart, unlike the connection settings.
            if (!mMinutesBetweenInitAttempts.HasValue) {
                mMinutesBetweenInitAttempts = GetCfgDouble("ObjectServices\\AppFabric", "MinutesBetweenInitAttempts", 1);
            }
            return mMinutesBetweenInitAttempts.Value;
        }
    }
    #endregion
    private static object mLock = new object();
    private static System.DateTime mInitTime = System.DateTime.MinValue;
    private static double? mMinutesBetweenInitAttempts = null;
    private static AF::DataCacheFactory mDataCacheFactory = null;
    /// <summary>
    /// Starts non-null so the first call to DoInit tries creation. mInitTime starts at MinValue, so
    /// that first attempt is never held back by the retry window.
    /// </summary>
    private static string mInitFailure = "not initialized";
    private static Instr::ITraceLoggingHelper mLog = null;
  }
}
