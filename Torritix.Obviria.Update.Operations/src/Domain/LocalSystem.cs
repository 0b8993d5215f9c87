namespace Torritix.Obviria.Update.Operations.Domain
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Stubs.Wmi;
    using Torritix.Obviria.FrameworkCore.WMI;

    /// <summary>The state of the machine that decides whether BIOS and firmware updates may run, read through WMI.</summary>
    internal static class LocalSystem
    {
        /// <summary>Gets a value indicating whether the machine runs on AC power: it has no battery, or a battery reports AC (Win32_Battery.BatteryStatus 2).</summary>
        public static bool IsPowerAdapterConnected()
        {
            var batteries = WmiRepository.GetInstances("Win32_Battery");
            return !batteries.Any() || batteries.Any(battery => battery.TryGetValue("BatteryStatus", out object status) && Equals(status, "2"));
        }

        /// <summary>Gets a value indicating whether BitLocker protects any volume.</summary>
        public static bool IsBitLockerEnabled()
        {
            return EncryptableVolume.GetInstances().Cast<EncryptableVolume>().Any(volume => (BitLockerStatus)volume.ProtectionStatus == BitLockerStatus.On);
        }

        /// <summary>Gets a value indicating whether the TPM is enabled and activated.</summary>
        public static bool IsTrustedPlatformModuleUtilized()
        {
            return WmiRepository.GetInstances("Win32_Tpm").Any(tpm => IsTrue(tpm, "IsEnabled_InitialValue") && IsTrue(tpm, "IsActivated_InitialValue"));
        }

        /// <summary>Creates a system restore point.</summary>
        public static bool CreateSystemRestore(string description)
        {
            return SystemRestore.CreateRestorePoint(description);
        }

        private static bool IsTrue(Dictionary<string, object> instance, string name)
        {
            return instance.TryGetValue(name, out object value) && string.Equals(value as string, "true", StringComparison.OrdinalIgnoreCase);
        }
    }
}
