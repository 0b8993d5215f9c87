using Torritix.Obviria.Configuration;
using Torritix.Obviria.Logger;
using Torritix.Obviria.ServiceShell.Configuration;
using Torritix.Obviria.ServiceShell.Logger;
using Torritix.Obviria.Update.Operations.Domain.LegacyDCU.Infrastructure;
using Torritix.Obviria.Update.Operations.Domain.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Common = Torritix.Obviria.Update.Operations.Domain.LegacyDCU.Common;

namespace Torritix.Obviria.Update.Operations.Domain
{
	/// <summary>
	/// Shared static state holds the last call's arguments, so concurrent builds can overwrite each
	/// other's inputs.
	/// </summary>
	public class ApplicabilityConfig
	{
		private static readonly ILog Logger = LogManager.GetLogger(typeof(ApplicabilityConfig));

		/// <summary>
		/// Filled as a side effect of the catalog path lookups and reused by GetBaseLocationUri, so
		/// the lookups need not run twice.
		/// </summary>
		private static string _isvCatalogPath = null;
		private static string _pdkCatalogPath = null;
		private static string _appName;
		private static ProxyInfo _proxy;
		private static LegacyDcuConfigParameters _parameters;
		private static CancellationToken _cancellationToken;

		private const string DuApplicationIdentifier = "Torritix Update";
		private const string CyberelApplicationIdentifier = "Cyberel Update";
		private const string TorritixPrecisionOptimizerIdentifier = "DPO";

		private static bool IsTorritixUpdate => _appName == DuApplicationIdentifier;

		/// <summary>
		/// Builds the configuration needed to get pdk update.
		/// </summary>
		public static LegacyDcuConfig GetPdkUpdateConfig(string appName, ProxyInfo proxy, LegacyDcuConfigParameters parameters)
		{
			// The stored token is passed back in, so the cancellation token never changes from its
			// default here.
			Initialize(appName, proxy, parameters, _cancellationToken);
			return InitializeUpdateConfig(Common.ClientCatalogType.Pdk);
		}

		/// <summary>
		/// Builds the configuration needed to get the ISV update.
		/// </summary>
		public static LegacyDcuConfig GetIsvUpdateConfig(string appName, ProxyInfo proxy, LegacyDcuConfigParameters parameters)
		{
			Initialize(appName, proxy, parameters, _cancellationToken);
			return InitializeUpdateConfig(Common.ClientCatalogType.Isv);
		}

		/// <summary>
		/// Builds the configuration needed to use the cache of Pdk catalog.
		/// </summary>
		public static LegacyDcuConfig GetCachingRelatedPdkUpdateConfig(string appName, ProxyInfo proxy, LegacyDcuConfigParameters parameters)
		{
			Initialize(appName, proxy, parameters, _cancellationToken);
			return InitializeCachingRelatedUpdateConfig(Common.ClientCatalogType.Pdk);
		}

		/// <summary>
		/// Builds the configuration needed to use the cache of Isv catalog.
		/// </summary>
		public static LegacyDcuConfig GetCachingRelatedIsvUpdateConfig(string appName, ProxyInfo proxy, LegacyDcuConfigParameters parameters)
		{
			Initialize(appName, proxy, parameters, _cancellationToken);
			return InitializeCachingRelatedUpdateConfig(Common.ClientCatalogType.Isv);
		}

        /// <summary>
        /// Builds the configuration needed to get mandatory update.
        /// </summary>
        /// <param name="appName">name of the process that uses the dll</param>
        /// <param name="proxy">internet config</param>
        /// <param name="parameters">config set by the user for the dcu</param>
        /// <returns>returns the LegacyDcuConfig object made with the mentioned config</returns>
        public static LegacyDcuConfig GetMandatoryUpdatesConfig(string appName, ProxyInfo proxy, LegacyDcuConfigParameters parameters)
		{
			Initialize(appName, proxy, parameters, _cancellationToken);
			return InitializeMandatoryUpdateConfig();
		}

		/// <summary>
		/// Initializes static members that will be used in various function for DCU.
		/// </summary>
		private static void Initialize(string appName, ProxyInfo proxy, LegacyDcuConfigParameters parameters, CancellationToken cancellationToken)
		{
			_appName = appName;
			_proxy = proxy;
			_parameters = parameters;
			_cancellationToken = cancellationToken;
		}

