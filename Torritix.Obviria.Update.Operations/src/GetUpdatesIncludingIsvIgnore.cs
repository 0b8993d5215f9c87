/*
 * Finds the PDK updates applicable to the application from the given catalog, using the
 * GetPdkUpdatesIgnoreCustomLists operation type. It then narrows them with a filter expression
 * supplied by the caller. Main logs the count before and after filtering, logs the final list and
 * returns it as ApplicableUpdatesData.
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

    internal class GetUpdatesIncludingIsvIgnore : UpdateOperation
    {
        private static readonly ILog _Logger = LogManager.GetLogger(typeof(GetUpdatesIncludingIsvIgnore));
        private readonly string _applicationName;
        private readonly ProxyInfo _proxyInfo;
        private readonly PluginManager _globalPluginManager;
        private readonly Uri _catalogUri;
        /// <summary>
        /// The filter is a Serialize.Linq expression node, which Applicability.ApplyFilter applies
        /// to the lookup result.
        /// </summary>
        private readonly ExpressionNode _filter;

        protected override StageWeight[] StagesToPerform => new StageWeight[] {
                                                                      new StageWeight(ProgressStage.CheckingUpdatingComponents, 1),
                                                                      new StageWeight(ProgressStage.Scanning, 1),
                                                                      new StageWeight(ProgressStage.CheckingForUpdates, 3),
                                                                  };

        public GetUpdatesIncludingIsvIgnore(PluginManager globalPluginManager, ApplicationInfo applicationInfo, Uri catalogUri, ExpressionNode filter, ProxyInfo proxyInfo)
            : base(applicationInfo, proxyInfo)
        {
            _applicationName = applicationInfo.Name;
            _catalogUri = catalogUri;
            _filter = filter;
            _proxyInfo = proxyInfo;
            _globalPluginManager = globalPluginManager;
        }

        protected override OperationResult Main(CancellationToken cancellationToken)
        {
            // The cached lookup uses the global plugin manager and catalog URI from the
            // constructor. The operation type selects which variant of the PDK lookup it runs.
            var applicableUpdates = GetPdkUpdatesWithCaching(UpdateOperationType.GetPdkUpdatesIgnoreCustomLists, _applicationName, _globalPluginManager, _catalogUri, cancellationToken);
            _Logger.Info($"Applicable updates: [{applicableUpdates.Count}]");

            // Filtering is applied after the lookup returns. The counts logged before and after
            // show how many entries the filter dropped.
            applicableUpdates = Applicability.ApplyFilter(applicableUpdates, _filter);
            _Logger.Info($"Updates after applying filter: [{applicableUpdates.Count}]");

            LogPdkUpdatesList(applicableUpdates);

            _Logger.Debug($"Completed {GetType().Name} operation");
            ReportOperationComplete();

            return new ApplicableUpdatesData(applicableUpdates);
        }
    }
}
