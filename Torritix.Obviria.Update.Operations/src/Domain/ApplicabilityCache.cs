using System;
using System.Linq;
using Torritix.Obviria.Logger;
using Torritix.Obviria.ServiceShell.Configuration;
using Torritix.Obviria.Update.Operations.Domain.Models;

namespace Torritix.Obviria.Update.Operations.Domain
{
	/// <summary>
	/// A class that is used as entity of caching combination.
	/// </summary>
	internal class ApplicabilityCache
	{
		/// <summary>
		/// Constructor of the ApplicabilityCache class
		/// </summary>
		/// <param name="cacheCatalogType">The catalog type used to separate cache in different endpoints</param>
		public ApplicabilityCache(CacheCatalogType cacheCatalogType)
		{
			_CacheCatalogType = cacheCatalogType;
		}

		/// <summary>
		/// A function that could reset expired time
		/// </summary>
		public void ResetExpirationTime()
		{
			// An empty cache keeps its old expiry; only a filled cache gets a new deadline.
			if (!_IsCacheEmpty)
			{
				_ExpirationTime = DateTime.Now.AddSeconds(GetTimeoutPeriod());
			}
		}

		/// <summary>
		/// A function that could get current combination status
		/// </summary>
		/// <returns>True if combination is empty</returns>
		public bool IsEmpty()
		{
			return _IsCacheEmpty;
		}

		/// <summary>
		/// A function that could judge whether combination is empty or expired or different from registry
		/// </summary>
		/// <returns>'True' if cache is empty or expired or dApplicabilityCacheConfig is changed, or 'False'</returns>
		public bool IsEmptyExpiredOrDirty(ApplicabilityCacheConfig applicabilityCacheConfig)
		{
			// A null config is rejected here instead of being treated as dirty.
			if (applicabilityCacheConfig == null)
			{
				throw new ArgumentNullException(nameof(applicabilityCacheConfig));
			}

			// Evaluated in order, so on an empty cache the stored config, which may be null, is
			// never compared.
			return _IsCacheEmpty || _ExpirationTime <= DateTime.Now || IsConfigDirty(applicabilityCacheConfig, _ApplicabilityCacheConfig);
		}

		/// <summary>
		/// A function that could get the catalog type of current cach entity
		/// </summary>
		/// <returns>'CacheCatalogType'</returns>
		public CacheCatalogType GetCacheCatalogType()
		{
			return _CacheCatalogType;
		}

		/// <summary>
		/// A function that could get cached combination
		/// </summary>
		/// <returns>Cached Combination or null if combination is empty</returns>
		public ApplicabilityCacheData GetData()
		{
			// After ClearCache the old data is dropped, so null here always means nothing is
			// cached.
			if (_IsCacheEmpty == false)
			{
				return _CachedApplicabilityCacheData;
			}

			return null;
		}

		/// <summary>
		/// A function that could set combination
		/// </summary>
		/// <param name="applicabilityCacheConfig">ApplicabilityCacheConfig</param>
		/// <param name="applicabilityCacheData">ApplicabilityCacheData</param>
		public void SetData(ApplicabilityCacheConfig applicabilityCacheConfig, ApplicabilityCacheData applicabilityCacheData)
		{
			if (applicabilityCacheConfig == null)
			{
				throw new ArgumentNullException(nameof(applicabilityCacheConfig));
			}

			if (applicabilityCacheData == null)
			{
				throw new ArgumentNullException(nameof(applicabilityCacheData));
			}

			// Checked before any field is assigned, so a failed check leaves the previous cache
			// contents unchanged.
			ValidateApplicabilityCacheDataObject(applicabilityCacheData);

			_ApplicabilityCacheConfig = applicabilityCacheConfig;
			_CachedApplicabilityCacheData = applicabilityCacheData;
			// Example: with a timeout of 300 seconds, data set at 10:00:00 expires at 10:05:00; a
			// timeout of 0 makes it expire at once.
			_ExpirationTime = DateTime.Now.AddSeconds(GetTimeoutPeriod());
			// Set last, so the cache is reported as filled only after config, data and expiry are
			// all stored.
			_IsCacheEmpty = false;
		}

		/// <summary>
		/// Clear the cached combination, Set _IsCacheEmpty to 'True' to clear the Expiration time cache
		/// </summary>
		public void ClearCache()
		{
			// The expiry time is left as it is; the empty flag alone makes the cache count as
			// expired.
			_IsCacheEmpty = true;
			_ApplicabilityCacheConfig = null;
			_CachedApplicabilityCacheData = null;
		}

		/// <summary>
		/// A function that could get time out period from registry
		/// </summary>
		/// <returns>'Time out period' in seconds</returns>
		private int GetTimeoutPeriod()
		{
			// Read on every call, so a changed setting takes effect the next time data is set or
			// the expiry is reset.
			int timeOutPeriod = ServiceCfg.Applicability.CacheTimeoutPeriod;
			if (timeOutPeriod < 0)
			{
				throw new ArgumentException(string.Format("The value (which is '{0}') of the timeout period in the registry is invalid. Value cannot be negative.", timeOutPeriod));
			}

			return timeOutPeriod;
		}

