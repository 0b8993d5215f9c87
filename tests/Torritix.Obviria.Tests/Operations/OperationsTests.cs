using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Serialize.Linq.Nodes;
using Torritix.Obviria.Configuration;
using Torritix.Obviria.Execution;
using Torritix.Obviria.Logger;
using Torritix.Obviria.ServiceShell.Configuration;
using Torritix.Obviria.ServiceShell.Logger;
using Torritix.Obviria.ServiceShell.Notifications;
using Torritix.Obviria.Update;
using Torritix.Obviria.Update.Operations;
using Torritix.Obviria.Update.Operations.Domain;
using Torritix.Obviria.Update.Plugin;
using Torritix.Obviria.UserSettings.Configuration;
using Xunit;

namespace Torritix.Obviria.Tests.Operations
{
    /// <summary>
    /// Each operation constructed and started as the service starts it, then its result and progress read; on catalogs,
    /// update packages (the DUP stand-in) and a stand-in machine that each test writes.
    /// </summary>
    public class OperationsTests : TestFolder
    {
        private static readonly ApplicationInfo Client = new ApplicationInfo(App, "1.0");
        private static readonly string BadHash = new string('0', 64);
        private readonly PluginManager _globalPlugins = new PluginManager(PluginGroup.Global);

        public OperationsTests()
        {
            _ = _globalPlugins.LoadAsync(CancellationToken.None);
        }

        private static string ServiceLog => File.ReadAllText(LogManager.ServiceLogFile);

        /// <summary>Starts the operation as the service does and gets its result once its progress reports it complete.</summary>
        private static T Run<T>(Operation operation) where T : OperationResult
        {
            operation.Start();
            var result = (T)operation.Result;
            OperationProgress progress = operation.GetProgress();
            Assert.True(progress.IsCompleted && !progress.IsFaulted && !progress.IsCanceled);
            Assert.Equal(1f, progress.Completion);
            return result;
        }

        /// <summary>Checks for updates as the client does before it applies them.</summary>
        private List<TorritixUpdatePackageInfo> Check(ExpressionNode filter = null) =>
            Run<ApplicableUpdatesData>(new GetPdkUpdates(_globalPlugins, Client, null, filter, null)).ApplicableUpdates;

        private List<UpdateComponentApplyResult> Apply() =>
            Run<UpdatesApplyResult>(new ApplyUpdateOperation(Client, Check(), _globalPlugins)).UpdateComponentApplyResultList;

        private static string[] Codes(IEnumerable<UpdateComponentApplyResult> results) => results.Select(result => $"{result.UpdateComponent.ReleaseId} {result.Code}").ToArray();

        private static IEnumerable<string> ReleaseIds(IEnumerable<TorritixUpdatePackageInfo> packages) => packages.Select(package => package.ReleaseId).OrderBy(id => id);

        private static string[] EnteredStages(string log) => Regex.Matches(log, @"Enter stage \[(\w+)\]").Cast<Match>().Select(match => match.Groups[1].Value).ToArray();

        /// <summary>Sets a property of the stand-in machine's WMI instance of the class.</summary>
        private void Wmi(string className, string property, string value)
        {
            string file = Path.Combine(_root, "wmi.xml");
            XDocument wmi = XDocument.Load(file);
            wmi.Root.Elements("Instance").Single(instance => (string)instance.Attribute("Class") == className)
                .Elements("Property").Single(element => (string)element.Attribute("Name") == property).Value = value;
            wmi.Save(file);
        }

        /// <summary>A catalog for this system: WLAN and audio drivers, a BIOS and a black-listed update; the audio device is ISV-locked.</summary>
        private void PublishCheckCatalog(string hidden = "")
        {
            Publish("PdkCatalogUri", "CatalogPC.cab", Catalog(
                Component(1, "23.0", Dev("108431")) + Component(2, "1.5.0", Dev("159"), "ComponentType='BIOS'") +
                Component(3, "7.0", Dev("104523")) + Component(4, "1.0", "", "Applicability='Catalog'")));
            Publish("PrecedenceCatalogUri", "PrecedenceCatalog.cab", Precedence(black: Listed(4), hidden: hidden));
            IgnoreList.AddIsvLock("104523", "High Definition Audio");
        }