        /// <summary>
        /// Builds the configuration to be returned to the calling process.
        /// </summary>
        /// <param name="catalogType">type of the catalog ie; ISV or PDK</param>
        /// <returns>returns the LegacyDcuConfig object made with the mentioned config</returns>
        private static LegacyDcuConfig InitializeUpdateConfig(Common.ClientCatalogType catalogType)
		{
			// The initializers run in order, so the catalog path fields are set before
			// BaseLocationUri reads them.
			return new LegacyDcuConfig
			{
				CatalogType = GetCatalogType(catalogType),
				InventoryFilePath = _parameters.InventoryFilePath,
				SingleUpdateId = _parameters.ForceUpdateReleaseId,
				IsCustomListsIgnored = _parameters.IsCustomListsIgnored,
				IgnoredComponentIds = GetIgnoredComponents(),
				InstallDelayInDays = GetInstallDelay(),
				IsvCatalogFilePath = GetIsvCatalogPath(catalogType),
				PdkCatalogFilePath = GetPdkCatalogPath(catalogType),
				PrecedenceFlags = GetPrecedenceFlags(catalogType),
				PrecedenceCatalogFilePath = catalogType == Common.ClientCatalogType.Pdk ? CatalogDomain.GetPrecedenceCatalog(_appName, _proxy, _cancellationToken) : string.Empty,
				BaseLocationUri = GetBaseLocationUri(catalogType)
			};
		}

		/// <summary>
		/// Builds the configuration to be returned to the calling process.
		/// </summary>
		/// <param name="catalogType">type of the catalog ie; ISV or PDK</param>
		/// <returns>returns the LegacyDcuConfig object made with the mentioned config</returns>
		private static LegacyDcuConfig InitializeCachingRelatedUpdateConfig(Common.ClientCatalogType catalogType)
		{
			// Holds only the fields that IsLegacyDcuConfigDirty compares, so no catalog download
			// or lookup is needed to check the cache.
			return new LegacyDcuConfig
			{
				PrecedenceFlags = GetPrecedenceFlags(catalogType),
				CatalogType = GetCatalogType(catalogType),
				InstallDelayInDays = GetInstallDelay(),
				SingleUpdateId = _parameters.ForceUpdateReleaseId,
			};
		}

		/// <summary>
		/// Builds the configuration to be returned to the calling process.
		/// </summary>
		/// <returns>returns the LegacyDcuConfig object made with the mentioned config</returns>
		private static LegacyDcuConfig InitializeMandatoryUpdateConfig()
		{
			return new LegacyDcuConfig()
			{
				InventoryFilePath = _parameters.InventoryFilePath,
				PrecedenceCatalogFilePath = CatalogDomain.GetPrecedenceCatalog(_appName, _proxy, _cancellationToken),
				BaseLocationUri = GetBaseLocationUri(Common.ClientCatalogType.Pdk)
			};
		}

        /// <summary>
        /// Gets the catalog based on custom catalog provided.
        /// </summary>
        /// <param name="catalogType">type of catalog for ISV or PDK based on which the sequential call is made </param>
        /// <returns>returns the type of the provided catalog</returns>
        private static Common.ClientCatalogType GetCatalogType(Common.ClientCatalogType catalogType)
		{
			if (catalogType == Common.ClientCatalogType.Isv)
			{
				return Common.ClientCatalogType.Isv;
			}

			// Only Pdk can become CustomPdk; any other kind is returned unchanged.
			return IsCustomPdkCatalog(catalogType) ? Common.ClientCatalogType.CustomPdk : catalogType;
		}

		/// <summary>
		/// Checks whether a given catalog type is a custom PDK catalog.
		/// </summary>
		public static bool IsCustomPdkCatalog(Common.ClientCatalogType catalogType)
		{
			if (catalogType != Common.ClientCatalogType.Pdk)
			{
				return false;
			}

			bool isCustomUri = false;

			if (_parameters?.ClientCatalogUri != null)
			{
				// Any catalog URI other than this literal marker counts as a custom catalog.
				isCustomUri = _parameters.ClientCatalogUri.ToString() != "$TORRITIX$";
			}

            return isCustomUri || CatalogDomain.IsCatalogRegistrySettingCustom;
		}

        /// <summary>
        /// Gets the base location url from catalog
        /// </summary>
        /// <param name="catalogType">type of catalog for ISV or PDK based on which the sequential call is made</param>
        /// <returns>returns the base url</returns>
        private static Uri GetBaseLocationUri(Common.ClientCatalogType catalogType)
		{
			// Uses the cached path when present; a null or empty path runs the lookup again.
			string catalogPath = (catalogType == Common.ClientCatalogType.Isv
				? String.IsNullOrEmpty(_isvCatalogPath) ? GetIsvCatalogPath(catalogType) : _isvCatalogPath
				: String.IsNullOrEmpty(_pdkCatalogPath) ? GetPdkCatalogPath(catalogType) : _pdkCatalogPath);

            // Null or empty paths give a null URI instead of an attempt to read a catalog.
            if (String.IsNullOrEmpty(catalogPath))
			{
				return null;
			}

            // Any error while reading the catalog here is thrown without the log entry below.
            var catalogInformation = CatalogDomain.GetCatalogInformationFromSystemCatalog(catalogPath);

			//Try/catch is used to log that the baseLocationUri might be incorrect
			//before the error is passed on
			try
			{
				// Reading the property may throw; the failure is logged and then rethrown
				// unchanged.
				return catalogInformation.BaseLocationUri;
			}
			catch
			{
				Logger.ActivityNormal(_appName, "Incorrect baseLocation in catalog");
				throw;
			}
		}