		/// <summary>
		/// Verifies if the applicabilityCacheData content is correct for the class catalogType
		/// </summary>
		/// <param name="applicabilityCacheData">ApplicabilityCacheData</param>
		private void ValidateApplicabilityCacheDataObject(ApplicabilityCacheData applicabilityCacheData)
		{
			switch (_CacheCatalogType)
			{
				// Only the list that belongs to this cache's catalog kind is required; the other
				// members may be null.
				case CacheCatalogType.Pdk:
					if (applicabilityCacheData.TorritixUpdatePackageInfoList == null)
					{
						throw new ArgumentNullException($"'{nameof(applicabilityCacheData.TorritixUpdatePackageInfoList)}' member cannot be null " +
							$"when the catalog type of the cache is {_CacheCatalogType}");
					}

					break;

				case CacheCatalogType.Isv:
					if (applicabilityCacheData.IsvDevicesList == null)
					{
						throw new ArgumentNullException($"'{nameof(applicabilityCacheData.IsvDevicesList)}' member cannot be null " +
							$"when the catalog type of the cache is {_CacheCatalogType}");
					}

					break;

				// A cache made for any other catalog kind can never accept data.
				default:
					throw new NotImplementedException();
			}
		}

		/// <summary>
		/// A function that verifies whether passed ApplicabilityCacheConfig is different from cached object
		/// </summary>
		/// <param name="applicabilityCacheConfig">Checked 'ApplicabilityCacheConfig'</param>
		/// <param name="cachedApplicabilityCacheConfig">Cached 'ApplicabilityCacheConfig'</param>
		/// <returns>True if current combination config is different from either/one of the applicabilityCacheConfig value,
		/// or if one of the passed 'ApplicabilityCacheConfig' fields was null</returns>
		private bool IsConfigDirty(ApplicabilityCacheConfig applicabilityCacheConfig, ApplicabilityCacheConfig cachedApplicabilityCacheConfig)
		{
			// Engine settings are compared first; the catalog paths are compared only if those are
			// unchanged.
			if (IsLegacyDcuConfigDirty(applicabilityCacheConfig.LegacyDcuConfig, cachedApplicabilityCacheConfig.LegacyDcuConfig))
			{
				return true;
			}
			if (! AreListSequencesEqual(applicabilityCacheConfig.CatalogsPath, cachedApplicabilityCacheConfig.CatalogsPath))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// A function that verifies whether passed LegacyDcuConfig is different from cached object
		/// </summary>
		/// <param name="legacyDcuConfig">Checked 'LegacyDcuConfig'</param>
		/// <param name="cachedLegacyDcuConfig">Cached 'LegacyDcuConfig'</param>
		/// <returns>True if current combination config is different from either/one of the applicabilityCacheConfig value,
		/// or if one of the passed 'ApplicabilityCacheConfig' fields was null</returns>
		private static bool IsLegacyDcuConfigDirty(LegacyDcuConfig legacyDcuConfig, LegacyDcuConfig cachedLegacyDcuConfig)
		{
			// Two null configs count as equal; if only one is null, the config counts as changed.
			if (legacyDcuConfig == null || cachedLegacyDcuConfig == null)
			{
				return !((legacyDcuConfig == null) && (cachedLegacyDcuConfig == null));
			}

			// Only these four settings are compared; other fields such as file paths and ignored
			// components do not make the cache dirty.
			if (legacyDcuConfig.CatalogType != cachedLegacyDcuConfig.CatalogType)
			{
				return true;
			}
			if (legacyDcuConfig.InstallDelayInDays != cachedLegacyDcuConfig.InstallDelayInDays)
			{
				return true;
			}
			if (legacyDcuConfig.PrecedenceFlags != cachedLegacyDcuConfig.PrecedenceFlags)
			{
				return true;
			}			
			if (legacyDcuConfig.SingleUpdateId != cachedLegacyDcuConfig.SingleUpdateId)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Compares two lists to check if they have the same element in the same order
		/// </summary>
		/// <param name="list1">First of the lists to be chacked</param>
		/// <param name="list2">Second of the lists to be chacked</param>
		/// <returns>True if both the lists have same set of elements in the same order, false otherwise</returns>
		private bool AreListSequencesEqual(String[] list1, String[] list2)
		{
			// Two null arrays are equal; a null array and an empty array are not.
			if (list1 == null || list2 == null)
			{
				return list1 == null && list2 == null;
			}

			return list1.SequenceEqual(list2);
		}

		/// <summary>
		/// The config the cached data was built from; null whenever the cache is empty.
		/// </summary>
		private ApplicabilityCacheConfig _ApplicabilityCacheConfig;

		/// <summary>the cached combination</summary>
		private ApplicabilityCacheData _CachedApplicabilityCacheData;

		/// <summary>the catalog type used to separate cache in different endpoints</summary>
		private readonly CacheCatalogType _CacheCatalogType;

		/// <summary>the expired time for current cached combination</summary>
		private DateTime _ExpirationTime;

		/// <summary>if the cached combination is empty</summary>
		private bool _IsCacheEmpty = true;
    }
}
