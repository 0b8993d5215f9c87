using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Torritix.Obviria.Configuration;
using Torritix.Obviria.ServiceShell.Configuration;
using Torritix.Obviria.ServiceShell.Logger;
using Torritix.Obviria.ServiceShell.Notifications;
using Torritix.Obviria.Update;
using Torritix.Obviria.Update.Operations;
using Torritix.Obviria.Update.Plugin;
using Torritix.Obviria.UserSettings.Configuration;
using Xunit;

namespace Torritix.Obviria.Tests.Operations
{
    /// <summary>
    /// The rules that the apply rests on, each operation started as the service starts it; on catalogs, update packages
    /// (the DUP stand-in) and a stand-in machine that each test writes.
    /// </summary>
    public class OperationsTests : TestFolder
    {
        private static readonly string BadHash = new string('0', 64);
        private readonly PluginManager _globalPlugins = new PluginManager(PluginGroup.Global);

        public OperationsTests()
        {
            _ = _globalPlugins.LoadAsync(CancellationToken.None);
        }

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
        private List<TorritixUpdatePackageInfo> Check() =>
            Run<ApplicableUpdatesData>(new GetPdkUpdates(_globalPlugins, Client, null, null, null)).ApplicableUpdates;

        private List<UpdateComponentApplyResult> Apply() =>
            Run<UpdatesApplyResult>(new ApplyUpdateOperation(Client, Check(), _globalPlugins)).UpdateComponentApplyResultList;

        /// <summary>Sets a property of the stand-in machine's WMI instance of the class.</summary>
        private void Wmi(string className, string property, string value)
        {
            string file = Path.Combine(_root, "wmi.xml");
            XDocument wmi = XDocument.Load(file);
            wmi.Root.Elements("Instance").Single(instance => (string)instance.Attribute("Class") == className)
                .Elements("Property").Single(element => (string)element.Attribute("Name") == property).Value = value;
            wmi.Save(file);
        }

        [Fact]
        public void DownloadSizeHashSignatureAndMissingFileFailuresGiveTheirApplyCodes()
        {
            PublishPackages(Package(1) + Package(2, sizeError: 1) + Package(3, hash: BadHash) + Package(4, signed: false) + Component(5, "1.0", "", "Applicability='Catalog' Size='1'") +
                Package(6, sizeError: 1, hash: BadHash));
            SettingsStore.Set("General", "UserConsent", true);

            Assert.Equal(new[] { "R2 Failed", "R3 InvalidChecksum", "R4 InvalidDigitalSignature", "R5 FileNotFound", "R6 InvalidChecksum", "R1 Succeeded" }, Codes(Apply()));
            // The telemetry event of a failed download names each check that failed.
            Assert.Contains("\"error\":\"FileSizeError, HashError\"", File.ReadLines(Path.Combine(Settings.General.TelemetryHoldingDirectory, "TelemetryEvents.txt")).Single(line => line.Contains("DownloadFailed") && line.Contains("u6.exe")));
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
                Package(9, inner: Requires(8, 5)) + Package(8) + Package(5) + Package(6, hash: BadHash));

            Assert.Equal(new[] { "R6 InvalidChecksum", "R7 MissingDependency", "R3 Succeeded", "R5 Succeeded", "R8 Succeeded", "R9 Succeeded", "R1 Succeeded", "R4 Succeeded" }, Codes(Apply()));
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
        public void TheRebootThatAnUpdateNeedsIsScheduledOrTheClientIsTold()
        {
            PublishPackages(Package(1, inner: Requires(9)), Package(9, exitCode: 2, attributes: "IsRebootRequiredToContinue='true'"));
            Wmi("Win32_ComputerSystem", "UserName", string.Empty);

            // With nobody at the console the reboot is scheduled at once.
            Apply();
            XElement reboot = Assert.Single(XDocument.Load(ServiceCfg.UpdateScheduler.SchedulerStorageFullPath).Root.Elements("Event"));
            Assert.Equal("Reboot", (string)reboot.Attribute("OperationType"));
            Assert.InRange((DateTime)reboot.Attribute("Time") - DateTime.UtcNow, TimeSpan.Zero, TimeSpan.FromSeconds(30));

            // With a user at the console who gave no consent, the client is told to reboot; undelivered, the notice waits.
            Wmi("Win32_ComputerSystem", "UserName", @"OBVIRIA-PC\user");
            Apply();
            Assert.Equal(NotificationType.Reboot, (NotificationType)ServiceCfg.UpdateScheduler.PendingNotification);
        }
    }
}
