using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Torritix.Obviria.Configuration;
using Torritix.Obviria.Execution;
using Torritix.Obviria.Logger;
using Torritix.Obviria.ServiceShell.Configuration;
using Torritix.Obviria.Update;
using Torritix.Obviria.Update.Operations.Domain;

namespace Torritix.Obviria.Tests
{
    /// <summary>
    /// A test's own folder: the data root with its settings file, the stand-in machine with its inventory, and the
    /// vendor site where the test publishes catalogs; the catalog and package entries it writes.
    /// </summary>
    public abstract class TestFolder : IDisposable
    {
        protected const string App = "Torritix Update";
        protected static readonly ApplicationInfo Client = new ApplicationInfo(App, "1.0");
        private const string MachineInventory = @"<Inventory SystemId='0A7B'><Devices>
            <Device Name='Wireless LAN Adapter' ComponentId='108431' Version='22.190.0.4'/>
            <Device Name='High Definition Audio' ComponentId='104523' Version='6.0.9225.1'/>
            <Device Name='Graphics' VendorId='8086' DeviceId='9A49' SubVendorId='AB12' SubDeviceId='0A7B' Version='30.0.101.1340'/>
            <Device Name='System BIOS' ComponentId='159' Version='1.4.2'/></Devices></Inventory>";

        protected readonly string _root = Path.Combine(Path.GetTempPath(), "test-" + Guid.NewGuid().ToString("N"));
        private readonly string _machine = Environment.GetEnvironmentVariable("STUBS_MACHINE");
        private readonly string _currentDirectory = Directory.GetCurrentDirectory();

        protected TestFolder()
        {
            Directory.CreateDirectory(_root);
            SettingsStore.Load(Path.Combine(_root, "settings.xml"));
            SettingsStore.Set("ApplicationData", "RootPath", _root);
            ServiceCfg.Settings.InstallDelayInDays = 0;
            // Every catalog address points into the test's vendor folder, empty until a test publishes a catalog.
            foreach (string setting in new[] { "PdkCatalogUri", "IsvCatalogUri", "IndexCatalogUri", "PrecedenceCatalogUri" })
            {
                SettingsStore.Set("Catalog", setting, new Uri(Path.Combine(Vendor, setting)).AbsoluteUri);
            }

            Environment.SetEnvironmentVariable("STUBS_MACHINE", _root);
            File.WriteAllText(InventoryFile, MachineInventory);
            File.Copy(Path.Combine(BinFolder, "machine", "wmi.xml"), Path.Combine(_root, "wmi.xml"));
            SettingsStore.Set("Catalog", "InventoryCollectorUri", new Uri(Path.Combine(BinFolder, "InventoryCollector.exe")).AbsoluteUri);

            // The applicability caches live as long as the service does; each test starts without them.
            ApplicabilityCachesManager.GetCacheInstance(CacheCatalogType.Pdk).ClearCache();
            ApplicabilityCachesManager.GetCacheInstance(CacheCatalogType.Isv).ClearCache();
        }

        public virtual void Dispose()
        {
            Environment.SetEnvironmentVariable("STUBS_MACHINE", _machine);
            Directory.SetCurrentDirectory(_currentDirectory);
            Directory.Delete(_root, true);
        }

        protected static string ServiceLog => File.ReadAllText(LogManager.ServiceLogFile);

        protected static string[] EnteredStages(string log) => Regex.Matches(log, @"Enter stage \[(\w+)\]").Cast<Match>().Select(match => match.Groups[1].Value).ToArray();

        protected static string[] Codes(IEnumerable<UpdateComponentApplyResult> results) => results.Select(result => $"{result.UpdateComponent.ReleaseId} {result.Code}").ToArray();

        protected static IEnumerable<string> ReleaseIds(IEnumerable<TorritixUpdatePackageInfo> packages) => packages.Select(package => package.ReleaseId).OrderBy(id => id);

        protected string InventoryFile => Path.Combine(_root, "inventory.xml");

        protected string Vendor => Path.Combine(_root, "vendor");

        protected static string BinFolder => Path.GetDirectoryName(new Uri(typeof(TestFolder).Assembly.CodeBase).LocalPath);

        /// <summary>A port of 127.0.0.1 that nothing listens on.</summary>
        internal static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        protected static string Id(int n) => $"00000000-0000-0000-0000-{n:D12}";

        protected static string Dev(string componentId) => $"<Device ComponentId='{componentId}'/>";

        protected static string Requires(params int[] ns) => $"<Requires>{string.Concat(ns.Select(n => $"<Identifier>{Id(n)}</Identifier>"))}</Requires>";

        protected static string Component(int n, string version, string device, string attributes = "", string inner = "", string system = "0A7B", string date = "2024-03-01") =>
            $"<SoftwareComponent Identifier='{Id(n)}' ReleaseId='R{n}' Name='Update {n}' VendorVersion='{version}' ReleaseDate='{date}' ManifestPath='pkgs/u{n}.exe' {attributes}>" +
            $"<SupportedSystems><SystemId>{system}</SystemId></SupportedSystems><SupportedDevices>{device}</SupportedDevices>{inner}</SoftwareComponent>";

