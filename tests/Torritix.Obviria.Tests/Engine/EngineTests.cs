/*
 * Drives the catalog engine end to end: each test publishes or writes catalogs, index files,
 * precedence lists or driver manifests into its own folder, then checks what the engine offers for
 * the test inventory. App, InventoryFile, _root and the catalog builders are inherited from
 * TestFolder. PDK updates flow from GetPdkUpdates, which picks applicable components for a date,
 * to MapToTorritixUpdateComponentInfos, which turns them into packages against the catalog's base
 * location; plug-in updates come through two PluginManager instances instead. Settings written
 * through SettingsStore and ServiceCfg are set before the config or call they affect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Torritix.Obviria.Configuration;
using Torritix.Obviria.ServiceShell.Configuration;
using Torritix.Obviria.Update;
using Torritix.Obviria.Update.Operations;
using Torritix.Obviria.Update.Operations.Domain;
using Torritix.Obviria.Update.Operations.Domain.Models;
using Torritix.Obviria.Update.Plugin;
using Torritix.Obviria.Update.XmlModels;
using Torritix.Obviria.Update.XmlModels.ADR;
using Xunit;

namespace Torritix.Obviria.Tests.Engine
{
    /// <summary>The catalog engine on catalogs, inventories and plug-ins that each test writes to its own folder.</summary>
    public class EngineTests : TestFolder
    {
        /// <summary>
        /// No own catalog (null) and the test inventory; passing ignoreCustomLists true shows which
        /// updates the precedence lists had removed.
        /// </summary>
        private LegacyDcuConfig PdkConfig(bool ignoreCustomLists = false) =>
            ApplicabilityConfig.GetPdkUpdateConfig(App, null, new LegacyDcuConfigParameters(InventoryFile, null, "", ignoreCustomLists));

        /// <summary>
        /// Without a date it uses now, so tests whose catalog dates matter pass a fixed one to keep
        /// the install-delay arithmetic repeatable.
        /// </summary>
        private static List<TorritixUpdatePackageInfo> Packages(LegacyDcuConfig config, DateTime? testDate = null) =>
            Applicability.MapToTorritixUpdateComponentInfos(Applicability.GetPdkUpdates(config, testDate ?? DateTime.Now), config.BaseLocationUri);

        [Fact]
        public void CheckForUpdatesOffersNewerVersionsOfThisSystemsInstalledDevicesWithWhatTheyRequire()
        {
            Publish("PdkCatalogUri", "Catalog.cab", Catalog(
                Component(1, "22.200.0.1", Dev("108431"), inner: Requires(9)) +
                Component(2, "6.0.9225.1", Dev("104523")) +
                Component(3, "1.3.0", Dev("159")) +
                Component(4, "7.0", Dev("104523"), system: "0B00") +
                Component(5, "2.0", Dev("999")) +
                Component(6, "30.0.101.2111", "<Device VendorId='8086' DeviceId='9a49'/>", "ComponentType='Driver'"),
                Component(9, "1.0", "", "Applicability='Catalog'", Requires(8)) + Component(8, "1.0", "", "Applicability='Catalog'")));

            // The inventory comes from the collector, which reports the stand-in machine's inventory.xml.
            string inventoryFile = InventoryDomain.GetLatestInventoryXmlFile(App, null, CancellationToken.None);
            // Built from the collected file rather than InventoryFile, so it is the collector's
            // output that decides the offers.
            LegacyDcuConfig config = ApplicabilityConfig.GetPdkUpdateConfig(App, null, new LegacyDcuConfigParameters(inventoryFile, null, "", false));
            List<TorritixUpdatePackageInfo> packages = Packages(config);

            // Newer for an installed device (by component id or PCI ids) and the requirements; not the equal, older,
            // other system's or absent device's versions.
            Assert.Equal(new[] { "R1", "R6", "R8", "R9" }, ReleaseIds(packages));
            TorritixUpdatePackageInfo wlan = packages.Single(p => p.ReleaseId == "R1"), r9 = packages.Single(p => p.ReleaseId == "R9"), r8 = packages.Single(p => p.ReleaseId == "R8");
            Assert.Equal(new Uri("http://127.0.0.1/catalog/pkgs/u1.exe"), wlan.DownloadUri);
            Assert.Equal("u1.exe", wlan.File);
            Assert.Equal("108431", wlan.ComponentIdMatchingInventory);
            Assert.Equal("22.190.0.4", wlan.InventoryVersion);
            // R6 matches by PCI ids with DeviceId '9a49', while the black-list test matches '9A49'
            // against the same inventory, so the comparison ignores case.
            Assert.Equal(ComponentType.Driver, packages.Single(p => p.ReleaseId == "R6").ComponentType);
            // The chain R1 requires R9, which requires R8, is recorded both ways, and R8's Roots
            // names R1, the top package that pulls it in, not its direct parent R9.
            Assert.Equal(new[] { r9.Identifier }, wlan.Dependencies.Requires);
            Assert.Equal(new[] { wlan.Identifier }, r9.Dependencies.RequiredBy);
            Assert.Equal(new[] { r9.Identifier }, r8.Dependencies.RequiredBy);
            Assert.Equal(new[] { wlan.Identifier }, r8.Dependencies.Roots);
            // HasDependency means the package requires something and IsDependency that something
            // requires it: R1 only the first, R9 both, and R8 requires nothing.
            Assert.True(wlan.HasDependency && !wlan.IsDependency && r9.HasDependency && r9.IsDependency && !r8.HasDependency);

            // Archiving moves the file: the original is gone and the archive folder holds exactly
            // one file.
            InventoryDomain.ArchiveInventoryXmlFile();
            Assert.False(File.Exists(inventoryFile));
            Assert.Single(Directory.GetFiles(Path.Combine(_root, "Inventory", "Archive")));
        }

        [Fact]
        public void IndexCatalogTellsTheSystemsOfTheVendorsPdkCatalogAndAnotherCatalogFileIsCustom()
        {
            // The host is the same in both settings, so the file name is what makes the second one
            // custom.
            SettingsStore.Set("Catalog", "PdkCatalogUri", "http://127.0.0.1/catalog/Catalog.cab");
            Assert.False(CatalogDomain.IsCatalogRegistrySettingCustom);
            SettingsStore.Set("Catalog", "PdkCatalogUri", "http://127.0.0.1/catalog/Other.cab");
            Assert.True(CatalogDomain.IsCatalogRegistrySettingCustom);

            // Two entries, CatalogIsv.cab for 0B00 and Catalog.cab for 0A7B and 0A7C; the lookup
            // returns the Catalog.cab entry's systems.
            Publish("IndexCatalogUri", "CatalogIndex.xml", "<CatalogIndex><Catalogs><CatalogIndexEntry FileName='CatalogIsv.cab'><SystemIds><SystemId>0B00</SystemId></SystemIds></CatalogIndexEntry>" +
                "<CatalogIndexEntry FileName='Catalog.cab'><SystemIds><SystemId>0A7B</SystemId><SystemId>0A7C</SystemId></SystemIds></CatalogIndexEntry></Catalogs></CatalogIndex>");
            // Returns a local file path, which the test later overwrites to change what the lookup
            // reads.
            string index = CatalogDomain.GetIndexCatalog(App, null, CancellationToken.None);
            Assert.Equal(new[] { "0A7B", "0A7C" }, CatalogDomain.GetCatalogInformationFromIndexCatalog(index, App, null, CancellationToken.None, isIndexCatalogIn5Format: false).SystemIds);

            // With the Catalog.cab entry gone, the lookup gives null rather than the remaining
            // entry.
            File.WriteAllText(index, "<CatalogIndex><Catalogs><CatalogIndexEntry FileName='CatalogIsv.cab'/></Catalogs></CatalogIndex>");
            Assert.Null(CatalogDomain.GetCatalogInformationFromIndexCatalog(index, App, null, CancellationToken.None, false));
        }

        [Fact]
        public async Task PluginInTheLocalPluginFolderReportsItsUpdateUntilInstalled()
        {
            // The test names none of the plug-in's types, so the plug-in is loaded from the folder, beside its firmware.
            AddDockPlugin();
            var global = new PluginManager(PluginGroup.Global);
            var local = new PluginManager(PluginGroup.Local);
            // Not awaited, as the operations start the loads; the plug-in list waits for them.
            _ = global.LoadAsync(CancellationToken.None);
            _ = local.LoadAsync(CancellationToken.None);

            // The out dictionary is overwritten by the second call and never checked; only the
            // returned packages are.
            TorritixUpdatePackageInfo package = Assert.Single(Applicability.GetPluginUpdates(global, local, App, null, CancellationToken.None, out Dictionary<Guid, ComponentRequestInfo> requests));
            PluginHood hood = Assert.Single(local.PluginHoodList);
            // The package records which plug-in offered it, through the hood's UniqueID, and keeps
            // the identifier the plug-in gave.
            Assert.Equal(hood.Plugin.UniqueID, package.PluginId);
            Assert.Equal(new Guid("5d0f4c2e-6b1a-4f43-9a57-2a4d1c9e8b10"), package.Identifier);

            // Writing 1.1.0 to dock.txt stops the update, so GetPluginUpdates asks the plug-in
            // again on each call instead of reusing its first answer.
            File.WriteAllText(Path.Combine(_root, "dock.txt"), "1.1.0");
            Assert.Empty(Applicability.GetPluginUpdates(global, local, App, null, CancellationToken.None, out requests));
            await local.UnloadAsync();
            Assert.Empty(local.PluginHoodList);
        }

        [Fact]
        public void BlackListAndInstallDelayNarrowTheUpdates()
        {
            // Against testDate 2024-03-10 with a 7-day delay, R1, R6 and R9 are 9 days old, R3 2
            // days and R2 1 day; the .xml name shows an unpacked catalog is read as well as a
            // .cab.
            Publish("PdkCatalogUri", "Catalog.xml", Catalog(
                Component(1, "23.0", Dev("108431"), inner: Requires(9), date: "2024-03-01") +
                Component(2, "1.5.0", Dev("159"), date: "2024-03-09") +
                Component(3, "7.0", Dev("104523"), date: "2024-03-08") +
                Component(6, "31.0", "<Device VendorId='8086' DeviceId='9A49' SubDeviceId='0A7B'/>", date: "2024-03-01"),
                Component(9, "1.0", "", "Applicability='Catalog'", date: "2024-03-01")));
            // Green-lists R2 and black-lists R6 and R9.
            Publish("PrecedenceCatalogUri", "PrecedenceCatalog.xml", Precedence(green: Listed(2), black: Listed(6, 9)));
            ServiceCfg.Settings.InstallDelayInDays = 7;
            var testDate = new DateTime(2024, 3, 10);

            // Black-listed updates go, also from the trees; updates younger than the delay wait unless green-listed.
            List<TorritixUpdatePackageInfo> packages = Packages(PdkConfig(), testDate);
            // R1 passes the delay at 9 days and R2 at 1 day only by the green list; R3 waits; R6
            // and R9 are black-listed, and R9 also leaves R1's Requires, so no package points at a
            // withheld one.
            Assert.Equal(new[] { "R1", "R2" }, ReleaseIds(packages));
            Assert.Empty(packages.Single(p => p.ReleaseId == "R1").Dependencies.Requires);

            // Ignoring the lists brings back R6 and R9, while R2, one day old, still passes and R3
            // still waits; on 2024-03-17 R3 is 9 days old and passes too.
            Assert.Equal(new[] { "R1", "R2", "R6", "R9" }, ReleaseIds(Packages(PdkConfig(ignoreCustomLists: true), testDate)));
            Assert.Equal(new[] { "R1", "R2", "R3", "R6", "R9" }, ReleaseIds(Packages(PdkConfig(ignoreCustomLists: true), testDate.AddDays(7))));

        }

        [Fact]
        public void ClientsOwnCatalogIsReadFromItsPathAndOneWithoutComponentsIsRefused()
        {
            // A plain file path given as a Uri is read in place, with nothing published.
            string catalog = Path.Combine(_root, "own.xml");
            File.WriteAllText(catalog, Catalog(Component(1, "23.0", Dev("108431"))));
            LegacyDcuConfig config = ApplicabilityConfig.GetPdkUpdateConfig(App, null, new LegacyDcuConfigParameters(InventoryFile, new Uri(catalog), "", false));
            Assert.Equal(new[] { "R1" }, ReleaseIds(Packages(config)));

            // The config still names the same file and GetPdkUpdates reads it again, so it sees
            // the emptied catalog and refuses it.
            File.WriteAllText(catalog, Catalog(""));
            Assert.Throws<ArgumentOutOfRangeException>(() => Applicability.GetPdkUpdates(config));
        }

        [Fact]
        public void CacheServesTheSameSettingsUntilItExpiresOrIsCleared()
        {
            var cache = new ApplicabilityCache(CacheCatalogType.Pdk);
            ApplicabilityCacheConfig Config(int delay, params string[] catalogs) =>
                new ApplicabilityCacheConfig { CatalogsPath = catalogs, LegacyDcuConfig = new LegacyDcuConfig { InstallDelayInDays = delay } };
            var data = new ApplicabilityCacheData(new List<TorritixUpdatePackageInfo>(), null, null, null);

            // A new cache counts as empty, so the first lookup always rebuilds.
            Assert.True(cache.IsEmptyExpiredOrDirty(Config(0, "a")));
            // A null package list is refused and nothing is stored, as the IsEmpty check shows.
            Assert.Throws<ArgumentNullException>(() => cache.SetData(Config(0, "a"), new ApplicabilityCacheData(null, null, null, new List<IsvDevice>())));
            Assert.True(cache.IsEmpty());
            cache.SetData(Config(0, "a", "b"), data);
            // The same delay and the same catalog paths in the same order match; another delay, or
            // the order b, a, makes the cache dirty.
            Assert.False(cache.IsEmptyExpiredOrDirty(Config(0, "a", "b")));
            Assert.Same(data, cache.GetData());
            Assert.True(cache.IsEmptyExpiredOrDirty(Config(1, "a", "b")));
            Assert.True(cache.IsEmptyExpiredOrDirty(Config(0, "b", "a")));

            // A timeout of 0 makes data expire as soon as it is set.
            SettingsStore.Set("Applicability", "CacheTimeoutPeriod", 0);
            cache.SetData(Config(0, "a"), data);
            Assert.True(cache.IsEmptyExpiredOrDirty(Config(0, "a")));
            cache.ClearCache();
            Assert.Null(cache.GetData());
            // The Isv cache refuses the data the Pdk cache took, here with no catalog paths and
            // the fourth part, the IsvDevice list, null.
            Assert.Throws<ArgumentNullException>(() => new ApplicabilityCache(CacheCatalogType.Isv).SetData(Config(0), data));
        }

        [Fact]
        public void DriverPackageAndDriversAreChosenForTheSystem()
        {
            string catalogFile = Path.Combine(_root, "DriverPackCatalog.xml"), manifestFile = Path.Combine(_root, "Manifest.xml");
            File.WriteAllText(catalogFile, "<DriverLibraryCatalogManifest BaseLocation='127.0.0.1/drivers'><DriverPackages>" +
                "<DriverPackage Path='0B00.cab' ReleaseID='D1'><SupportedSystems><SystemId>0B00</SystemId></SupportedSystems></DriverPackage>" +
                "<DriverPackage Path='0A7B.cab' ReleaseID='D2' Size='42'><SupportedSystems><SystemId>0A7A</SystemId><SystemId>0A7B</SystemId></SupportedSystems></DriverPackage>" +
                "</DriverPackages></DriverLibraryCatalogManifest>");
            File.WriteAllText(manifestFile, "<DriverLibraryManifest Timestamp='2024-03-01T10:00:00'><Models><Model>Obviria 7420</Model></Models><DriverReleases>" +
                "<ReleaseDriverInfo ReleaseID='W1' Path='wlan'><SupportedDevices><Device VendorId='8086' DeviceId='9A49' SubVendorId='AB12'/></SupportedDevices></ReleaseDriverInfo>" +
                "<ReleaseDriverInfo ReleaseID='X1' Path='absent'><SupportedDevices>" + Dev("999") + "</SupportedDevices></ReleaseDriverInfo></DriverReleases></DriverLibraryManifest>");
            var inventory = XmlSerialized.LoadFromFile<Inventory>(InventoryFile);

            // The inventory's system is among 0A7A and 0A7B, so D2 is chosen over D1 (0B00), and
            // its Size attribute is read as a long.
            DriverPackage package = XmlSerialized.LoadFromFile<DriverLibraryCatalogManifest>(catalogFile).GetDriverPackageBySystem(inventory);
            Assert.Equal("D2", package.ReleaseID);
            Assert.Equal(42L, package.Size);
            var manifest = XmlSerialized.LoadFromFile<DriverLibraryManifest>(manifestFile);
            // Only W1 matches an installed device (8086/9A49 with SubVendor AB12); X1's device 999
            // is absent. The model must also be in the manifest's Models list, so another model
            // gets nothing.
            ReleaseDriverInfo driver = Assert.Single(manifest.GetDriverReleases(_root, inventory, "Obviria 7420"));
            // DriverFilePath joins the given folder with the release's Path attribute.
            Assert.Equal(Path.Combine(_root, "wlan"), driver.DriverFilePath);
            Assert.Empty(manifest.GetDriverReleases(_root, inventory, "Obviria 5000"));

            // A system in no package's list gives null, not an exception.
            inventory.SystemId = "0C00";
            Assert.Null(XmlSerialized.LoadFromFile<DriverLibraryCatalogManifest>(catalogFile).GetDriverPackageBySystem(inventory));
        }
    }
}
