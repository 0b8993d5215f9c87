/*
 * Exercises four WMI-backed services end to end: each test writes a wmi.xml of class instances
 * into its folder, then calls a service's client twice, once with no arguments for every property
 * and once with a list of property names for just those. The class fixture hands out one client
 * per service name, and the constructor fetches them before each test body runs. The assertions
 * fix how raw values become models: codes outside an enum are dropped or left as Unknown, absent
 * or Null='true' properties raise Is…Null flags, CIM datetimes become local DateTime values, and
 * bit masks keep combined flags.
 */
using System;
using System.IO;
using Torritix.Obviria.Tests.Service;
using Torritix.Obviria.WindowsManagement;
using Xunit;

namespace Torritix.Obviria.Tests.WindowsManagement
{
    /// <summary>The four WMI services called through WCF clients as the start hosts them, on a stand-in machine each test describes.</summary>
    public class WindowsManagementTests : TestFolder, IClassFixture<ServiceHostFixture>
    {
        /// <summary>
        /// One client per service; xUnit builds a new class instance for every test, so these are
        /// fetched again each time while the fixture behind them is shared.
        /// </summary>
        private readonly IWin32_BIOS _bios;
        private readonly IWin32_EncryptableVolume _volumes;
        private readonly IWin32_OperatingSystem _system;
        private readonly IWin32_SystemEnclosure _enclosure;

        public WindowsManagementTests(ServiceHostFixture host)
        {
            // Each string must match the service name the fixture registered, and the interface
            // must be the one that service exposes.
            _bios = host.Channel<IWin32_BIOS>("Win32_BIOS");
            _volumes = host.Channel<IWin32_EncryptableVolume>("Win32_EncryptableVolume");
            _system = host.Channel<IWin32_OperatingSystem>("Win32_OperatingSystem");
            _enclosure = host.Channel<IWin32_SystemEnclosure>("Win32_SystemEnclosure");
        }

        /// <summary>
        /// The instance elements are wrapped in a single Wmi root and written to _root; every test
        /// writes this file before its first query, because the answers come from it.
        /// </summary>
        private void Wmi(string instances) => File.WriteAllText(Path.Combine(_root, "wmi.xml"), "<Wmi>" + instances + "</Wmi>");

