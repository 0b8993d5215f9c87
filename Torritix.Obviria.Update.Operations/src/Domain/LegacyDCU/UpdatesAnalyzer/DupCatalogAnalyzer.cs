using System;
using System.Collections.Generic;
using System.Linq;
using Torritix.Obviria.Update.Operations.Domain.LegacyDCU.Common;
using Torritix.Obviria.Update.Operations.Domain.LegacyDCU.Infrastructure;
using Torritix.Obviria.Update.Operations.Domain.LegacyDCU.UpdatesAnalyzer.UpdateObjects;
using Torritix.Obviria.Update.XmlModels;

namespace Torritix.Obviria.Update.Operations.Domain.LegacyDCU.UpdatesAnalyzer
{
    /// <summary>
    /// Matches catalog components against the inventory and builds their dependency trees.
    /// </summary>
    internal static class DupCatalogAnalyzer
    {
        /// <summary>
        /// Gets the components that apply to the inventory's system and devices, each with the
        /// applicable components it requires (found through findComponent) as its tree. A component
        /// whose device is in lockedComponentIds is marked ISV-locked.
        /// </summary>
        public static List<ComponentInfo> GetApplicableComponents(IEnumerable<SoftwareComponent> components, Func<string, SoftwareComponent> findComponent, Inventory inventory, List<string> lockedComponentIds)
        {
            return components.Select(component => GetApplicableComponent(component, findComponent, inventory, lockedComponentIds))
                .Where(componentInfo => componentInfo != null)
                .ToList();
        }

        /// <summary>
        /// Removes the nodes with the given identifiers from the trees, at every level.
        /// </summary>
        public static void RemoveNodesStartingAtRoot(List<ComponentInfo> components, List<string> identifiersToRemove)
        {
            components.RemoveAll(component => identifiersToRemove.Contains(component.SoftwareComponent.Identifier));
            components.ForEach(component => RemoveNodesStartingAtRoot(component.Requires, identifiersToRemove));
        }

        private static ComponentInfo GetApplicableComponent(SoftwareComponent component, Func<string, SoftwareComponent> findComponent, Inventory inventory, List<string> lockedComponentIds)
        {
            if (!component.SupportedSystems.Contains(inventory.SystemId))
            {
                return null;
            }

            // Without a matching device only a catalog-judged component applies; with one, only a
            // newer version does.
            ComponentDeviceUpdateResult deviceMatch = MatchDevice(component, inventory);
            if (deviceMatch == null ? component.Applicability != SystemApplicabilityType.Catalog : !deviceMatch.IsUpdate)
            {
                return null;
            }

            var componentInfo = new ComponentInfo(component)
            {
                DeviceMatch = deviceMatch,
                IsIsvLocked = deviceMatch != null && lockedComponentIds.Contains(deviceMatch.ComponentID),
            };

            // A requirement that is missing from the catalog or already installed is left out.
            componentInfo.Requires.AddRange(component.Requires
                .Select(findComponent)
                .Where(required => required != null)
                .Select(required => GetApplicableComponent(required, findComponent, inventory, lockedComponentIds))
                .Where(required => required != null));
            return componentInfo;
        }

        /// <summary>
        /// Gets the first match with a device that the component updates, else the first match,
        /// else null.
        /// </summary>
        private static ComponentDeviceUpdateResult MatchDevice(SoftwareComponent component, Inventory inventory)
        {
            ComponentDeviceUpdateResult firstMatch = null;
            foreach (InventoryDevice device in inventory.Devices)
            {
                foreach (Device supportedDevice in component.SupportedDevices)
                {
                    var match = new ComponentDeviceUpdateResult
                    {
                        IsComponentIdMatch = supportedDevice.IsComponentIdMatch(device),
                        IsPciInfoMatch = supportedDevice.IsPciInfoMatch(device),
                    };
                    if (!match.IsComponentIdMatch && !match.IsPciInfoMatch)
                    {
                        continue;
                    }

                    match.CatalogComponentDeviceId = supportedDevice.ComponentId;
                    match.ICDevName = device.Name;
                    match.ICVersion = device.Version;
                    match.CatalogName = component.Name;
                    match.CatalogVersion = component.VendorVersion;
                    match.ComponentID = device.ComponentId;
                    match.IsUpdate = VersionComparer.Compare(component.VendorVersion, device.Version) == VersionCompareResult.VersionGreater;
                    if (match.IsUpdate)
                    {
                        return match;
                    }

                    firstMatch = firstMatch ?? match;
                }
            }

            return firstMatch;
        }
    }
}
