/*
 * Static helpers for update packages: extension methods classify a package by its file version and
 * component type, build its default log path and can overwrite its file with an embedded demo
 * package. Pending installs are kept as one JSON string in service configuration and go through
 * the shared JSON helpers, so adding entries first reads the stored list and then writes the
 * merged list back. Other helpers check that a path stays inside a base folder, delete files with
 * retries, map hash algorithm names and stop work on cancellation.
 */
using Torritix.Obviria.Logger;
using Torritix.Obviria.Logger.ExceptionHandling;
using Torritix.Obviria.ServiceShell.Configuration;
using Torritix.Obviria.ServiceShell.Logger;
using Torritix.Obviria.Update.Custom;
using Torritix.Obviria.Verification;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading;

namespace Torritix.Obviria.Update.Operations.Domain
{
    internal static class Updates
    {
        private static readonly ILog _Logger = LogManager.GetLogger(typeof(Updates));

        /// <summary>
        /// Checks whether or not the given package is a 3.x or 4.x DUP
        /// </summary>
        public static bool Is3XDup(this TorritixUpdatePackageInfo packageInfo)
        {
            // A missing file counts as not 3.x/4.x, so IsLegacyDup reports true for it.
            if (!File.Exists(packageInfo.File))
            {
                return false;
            }

            FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(packageInfo.File);
            return versionInfo.FileMajorPart == 3 ||
                   versionInfo.FileMajorPart == 4;
        }

        /// <summary>
        /// Checks whether or not the given package is legacy DUP
        /// </summary>
        public static bool IsLegacyDup(TorritixUpdatePackageInfo packageInfo)
        {
            return !Is3XDup(packageInfo);
        }

