/*
 * Wraps the WMI class Win32_SystemEnclosure from ROOT\CIMV2 in the pattern shared by the other WMI
 * wrappers. GetInstances builds instances through the base helper with a factory for one property
 * dictionary. Properties read through the base Get, and value-typed properties have Is...Null
 * flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Torritix.Obviria.FrameworkCore.WMI
{
    /// <summary>The WMI class Win32_SystemEnclosure: the machine's chassis.</summary>
    public class SystemEnclosure : WmiObject
    {
        private const string ClassName = "Win32_SystemEnclosure";

        /// <summary>
        /// The constructor is private; GetInstances is the only source of instances.
        /// </summary>
        private SystemEnclosure(IDictionary<string, object> properties)
            : base(ClassName, @"ROOT\CIMV2", properties)
        {
        }

        /// <summary>WMI's numbers for the chassis types; the model's enum names them.</summary>
        public enum ChassisTypesValues
        {
        }

        /// <summary>WMI's numbers for the ways the enclosure is serviced; the model's enum names them.</summary>
        public enum ServicePhilosophyValues
        {
        }

        /// <summary>
        /// Returns a non-generic IEnumerable, so each item needs a cast to SystemEnclosure.
        /// </summary>
        public static IEnumerable GetInstances() => GetInstances(ClassName, properties => new SystemEnclosure(properties));

        /// <summary>
        /// Get is given only a type; which value it returns follows the calling property's name, so
        /// renaming a property changes what it reads.
        /// </summary>
        public bool AudibleAlarm => Get<bool>();
        public string BreachDescription => Get<string>();
        public string CableManagementStrategy => Get<string>();
        public string Caption => Get<string>();
        /// <summary>
        /// ChassisTypes and ServicePhilosophy are arrays of this class's own enums and, like other
        /// arrays, have no null flag.
        /// </summary>
        public ChassisTypesValues[] ChassisTypes => Get<ChassisTypesValues[]>();
        public string CreationClassName => Get<string>();
        /// <summary>
        /// A signed short, paired with IsCurrentRequiredOrProducedNull.
        /// </summary>
        public short CurrentRequiredOrProduced => Get<short>();
        /// <summary>
        /// The physical sizes Depth, Height, Weight and Width are floats, each with its own flag.
        /// </summary>
        public float Depth => Get<float>();
        public string Description => Get<string>();
        public ushort HeatGeneration => Get<ushort>();
        public float Height => Get<float>();
        public bool HotSwappable => Get<bool>();
        /// <summary>
        /// InstallDate is a DateTime; read it only when IsInstallDateNull is false.
        /// </summary>
        public DateTime InstallDate => Get<DateTime>();
        public bool LockPresent => Get<bool>();
        public string Manufacturer => Get<string>();
        public string Model => Get<string>();
        public string Name => Get<string>();
        public byte NumberOfPowerCords => Get<byte>();
        public string OtherIdentifyingInfo => Get<string>();
        public string PartNumber => Get<string>();
        public bool PoweredOn => Get<bool>();
        public bool Removable => Get<bool>();
        public bool Replaceable => Get<bool>();
        /// <summary>
        /// SecurityBreach and SecurityStatus are raw ushort numbers, not enums.
        /// </summary>
        public ushort SecurityBreach => Get<ushort>();
        public ushort SecurityStatus => Get<ushort>();
        public string SerialNumber => Get<string>();
        public string[] ServiceDescriptions => Get<string[]>();
        public ServicePhilosophyValues[] ServicePhilosophy => Get<ServicePhilosophyValues[]>();
        public string SKU => Get<string>();
        public string SMBIOSAssetTag => Get<string>();
        public string Status => Get<string>();
        public string Tag => Get<string>();
        public string[] TypeDescriptions => Get<string[]>();
        public string Version => Get<string>();
        public bool VisibleAlarm => Get<bool>();
        public float Weight => Get<float>();
        public float Width => Get<float>();
        /// <summary>
        /// Each flag matches the value-typed property of the same name, e.g. IsWeightNull with
        /// Weight; string and array properties have none.
        /// </summary>
        public bool IsAudibleAlarmNull => IsNull();
        public bool IsCurrentRequiredOrProducedNull => IsNull();
        public bool IsDepthNull => IsNull();
        public bool IsHeatGenerationNull => IsNull();
        public bool IsHeightNull => IsNull();
        public bool IsHotSwappableNull => IsNull();
        public bool IsInstallDateNull => IsNull();
        public bool IsLockPresentNull => IsNull();
        public bool IsNumberOfPowerCordsNull => IsNull();
        public bool IsPoweredOnNull => IsNull();
        public bool IsRemovableNull => IsNull();
        public bool IsReplaceableNull => IsNull();
        public bool IsSecurityBreachNull => IsNull();
        public bool IsSecurityStatusNull => IsNull();
        public bool IsVisibleAlarmNull => IsNull();
        public bool IsWeightNull => IsNull();
        public bool IsWidthNull => IsNull();
    }
}
