using System;


namespace BestHTTP.Caching
{
    /// <summary>
    /// Parameters to tweak cache maintanance.
    /// </summary>
    public sealed class HTTPCacheMaintananceParams
    {
        /// <summary>
        /// Entries older than this value will be deleted on cache library intialization. If set to TimeSpan.Zero this step will be skipped.
        /// </summary>
        public TimeSpan DeleteOlder { get; private set; }

        /// <summary>
        /// If cached content's size goes beyond this value, the plugin will delete older entries. If set to 0, cache size will not be handled.
        /// </summary>
        public UInt64 MaxCacheSize { get; private set; }
    }
}
