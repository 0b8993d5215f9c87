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
            global::Torritix.Obviria.Update.ApplicationInfo applicationInfo,
            global::Torritix.Obviria.Update.TimeRange timeRange,
            global::Torritix.Obviria.Update.Language language,
            global::Torritix.Obviria.Update.LogFormat logFormat = LogFormat.Xml,
            global::Torritix.Obviria.Update.PackageType packageType = PackageType.Plain);

        /// <summary>Gets package that contains all log files.</summary>
        [OperationContract(Name = "GetLogPackage")]
        Stream GetLogPackage(global::Torritix.Obviria.Update.PackageType packageType = PackageType.Zipped);

        /// <summary>Returns existing inventory data.</summary>
        [OperationContract(Name = "GetInventoryData")]
        Guid GetInventoryData(global::Torritix.Obviria.Update.ApplicationInfo applicationInfo);

        /// <summary>Gets stream that contains the update history.</summary>
        [OperationContract(Name = "GetUpdateHistory")]
        Stream GetUpdateHistory(global::Torritix.Obviria.Update.ApplicationInfo applicationInfo);

        /// <summary>Gets the date and time of the last check for updates.</summary>
        [OperationContract(Name = "GetLastCheck")]
        DateTime GetLastCheck(global::Torritix.Obviria.Update.ApplicationInfo applicationInfo);

        /// <summary>Gets available updates data from the catalog.</summary>
        [OperationContract(Name = "GetApplicableUpdatesData")]
        Guid GetApplicableUpdatesData(
            global::Torritix.Obviria.Update.ApplicationInfo applicationInfo,
            ExpressionNode filter = null,
            global::Torritix.Obviria.Update.ProxyInfo proxyInfo = null,
            global::System.Uri catalogLocation = null);

        /// <summary>Gets mandatory updates data from the catalog.</summary>
        [OperationContract(Name = "GetMandatoryUpdatesData")]
        Guid GetMandatoryUpdatesData(
            global::Torritix.Obviria.Update.ApplicationInfo applicationInfo,
            global::Torritix.Obviria.Update.ProxyInfo proxyInfo = null);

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
            global::Torritix.Obviria.Update.ApplicationInfo applicationInfo,
            global::Torritix.Obviria.Update.ProxyInfo proxyInfo = null);

        /// <summary>Download update using Id of update.</summary>
        [OperationContract(Name = "DownloadUpdates")]
        Guid DownloadUpdates(
            global::Torritix.Obviria.Update.ApplicationInfo applicationInfo,
            List<TorritixUpdatePackageInfo> updateComponents,
            ProxyInfo proxyInfo = null,
            Uri catalogLocation = null);

        /// <summary>Apply updates using Id of update.</summary>
        [OperationContract(Name = "ApplyUpdates")]
        Guid ApplyUpdates(
            global::Torritix.Obviria.Update.ApplicationInfo applicationInfo,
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
        PendingInstallUpdatesData GetPendingInstallUpdates(global::Torritix.Obviria.Update.ApplicationInfo applicationInfo);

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
        global::Torritix.Obviria.Update.OperationResult GetOperationResult(
            Guid operationId);

        /// <summary>Cancels a current operation.</summary>
        [OperationContract(Name = "CancelCurrentOperation")]
        void CancelCurrentOperation(ApplicationInfo applicationInfo);

        /// <summary>Checks to see if the Torritix catalog is supported.</summary>
        [OperationContract(Name = "IsTorritixCatalogSupported")]
        Guid IsTorritixCatalogSupported(ApplicationInfo applicationInfo, ProxyInfo proxyInfo);
    }
}
