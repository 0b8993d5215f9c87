/*
 * Loads a precedence catalog XML file into green, black and hidden lists of software components,
 * and uses them to filter lists of update components. RemoveBlackListComponents drops updates
 * whose identifier is black-listed. RemoveDelayedComponents drops updates released too recently,
 * and exempts green-listed ones when the caller asks. Both pass the remaining list and the removed
 * identifiers to DupCatalogAnalyzer.RemoveNodesStartingAtRoot, and then return that same list. The
 * static members give the catalog's file names and remote download location.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Torritix.Obviria.Logger;
using Torritix.Obviria.Update.Operations.Domain.LegacyDCU.Common;
using Torritix.Obviria.Update.Operations.Domain.LegacyDCU.UpdatesAnalyzer;
using Torritix.Obviria.Update.Operations.Domain.LegacyDCU.UpdatesAnalyzer.UpdateObjects;
using Torritix.Obviria.Update.XmlModels;
using Torritix.Obviria.UpdateProcessing.Resources;

namespace Torritix.Obviria.Update.Operations.Domain.Models
{
    internal class PrecedenceCatalog
    {
        public List<SoftwareComponent> GreenList { get; set; }

        public List<SoftwareComponent> BlackList { get; set; }

        public List<SoftwareComponent> HiddenList { get; set; }

        private const string RemoteLocation = @"https://updates.example/non_du/ClientService/Catalog/Platform/";

        private const string FileName = "PrecedenceCatalog";

        private const string CabExtension = ".cab";

        private const string XmlExtension = ".xml";

        /// <summary>
        /// These are built from the constants when the type initializes: PrecedenceCatalog.cab and
        /// PrecedenceCatalog.xml.
        /// </summary>
        public static string CabFileName = FileName + CabExtension;

        public static string XmlFileName = FileName + XmlExtension;

        /// <summary>
        /// The remote folder ends in a slash, so appending the cab name gives the full download
        /// path.
        /// </summary>
        public static string RemoteCabLocation = RemoteLocation + CabFileName;

        /// <summary>
        /// With a null, empty or missing path nothing is loaded and all three lists stay null; both
        /// filters handle a null list.
        /// </summary>
        public PrecedenceCatalog(string catalogLocation)
        {
            if (!string.IsNullOrEmpty(catalogLocation) && File.Exists(catalogLocation))
            {
                PresedenceCatalog precedenceCatalog = XmlSerialized.LoadFromFile<PresedenceCatalog>(catalogLocation);
                // Each list comes from a differently named child: PriorityUpdates, DemotedUpdates
                // and MandatoryUpdates.
                GreenList = precedenceCatalog.GreenList.PriorityUpdates;
                BlackList = precedenceCatalog.BlackList.DemotedUpdates;
                HiddenList = precedenceCatalog.HiddenList.MandatoryUpdates;
            }
        }

        public List<ComponentInfo> RemoveBlackListComponents(List<ComponentInfo> updateComponents)
        {
            // With nothing to remove, the caller's own list instance is returned, not a copy.
            if (BlackList == null || BlackList.Count < 1)
            {
                return updateComponents;

            }
            List<string> blackListIds = BlackList.Select(blackList => blackList.Identifier).ToList();
            // Matching uses only SoftwareComponent.Identifier. For example, with black-listed id A
            // and updates A and B, only A is dropped.
            IEnumerable<ComponentInfo> componentsToRemove = updateComponents.Where(update => blackListIds.Contains(update.SoftwareComponent.Identifier));
            List<ComponentInfo> rootRemovedNodesList = updateComponents.Except(componentsToRemove).ToList();

            // The list passed to the helper is the same object returned below.
            DupCatalogAnalyzer.RemoveNodesStartingAtRoot(rootRemovedNodesList, blackListIds);

            return rootRemovedNodesList;
        }

        public List<ComponentInfo> RemoveDelayedComponents(int installDelayInDays, 
                                                           List<ComponentInfo> updateComponents,
                                                           DateTime timeOfCheck,
                                                           bool isAppConsiderGreenlist)
        {
            var delayedUpdateComponents = new List<ComponentInfo>();
            var greenListIds = new List<string>();

            // Without the flag, every component is checked against the delay.
            if (GreenList != null && isAppConsiderGreenlist)
            {
                greenListIds = GreenList.Select(x => x.Identifier).ToList();
            }

            foreach (var component in updateComponents)
            {
                if (!greenListIds.Contains(component.SoftwareComponent.Identifier))
                {
                    // ReleaseDate is parsed with the current culture. A null or unparseable date
                    // throws and aborts the whole filter.
                    DateTime releaseDate = DateTime.Parse(component.SoftwareComponent.ReleaseDate);
                    double numberOfDaysSinceRelease = (timeOfCheck - releaseDate).TotalDays;

                    // Example: with a delay of 7, a component released 4 days before timeOfCheck
                    // is held back, and one released 7 or more days before it stays. A delay of 0
                    // holds back only components dated after timeOfCheck.
                    if (numberOfDaysSinceRelease < installDelayInDays)
                    {
                        delayedUpdateComponents.Add(component);
                    }
                }
            }

            List<string> delayedIds = delayedUpdateComponents.Select(x => x.SoftwareComponent.Identifier).ToList();
            // Delayed components are removed by reference. Their ids then go to the same helper
            // that the black-list filter uses.
            List<ComponentInfo> nonDelayedComponents = updateComponents.Except(delayedUpdateComponents).ToList();

            DupCatalogAnalyzer.RemoveNodesStartingAtRoot(nonDelayedComponents, delayedIds);

            return nonDelayedComponents;
        }
    }
}
