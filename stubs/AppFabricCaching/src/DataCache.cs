// Stand-in for the AppFabric caching client (Microsoft.ApplicationServer.Caching), which no
// registry serves: an in-process cache with the members the code calls. Each cache name is one
// store shared by every factory of the process; items expire after their timeout (or the
// default of 10 minutes) and live in a system region chosen from the key. The cache cluster's
// endpoints, transport and security settings are accepted and not used.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.ApplicationServer.Caching
{
    public enum DataCacheSecurityMode { None, Transport, Message }

    public enum DataCacheProtectionLevel { None, Sign, EncryptAndSign }

    public class DataCacheSecurity
    {
        public DataCacheSecurity(DataCacheSecurityMode mode, DataCacheProtectionLevel level) { }
    }

    public class DataCacheNotificationProperties
    {
        public DataCacheNotificationProperties(long maxQueueLength, TimeSpan pollInterval) { }
    }

    public class DataCacheServerEndpoint
    {
        public DataCacheServerEndpoint(string hostName, int cachePort)
        {
            HostName = hostName;
            CachePort = cachePort;
        }

        public string HostName { get; private set; }
        public int CachePort { get; private set; }
    }

    public class DataCacheTransportProperties
    {
        public TimeSpan ChannelInitializationTimeout { get; set; }
        public int ConnectionBufferSize { get; set; }
        public long MaxBufferPoolSize { get; set; }
        public int MaxBufferSize { get; set; }
        public TimeSpan MaxOutputDelay { get; set; }
        public TimeSpan ReceiveTimeout { get; set; }
    }

    public class DataCacheFactoryConfiguration
    {
        public TimeSpan ChannelOpenTimeout { get; set; }
        public int MaxConnectionsToServer { get; set; }
        public DataCacheNotificationProperties NotificationProperties { get; set; }
        public TimeSpan RequestTimeout { get; set; }
        public DataCacheSecurity SecurityProperties { get; set; }
        public IEnumerable<DataCacheServerEndpoint> Servers { get; set; }
        public DataCacheTransportProperties TransportProperties { get; set; }
    }

    public class DataCacheException : Exception
    {
        public const int KeyAlreadyExists = 1;

        public DataCacheException(int errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }

        public int ErrorCode { get; private set; }
        public int SubStatus { get; set; }
    }

    public class DataCacheItem
    {
        public string Key { get; internal set; }
        public object Value { get; internal set; }
        public string RegionName { get; internal set; }
        public TimeSpan Timeout { get; internal set; }
        internal DateTime Expires;
    }

    public class DataCacheFactory : IDisposable
    {
        private static readonly Dictionary<string, DataCache> s_caches = new Dictionary<string, DataCache>();

        public DataCacheFactory(DataCacheFactoryConfiguration configuration) { }

        public DataCache GetCache(string cacheName)
        {
            lock (s_caches)
            {
                DataCache cache;
                // Any name gets a new, empty cache here, whereas the AppFabric client throws
                // DataCacheException for a cache the cluster does not define.
                if (!s_caches.TryGetValue(cacheName, out cache))
                    s_caches[cacheName] = cache = new DataCache();
                return cache;
            }
        }

        public void Dispose() { }
    }

    public class DataCache
    {
        private const int RegionCount = 4;
        private static readonly TimeSpan DefaultTimeout = TimeSpan.FromMinutes(10);
        private readonly Dictionary<string, DataCacheItem> m_items = new Dictionary<string, DataCacheItem>();

        public object Get(string key)
        {
            DataCacheItem item = GetCacheItem(key);
            return item == null ? null : item.Value;
        }

        public DataCacheItem GetCacheItem(string key)
        {
            lock (m_items)
            {
                DataCacheItem item;
                if (!m_items.TryGetValue(key, out item))
                    return null;
                if (item.Expires > DateTime.UtcNow)
                    return item;
                m_items.Remove(key);
                return null;
            }
        }

        public void Put(string key, object value)
        {
            Put(key, value, DefaultTimeout);
        }

        public void Put(string key, object value, TimeSpan timeout)
        {
            lock (m_items)
                m_items[key] = new DataCacheItem { Key = key, Value = value, RegionName = GetSystemRegionName(key), Timeout = timeout, Expires = DateTime.UtcNow + timeout };
        }

        /// <summary>Like Put, but throws DataCacheException when the key is already cached.</summary>
        public void Add(string key, object value, TimeSpan timeout)
        {
            lock (m_items)
            {
                if (GetCacheItem(key) != null)
                    throw new DataCacheException(DataCacheException.KeyAlreadyExists, "Key already exists: " + key);
                Put(key, value, timeout);
            }
        }

        public bool Remove(string key)
        {
            lock (m_items)
                return m_items.Remove(key);
        }

        public void ResetObjectTimeout(string key, TimeSpan newTimeout)
        {
            lock (m_items)
            {
                DataCacheItem item = GetCacheItem(key);
                if (item == null)
                    throw new DataCacheException(2, "Key not found: " + key);
                item.Timeout = newTimeout;
                item.Expires = DateTime.UtcNow + newTimeout;
            }
        }

        public IEnumerable<string> GetSystemRegions()
        {
            return Enumerable.Range(0, RegionCount).Select(i => "Default_Region_" + i).ToList();
        }

        public string GetSystemRegionName(string key)
        {
            int hash = 0;
            foreach (char c in key)
                hash = (hash * 31 + c) & 0x7fffffff;
            return "Default_Region_" + (hash % RegionCount);
        }

        public void ClearRegion(string region)
        {
            lock (m_items)
            {
                foreach (string key in m_items.Values.Where(i => i.RegionName == region).Select(i => i.Key).ToList())
                    m_items.Remove(key);
            }
        }
    }
}