        /// <summary>
        /// Prepares the precedence flag type bitmask based on passed catalog type
        /// </summary>
        /// <param name="catalogType">type of catalog for ISV or PDK based on which the sequential call is made</param>
        /// <returns>returns the precedence flag type bitmask</returns>
        private static Common.PrecedenceFlags GetPrecedenceFlags(Common.ClientCatalogType catalogType)
		{
			if (catalogType == Common.ClientCatalogType.Isv)
			{
				// Isv catalogs ignore all precedence lists.
				return Common.PrecedenceFlags.Ignore;
			}

			var precedenceFlags = Common.PrecedenceFlags.Blacklist | Common.PrecedenceFlags.Greenlist;

			if (IsTorritixUpdate)
			{
				// The hidden list applies only when the app name matches DuApplicationIdentifier
				// exactly.
				precedenceFlags = precedenceFlags | Common.PrecedenceFlags.Hiddenlist;
			}
			return precedenceFlags;
		}

        /// <summary>
        /// Gets the Isv catalog path based on current custom settings.
        /// </summary>
        /// <param name="catalogType">type of catalog for ISV or PDK based on which the sequential call is made</param>
        /// <returns>returns the configured Isv catalog path</returns>
        private static string GetIsvCatalogPath(Common.ClientCatalogType catalogType)
		{
			// Any non-Isv kind stores an empty string.
			_isvCatalogPath = catalogType == Common.ClientCatalogType.Isv ? CatalogDomain.GetIsvCatalog(_appName, _proxy, _cancellationToken) : string.Empty;

			return _isvCatalogPath;
		}

		/// <summary>
		/// Gets the Pdk catalog path based on current custom settings.
		/// </summary>
		/// <returns> returns the config Pdk catalog path</returns>
		private static string GetPdkCatalogPath(Common.ClientCatalogType catalogType)
		{
			if (catalogType == Common.ClientCatalogType.Isv)
			{
				_pdkCatalogPath = string.Empty;
			}
			else
			{
				// A caller-supplied catalog URI takes priority over the system catalog.
				_pdkCatalogPath = _parameters.ClientCatalogUri != null ? _parameters.ClientCatalogUri.ToString() : CatalogDomain.GetSystemCatalog(_appName, _proxy, _cancellationToken);
			}

			return _pdkCatalogPath;
        }

        /// <summary>
        /// Gets the ignored components list
        /// </summary>
        /// <returns>returns the list of locked components</returns>
        private static List<string> GetIgnoredComponents()
		{
			var ignoredComponents = IgnoreList.IsvLocks;

			// A null or empty lock list gives a new empty list, so callers never receive null.
			if (ignoredComponents == null || !ignoredComponents.Any())
			{
				return new List<string>();
			}

			return ignoredComponents.Select(isvLock => isvLock.Id).ToList();
		}

		/// <summary>
		/// Gets the installation delay
		/// </summary>
		/// <param name="catalogCadence">cadence of the catalog</param>
		/// <returns>retrieves the number of days delayed for installation from the registry</returns>
		private static int GetInstallDelay(int catalogCadence = 7 /*in days*/)
		{
			// retrieve the installDelayInDays value
			if (!IsTorritixUpdate)
			{
				// reporting-only systems should always retrieve the latest results 
				// because DU will be the one calling ApplyUpdates
				return 0;
			}

			// A stored value of -1 means unset; any other value, including 0, is used as it is.
			ConfigValue<int> installDelay = ServiceCfg.Settings.InstallDelayInDays;
			if (installDelay != -1)
			{
				return installDelay;
			}
			else
			{
				// the default install delay is either 0 or (2 * catalogCadence + 6) days, picked from the current time
				// this is done so the customers (name brand and below-cost) that do not
				// have the registry entry set, don't all hit the server at the same time

				// Millisecond score 0-99.
				int score = (DateTime.Now.Millisecond % 100);
				// Scores 40 to 54 are 15 of 100 values, so about 15% of systems get the delay.
				// With the default cadence of 7 the delay is 2 * 7 + 6 = 20 days; all others get
				// 0.
				int installDelayInDays = (score >= 40 && score <= 54) ? 2 * catalogCadence + 6 : 0;
				// The choice is saved, so later calls return the same delay and do not pick again.
				ServiceCfg.Settings.InstallDelayInDays = installDelayInDays;
				return installDelayInDays;
			}
		}
	}
}
