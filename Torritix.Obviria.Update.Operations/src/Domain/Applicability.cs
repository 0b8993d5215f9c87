using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Serialize.Linq.Nodes;
using Torritix.Obviria.Logger;
using Torritix.Obviria.Update.Operations.Domain.LegacyDCU.Common;
using Torritix.Obviria.Update.Operations.Domain.LegacyDCU.UpdatesAnalyzer;
using Torritix.Obviria.Update.Operations.Domain.LegacyDCU.UpdatesAnalyzer.UpdateObjects;
using Torritix.Obviria.Update.Operations.Domain.Models;
using Torritix.Obviria.Update.Plugin;
using Torritix.Obviria.Update.XmlModels;

namespace Torritix.Obviria.Update.Operations.Domain
{
    /// <summary>
    /// Finds the updates that apply to the machine: the catalog's components matched against the
    /// inventory, narrowed by the precedence catalog and the configuration, and the plug-ins'
    /// updates.
    /// </summary>
    internal static class Applicability
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(Applicability));

        public static List<ComponentInfo> GetPdkUpdates(LegacyDcuConfig config)
        {
            return GetPdkUpdates(config, DateTime.Now);
        }

        /// <summary>
        /// Gets the applicable PDK updates as of testDate: only the single update when one is named,
        /// without the black list unless the custom lists are ignored, and without the updates
        /// released within the install delay.
        /// </summary>
        public static List<ComponentInfo> GetPdkUpdates(LegacyDcuConfig config, DateTime testDate)
        {
            List<ComponentInfo> components = GetApplicableComponents(config);
            if (!string.IsNullOrEmpty(config.SingleUpdateId))
            {
                components = components.Where(component => component.SoftwareComponent.ReleaseId == config.SingleUpdateId).ToList();
            }

            var precedenceCatalog = new PrecedenceCatalog(config.PrecedenceCatalogFilePath);
            if (!config.IsCustomListsIgnored && config.PrecedenceFlags.HasFlag(PrecedenceFlags.Blacklist))
            {
                components = precedenceCatalog.RemoveBlackListComponents(components);
            }

            // Updates that were installed are not offered again, unless the custom lists are ignored.
            if (!config.IsCustomListsIgnored)
            {
                List<string> installed = IgnoreList.InstalledReleaseIds;
                components = components.Where(component => !installed.Contains(component.SoftwareComponent.ReleaseId)).ToList();
            }

            if (config.InstallDelayInDays > 0)
            {
                components = precedenceCatalog.RemoveDelayedComponents(config.InstallDelayInDays, components, testDate, config.PrecedenceFlags.HasFlag(PrecedenceFlags.Greenlist));
            }

            return components;
        }

        public static List<ComponentInfo> GetIsvUpdates(LegacyDcuConfig config)
        {
            return GetApplicableComponents(config);
        }

        /// <summary>
        /// Gets the applicable updates of the precedence catalog's hidden list (the mandatory
        /// updates).
        /// </summary>
        public static List<TorritixUpdatePackageInfo> GetHiddenUpdates(LegacyDcuConfig config)
        {
            List<SoftwareComponent> hiddenList = new PrecedenceCatalog(config.PrecedenceCatalogFilePath).HiddenList ?? new List<SoftwareComponent>();
            List<ComponentInfo> components = DupCatalogAnalyzer.GetApplicableComponents(hiddenList,
                identifier => hiddenList.FirstOrDefault(component => component.Identifier == identifier),
                XmlSerialized.LoadFromFile<Inventory>(config.InventoryFilePath), config.IgnoredComponentIds);
            return MapToTorritixUpdateComponentInfos(components, config.BaseLocationUri);
        }

        /// <summary>
        /// Gets one package for each component of the trees, with its dependency graph: the
        /// components it requires, those that require it and the roots of its trees. The download
        /// address is the base location followed by the component's path.
        /// </summary>
        public static List<TorritixUpdatePackageInfo> MapToTorritixUpdateComponentInfos(List<ComponentInfo> components, Uri baseLocationUri)
        {
            var packages = new List<TorritixUpdatePackageInfo>();
            components.ForEach(root => AddPackages(root, null, root, baseLocationUri, packages));
            return packages;
        }

        /// <summary>
        /// Gets the devices the ISV updates are for, each with its updates.
        /// </summary>
        public static List<IsvDevice> MapToIsvReportDevice(List<ComponentInfo> components, Uri baseLocationUri, string applicationName, ProxyInfo proxy, CancellationToken cancellationToken)
        {
            return components.Where(component => component.DeviceMatch != null)
                .GroupBy(component => component.DeviceMatch.ComponentID)
                .Select(device => new IsvDevice(device.Key, device.First().DeviceMatch.ICDevName, MapToTorritixUpdateComponentInfos(device.ToList(), baseLocationUri)))
                .ToList();
        }

        /// <summary>
        /// Gets one package for each update the plug-ins detect, and the plug-ins' requests by
        /// plug-in id; a plug-in whose detection fails is left out.
        /// </summary>
        public static List<TorritixUpdatePackageInfo> GetPluginUpdates(PluginManager globalPluginManager, PluginManager localPluginManager, string applicationName, ProxyInfo proxy, CancellationToken cancellationToken, out Dictionary<Guid, ComponentRequestInfo> pluginRequestInfo)
        {
            pluginRequestInfo = new Dictionary<Guid, ComponentRequestInfo>();
            var packages = new List<TorritixUpdatePackageInfo>();
            foreach (PluginHood pluginHood in globalPluginManager.PluginHoodList.Concat(localPluginManager.PluginHoodList))
            {
                try
                {
                    ComponentRequestInfo requestInfo = pluginHood.Plugin.DetectAsync(pluginHood.PluginContext, cancellationToken).Result;
                    if (requestInfo == null)
                    {
                        continue;
                    }

                    Guid pluginId = pluginHood.Plugin.UniqueID;
                    pluginRequestInfo[pluginId] = requestInfo;
                    packages.AddRange(requestInfo.Groups.Select(group => new TorritixUpdatePackageInfo(group.UniqueID, group.UniqueID.ToString(), group.Name,
                        group.Version, group.Version, null, Criticality.Recommended, ComponentType.Application, Category.Application, false, false, null, null, 0, null,
                        HashAlgorithm.Md5, group.Description, null, false, false, false, false, null, pluginId: pluginId)));
                }
                catch (Exception exception)
                {
                    Logger.Warn($"Plug-in '{pluginHood.Plugin.UniqueID}' failed to detect its updates", exception);
                }
            }

            return packages;
        }

        public static List<TorritixUpdatePackageInfo> RemoveIsvLocks(List<TorritixUpdatePackageInfo> updates)
        {
            return updates.Where(update => !update.IsIsvLocked).ToList();
        }

        /// <summary>
        /// Gets the updates for which the filter's predicate over SoftwareComponentFilter holds;
        /// without a filter, the updates as they are.
        /// </summary>
        public static List<TorritixUpdatePackageInfo> ApplyFilter(List<TorritixUpdatePackageInfo> updates, ExpressionNode filter)
        {
            if (filter == null)
            {
                return updates;
            }

            Func<SoftwareComponentFilter, bool> predicate = filter.ToBooleanExpression<SoftwareComponentFilter>().Compile();
            return updates.Where(update => predicate(new SoftwareComponentFilter(update))).ToList();
        }

        /// <summary>
        /// Gets the components of the configured catalog that apply to the inventory.
        /// </summary>
        private static List<ComponentInfo> GetApplicableComponents(LegacyDcuConfig config)
        {
            var catalog = new CatalogInfo { Manifest = CatalogInfo.LoadCatalogFile(config.PdkCatalogFilePath, config.IsvCatalogFilePath, config.CatalogType) };
            return DupCatalogAnalyzer.GetApplicableComponents(catalog.GetComponents(), catalog.GetComponentByIdentifier,
                XmlSerialized.LoadFromFile<Inventory>(config.InventoryFilePath), config.IgnoredComponentIds);
        }

        private static void AddPackages(ComponentInfo node, ComponentInfo parent, ComponentInfo root, Uri baseLocationUri, List<TorritixUpdatePackageInfo> packages)
        {
            Guid identifier = Guid.Parse(node.SoftwareComponent.Identifier);
            TorritixUpdatePackageInfo package = packages.Find(existing => existing.Identifier == identifier);
            if (package == null)
            {
                packages.Add(package = ToPackage(node, baseLocationUri));
            }

            if (parent != null)
            {
                Guid parentIdentifier = Guid.Parse(parent.SoftwareComponent.Identifier);
                Guid rootIdentifier = Guid.Parse(root.SoftwareComponent.Identifier);
                package.HasParent(true);
                if (!package.Dependencies.RequiredBy.Contains(parentIdentifier))
                {
                    package.AddRequiredBy(new List<Guid> { parentIdentifier });
                }

                if (!package.Dependencies.Roots.Contains(rootIdentifier))
                {
                    package.AddRoots(new List<Guid> { rootIdentifier });
                }
            }

            node.Requires.ForEach(child => AddPackages(child, node, root, baseLocationUri, packages));
        }

        private static TorritixUpdatePackageInfo ToPackage(ComponentInfo node, Uri baseLocationUri)
        {
            SoftwareComponent component = node.SoftwareComponent;
            ComponentType componentType = component.IsvUpdate ? ComponentType.IsvDriver : component.ComponentType switch
            {
                ComponentUpdateType.BIOS => ComponentType.Bios,
                ComponentUpdateType.Driver => ComponentType.Driver,
                ComponentUpdateType.Firmware => ComponentType.Firmware,
                ComponentUpdateType.Unknown => ComponentType.Undefined,
                _ => ComponentType.Application,
            };
            Category category = componentType == ComponentType.Bios ? Category.Bios : componentType == ComponentType.Firmware ? Category.Firmware : Category.Application;
            var dependencies = new UpdateDependency(node.Requires.Select(required => Guid.Parse(required.SoftwareComponent.Identifier)).ToList(), new List<Guid>(), new List<Guid>());
            var downloadUri = new Uri(baseLocationUri.AbsoluteUri.TrimEnd('/') + "/" + component.ManifestPath.TrimStart('/'));

            return new TorritixUpdatePackageInfo(Guid.Parse(component.Identifier), component.ReleaseId, component.Name, component.VendorVersion, component.TorritixVersion,
                component.ReleaseDate, (Criticality)component.Criticality, componentType, category, false, node.IsIsvLocked, downloadUri,
                Path.GetFileName(component.ManifestPath), component.Size, component.HashValue, component.HashAlgorithm, component.Description, dependencies,
                node.Requires.Any(), false, false, component.IsRebootRequiredToContinue, null, node.DeviceMatch?.ComponentID, node.DeviceMatch?.ICVersion,
                component.SharedModules);
        }
    }
}
