/*
 * Runs the update service end to end. ServiceHostFixture opens every host from Program.Open on a
 * free loopback port, once per test class, and hands out WCF clients; ServiceTests drive IUpdate
 * through the streamed Update client as a client program would. Each test first publishes
 * catalogs, packages, trust entries or settings into its own folder, then starts an operation.
 * Long operations return a Guid: the tests poll GetCurrentOperationProgress until it completes,
 * and only then fetch the typed result with GetOperationResult. Only one operation runs at a time,
 * so a start made while another runs is refused with a fault.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Serialize.Linq.Nodes;
using Torritix.Obviria.Execution;
using Torritix.Obviria.Logger;
using Torritix.Obviria.ServiceShell.Configuration;
using Torritix.Obviria.ServiceShell.Logger;
using Torritix.Obviria.Update;
using Torritix.Obviria.Update.Operations.Domain;
using Torritix.Obviria.Update.Service;
using Torritix.Obviria.UserSettings.Configuration;
using Xunit;

namespace Torritix.Obviria.Tests.Service
{
    /// <summary>The services as the start hosts them, on a free port of 127.0.0.1; one host serves all the tests of a class.</summary>
    public sealed class ServiceHostFixture : IDisposable
    {
        /// <summary>
        /// The hosts Program.Open started; they stay open for the whole test class and close in
        /// Dispose.
        /// </summary>
        private readonly List<ServiceHost> _hosts;
        /// <summary>
        /// Every factory Channel creates, kept so Dispose can abort them all.
        /// </summary>
        private readonly List<ChannelFactory> _factories = new List<ChannelFactory>();
        private readonly int _port;

        public ServiceHostFixture()
        {
            _port = TestFolder.FreePort();
            // Program.Open is given the port so the hosts listen where Channel builds its
            // addresses.
            _hosts = Program.Open(_port);
            // Streamed transfer lets IUpdate calls that return a Stream, such as the log package,
            // hand it over as a stream that the test reads and unzips.
            Service = Channel<IUpdate>("Update", TransferMode.Streamed);
        }

        public IUpdate Service { get; }

        /// <summary>A WCF client of the service hosted under the name.</summary>
        public T Channel<T>(string name, TransferMode transferMode = TransferMode.Buffered)
        {
            // MaxReceivedMessageSize is raised to int.MaxValue so large replies such as zipped
            // logs aren't rejected by the binding's default size limit.
            var binding = new BasicHttpBinding { TransferMode = transferMode, MaxReceivedMessageSize = int.MaxValue };
            var factory = new ChannelFactory<T>(binding, $"http://127.0.0.1:{_port}/{name}");
            _factories.Add(factory);
            return factory.CreateChannel();
        }

        public void Dispose()
        {
            // Clients are aborted rather than closed, ending every channel at once, before the
            // hosts close.
            _factories.ForEach(factory => factory.Abort());
            _hosts.ForEach(host => host.Close());
        }
    }

    /// <summary>Each IUpdate call made through a WCF client, as a client program makes it, on what each test writes.</summary>
    public class ServiceTests : TestFolder, IClassFixture<ServiceHostFixture>
    {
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
            // Polls every 100 ms and ends on completion or after two minutes; the last progress is
            // returned either way, so a timeout reaches the caller as IsCompleted false.
            while (!(progress = _service.GetCurrentOperationProgress()).IsCompleted && DateTime.UtcNow < deadline)
            {
                Thread.Sleep(100);
            }

            return progress;
        }

        private T Result<T>(Guid operationId) where T : OperationResult
        {
            OperationProgress progress = WaitForEnd();
            // The progress must belong to the given operation and have ended without a fault, with
            // completion exactly 1.
            Assert.True(progress.IsCompleted && !progress.IsFaulted && progress.OperationId == operationId);
            Assert.Equal(1f, progress.Completion);
            // IsType fails the test when the result has another type, and otherwise returns it
            // typed.
            return Assert.IsType<T>(_service.GetOperationResult(operationId));
        }

        /// <summary>Checks for updates as the client does before it applies them.</summary>
        private List<TorritixUpdatePackageInfo> Check(ExpressionNode filter = null) => Result<ApplicableUpdatesData>(_service.GetApplicableUpdatesData(Client, filter)).ApplicableUpdates;

        /// <summary>
        /// Applies the given updates through the same wait-and-fetch path and returns the result
        /// for each update.
        /// </summary>
        private List<UpdateComponentApplyResult> Apply(List<TorritixUpdatePackageInfo> updates) =>
            Result<UpdatesApplyResult>(_service.ApplyUpdates(Client, updates)).UpdateComponentApplyResultList;

        /// <summary>
        /// Loads an XML log stream and returns the Message attribute of each Record under the root,
        /// in document order.
        /// </summary>
        private static string[] Messages(Stream log) => XDocument.Load(log).Root.Elements("Record").Select(record => (string)record.Attribute("Message")).ToArray();

        /// <summary>A catalog for this system: WLAN and audio drivers, a BIOS and a black-listed update; the audio device is ISV-locked.</summary>
        private void PublishCheckCatalog()
        {
            Publish("PdkCatalogUri", "Catalog.cab", Catalog(
                Component(1, "23.0", Dev("108431")) + Component(2, "1.5.0", Dev("159"), "ComponentType='BIOS'") +
                Component(3, "7.0", Dev("104523")) + Component(4, "1.0", "", "Applicability='Catalog'")));
            // Release 4 goes on the black list of the precedence catalog.
            Publish("PrecedenceCatalogUri", "PrecedenceCatalog.cab", Precedence(black: Listed(4)));
            // The lock covers the device of component 3, so R3 is the ISV-locked update.
            IgnoreList.AddIsvLock("104523", "High Definition Audio");
        }

        [Fact]
        public void CheckGivesTheApplicableUpdatesLessIsvLockedBlackListedAndFilteredOnes()
        {
            PublishCheckCatalog();

            // The filter drops the BIOS release R2, the ISV lock drops R3 and the black list drops
            // R4, leaving R1 with its download URI resolved under the catalog's package path.
            TorritixUpdatePackageInfo update = Assert.Single(Check(new ExpressionNode("Category != \"Bios\"")));
            Assert.Equal(("R1", new Uri("http://127.0.0.1/catalog/pkgs/u1.exe")), (update.ReleaseId, update.DownloadUri));
            // Checking also writes a "Checking for updates" activity record under the client's
            // application.
            Assert.Contains(ActivityLog.Read(App, TimeRange.All()), record => record.Message == "Checking for updates");
        }

        [Fact]
        public void IsvIgnoreCheckKeepsIsvLockedAndBlackListedUpdates()
        {
            PublishCheckCatalog();

            // Including ISV-ignored updates brings back every release, the locked and black-listed
            // ones too, in release order, with only R3 flagged as locked.
            List<TorritixUpdatePackageInfo> updates = Result<ApplicableUpdatesData>(_service.GetApplicableUpdatesIncludeIsvIgnoreData(Client)).ApplicableUpdates;
            Assert.Equal(new[] { "R1", "R2", "R3", "R4" }, ReleaseIds(updates));
            Assert.True(updates.Single(update => update.ReleaseId == "R3").IsIsvLocked);
        }

        [Fact]
        public void IsvCheckGivesTheDevicesWithTheirIsvUpdatesAndTheMandatoryCheckAfterItTheHiddenListUpdates()
        {
            Publish("PdkCatalogUri", "Catalog.cab", Catalog(Component(1, "23.0", Dev("108431"))));
            Publish("PrecedenceCatalogUri", "PrecedenceCatalog.cab", Precedence(hidden: Component(5, "7.1", Dev("104523")) + Component(6, "1.0", Dev("159"))));
            Publish("IsvCatalogUri", "CatalogIsv.cab", Catalog(Component(2, "23.0", Dev("108431")) + Component(3, "23.1", Dev("108431")) + Component(4, "1.0", Dev("104523"))));

            // Only device 108431 comes back, carrying both of its ISV releases, R2 and R3.
            IsvDevice device = Assert.Single(Result<ApplicableIsvUpdatesData>(_service.GetApplicableISVUpdatesData(Client)).ApplicableIsvDevices);
            Assert.Equal(("108431", "Wireless LAN Adapter"), (device.ComponentId, device.Name));
            Assert.Equal(new[] { "R2", "R3" }, ReleaseIds(device.Updates));

            // The mandatory updates lie at the base location of the vendor's catalog.
            TorritixUpdatePackageInfo mandatory = Assert.Single(Result<ApplicableUpdatesData>(_service.GetMandatoryUpdatesData(Client)).ApplicableUpdates);
            // R5 is the one update the mandatory check returns; R6 from the same hidden list is
            // not among them.
            Assert.Equal(("R5", new Uri("http://127.0.0.1/catalog/pkgs/u5.exe")), (mandatory.ReleaseId, mandatory.DownloadUri));
        }

        [Fact]
        public void DownloadFetchesAndVerifiesThePackagesIntoTheDownloadFolder()
        {
            // Two packages are published, so an unfiltered check finds R1 and R2 to download.
            PublishPackages(Package(1) + Package(2));

            List<UpdateComponentDownloadResult> results = Result<UpdatesDownloadResult>(_service.DownloadUpdates(Client, Check())).UpdateComponentDownloadResultList;
            Assert.Equal(2, results.Count);
            // Every download succeeds and lands in the configured download folder under its
            // package file name, byte for byte equal to the package published in Vendor/pkgs.
            Assert.All(results, result =>
            {
                Assert.Equal(DownloadResultCode.Succeeded, result.Code);
                string name = Path.GetFileName(result.UpdateComponent.File);
                Assert.Equal(Path.Combine(Settings.General.DownloadPath, name), result.UpdateComponent.File);
                Assert.Equal(File.ReadAllBytes(Path.Combine(Vendor, "pkgs", name)), File.ReadAllBytes(result.UpdateComponent.File));
            });
        }

        [Fact]
        public void ApplyInstallsTheChosenPackagesAndPluginUpdatesThroughItsStages()
        {
            PublishPackages(Package(1) + Package(2) + Package(3));
            // A plug-in of this machine offers the dock's firmware.
            AddDockPlugin();
            // R3 is kept out of the apply so the test can check that it left no log; logStart
            // marks where this apply's service log lines begin.
            List<TorritixUpdatePackageInfo> updates = Check().Where(update => update.ReleaseId != "R3").ToList();
            int logStart = ServiceLog.Length;

            // Three results, all Succeeded: the first carries an identifier instead of a release
            // id, followed by R1 and R2.
            Assert.Equal(new[] { "5d0f4c2e-6b1a-4f43-9a57-2a4d1c9e8b10 Succeeded", "R1 Succeeded", "R2 Succeeded" }, Codes(Apply(updates)));
            // dock.txt holding 1.1.0 shows that the plug-in's update was applied.
            Assert.Equal("1.1.0", File.ReadAllText(Path.Combine(_root, "dock.txt")));

            // Each package ran silently with its log, its downloaded file is gone and a restore point was made.
            Assert.StartsWith("/s /f /l=", File.ReadAllText(Path.Combine(_root, "torritix", "updatepackage", "log", "u1.txt")).Split(new[] { ' ' }, 4)[3]);
            // R3 was never applied, so its package wrote no log.
            Assert.False(File.Exists(Path.Combine(_root, "torritix", "updatepackage", "log", "u3.txt")));
            Assert.Empty(Directory.GetFiles(Settings.General.DownloadPath));
            Assert.Contains("Torritix Client Management Service", File.ReadAllText(Path.Combine(_root, "restorepoints.txt")));

            // Only lines after logStart are searched, so the stages listed are those of this apply
            // alone, in the order they were entered.
            Assert.Equal(new[] { "Scanning", "Downloading", "CreatingSystemRestore", "Applying" }, EnteredStages(ServiceLog.Substring(logStart)));
            OperationProgress progress = _service.GetCurrentOperationProgress();
            // After the end, the progress still describes the last item: stage Applying, item 3 of
            // 3, stage complete, named Update 2.
            Assert.Equal((ProgressStage.Applying, 3, 3, 1f, "Update 2"), (progress.Stage, progress.CurrentItem, progress.TotalItem, progress.StageCompletion, progress.ItemName));

            // Sent again, the installed updates are no longer applicable and are reported so.
            Assert.Equal(new[] { "R1 NotApplicable", "R2 NotApplicable", "5d0f4c2e-6b1a-4f43-9a57-2a4d1c9e8b10 NotApplicable" }, Codes(Apply(updates)));
        }

        [Fact]
        public void DriverRestoreInstallsTheDriversOfThisSystemsDriverPackage()
        {
            // The driver package: a signed cab of the manifest and the drivers' folders, listed for this system in the
            // signed driver pack catalog.
            string drivers = Directory.CreateDirectory(Path.Combine(_root, "drivers", "wlan")).Parent.FullName;
            // Only wlan gets a driver file; the gfx folder is never created.
            File.WriteAllText(Path.Combine(drivers, "wlan", "wlan.inf"), "driver");
            // The manifest lists three drivers: W1 for device 108431 in wlan, G1 in gfx, and X1
            // for device 999 in absent.
            File.WriteAllText(Path.Combine(drivers, "Manifest.xml"), "<DriverLibraryManifest Timestamp='2024-03-01T10:00:00'><Models><Model>Obviria 7420</Model></Models><DriverReleases>" +
                "<ReleaseDriverInfo ReleaseID='W1' DeviceDescription='Wireless LAN Adapter' Path='wlan'><SupportedDevices>" + Dev("108431") + "</SupportedDevices></ReleaseDriverInfo>" +
                "<ReleaseDriverInfo ReleaseID='G1' DeviceDescription='Graphics' Path='gfx'><SupportedDevices><Device VendorId='8086' DeviceId='9A49'/></SupportedDevices></ReleaseDriverInfo>" +
                "<ReleaseDriverInfo ReleaseID='X1' DeviceDescription='Absent' Path='absent'><SupportedDevices>" + Dev("999") + "</SupportedDevices></ReleaseDriverInfo></DriverReleases></DriverLibraryManifest>");
            string cab = Path.Combine(Directory.CreateDirectory(Vendor).FullName, "0A7B.cab");
            // gcab runs with the drivers folder as its working directory, so the cab holds
            // Manifest.xml and wlan/wlan.inf under those relative names.
            ExecutionFactory.CreateExecution("gcab", $"-c \"{cab}\" Manifest.xml wlan/wlan.inf", workingDirectory: drivers).Start();
            // The package cab and, further down, the catalog cab are each passed to Trust, so both
            // count as signed when the service checks them.
            Trust(cab);
            // The catalog names the cab by its file URI, together with its MD5 hash, and lists it
            // for system 0A7B.
            Publish("DriverPackCatalogUri", "DriverPackCatalog.cab", "<DriverLibraryCatalogManifest BaseLocation='127.0.0.1/drivers'><DriverPackages>" +
                $"<DriverPackage Path='{new Uri(cab).AbsoluteUri}' ReleaseID='D2' Md5HashValue='{Hash(cab, "MD5")}'><SupportedSystems><SystemId>0A7B</SystemId></SupportedSystems></DriverPackage>" +
                "</DriverPackages></DriverLibraryCatalogManifest>");
            Trust(Path.Combine(Vendor, "DriverPackCatalog.cab"));
            // The restore runs with this setting on; the last assertion shows it is switched off
            // again once the restore is done.
            Settings.AdvancedDriverRestore.IsAdvancedDriverRestoreEnabled = true;

            DriverRestoreApplyResult result = Result<DriverRestoreApplyResult>(_service.ApplyDriverRestore(Client));

            // One result per driver of this system's devices; without the DPInst resource none is installed.
            Assert.Equal(new[] { "Wireless LAN Adapter", "Graphics" }, result.InstallResults.Select(driver => driver.DeviceName));
            Assert.All(result.InstallResults, driver => Assert.False(driver.IsInstalled || driver.IsRebootRequired));
            // The result's TimeStamp is read from the manifest's Timestamp attribute.
            Assert.Equal(new DateTime(2024, 3, 1, 10, 0, 0), result.TimeStamp);
            // EnteredStages reads the whole service log here, not only a tail as in the apply
            // test.
            Assert.Equal(new[] { "Scanning", "CheckingForUpdates", "Downloading", "ValidatingAdrCab", "ExtractingAdrCab", "CreatingSystemRestore", "Applying" }, EnteredStages(ServiceLog));
            Assert.Contains("Torritix Client Management Service", File.ReadAllText(Path.Combine(_root, "restorepoints.txt")));
            // The working folder under TempPath is left empty once the restore ends.
            Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(ServiceCfg.ApplicationData.TempPath, "ADR_working")));
            Assert.False(Settings.AdvancedDriverRestore.IsAdvancedDriverRestoreEnabled);
        }

        [Fact]
        public void IsvApplyLocksTheInstalledDeviceWhoseUpdatesTheCheckLeavesOutUntilItIsUnlocked()
        {
            // R1 targets device 108431; it is kept in wlan so the ISV catalog can be republished
            // later without R2.
            string wlan = Package(1, device: Dev("108431"));
            // R2, for device 104523, exits with code 1, so it fails while R1 succeeds.
            Publish("IsvCatalogUri", "CatalogIsv.cab", Catalog(wlan + Package(2, exitCode: 1, device: Dev("104523")), baseLocation: PackagesBase));
            // R3 in the main catalog targets the same device as R1.
            Publish("PdkCatalogUri", "Catalog.cab", Catalog(Component(3, "23.0", Dev("108431"))));
            List<IsvDevice> devices = Result<ApplicableIsvUpdatesData>(_service.GetApplicableISVUpdatesData(Client)).ApplicableIsvDevices;

            ISVUpdatesApplyResult result = Result<ISVUpdatesApplyResult>(_service.ApplyAndLockISVUpdates(Client, devices));
            Assert.Equal(new[] { "R1 Succeeded", "R2 Failed" }, Codes(result.ISVUpdateComponentApplyResultList));
            // Only the device whose update was installed is locked against other updates.
            ISVComponent isvLock = Assert.Single(_service.GetISVLocks());
            // The lock is keyed by the device id and carries the device name.
            Assert.Equal(("108431", "Wireless LAN Adapter"), (isvLock.Id, isvLock.Name));
            // With 108431 locked, R3 for that device drops out of the check, which is then empty.
            Assert.Empty(Check());

            // Removing the lock lets R3 back into the check.
            _service.UnlockISVComponent(isvLock);
            Assert.Equal("R3", Assert.Single(Check()).ReleaseId);

            // A device that the ISV catalog no longer lists is reported as not applicable when sent again.
            Publish("IsvCatalogUri", "CatalogIsv.cab", Catalog(wlan, baseLocation: PackagesBase));
            // Sending the same device list again reinstalls R1, while R2, no longer in the ISV
            // catalog, is reported NotApplicable.
            Assert.Equal(new[] { "R1 Succeeded", "R2 NotApplicable" }, Codes(Result<ISVUpdatesApplyResult>(_service.ApplyAndLockISVUpdates(Client, devices)).ISVUpdateComponentApplyResultList));
        }

        [Fact]
        public void UpdatesAfterARebootWaitOnThePendingList()
        {
            // R1 requires R9, and R9 exits with code 2 and asks for a reboot before anything after
            // it may run.
            PublishPackages(Package(1, inner: Requires(9)), Package(9, exitCode: 2, attributes: "IsRebootRequiredToContinue='true'"));

            // R9 is applied first and needs a reboot, so R1 is held back as WaitingForReboot
            // instead of being installed.
            Assert.Equal(new[] { "R9 RequiresReboot", "R1 WaitingForReboot" }, Codes(Apply(Check())));
            // The held-back R1 is the only entry on the pending install list.
            Assert.Equal(new[] { "R1" }, _service.GetPendingInstallUpdates(Client).PendingInstallUpdates.Select(update => update.ReleaseId));
        }

        [Fact]
        public void InventoryComesFromTheCollectorAndTheIndexCatalogTellsWhetherTheCatalogSupportsTheSystem()
        {
            Assert.Contains("Wireless LAN Adapter", Result<InventoryData>(_service.GetInventoryData(Client)).Inventory);

            // Publishes an index catalog that lists Catalog.cab first for 0A7B, then for 0B00;
            // only 0A7B gives IsSupported true.
            foreach (string systemId in new[] { "0A7B", "0B00" })
            {
                Publish("IndexCatalogUri", "CatalogIndex.cab", $"<CatalogIndex><Catalogs><CatalogIndexEntry FileName='Catalog.cab'><SystemIds><SystemId>{systemId}</SystemId></SystemIds></CatalogIndexEntry></Catalogs></CatalogIndex>");
                Assert.Equal(systemId == "0A7B", Result<TorritixCatalogSupportData>(_service.IsTorritixCatalogSupported(Client, null)).IsSupported);
            }
        }

        [Fact]
        public async Task AStartWhileAnOperationRunsIsRefusedAndACancelledApplyStopsInItsDownload()
        {
            // The package lies on a server that takes the request and never answers, so the apply waits in its download.
            var server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            // The package's base location is this listener, so the apply's download connects to it
            // and waits.
            Publish("PdkCatalogUri", "Catalog.cab", Catalog(Component(1, "1.0", "", "Applicability='Catalog' Size='1'"), baseLocation: $"http://127.0.0.1:{((IPEndPoint)server.LocalEndpoint).Port}/"));

            Guid apply = _service.ApplyUpdates(Client, Check());
            Task<TcpClient> request = server.AcceptTcpClientAsync();
            // Waits up to a minute for the download to connect; if the delay finishes first, Same
            // fails.
            Assert.Same(request, await Task.WhenAny(request, Task.Delay(TimeSpan.FromMinutes(1))));
            // While the apply runs, starting a check is refused with a fault whose detail names
            // UpdateOperationException.
            var refusal = Assert.Throws<FaultException<ExceptionDetail>>(() => _service.GetApplicableUpdatesData(Client));
            Assert.Equal(typeof(UpdateOperationException).FullName, refusal.Detail.Type);

            _service.CancelCurrentOperation(Client);
            OperationProgress progress = WaitForEnd();
            (await request).Close();
            server.Stop();
            // The four values are joined into one string so a mismatch shows them all at once; the
            // operation ended cancelled, in its Downloading stage.
            Assert.Equal($"True True {apply} Downloading", $"{progress.IsCanceled} {progress.IsCancellationRequested} {progress.OperationId} {progress.Stage}");
            // A cancelled operation has no result, so asking for one gives a fault.
            Assert.Throws<FaultException<ExceptionDetail>>(() => _service.GetOperationResult(apply));
            // No restore point was made, since the apply stopped before that stage.
            Assert.False(File.Exists(Path.Combine(_root, "restorepoints.txt")));
        }

        [Fact]
        public void LogCallsReadTheRecordsOfTheApplicationAndTime()
        {
            ILog log = LogManager.GetLogger(typeof(ServiceTests));
            log.ActivityNormal(App, "Checking for updates");
            // The pause puts from after the first record's time, so that record falls outside the
            // range.
            Thread.Sleep(50);
            DateTime from = DateTime.UtcNow;
            log.ActivityNormal("Other", "Checking for updates");
            log.ActivityNormal(App, "Install Update: R1 (Driver)", new LogPropertyDictionary { { "Type", "Install" } });
            // lastCheck is taken before the last check record is written, so GetLastCheck must
            // return that record's time or later.
            DateTime lastCheck = DateTime.UtcNow;
            log.ActivityNormal(App, "Checking for updates");

            // Only App's records after from are returned: the other application's record and the
            // earlier check are left out.
            Assert.Equal(new[] { "Install Update: R1 (Driver)", "Checking for updates" }, Messages(_service.GetActivityLog(Client, TimeRange.Range(from, DateTime.UtcNow), Language.English)));
            // The update history holds only the install record, not the check records.
            Assert.Equal(new[] { "Install Update: R1 (Driver)" }, Messages(_service.GetUpdateHistory(Client)));
            Assert.InRange(_service.GetLastCheck(Client), lastCheck, DateTime.UtcNow);
            // Zipped, the activity log over all time is a single ActivityLog.xml entry holding all
            // three of App's records.
            using (var zip = new ZipArchive(_service.GetActivityLog(Client, TimeRange.All(), Language.English, LogFormat.Xml, PackageType.Zipped)))
            {
                Assert.Equal(3, Messages(zip.GetEntry("ActivityLog.xml").Open()).Length);
            }
        }

        [Fact]
        public void LogPackageZipsTheLogFiles()
        {
            LogManager.GetLogger(typeof(ServiceTests)).Info("service line");
            LogManager.GetLogger(typeof(ServiceTests)).ActivityNormal(App, "activity line");
            using (var zip = new ZipArchive(_service.GetLogPackage()))
            {
                // The log package holds exactly the two log files, and the service log includes
                // the line just written.
                Assert.Equal(new[] { "Activity.log", "Service.log" }, zip.Entries.Select(entry => entry.Name).OrderBy(name => name));
                Assert.Contains("service line", new StreamReader(zip.GetEntry("Service.log").Open()).ReadToEnd());
            }
        }

        [Fact]
        public void IsvLockCallsListAndRemoveTheLocks()
        {
            IgnoreList.AddIsvLock("104523", "High Definition Audio");
            IgnoreList.AddIsvLock("108431", "Wireless LAN Adapter");
            // Removing one lock through the entry GetISVLocks returned leaves only the other lock.
            _service.UnlockISVComponent(_service.GetISVLocks().First(isvLock => isvLock.Id == "104523"));
            Assert.Equal("108431 Wireless LAN Adapter", string.Join(",", _service.GetISVLocks().Select(isvLock => $"{isvLock.Id} {isvLock.Name}")));
            // UnlockAllISVComponents then clears the whole list.
            _service.UnlockAllISVComponents();
            Assert.Empty(_service.GetISVLocks());
        }
    }
}
