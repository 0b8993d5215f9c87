/*
 * Fetches the applicable PDK updates for the application through the cached lookup, using the
 * given plugin manager and catalog URI. It then narrows the list in two steps and wraps what is
 * left in an ApplicableUpdatesData result. The count is logged after each step, so the effect of
 * each reduction can be compared. The cancellation token goes only to the lookup, and the later
 * steps take none. Completion is reported after the result is built.
 */
namespace Torritix.Obviria.Update.Operations
{
    using System;
    using System.Threading;
    using Torritix.Obviria.FrameworkCore.ApplicationModel;
    using Torritix.Obviria.Update.Plugin;
    using Serialize.Linq.Nodes;
    using Torritix.Obviria.Logger;

    using Applicability=Domain.Applicability;

    /// <summary>
    /// Returns the applicable PDK updates. ISV-locked updates are removed first, and then the
    /// caller's filter is applied.
    /// </summary>
    internal class GetPdkUpdates : UpdateOperation
    {
        private static readonly ILog _Logger = LogManager.GetLogger(typeof(GetPdkUpdates));
        private readonly string _applicationName;
        private readonly ExpressionNode _filter;
        private readonly ProxyInfo _proxyInfo;
        private readonly PluginManager _globalPluginManager;
        private readonly Uri _catalogUri;

        /// <summary>
        /// The weights 1, 1 and 3 sum to 5, so checking for updates makes up three fifths of the
        /// progress. Main itself enters none of these stages.
        /// </summary>
        protected override StageWeight[] StagesToPerform => new[] {
                                                                      new StageWeight(ProgressStage.CheckingUpdatingComponents, 1),
                                                                      new StageWeight(ProgressStage.Scanning, 1),
                                                                      new StageWeight(ProgressStage.CheckingForUpdates, 3),
                                                                  };

        public GetPdkUpdates(PluginManager globalPluginManager, ApplicationInfo applicationInfo, Uri catalogUri, ExpressionNode filter, ProxyInfo proxyInfo)
            : base(applicationInfo, proxyInfo)
        {
            _applicationName = applicationInfo.Name;
            _filter = filter;
            _catalogUri = catalogUri;
            _proxyInfo = proxyInfo;
            _globalPluginManager = globalPluginManager;
        }

        protected override OperationResult Main(CancellationToken cancellationToken)
        {
            // The operation type selects the lookup variant. GetUpdatesIncludingIsvIgnore passes
            // the type that ignores custom lists instead.
            var applicableUpdates = GetPdkUpdatesWithCaching(UpdateOperationType.GetPdkUpdates, _applicationName, _globalPluginManager, _catalogUri, cancellationToken);
            _Logger.Info($"Applicable updates: [{applicableUpdates.Count}]");

            // ISV locks are removed before the caller's filter, so the filter never sees locked
            // updates.
            applicableUpdates = Applicability.RemoveIsvLocks(applicableUpdates);
            _Logger.Info($"Updates after removing ISV locks: [{applicableUpdates.Count}]");

            applicableUpdates = Applicability.ApplyFilter(applicableUpdates, _filter);
            _Logger.Info($"Updates after applying filter: [{applicableUpdates.Count}]");

            // The full list is logged only after both reductions, so it matches what is returned.
            LogPdkUpdatesList(applicableUpdates);

            _Logger.Debug($"Completed {GetType().Name} operation");

            ApplicableUpdatesData result = new ApplicableUpdatesData(applicableUpdates);
            ReportOperationComplete();
            return result;
        }
    }
}
