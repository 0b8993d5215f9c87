/*
 * Looks up the ISV updates applicable to the application through the shared cached lookup, logs
 * them and returns them as ApplicableIsvUpdatesData.
 */
namespace Torritix.Obviria.Update.Operations
{
    using System.Threading;
    using ServiceShell.Logger;
    using FrameworkCore.ApplicationModel;

    using Torritix.Obviria.Logger;

    using Updates=Domain.Updates;

    internal class GetIsvUpdates : UpdateOperation
    {
        private static readonly ILog _Logger = LogManager.GetLogger(typeof(GetIsvUpdates));
        private readonly string _applicationName;
        private readonly ProxyInfo _proxyInfo;

        /// <summary>
        /// Three weighted stages totalling 5, with checking for updates weighted 3. Main itself
        /// enters none of them directly.
        /// </summary>
        protected override StageWeight[] StagesToPerform => new[] {
                                                                       new StageWeight(ProgressStage.CheckingUpdatingComponents, 1),
                                                                       new StageWeight(ProgressStage.Scanning, 1),
                                                                       new StageWeight(ProgressStage.CheckingForUpdates, 3),
                                                                   };

        public GetIsvUpdates(ApplicationInfo applicationInfo, ProxyInfo proxyInfo)
            : base(applicationInfo, proxyInfo)
        {
            _applicationName = applicationInfo.Name;
            _proxyInfo = proxyInfo;
        }

        protected override OperationResult Main(CancellationToken cancellationToken)
        {
            // Only the application name and the token are passed here. The proxy reaches the base
            // through its constructor.
            var applicableIsvDevices = GetIsvUpdatesWithCaching(_applicationName, cancellationToken);
            LogIsvUpdatesList(applicableIsvDevices);

            _Logger.Debug($"Completed {GetType().Name} operation");

            // Completion is reported only after the lookup returns. An exception from the lookup
            // skips this call.
            ReportOperationComplete();

            return new ApplicableIsvUpdatesData(applicableIsvDevices);
        }
    }
}
