/*
 * Runs a full update cycle for an application: validate the offered packages, download them,
 * create a restore point, install them, then record the outcome. Main goes through four weighted
 * progress stages in that order and checks for cancellation before each one. After installing, it
 * remembers installed non-plugin updates, removes them from the stored pending-install list and
 * clears the PDK applicability cache. It then schedules either a resume of pending updates or a
 * reboot. Packages rejected by validation are appended to the returned result as NotApplicable.
 */
namespace Torritix.Obviria.Update.Operations {
    using System.Collections.Generic;
    using System.Linq;
    using System;
    using System.Threading;

    using Torritix.Obviria.FrameworkCore.ApplicationModel;
    using Torritix.Obviria.Update.Operations.Domain;
    using Torritix.Obviria.Update.Plugin;
    using Torritix.Obviria.Logger;
    using Torritix.Obviria.ServiceShell.Logger;

    using ServiceCfg=Torritix.Obviria.ServiceShell.Configuration.ServiceCfg;
    using Updates=Torritix.Obviria.Update.Operations.Domain.Updates;

    internal class ApplyUpdateOperation : UpdateOperation {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ApplyUpdateOperation));
        private readonly string _applicationName;
        private List<TorritixUpdatePackageInfo> _updateComponents;
        private readonly ProxyInfo _proxyInfo;
        private readonly PluginManager _globalPluginManager;
        /// <summary>
        /// Passed to ScheduleRebootIfNeeded. It is false unless the caller gives consent.
        /// </summary>
        private bool _rebootConsent;

        /// <summary>
        /// Relative weights, in order of entry, for the four stages Main enters. Out of a total of
        /// 10, Applying carries 5 and Downloading 3.
        /// </summary>
        protected override StageWeight[] StagesToPerform => new[] {
            new StageWeight(ProgressStage.Scanning, 1),
            new StageWeight(ProgressStage.Downloading, 3),
            new StageWeight(ProgressStage.CreatingSystemRestore, 1),
            new StageWeight(ProgressStage.Applying, 5)
        };

        public ApplyUpdateOperation(ApplicationInfo applicationInfo, List<TorritixUpdatePackageInfo> updateComponents, PluginManager globalPluginManager,
                                    bool rebootConsent = false, ProxyInfo proxyInfo = null)
            : base(applicationInfo, proxyInfo)
        {
            _applicationName = applicationInfo.Name;
            _updateComponents = updateComponents;
            _proxyInfo = proxyInfo;
            _globalPluginManager = globalPluginManager;
            _rebootConsent = rebootConsent;
        }

        protected override OperationResult Main(CancellationToken cancellationToken) {
            AbortIfCanceled(cancellationToken);

            // scan stage
            EnterStage(ProgressStage.Scanning, "Scanning Updates");

            Logger.Info($"Updates [{_updateComponents.Count}] received to process");
            // Only the validated updates go on to download. The invalid ones are returned through
            // the out list and are reported as not applicable in the result.
            List<TorritixUpdatePackageInfo> updates = ValidatePdkUpdates(_applicationName, _updateComponents, _globalPluginManager, null,
                                                                    cancellationToken, out var invalidUpdates);
            Logger.Info($"Valid Updates [{updates.Count}]");
            Logger.Info($"Invalid Updates [{invalidUpdates.Count}]");

            ExitStage(ProgressStage.Scanning);

            AbortIfCanceled(cancellationToken);

            // download stage
            EnterStage(ProgressStage.Downloading, "Downloading Updates");
            // Each download result carries a code. Only Succeeded results count toward the restore
            // point decision below.
            List<UpdateComponentDownloadResult> downloadResultList = Download(updates, cancellationToken);
            ExitStage(ProgressStage.Downloading);

            // A restore point is created only when at least one package downloaded successfully.
            // The Applying stage runs either way and receives the full download result list.
            if (downloadResultList.Any(result => result.Code == DownloadResultCode.Succeeded)) {
                AbortIfCanceled(cancellationToken);

                // create restore point stage
                EnterStage(ProgressStage.CreatingSystemRestore, "Creating system restore point");
                CreateSystemRestore();
                ExitStage(ProgressStage.CreatingSystemRestore);
            } else {
                Logger.Info("Skipping restore point creation as no packages downloaded/found");
            }

            AbortIfCanceled(cancellationToken);

            // apply stage
            EnterStage(ProgressStage.Applying, "Applying Updates");
            // Apply receives every download result, including failed ones. It returns
            // per-component apply results, which the rest of Main reads several times.
            UpdatesApplyResult updatesApplyResult = Apply(downloadResultList, cancellationToken, _globalPluginManager);

            // remember the installed updates so they don't get evaluated as applicable later
            updatesApplyResult.UpdateComponentApplyResultList.Where(result => IsPackageInstalled(result.Code))
                              .Where(result => !result.UpdateComponent.PluginId.HasValue)
                              .ToList()
                              .ForEach(entry => {
                                  // Only installed components without a PluginId reach here. Those
                                  // without a ReleaseId cannot be recorded, and BIOS components
                                  // are logged but not remembered.
                                  if (String.IsNullOrEmpty(entry.UpdateComponent.ReleaseId)) {
                                      Logger.Warn($"Ignored, Remember Installed Updates: ReleaseId for {entry.UpdateComponent.Name} in Null or Empty");
                                  } else if (entry.UpdateComponent.ComponentType is ComponentType.Bios) {
                                      Logger.Info($"Ignored, Remember Installed Updates: '{entry.UpdateComponent.ReleaseId}' for '{entry.UpdateComponent.Name}' skipping for component type BIOS");
                                  } else {
                                      Logger.Info($"Remember Installed Updates: '{entry.UpdateComponent.ReleaseId}' for '{entry.UpdateComponent.Name}'");

                                      // Stamped with local time (DateTime.Now) rather than UTC.
                                      IgnoreList.RememberInstalledUpdate(entry.UpdateComponent.ReleaseId, true, DateTime.Now);
                                  }});

            // These counts are used only for logging. Components without a PluginId count as DUP
            // updates and those with one as plugin updates. For each group, the total is counted,
            // and the installed count includes only codes that IsPackageInstalled accepts.
            int dupTotalCount = 0;
            int dupSuccessCount = 0;
            updatesApplyResult.UpdateComponentApplyResultList.Where(result => !result.UpdateComponent.PluginId.HasValue).ToList().ForEach(entry => {
                dupTotalCount++;
                if (IsPackageInstalled(entry.Code)) {
                    dupSuccessCount++;
                }
            });

            int pluginTotalCount = 0;
            int pluginSuccessCount = 0;
            updatesApplyResult.UpdateComponentApplyResultList.Where(result => result.UpdateComponent.PluginId.HasValue).ToList().ForEach(entry => {
                pluginTotalCount++;
                if (IsPackageInstalled(entry.Code)) {
                    pluginSuccessCount++;
                }
            });

            Logger.Info($"Successfully installed [{dupSuccessCount}] of [{dupTotalCount}] DUP updates");
            Logger.Info($"Successfully installed [{pluginSuccessCount}] of [{pluginTotalCount}] plugin updates");

            // Loads the stored pending-install list so that DUP components installed successfully
            // can be removed from it before it is saved again.
            PendingInstallUpdatesData pendingInstallUpdateList = Updates.GetPendingInstallUpdateList();

            foreach (UpdateComponentApplyResult installedComponent in updatesApplyResult.UpdateComponentApplyResultList.Where(result => IsPackageInstalled(result.Code))
                                                                                        .Where(result => !result.UpdateComponent.PluginId.HasValue).ToList())
            {
                // Contains and Remove rely on the equality defined for the update component type.
                // Components that are not on the list are skipped without a log entry.
                if (pendingInstallUpdateList.PendingInstallUpdates.Contains(installedComponent.UpdateComponent)) {
                    pendingInstallUpdateList.PendingInstallUpdates.Remove(installedComponent.UpdateComponent);
                    Logger.Info(
                        $"Installed successfully, removing from pending install list: {installedComponent.UpdateComponent.ReleaseId}, {installedComponent.UpdateComponent.Name}, {installedComponent.UpdateComponent.VendorVersion}");
                }
            }

            // store the remaining pending install list
            ServiceCfg.PendingUpdates.PendingInstallPackages = string.Empty;
            // Runs just after the stored PendingInstallPackages setting is emptied. It passes only
            // the entries left after the removals above.
            Updates.AddPendingInstallUpdates(ApplicationInfo, pendingInstallUpdateList.PendingInstallUpdates);

            // on any apply result
            if (updatesApplyResult.UpdateComponentApplyResultList.Count > 0)
            {
                // Reached when any component produced an apply result, whatever its code. With no
                // results, the cache and the inventory file are left as they are.
                ApplicabilityCache applicabilityCache = ApplicabilityCachesManager.GetCacheInstance(CacheCatalogType.Pdk);
                if (applicabilityCache != null)
                {
                    Logger.Info("Clearing the PDK applicability cache.");
                    // The plugin manager held by the cached data is told to unload before the
                    // cache is cleared. The unload is started but not awaited, so clearing goes
                    // ahead without waiting for it.
                    applicabilityCache.GetData().LocalPluginManager?.UnloadAsync().ConfigureAwait(false);
                    applicabilityCache.ClearCache();
                    Logger.ActivityNormal(_applicationName,"Cleared the PDK applicability cache.");
                }
                ArchiveInventoryXmlFile();
            }

            // A reboot is wanted when any component returned RequiresReboot or RebootingSystem, or
            // when _selfUpdateReboot is set.
            bool pendingReboot = updatesApplyResult.UpdateComponentApplyResultList.Any(result => result.Code == ApplyResultCode.RequiresReboot || result.Code == ApplyResultCode.RebootingSystem);
            Logger.Info($"Reboot needed [{pendingReboot || _selfUpdateReboot}]");
            bool resumePendingUpdates = updatesApplyResult.UpdateComponentApplyResultList.Any(result => result.Code == ApplyResultCode.PendingSelfUpdate);
            Logger.Info($"Resume pending updates [{resumePendingUpdates}]");

            // When any component asks to resume pending updates, a resume is scheduled instead of
            // a reboot. The results that were waiting on a reboot are rewritten as
            // Succeeded.
            if (resumePendingUpdates)
            {
                // Rebuilds the list in the same order. RequiresReboot and RebootingSystem entries
                // become new Succeeded results for the same component, and every other entry is
                // kept as it is.
                List<UpdateComponentApplyResult> newUpdateComponentApplyResultList = new List<UpdateComponentApplyResult>();
                updatesApplyResult.UpdateComponentApplyResultList.ForEach(result =>
                                                                          {
                                                                              if (result.Code == ApplyResultCode.RequiresReboot ||
                                                                                 result.Code == ApplyResultCode.RebootingSystem)
                                                                              {
                                                                                  newUpdateComponentApplyResultList.Add(
                                                                                       new UpdateComponentApplyResult(ApplyResultCode.Succeeded,
                                                                                                                     result.UpdateComponent));
                                                                              }
                                                                              else
                                                                              {
                                                                                  newUpdateComponentApplyResultList.Add(result);
                                                                              }
                                                                          });
                // The rebuilt list is non-empty whenever this branch runs, because it holds one
                // entry per original result and at least one of those was PendingSelfUpdate.
                // Swapping it in replaces the reboot codes in the result that is returned to the
                // caller.
                if (newUpdateComponentApplyResultList.Any())
                {
                    // remove all existing entries that have an update component
                    updatesApplyResult.UpdateComponentApplyResultList.RemoveAll(item => item.UpdateComponent != null);

                    // add the new entries
                    updatesApplyResult.UpdateComponentApplyResultList.AddRange(newUpdateComponentApplyResultList);
                }

                // Schedules a resume after the configured self-update timeout in seconds. No
                // reboot is scheduled on this path, even when pendingReboot is true.
                SchedulePendingUpdates(ServiceCfg.PendingUpdates.PendingSelfUpdateTimeOutSeconds);
            } else {
                // Without a pending self-update, reboot scheduling depends on the caller's consent
                // and on whether any reboot is needed.
                ScheduleRebootIfNeeded(_rebootConsent, pendingReboot || _selfUpdateReboot);
            }
            // The auto-update state is set to Idle on both paths, before the stage is closed and
            // completion is reported.
            ServiceCfg.UpdateScheduler.CurrentUpdateState = ServiceCfg.UpdateScheduler.AutoUpdateState.Idle;

            ExitStage(ProgressStage.Applying);

            ReportOperationComplete();

            // Invalid updates are appended only after the cache, reboot and pending-list handling.
            // They take no part in those steps and come last in the returned list.
            updatesApplyResult.UpdateComponentApplyResultList.AddRange(invalidUpdates.Select(update => new UpdateComponentApplyResult(ApplyResultCode.NotApplicable, update)));
            return updatesApplyResult;
        }
    }
}
