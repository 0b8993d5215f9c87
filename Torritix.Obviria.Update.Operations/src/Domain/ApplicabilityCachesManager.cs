using System.Collections.Generic;

namespace Torritix.Obviria.Update.Operations.Domain
{
	/// <summary>
	/// A class that serves for singleton combination cache entity list
	/// </summary>
	internal static class ApplicabilityCachesManager
	{
		/// <summary>a generic list singleton for cache objects</summary>
		private static readonly List<ApplicabilityCache> _ApplicabilityCacheList = new List<ApplicabilityCache>();

		/// <summary>
		/// A getter to serve the singleton combination cache objects
		/// </summary>
		/// <param name="cacheCatalogType">The catalog type used to separate cache in different endpoints</param>
		public static ApplicabilityCache GetCacheInstance(CacheCatalogType cacheCatalogType)
		{
			// Linear search is fine because there is one entry per catalog kind.
			if (_ApplicabilityCacheList.Count > 0)
			{
				foreach (var applicabilityCache in _ApplicabilityCacheList)
				{
					if (cacheCatalogType == applicabilityCache.GetCacheCatalogType())
					{
						return applicabilityCache;
					}
				}
			}

			// The first request for a kind creates its cache, so each kind gets one shared
			// instance. The list has no locking, so concurrent first calls for the same kind could
			// add two entries.
			var singletonInstance = new ApplicabilityCache(cacheCatalogType);
			_ApplicabilityCacheList.Add(singletonInstance);
			return singletonInstance;
		}
	}
}
