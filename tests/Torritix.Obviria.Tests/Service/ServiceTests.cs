using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Torritix.Obviria.Logger;
using Torritix.Obviria.ServiceShell.Logger;
using Torritix.Obviria.Update;
using Torritix.Obviria.Update.Operations.Domain;
using Torritix.Obviria.Update.Service;
using Xunit;

namespace Torritix.Obviria.Tests.Service
{
    /// <summary>The service as the start hosts it, on a free port of 127.0.0.1; one host serves all the tests of the class.</summary>
    public sealed class ServiceHostFixture : IDisposable
    {
        private readonly List<ServiceHost> _hosts;
        private readonly ChannelFactory<IUpdate> _factory;

        public ServiceHostFixture()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            _hosts = Program.Open(port);
            var binding = new BasicHttpBinding { TransferMode = TransferMode.Streamed, MaxReceivedMessageSize = int.MaxValue };
            _factory = new ChannelFactory<IUpdate>(binding, $"http://127.0.0.1:{port}/Update");
            Service = _factory.CreateChannel();
        }

        public IUpdate Service { get; }

        public void Dispose()
        {
            _factory.Close();
            _hosts.ForEach(host => host.Close());
        }
    }

    /// <summary>The service called through a WCF client, as a client program calls it.</summary>
    public class ServiceTests : TestFolder, IClassFixture<ServiceHostFixture>
    {
        private static readonly ApplicationInfo Client = new ApplicationInfo(App, "1.0");
        private readonly IUpdate _service;

        public ServiceTests(ServiceHostFixture host)
        {
            _service = host.Service;
        }

        /// <summary>Waits for the current operation to end, as a client polls it, and gets its last progress.</summary>
        private OperationProgress WaitForEnd()
        {
            OperationProgress progress;
            var deadline = DateTime.UtcNow.AddMinutes(2);
            while (!(progress = _service.GetCurrentOperationProgress()).IsCompleted && DateTime.UtcNow < deadline)
            {
                Thread.Sleep(100);
            }

            return progress;
        }

        private T Result<T>(Guid operationId) where T : OperationResult
        {
            OperationProgress progress = WaitForEnd();
            Assert.True(progress.IsCompleted && !progress.IsFaulted && progress.OperationId == operationId);
            Assert.Equal(1f, progress.Completion);
            return Assert.IsType<T>(_service.GetOperationResult(operationId));
        }

        /// <summary>Checks for updates as the client does before it applies them.</summary>
        private List<TorritixUpdatePackageInfo> Check() => Result<ApplicableUpdatesData>(_service.GetApplicableUpdatesData(Client)).ApplicableUpdates;

        private static string[] Codes(IEnumerable<UpdateComponentApplyResult> results) => results.Select(result => $"{result.UpdateComponent.ReleaseId} {result.Code}").ToArray();

        private static IEnumerable<string> ReleaseIds(IEnumerable<TorritixUpdatePackageInfo> packages) => packages.Select(package => package.ReleaseId).OrderBy(id => id);

        private static string[] Messages(Stream log) => XDocument.Load(log).Root.Elements("Record").Select(record => (string)record.Attribute("Message")).ToArray();

        [Fact]
        public void ClientChecksForUpdatesAppliesOneAndReadsTheActivityLog()
        {
            PublishPackages(Package(1, device: Dev("108431")) + Package(2, device: Dev("104523")));

            List<TorritixUpdatePackageInfo> updates = Result<ApplicableUpdatesData>(_service.GetApplicableUpdatesData(Client)).ApplicableUpdates;
            Assert.Equal(new[] { "R1", "R2" }, updates.Select(update => update.ReleaseId).OrderBy(id => id));

            Guid apply = _service.ApplyUpdates(Client, updates.Where(update => update.ReleaseId == "R2").ToList());
            UpdateComponentApplyResult result = Assert.Single(Result<UpdatesApplyResult>(apply).UpdateComponentApplyResultList);
            Assert.Equal("R2 Succeeded", $"{result.UpdateComponent.ReleaseId} {result.Code}");
            Assert.Equal(ProgressStage.Applying, _service.GetCurrentOperationProgress().Stage);
            Assert.Contains("Install Update: R2 (Application)", Messages(_service.GetActivityLog(Client, TimeRange.All(), Language.English)));
        }

        [Fact]
        public void IsvCheckGivesTheDevicesWithTheirIsvUpdatesAndTheMandatoryCheckAfterItTheHiddenListUpdates()
        {
            Publish("PdkCatalogUri", "CatalogPC.cab", Catalog(Component(1, "23.0", Dev("108431"))));
            Publish("PrecedenceCatalogUri", "PrecedenceCatalog.cab", Precedence(hidden: Component(5, "7.1", Dev("104523")) + Component(6, "1.0", Dev("159"))));
            Publish("IsvCatalogUri", "CatalogIsv.cab", Catalog(Component(2, "23.0", Dev("108431")) + Component(3, "23.1", Dev("108431")) + Component(4, "1.0", Dev("104523"))));

            IsvDevice device = Assert.Single(Result<ApplicableIsvUpdatesData>(_service.GetApplicableISVUpdatesData(Client)).ApplicableIsvDevices);
            Assert.Equal(("108431", "Wireless LAN Adapter"), (device.ComponentId, device.Name));
            Assert.Equal(new[] { "R2", "R3" }, ReleaseIds(device.Updates));

            // The mandatory updates lie at the base location of the vendor's catalog.
            TorritixUpdatePackageInfo mandatory = Assert.Single(Result<ApplicableUpdatesData>(_service.GetMandatoryUpdatesData(Client)).ApplicableUpdates);
            Assert.Equal(("R5", new Uri("http://127.0.0.1/catalog/pkgs/u5.exe")), (mandatory.ReleaseId, mandatory.DownloadUri));
        }

        [Fact]
        public void IsvApplyLocksTheInstalledDeviceWhoseUpdatesTheCheckLeavesOutUntilItIsUnlocked()
        {
            Publish("IsvCatalogUri", "CatalogIsv.cab", Catalog(Package(1, device: Dev("108431")) + Package(2, exitCode: 1, device: Dev("104523")), baseLocation: PackagesBase));
            Publish("PdkCatalogUri", "CatalogPC.cab", Catalog(Component(3, "23.0", Dev("108431"))));
            List<IsvDevice> devices = Result<ApplicableIsvUpdatesData>(_service.GetApplicableISVUpdatesData(Client)).ApplicableIsvDevices;

            ISVUpdatesApplyResult result = Result<ISVUpdatesApplyResult>(_service.ApplyAndLockISVUpdates(Client, devices));
            Assert.Equal(new[] { "R1 Succeeded", "R2 Failed" }, Codes(result.ISVUpdateComponentApplyResultList));
            // Only the device whose update was installed is locked against other updates.
            ISVComponent isvLock = Assert.Single(_service.GetISVLocks());
            Assert.Equal(("108431", "Wireless LAN Adapter"), (isvLock.Id, isvLock.Name));
            Assert.Empty(Check());

            _service.UnlockISVComponent(isvLock);
            Assert.Equal("R3", Assert.Single(Check()).ReleaseId);
        }

        [Fact]
        public void InventoryComesFromTheCollectorAndTheIndexCatalogTellsWhetherTheCatalogSupportsTheSystem()
        {
            Assert.Contains("Wireless LAN Adapter", Result<InventoryData>(_service.GetInventoryData(Client)).Inventory);

            foreach (string systemId in new[] { "0A7B", "0B00" })
            {
                Publish("IndexCatalogUri", "CatalogIndexPC.cab", $"<CatalogIndex><Catalogs><CatalogIndexEntry FileName='CatalogPC.cab'><SystemIds><SystemId>{systemId}</SystemId></SystemIds></CatalogIndexEntry></Catalogs></CatalogIndex>");
                Assert.Equal(systemId == "0A7B", Result<TorritixCatalogSupportData>(_service.IsTorritixCatalogSupported(Client, null)).IsSupported);
            }
        }

        [Fact]
        public async Task AStartWhileAnOperationRunsIsRefusedAndACancelledOperationReportsIt()
        {
            // The package lies on a server that takes the request and never answers, so the apply waits in its download.
            var server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            Publish("PdkCatalogUri", "CatalogPC.cab", Catalog(Component(1, "1.0", "", "Applicability='Catalog' Size='1'"), baseLocation: $"http://127.0.0.1:{((IPEndPoint)server.LocalEndpoint).Port}/"));
            List<TorritixUpdatePackageInfo> updates = Result<ApplicableUpdatesData>(_service.GetApplicableUpdatesData(Client)).ApplicableUpdates;

            Guid apply = _service.ApplyUpdates(Client, updates);
            Task<TcpClient> request = server.AcceptTcpClientAsync();
            Assert.Same(request, await Task.WhenAny(request, Task.Delay(TimeSpan.FromMinutes(1))));
            var refusal = Assert.Throws<FaultException<ExceptionDetail>>(() => _service.GetApplicableUpdatesData(Client));
            Assert.Equal(typeof(UpdateOperationException).FullName, refusal.Detail.Type);

            _service.CancelCurrentOperation(Client);
            OperationProgress progress = WaitForEnd();
            (await request).Close();
            server.Stop();
            Assert.Equal($"True True {apply}", $"{progress.IsCanceled} {progress.IsCancellationRequested} {progress.OperationId}");
            Assert.Throws<FaultException<ExceptionDetail>>(() => _service.GetOperationResult(apply));
        }

        [Fact]
        public void LogCallsReadTheRecordsOfTheApplicationAndTimeAndIsvLockCallsChangeTheList()
        {
            ILog log = LogManager.GetLogger(typeof(ServiceTests));
            log.ActivityNormal(App, "Checking for updates");
            Thread.Sleep(50);
            DateTime from = DateTime.UtcNow;
            log.ActivityNormal("Other", "Checking for updates");
            log.ActivityNormal(App, "Install Update: R1 (Driver)", new LogPropertyDictionary { { "Type", "Install" } });
            DateTime lastCheck = DateTime.UtcNow;
            log.ActivityNormal(App, "Checking for updates");

            Assert.Equal(new[] { "Install Update: R1 (Driver)", "Checking for updates" }, Messages(_service.GetActivityLog(Client, TimeRange.Range(from, DateTime.UtcNow), Language.English)));
            Assert.Equal(new[] { "Install Update: R1 (Driver)" }, Messages(_service.GetUpdateHistory(Client)));
            Assert.InRange(_service.GetLastCheck(Client), lastCheck, DateTime.UtcNow);
            using (var zip = new System.IO.Compression.ZipArchive(_service.GetActivityLog(Client, TimeRange.All(), Language.English, LogFormat.Xml, PackageType.Zipped)))
            {
                Assert.Equal(3, Messages(zip.GetEntry("ActivityLog.xml").Open()).Length);
            }

            IgnoreList.AddIsvLock("104523", "High Definition Audio");
            IgnoreList.AddIsvLock("108431", "Wireless LAN Adapter");
            _service.UnlockISVComponent(_service.GetISVLocks().First(isvLock => isvLock.Id == "104523"));
            Assert.Equal("108431 Wireless LAN Adapter", string.Join(",", _service.GetISVLocks().Select(isvLock => $"{isvLock.Id} {isvLock.Name}")));
            _service.UnlockAllISVComponents();
            Assert.Empty(_service.GetISVLocks());
        }
    }
}
