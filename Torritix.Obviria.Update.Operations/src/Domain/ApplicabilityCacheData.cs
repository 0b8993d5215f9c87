/*
 * Holds one applicability result in four properties that only the constructor or a derived type
 * can set; which list must be non-null depends on the catalog type, and the cache checks this when
 * the object is stored.
 */
using System;
using System.Collections.Generic;
using Torritix.Obviria.Update.Plugin;

namespace Torritix.Obviria.Update.Operations.Domain
{
	internal class ApplicabilityCacheData
	{
		/// <summary>
		/// Arguments are stored as given, with no null checks, so any of the four may be null here.
		/// </summary>
		public ApplicabilityCacheData(List<TorritixUpdatePackageInfo> torritixUpdatePackageInfoList, PluginManager localPluginManager, Dictionary<Guid, ComponentRequestInfo> componentRequestInfoDictionary, List<IsvDevice> isvDevicesList)
		{
			TorritixUpdatePackageInfoList = torritixUpdatePackageInfoList;
			LocalPluginManager = localPluginManager;
			ComponentRequestInfoDictionary = componentRequestInfoDictionary;
			IsvDevicesList = isvDevicesList;
		}

		public List<TorritixUpdatePackageInfo> TorritixUpdatePackageInfoList { get; protected set; }

		public PluginManager LocalPluginManager { get; protected set; }

		public Dictionary<Guid, ComponentRequestInfo> ComponentRequestInfoDictionary { get; protected set; }

		public List<IsvDevice> IsvDevicesList { get; protected set; }
    }
}
