/*
 * Exposes the update contract as one shared service instance whose calls may run at the same time.
 * Each call that starts work builds an operation, hands it to Start and returns the operation's
 * id. The caller then polls GetCurrentOperationProgress and fetches the outcome with
 * GetOperationResult using that id. The _sync lock guards the current operation and the id map,
 * which the starters, the progress and cancel calls and the result lookup all share. The remaining
 * calls read the activity log, the pending-install list and the ISV locks directly, without an
 * operation.
 */
namespace Torritix.Obviria.Update.Operations
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.ServiceModel;
    using System.Xml.Linq;
    using Serialize.Linq.Nodes;
    using Torritix.Obviria.ServiceShell.Logger;
    using Torritix.Obviria.Update.Operations.Domain;
    using Torritix.Obviria.Update.Plugin;

    /// <summary>
    /// The update service: each call that starts work creates its operation, starts it and keeps it
    /// as the current one; while it runs, another start is refused.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = true)]
    internal class UpdateService : IUpdate
    {
        /// <summary>
        /// Guards _current and _operations; it is needed because ConcurrencyMode.Multiple lets
        /// calls overlap on this single instance.
        /// </summary>
        private readonly object _sync = new object();
        /// <summary>
        /// Holds every started operation by id; this class only adds entries, so finished
        /// operations stay reachable through GetOperationResult.
        /// </summary>
        private readonly Dictionary<Guid, Operation> _operations = new Dictionary<Guid, Operation>();
        private readonly PluginManager _globalPluginManager;
        /// <summary>
        /// The most recently started operation, null until the first start; a completed one stays
        /// here until the next start replaces it.
        /// </summary>
        private Operation _current;

        public UpdateService(PluginManager globalPluginManager)
        {
            _globalPluginManager = globalPluginManager;
        }

        public Guid GetApplicableUpdatesData(ApplicationInfo applicationInfo, ExpressionNode filter = null, ProxyInfo proxyInfo = null, Uri catalogLocation = null)
            => Start(new GetPdkUpdates(_globalPluginManager, applicationInfo, catalogLocation, filter, proxyInfo));

        public Guid GetApplicableUpdatesIncludeIsvIgnoreData(ApplicationInfo applicationInfo, ExpressionNode filter = null, ProxyInfo proxyInfo = null, Uri catalogLocation = null)
            => Start(new GetUpdatesIncludingIsvIgnore(_globalPluginManager, applicationInfo, catalogLocation, filter, proxyInfo));

        public Guid GetMandatoryUpdatesData(ApplicationInfo applicationInfo, ProxyInfo proxyInfo = null)
            => Start(new GetMandatoryUpdates(applicationInfo, proxyInfo));

        public Guid GetApplicableISVUpdatesData(ApplicationInfo applicationInfo, ProxyInfo proxyInfo = null)
            => Start(new GetIsvUpdates(applicationInfo, proxyInfo));

        public Guid DownloadUpdates(ApplicationInfo applicationInfo, List<TorritixUpdatePackageInfo> updateComponents, ProxyInfo proxyInfo = null, Uri catalogLocation = null)
            => Start(new DownloadOperation(applicationInfo, updateComponents, proxyInfo));

        public Guid ApplyUpdates(ApplicationInfo applicationInfo, List<TorritixUpdatePackageInfo> updateComponents, bool rebootConsent = false, ProxyInfo proxyInfo = null, Uri catalogLocation = null)
            => Start(new ApplyUpdateOperation(applicationInfo, updateComponents, _globalPluginManager, rebootConsent, proxyInfo));

        public Guid ApplyDriverRestore(ApplicationInfo applicationInfo, bool rebootConsent = false, ProxyInfo proxyInfo = null, Uri cabFilePath = null)
            => Start(new AdrOperation(applicationInfo, rebootConsent, proxyInfo, cabFilePath));

        public Guid ApplyAndLockISVUpdates(ApplicationInfo applicationInfo, List<IsvDevice> updateComponents, bool rebootConsent = false, ProxyInfo proxyInfo = null)
            => Start(new ApplyIsvUpdateOperation(applicationInfo, updateComponents, proxyInfo));

        public Guid GetInventoryData(ApplicationInfo applicationInfo) => Start(new GetInventoryData(applicationInfo));

        public Guid IsTorritixCatalogSupported(ApplicationInfo applicationInfo, ProxyInfo proxyInfo) => Start(new GetTorritixCatalogSupport(applicationInfo, proxyInfo));

        public OperationProgress GetCurrentOperationProgress()
        {
            lock (_sync)
            {
                // Null when no operation has been started yet.
                return _current?.GetProgress();
            }
        }

        public OperationResult GetOperationResult(Guid operationId)
        {
            Operation operation;
            lock (_sync)
            {
                if (!_operations.TryGetValue(operationId, out operation))
                {
                    // An unknown id fails here rather than returning null; the map lives in
                    // memory, so ids from before a service restart are unknown.
                    throw new UpdateOperationException($"No operation has the id {operationId}.");
                }
            }

            // Result is read outside the lock; only the lookup needed it.
            return operation.Result;
        }

        public void CancelCurrentOperation(ApplicationInfo applicationInfo)
        {
            lock (_sync)
            {
                // Does nothing when nothing has been started; a current operation that has already
                // completed is still asked to cancel.
                _current?.Cancel();
            }
        }

        public PendingInstallUpdatesData GetPendingInstallUpdates(ApplicationInfo applicationInfo) => Updates.GetPendingInstallUpdateList();

        public List<ISVComponent> GetISVLocks() => IgnoreList.IsvLocks;

        public void UnlockISVComponent(ISVComponent isvComponent)
        {
            IgnoreList.RemoveIsvLock(isvComponent.Id);
            ClearApplicabilityCaches();
        }

        public void UnlockAllISVComponents()
        {
            IgnoreList.RemoveAllIsvLocks();
            ClearApplicabilityCaches();
        }

        /// <summary>
        /// The locks changed: both applicability caches are cleared, as ApplyIsvUpdateOperation does.
        /// </summary>
        private static void ClearApplicabilityCaches()
        {
            ApplicabilityCachesManager.GetCacheInstance(CacheCatalogType.Isv)?.ClearCache();
            ApplicabilityCachesManager.GetCacheInstance(CacheCatalogType.Pdk)?.ClearCache();
        }

        public Stream GetActivityLog(ApplicationInfo applicationInfo, TimeRange timeRange, Language language, LogFormat logFormat = LogFormat.Xml, PackageType packageType = PackageType.Plain)
            => Package("ActivityLog.xml", ActivityLog.Read(applicationInfo.Name, timeRange), packageType);

        public Stream GetLogPackage(PackageType packageType = PackageType.Zipped) => ActivityLog.CreateLogPackage();

        /// <summary>
        /// Reads every application's records over all time (null name) and keeps only the install
        /// records; the document root is still ActivityLog.
        /// </summary>
        public Stream GetUpdateHistory(ApplicationInfo applicationInfo)
            => Package("UpdateHistory.xml", ActivityLog.Read(null, TimeRange.All()).Where(IsInstallRecord), PackageType.Plain);

        /// <summary>
        /// Takes the last matching record in the order ActivityLog.Read returns them; with no match
        /// the result is DateTime.MinValue.
        /// </summary>
        public DateTime GetLastCheck(ApplicationInfo applicationInfo)
            => ActivityLog.Read(applicationInfo.Name, TimeRange.All()).LastOrDefault(record => record.Message == "Checking for updates")?.Time ?? DateTime.MinValue;

        /// <summary>
        /// A record counts only if its level is Normal and its Type property exists and equals
        /// Install; a missing Type property rejects it.
        /// </summary>
        private static bool IsInstallRecord(ActivityRecord record)
            => record.Level == ActivityLevel.Normal && record.Properties.TryGetValue("Type", out string type) && type == "Install";

        /// <summary>Starts the operation as the current one; refused while the current one runs.</summary>
        private Guid Start(Operation operation)
        {
            lock (_sync)
            {
                // A start is allowed when nothing has run yet or when the current operation has
                // completed; e.g. once one finishes, the next start succeeds and replaces it.
                if (_current != null && !_current.IsCompleted)
                {
                    // The refused operation is disposed, since it is never stored or started.
                    operation.Dispose();
                    throw new UpdateOperationException($"Operation {_current.Id} is still running.");
                }

                _current = operation;
                // The operation is registered before Start, so the returned id is already known to
                // GetOperationResult; an existing entry with the same id would be overwritten.
                _operations[operation.Id] = operation;
                // Start runs inside the lock, so every other locked call waits until it returns.
                operation.Start();
                return operation.Id;
            }
        }

        /// <summary>The records as an XML document, zipped on request.</summary>
        private static Stream Package(string name, IEnumerable<ActivityRecord> records, PackageType packageType)
        {
            // Each record adds its own XML element under one ActivityLog root; with no records the
            // root is empty.
            var document = new XElement("ActivityLog", records.Select(record => record.ToXml()));
            var stream = new MemoryStream();
            if (packageType == PackageType.Zipped)
            {
                // leaveOpen is true, so disposing the archive, which writes the zip directory,
                // leaves the memory stream usable for the caller.
                using (var archive = new ZipArchive(stream, ZipArchiveMode.Create, true))
                using (Stream entry = archive.CreateEntry(name).Open())
                {
                    // The entry is named after name; in the plain case that name is not used.
                    document.Save(entry);
                }
            }
            else
            {
                document.Save(stream);
            }

            // The stream is rewound so the caller reads from the start; the caller owns and
            // disposes it.
            stream.Position = 0;
            return stream;
        }
    }
}