        /// <summary>
        /// Checks if updates requires power adapter
        /// </summary>
        public static bool RequiresPowerAdapter(this TorritixUpdatePackageInfo packageInfo)
        {
            // BIOS and firmware are the only component types that return true, the same set
            // AffectsTpmMeasurements uses.
            if (packageInfo.ComponentType.Equals(ComponentType.Bios)
                || packageInfo.ComponentType.Equals(ComponentType.Firmware))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Checks if an update impacts TPM measurements
        /// </summary>
        public static bool AffectsTpmMeasurements(this TorritixUpdatePackageInfo packageInfo)
        {
            if (packageInfo.ComponentType.Equals(ComponentType.Bios)
               || packageInfo.ComponentType.Equals(ComponentType.Firmware))
                return true;
            else
                return false;
        }


        /// <summary>
        /// Gets default log path for a package
        /// </summary>
        public static string DefaultLogPath(this TorritixUpdatePackageInfo torritixUpdatePackageInfo)
        {
            // Null or empty File gives an empty path rather than a path built from nothing.
            if (string.IsNullOrEmpty(torritixUpdatePackageInfo.File))
            {
                return string.Empty;
            }

            string dupLogBasePath = string.Empty;

            // Because Is3XDup also needs the file to exist, a package whose file is missing takes
            // the else branch and logs under the system drive.
            if (Is3XDup(torritixUpdatePackageInfo) && torritixUpdatePackageInfo.ComponentType != ComponentType.Bios)
            {
                dupLogBasePath = ServiceCfg.ApplicationData.RootPath;
            }
            else
            {
                // Where the platform has no system folder (Mono), the data root stands in for the system drive.
                string systemFolder = Environment.GetFolderPath(Environment.SpecialFolder.System);
                // Path.GetPathRoot keeps only the drive root, so "C:\Windows\System32" becomes
                // "C:\".
                dupLogBasePath = systemFolder.Length > 0 ? Path.GetPathRoot(systemFolder) : (string)ServiceCfg.ApplicationData.RootPath;
            }

            string logFolderPath = Path.Combine(dupLogBasePath, "torritix\\updatepackage\\log");
            string logFileName = Path.ChangeExtension(Path.GetFileName(torritixUpdatePackageInfo.File), ".txt");

            return Path.Combine(logFolderPath, logFileName);
        }

        /// <summary>
        /// Checks if fullPath is within base path.
        /// </summary>
        /// <param name="basePath">Absolute base path.</param>
        /// <param name="fullPath">Absolute full path.</param>
        /// <returns>'True' if fullPath is inside basePath, 'False' if not</returns>
        public static bool CheckPathIsCanonicalize(string basePath, string fullPath)
        {
            if (string.IsNullOrEmpty(basePath) || string.IsNullOrEmpty(fullPath))
            {
                return false;
            }
            // Path.GetFullPath throws on malformed input; the catch turns that into false.
            try
            {
                string fullNormalizedPath = Path.GetFullPath(fullPath);
                // Trailing separators are trimmed so that "C:\data\" and "C:\data" compare the
                // same way.
                string baseNormalizedPath = Path.GetFullPath(basePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

                // Full path is expected to be within base path.
                return fullNormalizedPath.Equals(baseNormalizedPath, StringComparison.OrdinalIgnoreCase)
                    || fullNormalizedPath.StartsWith(baseNormalizedPath + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception ex)
            {
                _Logger.Debug($"Error checking if path is Canonicalize, Exception: {ex.StackTrace}");
                return false;
            }
        }

        /// <summary>
        /// Tries to delete a file retrying thrice
        /// </summary>
        public static void TryDeleteFile(string file)
        {
            // Three attempts run back to back with no delay between them.
            int iterationCount = 3; //maximum number of attempts
            while (iterationCount-- > 0)
            {
                try
                {
                    // When the file is absent, no break happens, so the loop still checks it on
                    // each of the three attempts and then returns quietly.
                    if (File.Exists(file))
                    {
                        File.Delete(file);
                        _Logger.Info(string.Format("Deleted [{0}]", file));
                        break;
                    }
                }
                catch (Exception e)
                {
                    // The count logged is the number of attempts left, so the third failure logs
                    // "retrying[0]" and the method returns without throwing.
                    _Logger.Warn(string.Format("Unable to delete: {0} , retrying[{1}]...", file, iterationCount));
                    _Logger.Error(e.Message);
                }
            }
        }

        public static void AddPendingInstallUpdates(ApplicationInfo applicationInfo, List<TorritixUpdatePackageInfo> pendingUpdates)
        {
            // An empty list writes nothing, so the stored list stays unchanged.
            if (pendingUpdates.Any())
            {
                var updatedPendingList = new PendingInstallUpdatesData(applicationInfo, pendingUpdates.ToList());
                var existingList = GetPendingInstallUpdateList();

                // The new entries come first and the stored ones are appended after them, with no
                // merging of repeated packages.
                if (existingList.PendingInstallUpdates.Any())
                {
                    updatedPendingList.PendingInstallUpdates.AddRange(existingList.PendingInstallUpdates);
                }
                // The whole merged list replaces the stored string in one write.
                ServiceCfg.PendingUpdates.PendingInstallPackages = SerializeJson<PendingInstallUpdatesData>(updatedPendingList);
            }
        }

        public static PendingInstallUpdatesData GetPendingInstallUpdateList()
        {
            var registryEntries = ServiceCfg.PendingUpdates.PendingInstallPackages;

            // A null or empty stored value yields an empty list with a null application, so
            // callers can read PendingInstallUpdates without parsing.
            return string.IsNullOrEmpty(registryEntries)
                ? new PendingInstallUpdatesData(null, new List<TorritixUpdatePackageInfo>())
                : DeserializeJson<PendingInstallUpdatesData>(registryEntries);
        }

        internal static string SerializeJson<T>(object input)
        {
            using (var memoryStream = new MemoryStream())
            {
                // The serializer is built for T while input is typed as object, so input must be a
                // T or a type known to that contract.
                var serializer = new DataContractJsonSerializer(typeof(T));
                serializer.WriteObject(memoryStream, input);
                var json = memoryStream.ToArray();
                // The JSON is returned as UTF-8 text for storage in configuration.
                return System.Text.Encoding.UTF8.GetString(json, 0, json.Length);
            }
        }

        internal static T DeserializeJson<T>(string json)
        {
            using (MemoryStream stream = new MemoryStream(Encoding.Unicode.GetBytes(json)))
            {
                var serializer = new DataContractJsonSerializer(typeof(T));
                return (T)serializer.ReadObject(stream);
            }
        }

        public static bool MakeDemoPackage(this TorritixUpdatePackageInfo package)
        {
            try
            {
                // BIOS and firmware categories use the v2 resource, and every other category uses
                // the v3 resource.
                string demoPackageResourceName = String.Format("Torritix.Obviria.Update.Operations.Dup.{0}",(package.Category == Category.Bios || package.Category == Category.Firmware)? "v2.dup" : "v3.dup");
                _Logger.Debug($"Demo Mode: Overwriting '{package.Name}' package file '{package.File}' with demo DUP file '{demoPackageResourceName}'");
                Assembly currentAssembly = Assembly.GetExecutingAssembly();
                int byteCount = 10240;
                byte[] buffer = new byte[byteCount];
                // If the resource name is not found, the null stream makes BinaryReader throw,
                // which the catch below reports as false.
                using (var reader = new BinaryReader(currentAssembly.GetManifestResourceStream(demoPackageResourceName)))
                using (var memoryStream = new MemoryStream())
                {
                    int bytesRead;
                    // The resource is copied in 10240-byte chunks, and the loop ends on the first
                    // read that returns fewer bytes than the buffer holds.
                    do
                    {
                        bytesRead = reader.Read(buffer, 0, byteCount);
                        if (bytesRead > 0)
                        {
                            memoryStream.Write(buffer, 0, bytesRead);
                        }
                    } while (bytesRead == byteCount);

                    // The package file is overwritten in place with the resource bytes.
                    File.WriteAllBytes(package.File, memoryStream.ToArray());
                }

                // The file just written is checked against a fixed MD5 value for the chosen
                // resource, and a mismatch returns false with the overwritten file left in place.
                if (demoPackageResourceName.Contains("v3.dup"))
                {
                    if (!VerificationProvider.VerifyHash(package.File, "B4013137253C3067E00E75FE3F2B8EAE", HashType.MD5))
                    {
                        _Logger.Error($"Demo Mode: Failed to overwrite package file '{package.File}' with demo DUP file '{demoPackageResourceName}'. Hash check failed.");
                        return false;
                    }
                }
                else
                {
                    if (!VerificationProvider.VerifyHash(package.File, "321B5E0F8C49D76D67C909EB8EE3B79F", HashType.MD5))
                    {
                        _Logger.Error($"Demo Mode: Failed to overwrite package file '{package.File}' with demo DUP file '{demoPackageResourceName}'. Hash check failed.");
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                _Logger.Error($"Demo Mode: Unable to make demo DUP for '{package.Name}'");
                _Logger.Error(ex.StackTrace);
                return false;
            }

            return true;
        }

        public static void AbortIfCanceled(string applicationName, CancellationToken cancellationToken, Action cleanUp = null)
        {
            // The cleanup action runs before the token throws OperationCanceledException, and
            // nothing happens when cancellation has not been requested.
            if(cancellationToken.IsCancellationRequested)
            {
                _Logger.ActivityNormal(applicationName, "Operation Canceled by user.");
                if (cleanUp != null)
                {
                    cleanUp();
                }
                cancellationToken.ThrowIfCancellationRequested();
            }
        }

        /// <summary>
        /// Map the hash type from update to verification 
        /// </summary>
        /// <param name="hashAlgorithmName">Hash Type</param>
        public static HashType MapHash(this HashAlgorithmName hashAlgorithmName)
        {
            // Each named algorithm maps to its counterpart of the same name.
            switch (hashAlgorithmName)
            {
                case HashAlgorithmName.MD5:
                    return HashType.MD5;
                case HashAlgorithmName.SHA1:
                    return HashType.SHA1;
                case HashAlgorithmName.SHA256:
                    return HashType.SHA256;
                case HashAlgorithmName.SHA384:
                    return HashType.SHA384;
                case HashAlgorithmName.SHA512:
                    return HashType.SHA512;
                // Any algorithm value not listed falls back to MD5 instead of throwing.
                default:
                    return HashType.MD5;
            }
        }
    }
}