        protected static string Catalog(string components, string prerequisites = "", string baseLocation = "http://127.0.0.1/catalog/") =>
            $"<DupCatalogManifest BaseLocation='{baseLocation}'><SoftwareComponents>{components}</SoftwareComponents>" +
            $"<Prerequisites><SoftwareComponents>{prerequisites}</SoftwareComponents></Prerequisites></DupCatalogManifest>";

        protected static string Precedence(string green = "", string black = "", string hidden = "") =>
            $"<PresedenceCatalog><GreenList><PriorityUpdates>{green}</PriorityUpdates></GreenList><BlackList><DemotedUpdates>{black}</DemotedUpdates></BlackList>" +
            $"<HiddenList><MandatoryUpdates>{hidden}</MandatoryUpdates></HiddenList></PresedenceCatalog>";

        protected static string Listed(params int[] ids) => string.Concat(ids.Select(n => $"<SoftwareComponent Identifier='{Id(n)}'/>"));

        /// <summary>
        /// Puts the sample plug-in, beside its dock firmware, in the local plug-in folder. The folder lies beside the tests,
        /// the same for all: a process loads a plug-in assembly once, and the plug-in finds its firmware beside that file.
        /// </summary>
        protected static void AddDockPlugin()
        {
            string folder = Directory.CreateDirectory(Path.Combine(BinFolder, "LocalPlugins")).FullName;
            if (!File.Exists(Path.Combine(folder, "SamplePlugin.dll")))
            {
                File.Copy(Path.Combine(BinFolder, "SamplePlugin.dll"), Path.Combine(folder, "SamplePlugin.dll"));
                File.WriteAllText(Path.Combine(folder, "DockFirmware.bin"), "firmware");
            }

            SettingsStore.Set("Plugin", "LocalPluginPath", folder);
        }

        /// <summary>Puts a catalog on the test's vendor site (a .cab holds the .xml of its name) and points the setting at it.</summary>
        protected void Publish(string setting, string fileName, string xml)
        {
            string path = Path.Combine(Directory.CreateDirectory(Vendor).FullName, fileName);
            File.WriteAllText(Path.ChangeExtension(path, ".xml"), xml);
            if (path.EndsWith(".cab"))
            {
                ExecutionFactory.CreateExecution("gcab", $"-c -n \"{path}\" \"{Path.ChangeExtension(path, ".xml")}\"").Start();
            }

            SettingsStore.Set("Catalog", setting, new Uri(path).AbsoluteUri);
        }

        protected string PackagesBase => new Uri(Vendor + "/").AbsoluteUri;

        protected static string Hash(string file, string algorithm = "SHA256")
        {
            using (var hash = System.Security.Cryptography.HashAlgorithm.Create(algorithm))
            using (FileStream stream = File.OpenRead(file))
            {
                return BitConverter.ToString(hash.ComputeHash(stream)).Replace("-", string.Empty);
            }
        }

        /// <summary>Lists the file in the stand-in machine's trusted.txt as signed by the vendor.</summary>
        protected void Trust(string file) => File.AppendAllText(Path.Combine(_root, "trusted.txt"), $"{Hash(file)} Torritix\n");

        /// <summary>
        /// Puts update package n on the vendor site: the DUP stand-in as pkgs/u{n}.exe with bytes of its own, signed unless
        /// told, exiting with exitCode on this machine. Its catalog entry, with the file's size and SHA-256 unless told,
        /// applies to the device when one is given, else to the system.
        /// </summary>
        protected string Package(int n, int exitCode = 0, string attributes = "", string inner = "", string device = "", bool signed = true, int sizeError = 0, string hash = null)
        {
            string file = Path.Combine(Directory.CreateDirectory(Path.Combine(Vendor, "pkgs")).FullName, $"u{n}.exe");
            File.WriteAllBytes(file, File.ReadAllBytes(Path.Combine(BinFolder, "Dup.exe")).Concat(BitConverter.GetBytes(n)).ToArray());
            if (signed)
            {
                Trust(file);
            }

            File.AppendAllText(Path.Combine(_root, "dups.txt"), $"u{n}.exe {exitCode}\n");
            string applicability = device == "" ? "Applicability='Catalog'" : "";
            return Component(n, device == "" ? "1.0" : "99.0", device,
                $"{applicability} Size='{new FileInfo(file).Length + sizeError}' HashValue='{hash ?? Hash(file)}' HashAlgorithm='Sha256' {attributes}", inner);
        }

        protected void PublishPackages(string components, string prerequisites = "") =>
            Publish("PdkCatalogUri", "Catalog.cab", Catalog(components, prerequisites, PackagesBase));
    }
}
