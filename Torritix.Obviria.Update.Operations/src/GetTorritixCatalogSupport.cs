/*
 * Updates the inventory collector, then asks whether the system id appears in the index catalog
 * and returns the answer as TorritixCatalogSupportData; the proxy given to the constructor goes to
 * the base operation.
 */
namespace Torritix.Obviria.Update.Operations
{
    using System.Threading;

    /// <summary>
    /// Returns whether the index catalog lists this system among the systems of the Torritix catalog.
    /// </summary>
    internal class GetTorritixCatalogSupport : UpdateOperation
    {
        /// <summary>
        /// Three stages are weighted equally, but Main itself enters and exits only
        /// CheckingUpdatingComponents.
        /// </summary>
        protected override StageWeight[] StagesToPerform => new[] {
                                                                      new StageWeight(ProgressStage.CheckingUpdatingComponents, 1),
                                                                      new StageWeight(ProgressStage.Scanning, 1),
                                                                      new StageWeight(ProgressStage.Downloading, 1),
                                                                  };

        public GetTorritixCatalogSupport(ApplicationInfo applicationInfo, ProxyInfo proxyInfo)
            : base(applicationInfo, proxyInfo)
        {
        }

        protected override OperationResult Main(CancellationToken cancellationToken)
        {
            EnterStage(ProgressStage.CheckingUpdatingComponents);
            UpdateInventoryCollector(cancellationToken);
            ExitStage(ProgressStage.CheckingUpdatingComponents);

            // The token goes into the catalog check, so a cancel can still reach it there; no
            // AbortIfCanceled runs between the two steps.
            var result = new TorritixCatalogSupportData(IsSystemIdInIndexCatalog(cancellationToken));
            ReportOperationComplete();
            return result;
        }
    }
}