        [Fact]
        public void GetPdkUpdatesGivesTheApplicableUpdatesLessIsvLockedBlackListedAndFilteredOnes()
        {
            PublishCheckCatalog();

            TorritixUpdatePackageInfo update = Assert.Single(Check(new ExpressionNode("Category != \"Bios\"")));
            Assert.Equal("R1", update.ReleaseId);
            Assert.Equal(new Uri("http://127.0.0.1/catalog/pkgs/u1.exe"), update.DownloadUri);
            Assert.Contains(ActivityLog.Read(App, TimeRange.All()), record => record.Message == "Checking for updates");
        }

        [Fact]
        public void GetUpdatesIncludingIsvIgnoreKeepsIsvLockedAndBlackListedUpdates()
        {
            PublishCheckCatalog();

            List<TorritixUpdatePackageInfo> updates = Run<ApplicableUpdatesData>(new GetUpdatesIncludingIsvIgnore(_globalPlugins, Client, null, null, null)).ApplicableUpdates;
            Assert.Equal(new[] { "R1", "R2", "R3", "R4" }, ReleaseIds(updates));
            Assert.True(updates.Single(update => update.ReleaseId == "R3").IsIsvLocked);
        }

        [Fact]
        public void GetMandatoryUpdatesGivesTheApplicableUpdatesOfTheHiddenList()
        {
            PublishCheckCatalog(hidden: Component(5, "7.1", Dev("104523")) + Component(6, "1.0", Dev("159")));
            // The mandatory updates lie at the base location of the catalog that the last check read.
            Check();

            TorritixUpdatePackageInfo mandatory = Assert.Single(Run<ApplicableUpdatesData>(new GetMandatoryUpdates(Client, null)).ApplicableUpdates);
            Assert.Equal("R5", mandatory.ReleaseId);
            Assert.Equal(new Uri("http://127.0.0.1/catalog/pkgs/u5.exe"), mandatory.DownloadUri);
        }

        [Fact]
        public void GetIsvUpdatesGivesTheDevicesWithTheirIsvUpdates()
        {
            Publish("IsvCatalogUri", "CatalogIsv.cab", Catalog(Component(1, "23.0", Dev("108431")) + Component(2, "23.1", Dev("108431")) + Component(3, "1.0", Dev("104523"))));

            IsvDevice device = Assert.Single(Run<ApplicableIsvUpdatesData>(new GetIsvUpdates(Client, null)).ApplicableIsvDevices);
            Assert.Equal(("108431", "Wireless LAN Adapter"), (device.ComponentId, device.Name));
            Assert.Equal(new[] { "R1", "R2" }, ReleaseIds(device.Updates));
        }

        [Fact]
        public void DownloadOperationFetchesAndVerifiesThePackagesIntoTheDownloadFolder()
        {
            PublishPackages(Package(1) + Package(2));

            List<UpdateComponentDownloadResult> results = Run<UpdatesDownloadResult>(new DownloadOperation(Client, Check())).UpdateComponentDownloadResultList;
            Assert.Equal(2, results.Count);
            Assert.All(results, result =>
            {
                Assert.Equal(DownloadResultCode.Succeeded, result.Code);
                string name = Path.GetFileName(result.UpdateComponent.File);
                Assert.Equal(Path.Combine(Settings.General.DownloadPath, name), result.UpdateComponent.File);
                Assert.Equal(File.ReadAllBytes(Path.Combine(Vendor, "pkgs", name)), File.ReadAllBytes(result.UpdateComponent.File));
            });
        }