        [Fact]
        public void BiosServiceReturnsTheMachinesBios()
        {
            // Array properties list one Item per element, and Null='true' marks a property that is
            // present but null, unlike InstallDate, which is simply absent.
            Wmi(@"<Instance Class='Win32_BIOS'>
                <Property Name='Manufacturer'>Torritix Inc.</Property>
                <Property Name='BIOSVersion'><Item>Obviria BIOS 1.4.2</Item><Item>1.4.2</Item></Property>
                <Property Name='BiosCharacteristics'><Item>7</Item><Item>99</Item><Item>9</Item></Property>
                <Property Name='SMBIOSMajorVersion'>3</Property>
                <Property Name='PrimaryBIOS' Null='true'/>
                <Property Name='ReleaseDate'>20240312103000.250000-300</Property></Instance>");

            Win32_BIOSModel bios = _bios.Get();
            Assert.Equal("Torritix Inc.", bios.Manufacturer);
            Assert.Equal(new[] { "Obviria BIOS 1.4.2", "1.4.2" }, bios.BIOSVersion);
            // 99 is no BIOS characteristic: it is dropped, the others kept in order.
            Assert.Equal(new[] { Win32_BIOSModel.BiosCharacteristicsValues.PCISupported, Win32_BIOSModel.BiosCharacteristicsValues.PlugAndPlaySupported }, bios.BiosCharacteristics);
            Assert.Equal(3, bios.SMBIOSMajorVersion);
            Assert.False(bios.IsSMBIOSMajorVersionNull);
            Assert.True(bios.IsPrimaryBIOSNull);
            Assert.True(bios.IsInstallDateNull);
            // The CIM datetime 20240312103000.250000-300 reads as 10:30:00, 250000 microseconds
            // (250 ms), with an offset of -300 minutes (-5 h); the model holds it as local time,
            // hence the comparison through LocalDateTime.
            Assert.Equal(new DateTimeOffset(2024, 3, 12, 10, 30, 0, 250, TimeSpan.FromHours(-5)).LocalDateTime, bios.ReleaseDate);

            Win32_BIOSModel selected = _bios.Get(new[] { "Manufacturer", "SMBIOSMajorVersion" });
            Assert.Equal("Torritix Inc.", selected.Manufacturer);
            Assert.Equal(3, selected.SMBIOSMajorVersion);
            Assert.Null(selected.BIOSVersion);
            Assert.Null(selected.BiosCharacteristics);
            // InstallDate is absent in both queries, yet only the full query flags it as null: a
            // property left out of the selection keeps its flag unset.
            Assert.False(selected.IsInstallDateNull);
        }

        [Fact]
        public void EncryptableVolumeServiceReturnsEveryVolume()
        {
            Wmi(@"<Instance Class='Win32_EncryptableVolume'>
                <Property Name='DriveLetter'>C:</Property><Property Name='ProtectionStatus'>1</Property>
                <Property Name='VolumeType'>0</Property></Instance>
                <Instance Class='Win32_EncryptableVolume'>
                <Property Name='DriveLetter'>D:</Property><Property Name='VolumeType'>7</Property></Instance>
                <Instance Class='Win32_EncryptableVolume'><Property Name='DriveLetter'>E:</Property></Instance>");

            Win32_EncryptableVolumeModel[] volumes = _volumes.Get();
            Assert.Equal(3, volumes.Length);
            Assert.Equal("C:", volumes[0].DriveLetter);
            Assert.Equal(1u, volumes[0].ProtectionStatus);
            Assert.Equal(Win32_EncryptableVolumeModel.VolumeTypeValues.OperatingSystemVolume, volumes[0].VolumeType);
            // 7 is no volume type, and E: has none: the model keeps Unknown.
            Assert.Equal(Win32_EncryptableVolumeModel.VolumeTypeValues.Unknown, volumes[1].VolumeType);
            // For E: the null flag is raised as well, so a missing value can be told apart from a
            // read value that maps to Unknown.
            Assert.True(volumes[2].VolumeType == Win32_EncryptableVolumeModel.VolumeTypeValues.Unknown && volumes[2].IsVolumeTypeNull);
            Assert.True(volumes[1].IsProtectionStatusNull);

            // The selection's order need not follow the XML; results still come back in instance
            // order, C: first.
            Win32_EncryptableVolumeModel[] selected = _volumes.Get(new[] { "VolumeType", "ProtectionStatus" });
            Assert.Equal(1u, selected[0].ProtectionStatus);
            Assert.Equal(Win32_EncryptableVolumeModel.VolumeTypeValues.OperatingSystemVolume, selected[0].VolumeType);
            Assert.Null(selected[0].DriveLetter);
            // D: has no ProtectionStatus, and because that property is selected, its null flag is
            // still raised.
            Assert.True(selected[1].IsProtectionStatusNull);
        }

        [Fact]
        public void OperatingSystemServiceReturnsTheMachinesSystem()
        {
            Wmi(@"<Instance Class='Win32_OperatingSystem'>
                <Property Name='Caption'>Microsoft Windows 11 Pro</Property>
                <Property Name='OSType'>18</Property>
                <Property Name='ProductType'>1</Property>
                <Property Name='SuiteMask'>272</Property>
                <Property Name='OSProductSuite'>272</Property>
                <Property Name='TotalVisibleMemorySize'>17179869184</Property>
                <Property Name='MUILanguages'><Item>en-US</Item><Item>de-DE</Item></Property>
                <Property Name='LastBootUpTime'>20260101080000.000000+060</Property></Instance>");

            Win32_OperatingSystemModel system = _system.Get();
            Assert.Equal("Microsoft Windows 11 Pro", system.Caption);
            Assert.Equal(Win32_OperatingSystemModel.OSTypeValues.WINNT, system.OSType);
            Assert.Equal(Win32_OperatingSystemModel.ProductTypeValues.WorkStation, system.ProductType);
            // 17179869184 is 16 × 2^30, beyond uint.MaxValue, so this property has to be read as a
            // 64-bit value.
            Assert.Equal(17179869184ul, system.TotalVisibleMemorySize);
            Assert.Equal(new[] { "en-US", "de-DE" }, system.MUILanguages);
            // The offset +060 is +60 minutes, so 08:00 local on the machine is 07:00 UTC.
            Assert.Equal(new DateTimeOffset(2026, 1, 1, 7, 0, 0, TimeSpan.Zero).LocalDateTime, system.LastBootUpTime);
            Assert.True(system.IsCurrentTimeZoneNull);
            // The suites are bit masks: a combination of named bits is kept.
            var suites = (Win32_OperatingSystemModel.SuiteMaskValues.TerminalServices | Win32_OperatingSystemModel.SuiteMaskValues.SingleUser,
                Win32_OperatingSystemModel.OSProductSuiteValues.TerminalServices | Win32_OperatingSystemModel.OSProductSuiteValues.TerminalServicesSingleSession);
            // 272 is 16 + 256, and each of these bits has a name in both enums, so the flags are
            // ORed together rather than dropped as an unknown code.
            Assert.Equal(suites, (system.SuiteMask, system.OSProductSuite));

            Win32_OperatingSystemModel selected = _system.Get(new[] { "Caption", "SuiteMask", "OSProductSuite" });
            Assert.Equal(suites, (selected.SuiteMask, selected.OSProductSuite));
            Assert.Equal("Microsoft Windows 11 Pro", selected.Caption);
            // OSType was not selected, so it keeps the enum default Unknown instead of the stored
            // 18.
            Assert.Equal(Win32_OperatingSystemModel.OSTypeValues.Unknown, selected.OSType);
            Assert.Null(selected.MUILanguages);
        }

        [Fact]
        public void SystemEnclosureServiceReturnsTheMachinesEnclosure()
        {
            Wmi(@"<Instance Class='Win32_SystemEnclosure'>
                <Property Name='SerialNumber'>OBV0742SN1</Property>
                <Property Name='ChassisTypes'><Item>10</Item><Item>99</Item></Property>
                <Property Name='SecurityStatus'>3</Property>
                <Property Name='Height'>1.5</Property></Instance>");

            Win32_SystemEnclosureModel enclosure = _enclosure.Get();
            Assert.Equal("OBV0742SN1", enclosure.SerialNumber);
            // 10 maps to Notebook, while 99 has no chassis type and is dropped, leaving one
            // element.
            Assert.Equal(new[] { Win32_SystemEnclosureModel.ChassisTypesValues.Notebook }, enclosure.ChassisTypes);
            // The stored 3 maps to None, not to the enum's default.
            Assert.Equal(Win32_SystemEnclosureModel.SecurityStatusValues.None, enclosure.SecurityStatus);
            Assert.Equal(1.5f, enclosure.Height);
            Assert.True(enclosure.IsSecurityBreachNull);
            // An absent SecurityBreach yields NoValue along with the raised null flag.
            Assert.Equal(Win32_SystemEnclosureModel.SecurityBreachValues.NoValue, enclosure.SecurityBreach);

            Win32_SystemEnclosureModel selected = _enclosure.Get(new[] { "ChassisTypes" });
            Assert.Equal(new[] { Win32_SystemEnclosureModel.ChassisTypesValues.Notebook }, selected.ChassisTypes);
            Assert.Null(selected.SerialNumber);
        }

        [Fact]
        public void NoInstanceGivesTheEmptyModels()
        {
            // The only instance is of Win32_Battery, so none of the four services finds a matching
            // class.
            Wmi("<Instance Class='Win32_Battery'><Property Name='BatteryStatus'>2</Property></Instance>");

            Assert.Null(_bios.Get().Manufacturer);
            // A selection on an empty result still gives an empty array, not null.
            Assert.Empty(_volumes.Get(new[] { "DriveLetter" }));
            Assert.Null(_system.Get().Caption);
            Win32_SystemEnclosureModel enclosure = _enclosure.Get();
            Assert.Null(enclosure.ChassisTypes);
            // With no instance at all, no property is read, so no null flag is raised, unlike the
            // absent SecurityBreach above, which raised it.
            Assert.False(enclosure.IsSecurityBreachNull);
        }
    }
}
