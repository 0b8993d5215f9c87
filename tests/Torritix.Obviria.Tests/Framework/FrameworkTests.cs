/*
 * Tests the framework pieces the service builds on, each against files under the per-test folder
 * _root. It covers settings that persist through a reload, the activity log and its filtering by
 * application and time, hash and signature checks, running processes, downloading from file and
 * HTTP sources with cancellation, and a scheduler whose events survive reopening its storage. Most
 * tests write their inputs with WriteFile or straight to the configured paths, call the framework,
 * then assert on the return values and on the files it leaves behind.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Torritix.Obviria.Configuration;
using Torritix.Obviria.Execution;
using Torritix.Obviria.Logger;
using Torritix.Obviria.Scheduler;
using Torritix.Obviria.ServiceShell.Configuration;
using Torritix.Obviria.ServiceShell.Logger;
using Torritix.Obviria.ServiceShell.Notifications;
using Torritix.Obviria.Transfer;
using Torritix.Obviria.Update;
using Torritix.Obviria.Verification;
using Xunit;

namespace Torritix.Obviria.Tests.Framework
{
    public class FrameworkTests : TestFolder
    {
        /// <summary>
        /// Writes the text to a file under _root, replacing any earlier file of that name, and
        /// returns the full path so tests can hand it to the code under test.
        /// </summary>
        private string WriteFile(string name, string text)
        {
            string path = Path.Combine(_root, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void SettingWrittenIsReadAfterReloadAndDefaultsApplyWhenAbsent()
        {
            // Before anything is set, reads give the built-in values: a 120-second self-update
            // timeout and a download folder named Downloads under _root.
            Assert.Equal(120, (int)ServiceCfg.PendingUpdates.PendingSelfUpdateTimeOutSeconds);
            Assert.Equal(Path.Combine(_root, "Downloads"), (string)UserSettings.Configuration.Settings.General.DownloadPath);

            // The two assignments must reach settings.xml on their own, since loading that file
            // afterwards is expected to give them back unchanged.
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
            // Creates the log folder, then seeds the activity log with one complete record from
            // 2020 followed by a cut-off record, so reading must cope with a broken fragment
            // between the old entry and the new ones.
            Directory.CreateDirectory(ServiceCfg.ApplicationData.LogPath);
            File.WriteAllText(ActivityLog.ActivityLogFile,
                "<Record Time=\"2020-01-01T00:00:00.0000000Z\" Application=\"App\" Level=\"Normal\" Message=\"old\" />\n<Record Time=\"2020-01-02");
            var log = LogManager.GetLogger(typeof(FrameworkTests));
            // The window starts a minute back and ends a minute ahead of the read, so records
            // written now fall inside it whatever the clock resolution.
            DateTime start = DateTime.UtcNow.AddMinutes(-1);
            log.ActivityNormal("Other", "not mine");
            // A two-line message and an integer property check that both survive a write and a
            // read; the property comes back as the string "12".
            log.ActivityDiagnostic("App", "line one\nline two", new LogPropertyDictionary { { "Type", "Install" }, { "Size", 12 } });

            // Only the App record written after start matches: the "Other" record belongs to
            // another application and the 2020 record lies outside the range.
            var records = ActivityLog.Read("App", TimeRange.Range(start, DateTime.UtcNow.AddMinutes(1)));
            var record = Assert.Single(records);
            Assert.Equal("line one\nline two", record.Message);
            Assert.Equal(ActivityLevel.Diagnostic, record.Level);
            Assert.Equal("12", record.Properties["Size"]);
            // Over all time the records come back in file order with the seeded "old" one first,
            // and the cut-off fragment yields no record.
            Assert.Equal(new[] { "old", "line one\nline two" }, ActivityLog.Read("App", TimeRange.All()).Select(r => r.Message));
        }

        [Fact]
        public void VerifyHashComparesHexDigestIgnoringCase()
        {
            // The file holds three ASCII bytes; the digests are compared as hex, the MD5 one
            // written in upper case and the SHA-256 one in lower case.
            string file = WriteFile("data.bin", "abc");
            Assert.True(VerificationProvider.VerifyHash(file, "900150983CD24FB0D6963F7D28E17F72", HashType.MD5));
            Assert.True(VerificationProvider.VerifyHash(file, "ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", HashType.SHA256));
            // A digest that differs only in its last digit fails, and the correct MD5 digest
            // checked under SHA1 fails too.
            Assert.False(VerificationProvider.VerifyHash(file, "900150983CD24FB0D6963F7D28E17F73", HashType.MD5));
            Assert.False(VerificationProvider.VerifyHash(file, "900150983CD24FB0D6963F7D28E17F72", HashType.SHA1));
        }

        [Fact]
        public void OnlyTheVendorsSignatureCountsAsTorritixSigned()
        {
            string vendorFile = WriteFile("vendor.cab", "vendor"), otherFile = WriteFile("other.exe", "other");
            // Upper-case hex of the file's SHA-256 with BitConverter's dashes removed, the form in
            // which trusted.txt lists the files.
            Func<string, string> sha256 = f => BitConverter.ToString(SHA256.Create().ComputeHash(File.ReadAllBytes(f))).Replace("-", "");
            // Lists each file's digest with its signer's name; both files count as signed, but
            // only the one whose signer is Torritix counts as Torritix-signed.
            WriteFile("trusted.txt", $"{sha256(vendorFile)} Torritix\n{sha256(otherFile)} Other Vendor\n");
            Assert.True(VerificationProvider.IsSigned(vendorFile) && VerificationProvider.IsTorritixSigned(vendorFile));
            Assert.True(VerificationProvider.IsSigned(otherFile));
            Assert.False(VerificationProvider.IsTorritixSigned(otherFile));
        }

        [Fact]
        public async Task ProcessExitCodeComesBackAndMissingProgramFails()
        {
            // Start returns only after the process ends, so exit code 3 can be read at once; with
            // redirectOutput each output line goes to the service log, prefixed by the program
            // name in brackets.
            IExecutionOperation run = ExecutionFactory.CreateExecution("sh", "-c \"echo out; exit 3\"", redirectOutput: true);
            run.Start();
            Assert.Equal(3, run.ExitCode);
            Assert.Contains("[sh] out", File.ReadAllText(LogManager.ServiceLogFile));

            IExecutionOperation async = ExecutionFactory.CreateExecution("sh", "-c \"exit 4\"");
            // Completed means the process ran to its end: the nonzero exit code 4 is reported
            // through ExitCode, not as a failed status.
            Assert.Equal(ExecutionStatus.Completed, await async.StartAsync());
            Assert.Equal(4, async.ExitCode);

            // A program that doesn't exist makes Start throw, while StartAsync reports the same
            // case as Failed instead.
            IExecutionOperation missing = ExecutionFactory.CreateExecution(Path.Combine(_root, "missing.exe"), "", false, true, null);
            Assert.ThrowsAny<Exception>(() => missing.Start());
            Assert.Equal(ExecutionStatus.Failed, await missing.StartAsync());
        }

        [Fact]
        public async Task DownloadFromFileUriAndHttpAndCancelled()
        {
            string source = WriteFile("source.txt", "file content");
            string local = Path.Combine(_root, "copy.txt");
            // A file URI is copied to the local path; an absent source gives false rather than an
            // exception.
            Assert.True(FileTransfer.Download(new Uri(source), local, null, CancellationToken.None));
            Assert.Equal("file content", File.ReadAllText(local));
            Assert.False(FileTransfer.Download(new Uri(Path.Combine(_root, "absent.txt")), Path.Combine(_root, "absent.copy"), null, CancellationToken.None));

            string prefix = $"http://127.0.0.1:{FreePort()}/";
            // A 300000-byte body leaves the cancelled download with data still to read when its
            // first progress callback cancels it.
            byte[] body = Encoding.ASCII.GetBytes(new string('x', 300000));
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(prefix);
                listener.Start();
                Task server = Task.Run(() =>
                {
                    // The server answers exactly two requests, the full download and the cancelled
                    // one; awaiting it at the end proves both arrived.
                    for (int i = 0; i < 2; i++)
                    {
                        HttpListenerContext context = listener.GetContext();
                        try
                        {
                            context.Response.ContentLength64 = body.Length;
                            context.Response.OutputStream.Write(body, 0, body.Length);
                            context.Response.Close();
                        }
                        catch (Exception)
                        {
                            // The client broke the connection off.
                        }
                    }
                });

                IFileTransferOperation last = null;
                // The callback keeps the latest operation object so its final status and total
                // size can be checked; the total equals the Content-Length the server sends.
                Assert.True(FileTransfer.Download(new Uri(prefix + "p.exe"), local, null, CancellationToken.None, true, op => last = op));
                Assert.Equal(body.Length, new FileInfo(local).Length);
                Assert.Equal(TransferOperationStatus.Completed, last.TransferStatus);
                Assert.Equal(body.Length, last.TotalBytesToTransfer);

                var cancel = new CancellationTokenSource();
                string cancelled = Path.Combine(_root, "cancelled.exe");
                // Cancelling inside the first progress callback makes Download return false,
                // leaves the operation Cancelled and removes the partly written file.
                Assert.False(FileTransfer.Download(new Uri(prefix + "p.exe"), cancelled, null, cancel.Token, false, op =>
                {
                    last = op;
                    cancel.Cancel();
                }));
                Assert.Equal(TransferOperationStatus.Cancelled, last.TransferStatus);
                Assert.False(File.Exists(cancelled));
                // Awaited inside the using block so the listener stays open until both requests
                // have been served.
                await server;
            }
        }

        [Fact]
        public void ScheduledEventIsKeptInStorageAfterReopening()
        {
            string storage = ServiceCfg.UpdateScheduler.SchedulerStorageFullPath;
            using (IScheduler scheduler = Scheduler.Scheduler.GetScheduler(storage))
            {
                // An event five minutes ahead is registered, while one a minute in the past is
                // refused with null.
                Assert.NotNull(scheduler.RegisterOneTimeEvent("App", (int)OperationType.Reboot, DateTime.Now.AddMinutes(5)));
                Assert.Null(scheduler.RegisterOneTimeEvent("App", (int)OperationType.Reboot, DateTime.Now.AddMinutes(-1)));
            }

            // A second scheduler on the same storage file still accepts events; the file then
            // names both operation types, so the first event was kept across disposing and
            // reopening.
            using (IScheduler scheduler = Scheduler.Scheduler.GetScheduler(storage))
            {
                Assert.NotNull(scheduler.RegisterOneTimeEvent("App", (int)OperationType.ProcessPendingUpdates, DateTime.Now.AddMinutes(1)));
            }

            string text = File.ReadAllText(storage);
            Assert.Contains("Reboot", text);
            Assert.Contains("ProcessPendingUpdates", text);
        }
    }
}