        [Fact]
        public void ApplyUpdateOperationInstallsThePackagesAndPluginUpdatesThroughItsStages()
        {
            PublishPackages(Package(1) + Package(2));
            // A plug-in of this machine offers the dock's firmware.
            AddDockPlugin();
            List<TorritixUpdatePackageInfo> updates = Check();
            int logStart = ServiceLog.Length;

            var operation = new ApplyUpdateOperation(Client, updates, _globalPlugins);
            Assert.Equal(new[] { "5d0f4c2e-6b1a-4f43-9a57-2a4d1c9e8b10 Succeeded", "R1 Succeeded", "R2 Succeeded" }, Codes(Run<UpdatesApplyResult>(operation).UpdateComponentApplyResultList));
            Assert.Equal("1.1.0", File.ReadAllText(Path.Combine(_root, "dock.txt")));

            // Each package ran silently with its log, its downloaded file is gone and a restore point was made.
            Assert.StartsWith("/s /f /l=", File.ReadAllText(Path.Combine(_root, "torritix", "updatepackage", "log", "u1.txt")).Split(new[] { ' ' }, 4)[3]);
            Assert.Empty(Directory.GetFiles(Settings.General.DownloadPath));
            Assert.Contains("Torritix Client Management Service", File.ReadAllText(Path.Combine(_root, "restorepoints.txt")));

            Assert.Equal(new[] { "Scanning", "Downloading", "CreatingSystemRestore", "Applying" }, EnteredStages(ServiceLog.Substring(logStart)));
            OperationProgress progress = operation.GetProgress();
            Assert.Equal((ProgressStage.Applying, 3, 3, 1f, "Update 2"), (progress.Stage, progress.CurrentItem, progress.TotalItem, progress.StageCompletion, progress.ItemName));
        }

        [Fact]
        public void ApplyIsvUpdateOperationInstallsAndLocksTheDevices()
        {
            Publish("IsvCatalogUri", "CatalogIsv.cab", Catalog(Package(1, device: Dev("108431")) + Package(2, exitCode: 1, device: Dev("104523")), baseLocation: PackagesBase));
            List<IsvDevice> devices = Run<ApplicableIsvUpdatesData>(new GetIsvUpdates(Client, null)).ApplicableIsvDevices;

            ISVUpdatesApplyResult result = Run<ISVUpdatesApplyResult>(new ApplyIsvUpdateOperation(Client, devices));
            Assert.Equal(new[] { "R1 Succeeded", "R2 Failed" }, Codes(result.ISVUpdateComponentApplyResultList));
            // Only the device whose update was installed is locked against other updates.
            ISVComponent isvLock = Assert.Single(IgnoreList.IsvLocks);
            Assert.Equal(("108431", "Wireless LAN Adapter"), (isvLock.Id, isvLock.Name));
        }

