/*
 * Runs an Advanced Driver Restore as a staged, cancellable operation. It scans the system
 * inventory, then gets a signed driver cab, either from a local file the caller named or by
 * download. It extracts and validates the cab, creates a restore point and installs the applicable
 * drivers. Main drives the sequence, and DownloadDriverCab and InstallDriverCab share state
 * through fields: _inventory must be filled by the scan, and _driversCabLocalFilePath set by Main
 * or by the download, before InstallDriverCab reads them. All temporary files live in one working
 * folder. CleanUpWorkingFolder empties it after installation and is handed as the cleanup action
 * to each abort call made after the folder is set up.
 */
using System;
using Torritix.Obviria.Configuration;
using Torritix.Obviria.Interop;
using Torritix.Obviria.Logger;
using Torritix.Obviria.ServiceShell.Configuration;
using Torritix.Obviria.ServiceShell.Logger;
using Torritix.Obviria.Transfer;
using Torritix.Obviria.Update.Operations.ApplyIsvUpdatesService;
using Torritix.Obviria.Update.XmlModels;
using Torritix.Obviria.Update.XmlModels.ADR;
using Torritix.Obviria.UserSettings.Configuration;
using Torritix.Obviria.Verification;
using IOPath = System.IO.Path;
using IODirectory = System.IO.Directory;
using IOFile = System.IO.File;
using LogException = Torritix.Obviria.ServiceShell.Logger.Exception;


