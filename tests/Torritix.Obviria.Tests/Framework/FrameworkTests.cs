using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Torritix.Obviria.Configuration;
using Torritix.Obviria.Logger;
using Torritix.Obviria.Scheduler;
using Torritix.Obviria.ServiceShell.Configuration;
using Torritix.Obviria.ServiceShell.Logger;
using Torritix.Obviria.ServiceShell.Notifications;
using Torritix.Obviria.Update;
using Xunit;

namespace Torritix.Obviria.Tests.Framework
{
    public class FrameworkTests
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "fw-" + Guid.NewGuid().ToString("N"));

        public FrameworkTests()
        {
            Directory.CreateDirectory(_root);
            SettingsStore.Load(Path.Combine(_root, "settings.xml"));
            ServiceCfg.ApplicationData.RootPath = _root;
        }

        private string WriteFile(string name, string text)
        {
            string path = Path.Combine(_root, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void SettingWrittenIsReadAfterReloadAndDefaultsApplyWhenAbsent()
        {
            Assert.Equal(-1, (int)ServiceCfg.Settings.InstallDelayInDays);
            Assert.Equal(Path.Combine(_root, "Downloads"), (string)UserSettings.Configuration.Settings.General.DownloadPath);

            ServiceCfg.Settings.InstallDelayInDays = 20;
            ServiceCfg.UpdateScheduler.PendingNotification = NotificationType.Reboot;
            SettingsStore.Load(Path.Combine(_root, "settings.xml"));
            Assert.Equal(20, (int)ServiceCfg.Settings.InstallDelayInDays);
            Assert.Equal(NotificationType.Reboot, (NotificationType)ServiceCfg.UpdateScheduler.PendingNotification);
            Assert.Equal(_root, (string)ServiceCfg.ApplicationData.RootPath);
        }

        [Fact]
        public void ActivityRecordsOfOneApplicationInTimeRange()
        {
            Directory.CreateDirectory(ServiceCfg.ApplicationData.LogPath);
            File.WriteAllText(ActivityLog.ActivityLogFile,
                "<Record Time=\"2020-01-01T00:00:00.0000000Z\" Application=\"App\" Level=\"Normal\" Message=\"old\" />\n<Record Time=\"2020-01-02");
            var log = LogManager.GetLogger(typeof(FrameworkTests));
            DateTime start = DateTime.UtcNow.AddMinutes(-1);
            log.ActivityNormal("Other", "not mine");
            log.ActivityDiagnostic("App", "line one\nline two", new LogPropertyDictionary { { "Type", "Install" }, { "Size", 12 } });

            var records = ActivityLog.Read("App", TimeRange.Range(start, DateTime.UtcNow.AddMinutes(1)));
            var record = Assert.Single(records);
            Assert.Equal("line one\nline two", record.Message);
            Assert.Equal(ActivityLevel.Diagnostic, record.Level);
            Assert.Equal("12", record.Properties["Size"]);
            Assert.Equal(new[] { "old", "line one\nline two" }, ActivityLog.Read("App", TimeRange.All()).Select(r => r.Message));
        }

        [Fact]
        public void LogPackageZipsTheLogFiles()
        {
            LogManager.GetLogger(typeof(FrameworkTests)).Info("service line");
            LogManager.GetLogger(typeof(FrameworkTests)).ActivityNormal("App", "activity line");
            using (var zip = new ZipArchive(ActivityLog.CreateLogPackage()))
            {
                Assert.Equal(new[] { "Activity.log", "Service.log" }, zip.Entries.Select(e => e.Name).OrderBy(n => n));
                Assert.Contains("service line", new StreamReader(zip.GetEntry("Service.log").Open()).ReadToEnd());
            }
        }

        [Fact]
        public void ScheduledEventIsKeptInStorageAfterReopening()
        {
            string storage = ServiceCfg.UpdateScheduler.SchedulerStorageFullPath;
            using (IScheduler scheduler = Scheduler.Scheduler.GetScheduler(storage))
            {
                Assert.NotNull(scheduler.RegisterOneTimeEvent("App", (int)OperationType.Reboot, DateTime.Now.AddMinutes(5)));
                Assert.Null(scheduler.RegisterOneTimeEvent("App", (int)OperationType.Reboot, DateTime.Now.AddMinutes(-1)));
            }

            using (IScheduler scheduler = Scheduler.Scheduler.GetScheduler(storage))
            {
                Assert.NotNull(scheduler.RegisterOneTimeEvent("App", (int)OperationType.ProcessPendingUpdates, DateTime.Now.AddMinutes(1)));
            }

            string text = File.ReadAllText(storage);
            Assert.Contains("Reboot", text);
            Assert.Contains("ProcessPendingUpdates", text);
        }

        [Fact]
        public void NotificationDeliveredOnlyToListeningApplication()
        {
            Stubs.ClientNotifier.Listen("Listening App");
            Assert.True(AppNotifications.TriggerEvent(new ApplicationInfo("Listening App", "1.0"), NotificationType.Reboot));
            Assert.False(AppNotifications.TriggerEvent(new ApplicationInfo("Silent App", "1.0"), NotificationType.Continue));
        }
    }
}
