namespace Torritix.Obviria.Update
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.ServiceModel;
    using Torritix.Obviria.ServiceShell.ServiceModel;
    using Serialize.Linq.Nodes;

    /// <summary>Defines what operations can be performed, in what way it will be represented in the service metadata and how it will be communicated to.</summary>
    [BindingBehavior(TransferMode.Streamed)]
    [ServiceContract(Namespace = "Torritix.Update")]
    public interface IUpdate
    {
        /// <summary>Gets log file that contains all activity information.</summary>
        [OperationContract(Name = "GetActivityLog")]
        Stream GetActivityLog(
            ApplicationInfo applicationInfo,
            TimeRange timeRange,
            Language language,
            LogFormat logFormat = LogFormat.Xml,
            PackageType packageType = PackageType.Plain);

        /// <summary>Gets package that contains all log files.</summary>
        [OperationContract(Name = "GetLogPackage")]
        Stream GetLogPackage(PackageType packageType = PackageType.Zipped);

        /// <summary>Returns existing inventory data.</summary>
        [OperationContract(Name = "GetInventoryData")]
        Guid GetInventoryData(ApplicationInfo applicationInfo);

        /// <summary>Gets stream that contains the update history.</summary>
        [OperationContract(Name = "GetUpdateHistory")]
        Stream GetUpdateHistory(ApplicationInfo applicationInfo);

        /// <summary>Gets the date and time of the last check for updates.</summary>
        [OperationContract(Name = "GetLastCheck")]
        DateTime GetLastCheck(ApplicationInfo applicationInfo);

        /// <summary>Gets available updates data from the catalog.</summary>
        [OperationContract(Name = "GetApplicableUpdatesData")]
        Guid GetApplicableUpdatesData(
            ApplicationInfo applicationInfo,
            ExpressionNode filter = null,
            ProxyInfo proxyInfo = null,
            Uri catalogLocation = null);

        /// <summary>Gets mandatory updates data from the catalog.</summary>
        [OperationContract(Name = "GetMandatoryUpdatesData")]
        Guid GetMandatoryUpdatesData(
            ApplicationInfo applicationInfo,
            ProxyInfo proxyInfo = null);

        /// <summary>Gets available updates data (including ISV updates) from the catalog.</summary>
        [OperationContract(Name = "GetApplicableUpdatesDataWithISV")]
        Guid GetApplicableUpdatesIncludeIsvIgnoreData(
            ApplicationInfo applicationInfo,
            ExpressionNode filter = null,
            ProxyInfo proxyInfo = null,
            Uri catalogLocation = null);

        /// <summary>Gets available ISV updates data from the catalog.</summary>
        [OperationContract(Name = "GetApplicableISVUpdatesData")]
        Guid GetApplicableISVUpdatesData(
            ApplicationInfo applicationInfo,
            ProxyInfo proxyInfo = null);

        /// <summary>Download update using Id of update.</summary>
        [OperationContract(Name = "DownloadUpdates")]
        Guid DownloadUpdates(
            ApplicationInfo applicationInfo,
            List<TorritixUpdatePackageInfo> updateComponents,
            ProxyInfo proxyInfo = null,
            Uri catalogLocation = null);

        /// <summary>Apply updates using Id of update.</summary>
        [OperationContract(Name = "ApplyUpdates")]
        Guid ApplyUpdates(
            ApplicationInfo applicationInfo,
            List<TorritixUpdatePackageInfo> updateComponents,
            Boolean rebootConsent = false,
            ProxyInfo proxyInfo = null,
            Uri catalogLocation = null);

        /// <summary>Initiates resource update using path to driver restore CAB file or restore CAB file</summary>
        [OperationContract(Name = "ApplyDriverRestore")]
        Guid ApplyDriverRestore(
            ApplicationInfo applicationInfo,
            Boolean rebootConsent = false,
            ProxyInfo proxyInfo = null,
            Uri cabFilePath = null);

        /// <summary>Apply ISV updates. Includes updating <See cref="IsvDevice" />.</summary>
        [OperationContract(Name = "ApplyAndLockISVUpdates")]
        Guid ApplyAndLockISVUpdates(
            ApplicationInfo applicationInfo,
            List<IsvDevice> updateComponents,
            Boolean rebootConsent = false,
            ProxyInfo proxyInfo = null);

        /// <summary>Gets determined pending updates but not yet applied.</summary>
        [OperationContract(Name = "GetPendingInstallUpdates")]
        PendingInstallUpdatesData GetPendingInstallUpdates(ApplicationInfo applicationInfo);

        /// <summary>Get all ISV devices locked.</summary>
        [OperationContract(Name = "ISVComponent")]
        List<ISVComponent> GetISVLocks();

        /// <summary>Unlock ISV component.</summary>
        [OperationContract(Name = "UnlockISVComponent")]
        void UnlockISVComponent(ISVComponent isvComponent);

        /// <summary>Unlock all ISV component.</summary>
        [OperationContract(Name = "UnlockAllISVComponents")]
        void UnlockAllISVComponents();

        /// <summary>Gets a progress of the current operation if there is any running update.</summary>
        [OperationContract(Name = "GetCurrentOperationProgress")]
        OperationProgress GetCurrentOperationProgress();

        /// <summary>Gets a result of an operation that has been completed.</summary>
        /// <param name="operationId">An operation id.</param>
        [OperationContract(Name = "GetOperationResult")]
        OperationResult GetOperationResult(
            Guid operationId);

        /// <summary>Cancels a current operation.</summary>
        [OperationContract(Name = "CancelCurrentOperation")]
        void CancelCurrentOperation(ApplicationInfo applicationInfo);

        /// <summary>Checks to see if the Torritix catalog is supported.</summary>
        [OperationContract(Name = "IsTorritixCatalogSupported")]
        Guid IsTorritixCatalogSupported(ApplicationInfo applicationInfo, ProxyInfo proxyInfo);
    }
}