namespace Torritix.Obviria.Update.Operations
{
    internal class AdrOperation : UpdateOperation
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(AdrOperation));

        /// <summary>
        /// Name of the catalog XML that must exist in the working folder once the catalog cab has
        /// been extracted there.
        /// </summary>
        private static string DRIVER_PACKAGE_CATALOG_NAME = "DriverPackCatalog.xml";
        /// <summary>
        /// Computed on every read through DriverPackCatalog.Location; only
        /// GetDriverLibraryCatalogFromTorritixServer reads it.
        /// </summary>
        private static string DEFAULT_DRIVER_PACKAGE_CATALOG_LOCATION => DriverPackCatalog.Location("https://downloads.vendor.example/catalog/DriverPackCatalog.CAB");
        /// <summary>
        /// Prepended to the catalog's BaseLocation in DownloadDriverCab, so the catalog's
        /// BaseLocation carries no scheme of its own.
        /// </summary>
        private static string URL_SCHEME = "https://";
        /// <summary>
        /// Subfolder of the service temp path that holds the catalog cab, the driver cab and the
        /// extracted drivers.
        /// </summary>
        private static string ADR_SUBFOLDER_NAME = "ADR_working";

        private bool _rebootConsent;
        private ProxyInfo _proxyInfo;
        /// <summary>
        /// Null means the cab is located through the catalog. A local, non-network path is used in
        /// place. A network path is downloaded directly without the catalog. DownloadDriverCab
        /// overwrites a null value with the URI resolved from the catalog.
        /// </summary>
        private Uri _driverCabSourceLocation;

        /// <summary>
        /// Stays empty until Main copies a local source path into it, or DownloadDriverCab points
        /// it at the downloaded copy in the working folder. InstallDriverCab extracts from whatever
        /// it holds.
        /// </summary>
        private string _driversCabLocalFilePath = string.Empty;
        private string _workingDirectory;

        /// <summary>
        /// Filled by the inventory scan. It picks the catalog package and is passed to
        /// DriverLibraryInstaller to choose the drivers.
        /// </summary>
        private Inventory _inventory;

        /// <summary>
        /// Null until InstallDriverCab creates it after extraction. Main reads its reboot flag,
        /// timestamp and results once installation has finished.
        /// </summary>
        private DriverLibraryInstaller _driverLibraryInstaller;

        protected override StageWeight[] StagesToPerform
        {
            get
            {
                // The weights sum to 17. Downloading carries the most at 4, and validating,
                // extracting and applying carry 3 each.
                return new StageWeight[]
                       {
                           new StageWeight(ProgressStage.Scanning, 1), 
                           new StageWeight(ProgressStage.CheckingForUpdates, 1), 
                           new StageWeight(ProgressStage.Downloading, 4),
                           new StageWeight(ProgressStage.ValidatingAdrCab, 3), 
                           new StageWeight(ProgressStage.ExtractingAdrCab, 3), 
                           new StageWeight(ProgressStage.CreatingSystemRestore, 2), 
                           new StageWeight(ProgressStage.Applying, 3), 
                       };
            }
        }
        
        /// <summary>
        /// A null cabFilePath makes DownloadDriverCab locate the package through the downloaded
        /// catalog.
        /// </summary>
        public AdrOperation(ApplicationInfo applicationInfo, bool rebootConsent, ProxyInfo proxyInfo = null, Uri cabFilePath = null)
            : base(applicationInfo, proxyInfo)
        {
            _driverCabSourceLocation = cabFilePath;
            _proxyInfo = proxyInfo;
            _rebootConsent = rebootConsent;
        }

        /// <summary>
        /// Advanced Driver Restore operation main routine
        /// </summary>
        protected override OperationResult Main(System.Threading.CancellationToken cancellationToken)
        {
            // Setup working dir first.
            if (!SetupWorkingDirectory())
            {
                // No cleanup action is passed here, because the working folder may not exist and
                // CleanUpWorkingFolder enumerates it with GetFiles.
                AbortWithException(new Exception("Can not start ADR"), null);
            }

            AbortIfCanceled(cancellationToken, CleanUpWorkingFolder);

            // Enter Inventory Scan stage
            EnterStage(ProgressStage.Scanning);
            try
            {
                // The callback checks for cancellation on every progress report, so a cancel
                // requested mid-scan takes effect at the next report.
                _inventory = GetSystemInventory(cancellationToken, false, (total, completed) =>
                {
                    AbortIfCanceled(cancellationToken, CleanUpWorkingFolder);
                    UpdateStage(completed, total);
                });
            }
            catch (OperationCanceledException)
            {
                // A cancellation surfacing as an exception from the scan goes through the same
                // AbortIfCanceled path as the explicit checks.
                AbortIfCanceled(cancellationToken, CleanUpWorkingFolder);
            }
            catch (Exception ex)
            {
                AbortWithException(new Exception("IC failed.", ex), CleanUpWorkingFolder);
            }
            ExitStage(ProgressStage.Scanning);

            // Only a caller-supplied path that is not a network path is used where it lies. A null
            // or network source goes through DownloadDriverCab, which copies the file into the
            // working folder before verifying it.
            if ((_driverCabSourceLocation != null) && !Shell.PathIsNetworkPath(_driverCabSourceLocation.LocalPath))
            {
                _driversCabLocalFilePath = _driverCabSourceLocation.LocalPath;
                // A local file gets only the signature check. There is no catalog entry, so no MD5
                // value is available to compare.
                if (!IOFile.Exists(_driversCabLocalFilePath))
                {
                    AbortWithException(new Exception("File does not exist."), CleanUpWorkingFolder);
                }
                else if (!VerificationProvider.IsTorritixSigned(_driversCabLocalFilePath))
                {
                    AbortWithException(new Exception("Unverified driver package."), CleanUpWorkingFolder);
                }
            }
            else
            {
                // DownloadDriverCab sets _driversCabLocalFilePath, which InstallDriverCab then reads.
                DownloadDriverCab(cancellationToken);
            }

            // Both branches leave _driversCabLocalFilePath pointing at a verified cab before
            // extraction starts.
            InstallDriverCab(cancellationToken);

            // Cleanup can run before the result is built, because the result only uses the
            // installer's in-memory timestamp and install results.
            CleanUpWorkingFolder();

            // Schedule reboot if needed.
            ScheduleRebootIfNeeded(this._rebootConsent, this._driverLibraryInstaller.IsRebootRequired);

            // Disable setting after enabled once.
            Settings.AdvancedDriverRestore.IsAdvancedDriverRestoreEnabled = false;
            Logger.ActivityNormal(ApplicationName, "Advanced Driver Restore installation complete.");
            ReportOperationComplete();
            // _driverLibraryInstaller is non-null here, since InstallDriverCab creates it before
            // installing.
            return new DriverRestoreApplyResult(_driverLibraryInstaller.TimeStamp, _driverLibraryInstaller.InstallResults, _driverLibraryInstaller.IsRebootRequired);
        }

        /// <summary>
        /// 1. Retrieve the driver pack catalog cab from the catalog location 
        /// 2. Extract the catalog xml from the catalog cab
        /// 3. Find the applicable cab location from the catalog xml
        /// 4. Download and verify the driver cab
        /// </summary>
        private void DownloadDriverCab(System.Threading.CancellationToken cancellationToken)
        {
            // Stays null when the caller gave a source URI. Then the release id falls back to the
            // URI path, the log shows "N/A" values and the MD5 check is skipped.
            DriverPackage driverPackage = null;

            // The catalog lookup runs only when no source URI was supplied. For a network source
            // it is skipped and that URI is downloaded as is.
            if (_driverCabSourceLocation == null)
            {

                AbortIfCanceled(cancellationToken, CleanUpWorkingFolder);

                // Locate the driver package
                DriverLibraryCatalogManifest driverLibraryCatalog;
                EnterStage(ProgressStage.CheckingForUpdates);
                Logger.ActivityNormal(ApplicationName, "Locating system driver library...");

                // Returns false on any failure. The token tells a cancellation apart from a real
                // error, and each kind gets its own abort.
                if (!GetDriverLibraryCatalogFromTorritixServer(cancellationToken, out driverLibraryCatalog))
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        AbortIfCanceled(cancellationToken, CleanUpWorkingFolder);
                    }
                    else
                    {
                        AbortWithException(
                            new Exception("Failed to get applicable driver package."),
                            CleanUpWorkingFolder);
                    }
                }

                AbortIfCanceled(cancellationToken, CleanUpWorkingFolder);
                
                // The catalog matches a package against the scanned inventory. A null package
                // means this system has no entry, reported as SystemNotSupportedException.
                driverPackage = driverLibraryCatalog.GetDriverPackageBySystem(_inventory);
                if (driverPackage == null)
                {
                    AbortWithException(new SystemNotSupportedException("Advanced Driver Restore: System not supported."), CleanUpWorkingFolder);
                }
                Logger.Debug(string.Format("Driver cab found at [{0}]", driverPackage.Path));
                ExitStage(ProgressStage.CheckingForUpdates);

                // The package path is resolved relative to the base URI. If BaseLocation does not
                // end with '/', standard Uri resolution replaces its last segment instead of
                // appending to it.
                var baseUri = new Uri(URL_SCHEME + driverLibraryCatalog.BaseLocation);
                _driverCabSourceLocation = new Uri(baseUri, driverPackage.Path);
            }

            // Used only in log messages. Without a catalog package, the source URI's path stands
            // in for the release id.
            var releaseId = driverPackage != null ? driverPackage.ReleaseID : _driverCabSourceLocation.AbsolutePath;

            // Start download cab
            AbortIfCanceled(cancellationToken, CleanUpWorkingFolder);
            EnterStage(ProgressStage.Downloading, _driverCabSourceLocation.LocalPath);
            // The local file name is the last segment of the source path, so ".../lib/X01.cab" is
            // saved as "<working folder>\X01.cab".
            _driversCabLocalFilePath = IOPath.Combine(_workingDirectory, IOPath.GetFileName(_driverCabSourceLocation.LocalPath));

            // Built before the download so that the same properties are logged for every outcome,
            // with only "Status" differing.
            var logProperties = new LogPropertyDictionary
                                {
                                    { "Type", "Download" },
                                    { "ReleaseID", driverPackage != null ? driverPackage.ReleaseID : "N/A" },
                                    { "DriverCabFileName", driverPackage != null ? driverPackage.DriverCabFileName : null },
                                    { "Version", driverPackage != null ? driverPackage.TorritixVersion : "N/A" },
                                    { "Date", driverPackage != null ? driverPackage.ReleaseDate : "N/A" },
                                    { "Size", driverPackage != null ? driverPackage.Size : 0 },
                                };

            if (!DownloadFile(ApplicationName, _driverCabSourceLocation, _driversCabLocalFilePath, _proxyInfo, cancellationToken, true, op =>
            {
                // Only in-progress reports move the stage, using bytes transferred out of total
                // bytes.
                if (op.TransferStatus == TransferOperationStatus.InProgress)
                {
                    UpdateStage(op.BytesTransferred, op.TotalBytesToTransfer);
                }
            }))
            {
                // A failed download caused by cancellation is logged as "Canceled" and aborted as
                // a cancel. Any other failure is logged as "Unsuccessful" and aborted with an
                // error.
                if (cancellationToken.IsCancellationRequested)
                {
                    logProperties["Status"] = "Canceled";
                    Logger.ActivityNormal(ApplicationName, string.Format("Download Driver Library : {0}", releaseId), logProperties);

                    AbortIfCanceled(cancellationToken, CleanUpWorkingFolder);
                }
                else
                {
                    logProperties["Status"] = "Unsuccessful";
                    Logger.ActivityNormal(ApplicationName, string.Format("Download Driver Library : {0}", releaseId), logProperties);
                    AbortWithException(new Exception("Cannot download drivers."), CleanUpWorkingFolder);
                }
            }

            logProperties["Status"] = "Successful";
            Logger.ActivityNormal(ApplicationName, string.Format("Download Driver Library : {0}", releaseId), logProperties);

            // Download cab completed
            ExitStage(ProgressStage.Downloading);

            AbortIfCanceled(cancellationToken, CleanUpWorkingFolder);

            // Start Verification
            EnterStage(ProgressStage.ValidatingAdrCab, _driversCabLocalFilePath);
            // The MD5 comparison runs only when a catalog package with a hash exists. The
            // signature check runs for every downloaded cab, and failing either aborts.
            if ((driverPackage != null
                 && driverPackage.Md5HashValue != null
                 && !VerificationProvider.VerifyHash(_driversCabLocalFilePath, driverPackage.Md5HashValue, HashType.MD5))
                || !VerificationProvider.IsTorritixSigned(_driversCabLocalFilePath))
            {
                AbortWithException(new Exception("Unverified driver package."), CleanUpWorkingFolder);
            }
            // Verification completed
            ExitStage(ProgressStage.ValidatingAdrCab);
        }

        /// <summary>
        /// Extract and validate.
        /// </summary>
        private void InstallDriverCab(System.Threading.CancellationToken cancellationToken)
        {
            AbortIfCanceled(cancellationToken, CleanUpWorkingFolder);

            // Extract all
            EnterStage(ProgressStage.ExtractingAdrCab, _driversCabLocalFilePath);
            // Extraction target, and also the folder DriverLibraryInstaller searches for the
            // manifest and the driver files.
            string driversDir = IOPath.Combine(_workingDirectory, "drivers");
            if (!IODirectory.Exists(driversDir))
            {
                Logger.Debug(string.Format("Creating directory [{0}]", driversDir));
                IODirectory.CreateDirectory(driversDir);
            }
            if (!ExtractCab(_driversCabLocalFilePath, driversDir,
                    progress =>
                    {
                        // Cancellation is checked on each extraction progress tick, not only
                        // before and after the extraction.
                        AbortIfCanceled(cancellationToken, CleanUpWorkingFolder);
                        UpdateStage(progress);
                    }))
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    AbortIfCanceled(cancellationToken, CleanUpWorkingFolder);                    
                }
                else
                {
                    AbortWithException(new Exception("Cannot extract drivers."), CleanUpWorkingFolder);
                }
            }
            // Extract completed
            ExitStage(ProgressStage.ExtractingAdrCab);

            AbortIfCanceled(cancellationToken, CleanUpWorkingFolder);

            // Validate reads the manifest from the extracted folder and fills the driver list that
            // InstallAll later walks. A false result carries the message used for the abort.
            _driverLibraryInstaller = new DriverLibraryInstaller(driversDir, _inventory);
            string errorMessage;
            if (!_driverLibraryInstaller.Validate(out errorMessage))
            {
                AbortWithException(new Exception(errorMessage), CleanUpWorkingFolder);
            }

            AbortIfCanceled(cancellationToken, CleanUpWorkingFolder);

            // System restore point
            EnterStage(ProgressStage.CreatingSystemRestore);
            if (!CreateSystemRestore())
            {
                // Just log. Need not to abort the operation.
                Logger.Debug("Cannot create system restore.");
            }
            ExitStage(ProgressStage.CreatingSystemRestore);
            
            AbortIfCanceled(cancellationToken, CleanUpWorkingFolder);
            // Install
            EnterStage(ProgressStage.Applying);

            // The callback runs once per driver after its install attempt, so a cancellation stops
            // installation between drivers, not mid-driver.
            _driverLibraryInstaller.InstallAll(progress =>
            {
                AbortIfCanceled(cancellationToken, CleanUpWorkingFolder);
                // Index is zero-based, so adding one makes the first driver report as 1 of Total.
                UpdateStage(progress.Index + 1, progress.Total, progress.Driver.DeviceDescription);

                // Log
                Logger.ActivityNormal(ApplicationName, string.Format("Advanced Driver Restore Install: {0} ({1})", progress.Driver.ReleaseID, progress.Driver.ReleaseType),
                                      new LogPropertyDictionary
                                                  {
                                                      {"Type", "Install"},
                                                      {"Process", "DPInst"},
                                                      {"ReleaseID", progress.Driver.ReleaseID},
                                                      {"Name", progress.Driver.DeviceDescription},
                                                      {"Version", progress.Driver.VendorVersion},
                                                      {"UpdateType", progress.Driver.ReleaseType},
                                                      {"Category", progress.Driver.Category},
                                                      {"Reboot", progress.InstallResult.IsRebootRequired},
                                                      {"Success", progress.InstallResult.IsCompleted}
                                                  });

                // A second activity entry carries the raw DPInst log text, which is null when
                // DPInst did not run to completion.
                Logger.ActivityNormal(ApplicationName, string.Format("Install Log Information: {0} ({1})", progress.Driver.ReleaseID, progress.Driver.ReleaseType),
                                      new LogPropertyDictionary
                                              {
                                                  {"Type", "Log"},
                                                  {"Data", progress.DPInstLog},
                                              });
            });

            // Install completed
            ExitStage(ProgressStage.Applying);
        }

        /// <summary>
        /// Setup DriverLibrary working folder
        /// </summary>
        private bool SetupWorkingDirectory()
        {
            try
            {
                // The folder is reused between runs. Anything left in it stays until
                // CleanUpWorkingFolder empties it.
                _workingDirectory = IOPath.Combine(ServiceCfg.ApplicationData.TempPath, ADR_SUBFOLDER_NAME);
                if (!IODirectory.Exists(_workingDirectory))
                {
                    Logger.Debug(string.Format("Creating directory [{0}]", _workingDirectory));
                    IODirectory.CreateDirectory(_workingDirectory);
                }

                // Directory.SetCurrentDirectory changes the current directory for the whole
                // process, not just this operation.
                IODirectory.SetCurrentDirectory(_workingDirectory);

                Logger.Debug(string.Format("Working directory [{0}]", IODirectory.GetCurrentDirectory()));

                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                // Every setup failure is logged and reported as false, which Main turns into an
                // abort.
                return false;
            }
        }

        /// <summary>
        /// Download the catalog file from the remote location
        /// </summary>
        private bool GetDriverLibraryCatalogFromTorritixServer(System.Threading.CancellationToken cancellationToken, out DriverLibraryCatalogManifest driverLibraryCatalog)
        {
            // Stays null on every false return, so callers must check the return value before
            // using the catalog.
            driverLibraryCatalog = null;
            try
            {
                string catalogCabFilePath = IOPath.Combine(_workingDirectory, "catalog.cab");
                // The catalog cab is saved as "catalog.cab" in the working folder, overwriting any
                // earlier copy under that name.
                if (!DownloadFile(ApplicationName, new Uri(DEFAULT_DRIVER_PACKAGE_CATALOG_LOCATION), catalogCabFilePath, _proxyInfo, cancellationToken))
                {
                    Logger.Error("Cannot download catalog.");
                    return false;
                }

                // The signature is checked before extraction, so contents of an unsigned cab are
                // never unpacked.
                if (!VerificationProvider.IsTorritixSigned(catalogCabFilePath))
                {
                    Logger.Error("The catalog file is not signed.");
                    return false;
                }

                string catalogXmlFilePath = IOPath.Combine(_workingDirectory, DRIVER_PACKAGE_CATALOG_NAME);
                // The cab is extracted into the working folder itself. Success also requires the
                // catalog XML to exist by its expected name afterwards.
                if (!ExtractCab(catalogCabFilePath, _workingDirectory) || !IOFile.Exists(catalogXmlFilePath))
                {
                    Logger.Error("Cannot extract the catalog.");
                    return false;
                }

                try
                {
                    driverLibraryCatalog = XmlSerialized.LoadFromFile<DriverLibraryCatalogManifest>(catalogXmlFilePath);
                }
                catch (Exception ex)
                {
                    // A catalog that fails to parse is logged only at debug level, and the false
                    // result still makes the caller abort.
                    Logger.Debug(ex.ToString(), ex);
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex.ToString(), ex);
                return false;
            }
        }

        /// <summary>
        /// Empties the working folder but keeps the folder itself. Each file or subfolder that
        /// fails to delete is logged and skipped, so one locked item does not stop the rest.
        /// Subfolders are deleted recursively.
        /// </summary>
        private void CleanUpWorkingFolder()
        {
            Logger.Debug(string.Format("Cleaning up [{0}]...", _workingDirectory));
            var workingFolder = new System.IO.DirectoryInfo(_workingDirectory);
            foreach (var file in workingFolder.GetFiles())
            {
                try
                {
                    Logger.Debug(string.Format("deleting [{0}]", file.FullName));
                    file.Delete();
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }

            foreach (var subfolder in workingFolder.GetDirectories())
            {
                try
                {
                    Logger.Debug(string.Format("deleting [{0}]", subfolder));
                    subfolder.Delete(true);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }
        }
    }
}
