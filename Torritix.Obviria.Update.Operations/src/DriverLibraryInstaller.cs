/*
 * Installs the drivers of an extracted driver library. Validate finds the library's single
 * Manifest.xml and reads it. It then asks it for the driver releases that match the inventory and
 * the computer model reported by WMI. InstallAll runs an embedded, hash-checked DPInst quietly
 * once per release and records a result for each. Validate must return true before InstallAll,
 * Drivers or TimeStamp are used, since the manifest and driver list stay null until Validate fills
 * them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Torritix.Obviria.Execution;
using Torritix.Obviria.FrameworkCore.WMI;
using Torritix.Obviria.Logger;
using Torritix.Obviria.ServiceShell.Logger;
using Torritix.Obviria.Update.Operations.ApplyIsvUpdatesService;
using Torritix.Obviria.Update.XmlModels;
using Torritix.Obviria.Update.XmlModels.ADR;
using Torritix.Obviria.Verification;


namespace Torritix.Obviria.Update.Operations
{
    class DriverLibraryInstaller
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof (DriverLibraryInstaller));

        private static string DRIVER_PACKAGE_MANIFEST_FILE_NAME = "Manifest.xml";

        private string _packagePath;
        private Inventory _inventory;
        private DriverLibraryManifest _driverLibraryManifest;

        /// <summary>
        /// Null until Validate runs, and only non-empty after Validate returns true.
        /// </summary>
        public List<ReleaseDriverInfo> Drivers { get; private set; }

        /// <summary>
        /// Starts empty and grows by one entry per driver during InstallAll, in the order of
        /// Drivers.
        /// </summary>
        public List<DriverInstallResult> InstallResults { get; private set; }

        public DateTime TimeStamp
        {
            get
            {
                return _driverLibraryManifest.Timestamp;
            }
        }

        /// <summary>
        /// True as soon as any recorded result needs a reboot, and false before InstallAll has
        /// recorded anything.
        /// </summary>
        public bool IsRebootRequired
        {
            get
            {
                if (InstallResults != null)
                {
                    foreach (var result in InstallResults)
                    {
                        if (result.IsRebootRequired)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        public DriverLibraryInstaller(string packagePath, Inventory inventory)
        {
            _packagePath = packagePath;
            _inventory = inventory;
            InstallResults = new List<DriverInstallResult>();
        }

        public bool Validate(out string errorMessage)
        {
            errorMessage = string.Empty;
            try
            {
                if (!ReadDriverLibraryManifest(_packagePath, out _driverLibraryManifest))
                {
                    errorMessage = "Cannot read driver library manifest file.";
                    return false;
                }

                // Single() throws if WMI returns no computer system or more than one. The catch
                // below then returns false with errorMessage still empty.
                var computerSystem = ComputerSystem.GetInstances().Cast<ComputerSystem>().Single();
                var model = computerSystem.Model;
                Drivers = _driverLibraryManifest.GetDriverReleases(_packagePath, _inventory, model);
                // A manifest that yields no releases for this inventory and model means the
                // package is for another system.
                if (Drivers == null || Drivers.Count <= 0)
                {
                    errorMessage = "The driver package is not for this system.";
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.Debug(ex);
                return false;
            }
        }

        public void InstallAll(Action<InstallProgress> progress)
        {
            // An exception thrown by the progress callback leaves the loop, and the current
            // driver's result is then not added to InstallResults.
            foreach (var driver in Drivers)
            {
                string dpInstLog;
                DriverInstallResult installResult = InstallSingleDriver(driver, out dpInstLog);
                if (progress != null)
                {
                    // Index comes from IndexOf, so the first driver reports 0. The callback runs
                    // before the result is added, so InstallResults does not yet include the
                    // current driver during the callback.
                    progress(new InstallProgress(driver, Drivers.IndexOf(driver), Drivers.Count, installResult, dpInstLog));
                }

                InstallResults.Add(installResult);
            }

            // Enhance log
            Logger.Debug("ADR Result:");
            Logger.Debug(string.Format("library create date [{0}]", TimeStamp));
            foreach (var result in InstallResults)
            {
                Logger.Debug(string.Format(" IsCompleted [{0}] IsInstalled [{1}] IsRebootRequired [{2}] [{3}] ", result.IsCompleted, result.IsInstalled, result.IsRebootRequired, result.DeviceName));
            }
            Logger.Debug("End of ADR Result.");
        }

        /// <summary>
        /// Immutable per-driver snapshot passed to the InstallAll callback.
        /// </summary>
        public class InstallProgress
        {
            public InstallProgress(ReleaseDriverInfo driver, int index, int total, DriverInstallResult installResult, string log)
            {
                Driver = driver;
                Index = index;
                Total = total;
                InstallResult = installResult;
                DPInstLog = log;
            }

            public ReleaseDriverInfo Driver { get; private set; }
            public int Index { get; private set; }
            public int Total { get; private set; }
            public DriverInstallResult InstallResult { get; private set; }
            public string DPInstLog { get; private set; }
        }

        /// <summary>
        /// All three flags stay false when DPInst cannot be prepared, does not complete, or throws,
        /// and dpInstLog stays null.
        /// </summary>
        private DriverInstallResult InstallSingleDriver(ReleaseDriverInfo driverInfo, out string dpInstLog)
        {
            bool isCompleted = false;
            bool isInstalled = false;
            bool isRebootRequired = false;
            dpInstLog = null;

            try
            {
                // Remove the dpinst log file if it exists
                string dpinstLogPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "DPINST.LOG");
                if (File.Exists(dpinstLogPath))
                {
                    File.Delete(dpinstLogPath);
                }

                string pathToDpInst = PrepareDpInst(driverInfo.DriverFilePath);
                Logger.Debug(string.Format("Running Dpinst [{0}]...", pathToDpInst));
                IExecutionOperation dpInst = ExecutionFactory.CreateExecution(pathToDpInst, "/q", false, true, null);
                // StartAsync().Result blocks until DPInst ends. Exit-code flags are parsed only
                // when the run completed.
                if (dpInst.StartAsync().Result == ExecutionStatus.Completed)
                {
                    var exitCode = dpInst.ExitCode;
                    // On a little-endian machine byte 3 is the exit code's highest byte. For
                    // example, exit code 0x80000002 gives bytes 02 00 00 80: action 0x80 means a
                    // reboot is required, bit 0x40 is clear so the run completed, and the low byte
                    // 2 counts as installed.
                    var exitCodeBytes = BitConverter.GetBytes(exitCode);
                    byte action = exitCodeBytes[3];
                    byte notInstalled = exitCodeBytes[2];
                    int installed = exitCodeBytes[0] & 0xFF;
                    isRebootRequired = (action & 0x80) == 0x80; // DPINST_RETURN_CODE_RESTART_REQUIRED = 0x80000000,
                    isCompleted = (action & 0x40) == 0;               // DPINST_RETURN_CODE_ABORT = 0x40000000,
                    isInstalled = installed > 0;
                    Logger.Debug(string.Format("{0} exit with [{1}]. Action [{2}] Installed [{3}] Not-installed [{4}]", driverInfo.DeviceDescription, exitCode, action, installed, notInstalled));
                    // The flags are already set, so if the log cannot be read the catch still
                    // returns the parsed flags with dpInstLog null.
                    dpInstLog = File.ReadAllText(dpinstLogPath);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.ToString(), ex);
            }
            return new DriverInstallResult(driverInfo.DeviceDescription, isRebootRequired, isInstalled, isCompleted);
        }

        private string PrepareDpInst(string driverFolder)
        {
            try
            {
                string dpInstResourceName;
                string hashString;
                // The executable matching the OS bitness is chosen, each with its own expected MD5
                // value.
                if (Environment.Is64BitOperatingSystem)
                {
                    // The resource name is built from this class's namespace, giving for example
                    // "Torritix.Obviria.Update.Operations.DPInst.x64.dpinst.exe".
                    dpInstResourceName = string.Format("{0}.DPInst.x64.dpinst.exe", GetType().Namespace);
                    hashString = "874A65F615F61CE9E779DE6C943B0935";
                }
                else
                {
                    dpInstResourceName = string.Format("{0}.DPInst.x86.dpinst.exe", GetType().Namespace);
                    hashString = "93141212C4BCBAB31C4AC20488F29C78";
                }

                // dpinst.exe is written into the driver's own folder, where DPInst.xml is placed
                // next to it.
                string dpInstPath = Path.Combine(driverFolder, "dpinst.exe");
                if (!WriteEmbeddedResourceToFileSystem(dpInstResourceName, dpInstPath))
                {
                    Logger.Error("Unable to copy DPInst.exe into working directory");
                    return null;
                }

                // Check dpint.exe's hash
                if (!VerificationProvider.VerifyHash(dpInstPath, hashString, HashType.MD5))
                {
                    Logger.Error("Unable to verify the DPinst.exe.");
                    return null;
                }

                const string dpinstXmlFileName = "DPInst.xml";
                string dpinstXmlResourceName = string.Format("{0}.DPInst.DPInst.xml", GetType().Namespace);
                string dpInstXmlPath = Path.Combine(driverFolder, dpinstXmlFileName);
                if (!WriteEmbeddedResourceToFileSystem(dpinstXmlResourceName, dpInstXmlPath))
                {
                    Logger.Error("Unable to copy the DPinst.xml into working directory");
                    return null;
                }

                // Null is returned on every failure path, including exceptions.
                return dpInstPath;
            }
            catch (Exception ex)
            {
                Logger.Error(ex.ToString(), ex);
                return null;
            }
        }

        /// <summary>
        /// Get a list of all of the files in the directory instead of calculating the path,
        /// because there is a cab file next to the Manifest.xml sometimes. 
        /// Make sure isv package cache will not be impacted by other files.
        /// </summary>
        private static bool ReadDriverLibraryManifest(string packagePath, out DriverLibraryManifest driverLibraryManifest)
        {
            driverLibraryManifest = null;
            try
            {
                // The search covers all subfolders, and exactly one match is required. Zero or
                // several matches return false without reading anything.
                string[] files = Directory.GetFiles(packagePath, DRIVER_PACKAGE_MANIFEST_FILE_NAME, SearchOption.AllDirectories);
                if (files.Length == 1)
                {
                    driverLibraryManifest = XmlSerialized.LoadFromFile<DriverLibraryManifest>(files[0]);
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                Logger.Error(ex.ToString(), ex);
                return false;
            }
        }

        /// <summary>
        /// Returns false when the resource is missing: GetManifestResourceStream then returns null,
        /// the BinaryReader constructor throws, and the catch handles it.
        /// </summary>
        private static bool WriteEmbeddedResourceToFileSystem(string resourceName, string destPath)
        {
            try
            {
                var assembly = Assembly.GetExecutingAssembly();
                int blocksize = 10240;
                byte[] outbytes = new byte[blocksize];

                using (var ir = new BinaryReader(assembly.GetManifestResourceStream(resourceName)))
                {
                    using (var ms = new MemoryStream())
                    {
                        // read the entire block and continue if there are still bytes left
                        int count = 0;
                        // Copies in 10240-byte blocks into memory until Read returns 0, then
                        // writes the whole file at once, replacing any existing file.
                        while (((count = ir.Read(outbytes, 0, blocksize)) > 0))
                        {
                            ms.Write(outbytes, 0, count);
                        }
                        // write bytes to file
                        File.WriteAllBytes(destPath, ms.ToArray());
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex.ToString(), ex);
                return false;
            }
        }
    }
}
