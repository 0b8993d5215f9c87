/*
 * Downloads a given list of update packages as one operation and returns the per-component
 * download results without installing anything. Main checks for cancellation, wraps the single
 * Downloading stage around the shared Download helper, builds an UpdatesDownloadResult and reports
 * completion.
 */
namespace Torritix.Obviria.Update.Operations
{
    using System.Collections.Generic;
    using System.Threading;
    using Torritix.Obviria.FrameworkCore.ApplicationModel;
    using ServiceShell.Logger;
    using Torritix.Obviria.Logger;

    internal class DownloadOperation : UpdateOperation
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(DownloadOperation));
        private readonly string _applicationName;
        private readonly List<TorritixUpdatePackageInfo> _updateComponents;
        private readonly ProxyInfo _proxy;

        /// <summary>
        /// There is only one stage, so Downloading carries the whole weight of the operation.
        /// </summary>
        protected override StageWeight[] StagesToPerform => new[] { new StageWeight(ProgressStage.Downloading, 100) };

        public DownloadOperation(ApplicationInfo applicationInfo, List<TorritixUpdatePackageInfo> updateComponents, ProxyInfo proxyInfo = null)
            : base(applicationInfo, proxyInfo)
        {
            _applicationName = applicationInfo.Name;
            _updateComponents = updateComponents;
            _proxy = proxyInfo;
        }

        protected override OperationResult Main(CancellationToken cancellationToken)
        {

            AbortIfCanceled(cancellationToken);

            // download stage
            EnterStage(ProgressStage.Downloading, "Downloading Updates");
            // The component list is passed as given, without the validation step that the apply
            // operation runs first.
            List<UpdateComponentDownloadResult> downResults = Download(_updateComponents, cancellationToken);
            ExitStage(ProgressStage.Downloading);

            UpdatesDownloadResult result = new UpdatesDownloadResult(downResults);
            ReportOperationComplete();
            return result;
        }
    }
}