        [Fact]
        public void AdrOperationInstallsTheDriversOfThisSystemsDriverPackage()
        {
            // The driver package: a signed cab of the manifest and the drivers' folders, listed for this system in the
            // signed driver pack catalog.
            string drivers = Directory.CreateDirectory(Path.Combine(_root, "drivers", "wlan")).Parent.FullName;
            File.WriteAllText(Path.Combine(drivers, "wlan", "wlan.inf"), "driver");
            File.WriteAllText(Path.Combine(drivers, "Manifest.xml"), "<DriverLibraryManifest Timestamp='2024-03-01T10:00:00'><Models><Model>Obviria 7420</Model></Models><DriverReleases>" +
                "<ReleaseDriverInfo ReleaseID='W1' DeviceDescription='Wireless LAN Adapter' Path='wlan'><SupportedDevices>" + Dev("108431") + "</SupportedDevices></ReleaseDriverInfo>" +
                "<ReleaseDriverInfo ReleaseID='G1' DeviceDescription='Graphics' Path='gfx'><SupportedDevices><Device VendorId='8086' DeviceId='9A49'/></SupportedDevices></ReleaseDriverInfo>" +
                "<ReleaseDriverInfo ReleaseID='X1' DeviceDescription='Absent' Path='absent'><SupportedDevices>" + Dev("999") + "</SupportedDevices></ReleaseDriverInfo></DriverReleases></DriverLibraryManifest>");
            string cab = Path.Combine(Directory.CreateDirectory(Vendor).FullName, "0A7B.cab");
            ExecutionFactory.CreateExecution("gcab", $"-c \"{cab}\" Manifest.xml wlan/wlan.inf", workingDirectory: drivers).Start();
            Trust(cab);
            Publish("DriverPackCatalogUri", "DriverPackCatalog.cab", "<DriverLibraryCatalogManifest BaseLocation='127.0.0.1/drivers'><DriverPackages>" +
                $"<DriverPackage Path='{new Uri(cab).AbsoluteUri}' ReleaseID='D2' Md5HashValue='{Hash(cab, "MD5")}'><SupportedSystems><SystemId>0A7B</SystemId></SupportedSystems></DriverPackage>" +
                "</DriverPackages></DriverLibraryCatalogManifest>");
            Trust(Path.Combine(Vendor, "DriverPackCatalog.cab"));
            Settings.AdvancedDriverRestore.IsAdvancedDriverRestoreEnabled = true;

            DriverRestoreApplyResult result = Run<DriverRestoreApplyResult>(new AdrOperation(Client, rebootConsent: false));

            // One result per driver of this system's devices; without the DPInst resource none is installed.
            Assert.Equal(new[] { "Wireless LAN Adapter", "Graphics" }, result.InstallResults.Select(driver => driver.DeviceName));
            Assert.All(result.InstallResults, driver => Assert.False(driver.IsInstalled || driver.IsRebootRequired));
            Assert.Equal(new DateTime(2024, 3, 1, 10, 0, 0), result.TimeStamp);
            Assert.Equal(new[] { "Scanning", "CheckingForUpdates", "Downloading", "ValidatingAdrCab", "ExtractingAdrCab", "CreatingSystemRestore", "Applying" }, EnteredStages(ServiceLog));
            Assert.Contains("Torritix Client Management Service", File.ReadAllText(Path.Combine(_root, "restorepoints.txt")));
            Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(ServiceCfg.ApplicationData.TempPath, "ADR_working")));
            Assert.False(Settings.AdvancedDriverRestore.IsAdvancedDriverRestoreEnabled);
        }

        [Fact]
        public void DownloadSizeHashSignatureAndMissingFileFailuresGiveTheirApplyCodes()
        {
            PublishPackages(Package(1) + Package(2, sizeError: 1) + Package(3, hash: BadHash) + Package(4, signed: false) + Component(5, "1.0", "", "Applicability='Catalog' Size='1'"));

            Assert.Equal(new[] { "R2 Failed", "R3 InvalidChecksum", "R4 InvalidDigitalSignature", "R5 FileNotFound", "R1 Succeeded" }, Codes(Apply()));
            // The files that failed a check are deleted as well as the installed one.
            Assert.Empty(Directory.GetFiles(Settings.General.DownloadPath));
        }

        [Fact]
        public void ExitCodesGiveTheApplyCodesAndAnArgumentErrorARetryWithoutSwitches()
        {
            PublishPackages(Package(1, 0) + Package(2, 2) + Package(3, 6) + Package(4, 1) + Package(5, 10));

            Assert.Equal(new[] { "R1 Succeeded", "R2 RequiresReboot", "R3 RebootingSystem", "R4 Failed", "R5 Failed" }, Codes(Apply()));
            IEnumerable<string> installs = ActivityLog.Read(App, TimeRange.All()).Select(record => record.Message).Where(message => message.StartsWith("Install Update: "));
            Assert.Equal(new[] { "R1", "R2", "R3", "R4", "R5", "R5" }, installs.Select(message => message.Split(' ')[2]));
            Assert.Contains("ExecuteLegacyDup (attempt = 3), arguments: /s " + Environment.NewLine, ServiceLog);
            // A failed package stays downloaded for the next attempt.
            Assert.Equal(new[] { "u4.exe", "u5.exe" }, Directory.GetFiles(Settings.General.DownloadPath).Select(Path.GetFileName).OrderBy(name => name));
        }

        [Fact]
        public void DependenciesInstallInOrderAfterTheOthersAndBeforeTheBiosAndAMissingDependencyIsRefused()
        {
            PublishPackages(Package(4, attributes: "ComponentType='BIOS'") + Package(1, inner: Requires(9)) + Package(3) + Package(7, inner: Requires(6)),
                Package(9, inner: Requires(8)) + Package(8) + Package(6, hash: BadHash));

            Assert.Equal(new[] { "R6 InvalidChecksum", "R7 MissingDependency", "R3 Succeeded", "R8 Succeeded", "R9 Succeeded", "R1 Succeeded", "R4 Succeeded" }, Codes(Apply()));
            // The installs are remembered so that they are not offered again, except the BIOS.
            Assert.Equal(new[] { "R4", "R6", "R7" }, ReleaseIds(Check()));
        }

        [Fact]
        public void BiosIsRefusedOnBatteryPowerAndWhileBitLockerUsesTheTpm()
        {
            PublishPackages(Package(4, attributes: "ComponentType='BIOS'"));

            Wmi("Win32_Battery", "BatteryStatus", "1");
            Assert.Equal(new[] { "R4 PowerAdapterRequired" }, Codes(Apply()));
            Wmi("Win32_Battery", "BatteryStatus", "2");
            Wmi("Win32_EncryptableVolume", "ProtectionStatus", "1");
            Assert.Equal(new[] { "R4 BitLockerAndTpmInUse" }, Codes(Apply()));
            Wmi("Win32_Tpm", "IsActivated_InitialValue", "false");
            Assert.Equal(new[] { "R4 Succeeded" }, Codes(Apply()));
        }

        [Fact]
        public void UpdatesAfterARebootWaitOnThePendingListAndTheRebootIsScheduledOrNotified()
        {
            PublishPackages(Package(1, inner: Requires(9)), Package(9, exitCode: 2, attributes: "IsRebootRequiredToContinue='true'"));
            Wmi("Win32_ComputerSystem", "UserName", string.Empty);

            Assert.Equal(new[] { "R9 RequiresReboot", "R1 WaitingForReboot" }, Codes(Apply()));
            Assert.Equal(new[] { "R1" }, Updates.GetPendingInstallUpdateList().PendingInstallUpdates.Select(update => update.ReleaseId));
            // With nobody at the console the reboot is scheduled at once.
            XElement reboot = Assert.Single(XDocument.Load(ServiceCfg.UpdateScheduler.SchedulerStorageFullPath).Root.Elements("Event"));
            Assert.Equal("Reboot", (string)reboot.Attribute("OperationType"));
            Assert.InRange((DateTime)reboot.Attribute("Time") - DateTime.UtcNow, TimeSpan.Zero, TimeSpan.FromSeconds(30));

            // With a user at the console who gave no consent, the client is told to reboot; undelivered, the notice waits.
            Wmi("Win32_ComputerSystem", "UserName", @"OBVIRIA-PC\user");
            Apply();
            Assert.Equal(NotificationType.Reboot, (NotificationType)ServiceCfg.UpdateScheduler.PendingNotification);
        }

        [Fact]
        public async Task CancellationWhileDownloadingStopsTheApplyBeforeAnyInstall()
        {
            // The package server takes the download request and answers nothing, so the run waits in its download.
            var server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            Publish("PdkCatalogUri", "CatalogPC.cab", Catalog(Component(1, "1.0", "", "Applicability='Catalog' Size='1'"), baseLocation: $"http://127.0.0.1:{((IPEndPoint)server.LocalEndpoint).Port}/"));
            var operation = new ApplyUpdateOperation(Client, Check(), _globalPlugins);

            _ = operation.Start();
            Task<TcpClient> request = server.AcceptTcpClientAsync();
            Assert.Same(request, await Task.WhenAny(request, Task.Delay(TimeSpan.FromMinutes(1))));
            operation.Cancel();
            Assert.Throws<AggregateException>(() => operation.Result);
            (await request).Close();
            server.Stop();

            OperationProgress progress = operation.GetProgress();
            Assert.True(progress.IsCanceled && progress.IsCancellationRequested);
            Assert.Equal(ProgressStage.Downloading, progress.Stage);
            Assert.False(File.Exists(Path.Combine(_root, "restorepoints.txt")));
        }
    }
}
