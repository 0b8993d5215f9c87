/*
 * Returns the mandatory updates for the current application, logged as a PDK update list and
 * wrapped in ApplicableUpdatesData.
 */
namespace Torritix.Obviria.Update.Operations
{
    using System.Threading;
    using Torritix.Obviria.FrameworkCore.ApplicationModel;
    using Torritix.Obviria.Logger;

    internal class GetMandatoryUpdates : UpdateOperation
    {
        private static readonly ILog _Logger = LogManager.GetLogger(typeof(GetMandatoryUpdates));
        private readonly ProxyInfo _proxyInfo;

        /// <summary>
        /// Two stages weighted 1 and 3. As in the other lookups, Main does not enter them itself.
        /// </summary>
        protected override StageWeight[] StagesToPerform => new[] {
                                                                      new StageWeight(ProgressStage.Scanning, 1),
                                                                      new StageWeight(ProgressStage.CheckingForUpdates, 3),
                                                                  };

        public GetMandatoryUpdates(ApplicationInfo appInfo, ProxyInfo proxyInfo)
            : base(appInfo, proxyInfo)
        {
            _proxyInfo = proxyInfo;
        }

        protected override OperationResult Main(CancellationToken cancellationToken)
        {
            // ApplicationName comes from the ApplicationInfo passed to the base constructor.
            var applicableUpdates = this.GetMandatoryUpdates(ApplicationName, cancellationToken);
            LogPdkUpdatesList(applicableUpdates);

            _Logger.Debug($"Completed {GetType().Name} operation");

            var result = new ApplicableUpdatesData(applicableUpdates);
            // The result object is built before completion is reported, so a failure while logging
            // or building it leaves completion unreported.
            ReportOperationComplete();

            return result;
        }
    }
}
