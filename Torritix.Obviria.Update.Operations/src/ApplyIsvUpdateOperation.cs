/*
 * Installs a caller-supplied list of ISV updates as a staged, cancellable operation: validate the
 * devices, download the first update of each valid device, create a restore point, apply the
 * downloads, then record results. Each update whose apply code counts as installed puts its device
 * into the ISV ignore list. Whenever any apply results exist, the ISV and PDK applicability caches
 * are cleared and the inventory XML is archived. Devices that fail validation are appended as
 * NotApplicable after the applied results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torritix.Obviria.FrameworkCore.WMI;
using Torritix.Obviria.Logger;
using Torritix.Obviria.ServiceShell.Logger;
using Torritix.Obviria.Transfer;
using Torritix.Obviria.Update.Operations.ApplyIsvUpdatesService;
using Torritix.Obviria.Update.Operations.Domain;
using Torritix.Obviria.Verification;

namespace Torritix.Obviria.Update.Operations
{
    internal class ApplyIsvUpdateOperation : UpdateOperation
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ApplyIsvUpdateOperation));

        private readonly string _applicationName;
        private readonly List<IsvDevice> _updateComponents;
        private readonly ProxyInfo _proxy;

        public ApplyIsvUpdateOperation(ApplicationInfo applicationInfo, List<IsvDevice> updateComponents, ProxyInfo proxyInfo = null)
            : base(applicationInfo, proxyInfo)
        {
            _applicationName = applicationInfo.Name;
            _updateComponents = updateComponents;
            _proxy = proxyInfo;
        }

        protected override StageWeight[] StagesToPerform
        {
            get
            {
                return new StageWeight[]
                       {
                           new StageWeight(ProgressStage.Scanning, 1),
                           new StageWeight(ProgressStage.Downloading, 2),
                           new StageWeight(ProgressStage.CreatingSystemRestore, 2),
                           new StageWeight(ProgressStage.Applying, 5),
                       };
            }
        }

        protected override OperationResult Main(System.Threading.CancellationToken cancellationToken)
        {
            AbortIfCanceled(cancellationToken);

            EnterStage(ProgressStage.Scanning, "Scanning Isv Updates");
            List<IsvDevice> invalidDevices;
            List<IsvDevice> validDevices = ValidateIsvUpdates(_applicationName, _updateComponents, cancellationToken, out invalidDevices);
            // Only the first update of each valid device is downloaded and applied. First() throws
            // InvalidOperationException if a valid device has no updates.
            List<TorritixUpdatePackageInfo> fullPackageInfos = validDevices.Select(device => device.Updates.First()).ToList();
            ExitStage(ProgressStage.Scanning);

            AbortIfCanceled(cancellationToken);

            EnterStage(ProgressStage.Downloading, "Downloading Isv Updates");
            List<UpdateComponentDownloadResult> downloadResults = Download(fullPackageInfos, cancellationToken);
            ExitStage(ProgressStage.Downloading);

            AbortIfCanceled(cancellationToken);
            EnterStage(ProgressStage.CreatingSystemRestore, "Creating system restore point");
            // The restore point result is not checked, so the operation continues whether or not
            // it was created.
            CreateSystemRestore();
            ExitStage(ProgressStage.CreatingSystemRestore);

            AbortIfCanceled(cancellationToken);
            EnterStage(ProgressStage.Applying, "Applying Isv Updates");
            var applyResult = Apply(downloadResults, cancellationToken);
            var isvApplyResults = new List<ISVUpdateComponentApplyResult>();
            int successCount = 0;
            foreach (var result in applyResult.UpdateComponentApplyResultList)
            {
                isvApplyResults.Add(new ISVUpdateComponentApplyResult(result.Code, result.UpdateComponent));

                // Only apply codes that IsPackageInstalled accepts count as successes and lock the
                // device.
                if (IsPackageInstalled(result.Code))
                {
                    // Matches on the first update's release id, the same update chosen for
                    // download, so each applied result maps back to the device it came from.
                    var device = validDevices.Find(candidate => candidate.Updates[0].ReleaseId == result.UpdateComponent.ReleaseId);
                    if (device != null)
                    {
                        IgnoreList.AddIsvLock(device.ComponentId.ToString(), device.Name);
                        Logger.Info(string.Format("Id: {0} Description: '{1}', added to ISV ignore list.", device.ComponentId.ToString(), device.Name));
                    }
                    successCount += 1;
                }
            }
            // The total here excludes devices that failed validation, because those are appended
            // to the list only at the end.
            Logger.Info(string.Format("Successfully installed [{0}] of [{1}] ISV updates",successCount,isvApplyResults.Count));

            // Caches are cleared whenever any update was attempted, even if none installed,
            // because the result list also holds failures.
            if (isvApplyResults.Count != 0)
            {
                //Invalidate applicability cache       
                ApplicabilityCache cache = ApplicabilityCachesManager.GetCacheInstance(CacheCatalogType.Isv);
                if (null != cache)
                {
                    Logger.Info("Clearing the ISV applicability cache.");
                    cache.ClearCache();
                    Logger.ActivityNormal(_applicationName, "Cleared the ISV applicability cache.");
                }

                cache = ApplicabilityCachesManager.GetCacheInstance(CacheCatalogType.Pdk);
                if (null != cache)
                {
                    Logger.Info("Clearing the PDK applicability cache.");
                    cache.ClearCache();
                    Logger.ActivityNormal(_applicationName, "Cleared the PDK applicability cache.");
                }

                ArchiveInventoryXmlFile();
            }
            
            ExitStage(ProgressStage.Applying);
            
            ReportOperationComplete();

            // The devices that failed validation are reported with their first update as not applicable.
            isvApplyResults.AddRange(invalidDevices.SelectMany(device => device.Updates.Take(1)).Select(update => new ISVUpdateComponentApplyResult(ApplyResultCode.NotApplicable, update)));
            // Applied results come first, followed by one NotApplicable result per invalid device.
            return new ISVUpdatesApplyResult(isvApplyResults);
        }
    }
}
