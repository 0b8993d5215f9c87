using System;
using System.IO;
using System.Threading;
using Torritix.Obviria.Execution;
using Torritix.Obviria.ServiceShell.Configuration;
using Torritix.Obviria.Update.XmlModels;

namespace Torritix.Obviria.Update.Operations.Domain
{
    /// <summary>
    /// Runs the vendor's inventory collector, which writes the machine's inventory file, and keeps
    /// the collector and the latest inventory file in the inventory folder under the data root.
    /// </summary>
    internal static class InventoryDomain
    {
        private static string InventoryFolder => Path.Combine(ServiceCfg.ApplicationData.RootPath, "Inventory");

        private static string InventoryXmlFile => Path.Combine(InventoryFolder, "Inventory.xml");

        private static string CollectorPath => Path.Combine(InventoryFolder, Path.GetFileName(new Uri(ServiceCfg.Catalog.InventoryCollectorUri).LocalPath));

        /// <summary>
        /// Downloads the inventory collector; the one in place is kept when the download fails.
        /// </summary>
        public static void UpdateInventoryCollector(string applicationName, ProxyInfo proxy, CancellationToken cancellationToken)
        {
            string downloadPath = CollectorPath + ".download";
            if (RemoteFile.Download(applicationName, new Uri(ServiceCfg.Catalog.InventoryCollectorUri), downloadPath, proxy, cancellationToken))
            {
                File.Copy(downloadPath, CollectorPath, true);
                File.Delete(downloadPath);
            }
        }

        /// <summary>
        /// Gets the inventory: from the latest inventory file when asked to and there is one, else
        /// from a new run of the collector.
        /// </summary>
        public static Inventory GetInventory(string applicationName, ProxyInfo proxy, CancellationToken cancellationToken, InventoryScanProgress progress = null, bool useExistingInventory = false)
        {
            string inventoryXmlFile = useExistingInventory && File.Exists(InventoryXmlFile)
                ? InventoryXmlFile
                : GetLatestInventoryXmlFile(applicationName, proxy, cancellationToken, progress);
            return XmlSerialized.LoadFromFile<Inventory>(inventoryXmlFile);
        }

        /// <summary>
        /// Runs the collector (downloaded first when missing) and gets the inventory file it wrote.
        /// </summary>
        public static string GetLatestInventoryXmlFile(string applicationName, ProxyInfo proxy, CancellationToken cancellationToken, InventoryScanProgress progress = null)
        {
            if (!File.Exists(CollectorPath))
            {
                UpdateInventoryCollector(applicationName, proxy, cancellationToken);
            }

            cancellationToken.ThrowIfCancellationRequested();
            progress?.Invoke(1, 0);
            File.Delete(InventoryXmlFile);

            // The collector stand-in describes the machine folder that the service uses.
            Environment.SetEnvironmentVariable("STUBS_MACHINE", Stubs.Machine.Folder);
            IExecutionOperation collector = ExecutionFactory.CreateExecution(CollectorPath, $"\"{InventoryXmlFile}\"");
            collector.Start();
            if (collector.ExitCode != 0 || !File.Exists(InventoryXmlFile))
            {
                throw new Exception($"The inventory collector failed with exit code {collector.ExitCode}");
            }

            progress?.Invoke(1, 1);
            return InventoryXmlFile;
        }

        public static string GetSystemIdFromInventory(string applicationName, ProxyInfo proxy, CancellationToken cancellationToken)
        {
            return GetInventory(applicationName, proxy, cancellationToken).SystemId;
        }

        /// <summary>
        /// Moves the latest inventory file to the archive folder, named by the time.
        /// </summary>
        public static void ArchiveInventoryXmlFile()
        {
            if (File.Exists(InventoryXmlFile))
            {
                string archiveFolder = Path.Combine(InventoryFolder, "Archive");
                Directory.CreateDirectory(archiveFolder);
                File.Move(InventoryXmlFile, Path.Combine(archiveFolder, $"Inventory_{DateTime.Now:yyyyMMddHHmmssfff}.xml"));
            }
        }
    }
}
