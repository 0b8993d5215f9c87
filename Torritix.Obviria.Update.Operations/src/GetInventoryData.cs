/*
 * Runs a two-stage operation: it first brings the inventory collector up to date, then reads the
 * inventory file and returns the whole file text wrapped in InventoryData.
 */
namespace Torritix.Obviria.Update.Operations
{
    using System.IO;
    using System.Threading;

    /// <summary>
    /// Returns the inventory of the system, as a fresh run of the inventory collector reports it.
    /// </summary>
    internal class GetInventoryData : UpdateOperation
    {
        /// <summary>
        /// Scanning carries a weight of 3 against 1 for checking components.
        /// </summary>
        protected override StageWeight[] StagesToPerform => new[] {
                                                                      new StageWeight(ProgressStage.CheckingUpdatingComponents, 1),
                                                                      new StageWeight(ProgressStage.Scanning, 3),
                                                                  };

        /// <summary>
        /// No proxy is passed to the base.
        /// </summary>
        public GetInventoryData(ApplicationInfo applicationInfo)
            : base(applicationInfo, null)
        {
        }

        protected override OperationResult Main(CancellationToken cancellationToken)
        {
            EnterStage(ProgressStage.CheckingUpdatingComponents);
            UpdateInventoryCollector(cancellationToken);
            ExitStage(ProgressStage.CheckingUpdatingComponents);

            // A cancel that arrives during the collector update stops the operation here, before
            // the file is read.
            AbortIfCanceled(cancellationToken);
            EnterStage(ProgressStage.Scanning);
            var result = new InventoryData(File.ReadAllText(GetInventoryFilePath(cancellationToken)));
            ExitStage(ProgressStage.Scanning);

            ReportOperationComplete();
            return result;
        }
    }
}
