/*
 * Holds one snapshot of Win32_SystemEnclosure for DataContractSerializer, in the same shape as the
 * BIOS and operating-system models: value-typed properties each have an Is...Null flag, and
 * strings and arrays use null for no value. The enums name WMI's numeric codes and are written by
 * member name, so only numbers with a member can be written. The wire names are the property
 * names, so renaming a property changes the element it is written to, while the fixed contract
 * name lets the class itself be renamed.
 */
using System;
using System.Runtime.Serialization;

namespace Torritix.Obviria.WindowsManagement
{
    /// <summary>
    /// The system enclosure (the chassis), as the WMI class Win32_SystemEnclosure describes it. An
    /// Is...Null flag is true when WMI holds no value for its property, which then keeps its default.
    /// </summary>
    [DataContract(Name = "Win32_SystemEnclosureModel")]
    [Serializable]
    public class Win32_SystemEnclosureModel
    {
        /// <summary>
        /// There is no zero member, and 25 to 29 have none either, so an element of 0 or 25-29 has
        /// no name to serialize; Unknown is 2 here, not 0 as in the other enums.
        /// </summary>
        public enum ChassisTypesValues
        {
            Other = 1, Unknown = 2, Desktop = 3, LowProfileDesktop = 4, PizzaBox = 5, MiniTower = 6, Tower = 7,
            Portable = 8, Laptop = 9, Notebook = 10, HandHeld = 11, DockingStation = 12, AllInOne = 13,
            SubNotebook = 14, SpaceSaving = 15, LunchBox = 16, MainSystemChassis = 17, ExpansionChassis = 18,
            SubChassis = 19, BusExpansionChassis = 20, PeripheralChassis = 21, StorageChassis = 22,
            RackMountChassis = 23, SealedCasePC = 24, Tablet = 30, Convertible = 31, Detachable = 32,
        }

        /// <summary>
        /// Unknown is 0, so a zeroed element reads as Unknown.
        /// </summary>
        public enum ServicePhilosophyValues
        {
            Unknown = 0, Other = 1, ServiceFromTop = 2, ServiceFromFront = 3, ServiceFromBack = 4,
            ServiceFromSide = 5, SlidingTrays = 6, RemovableSides = 7, Moveable = 8,
        }

        /// <summary>By WMI's numbers; NoValue (zero, no WMI value) is what the model holds until one is copied.</summary>
        public enum SecurityBreachValues
        {
            NoValue = 0, Other = 1, Unknown = 2, NoBreach = 3, BreachAttempted = 4, BreachSuccessful = 5,
        }

        /// <summary>By WMI's numbers; NoValue (zero, no WMI value) is what the model holds until one is copied.</summary>
        public enum SecurityStatusValues
        {
            NoValue = 0, Other = 1, Unknown = 2, None = 3, ExternalInterfaceLockedOut = 4, ExternalInterfaceEnabled = 5,
        }

        /// <summary>
        /// false is also the default, so IsAudibleAlarmNull tells no alarm from no value; the same
        /// holds for every bool below.
        /// </summary>
        [DataMember] public bool AudibleAlarm { get; set; }
        [DataMember] public string BreachDescription { get; set; }
        [DataMember] public string CableManagementStrategy { get; set; }
        [DataMember] public string Caption { get; set; }
        /// <summary>
        /// An enclosure can report several chassis types, so this is an array, one element per type
        /// WMI lists.
        /// </summary>
        [DataMember] public ChassisTypesValues[] ChassisTypes { get; set; }
        [DataMember] public string CreationClassName { get; set; }
        /// <summary>
        /// Signed, as WMI gives it; 0 is both a value and the default, so
        /// IsCurrentRequiredOrProducedNull decides.
        /// </summary>
        [DataMember] public short CurrentRequiredOrProduced { get; set; }
        /// <summary>
        /// The four dimensions are float and 0 may be a real size or no value; a volume from Depth,
        /// Height and Width is only meaningful when all three flags are false.
        /// </summary>
        [DataMember] public float Depth { get; set; }
        [DataMember] public string Description { get; set; }
        [DataMember] public ushort HeatGeneration { get; set; }
        [DataMember] public float Height { get; set; }
        [DataMember] public bool HotSwappable { get; set; }
        [DataMember] public DateTime InstallDate { get; set; }
        [DataMember] public bool LockPresent { get; set; }
        [DataMember] public string ManagementClassName { get; set; }
        [DataMember] public string Manufacturer { get; set; }
        [DataMember] public string Model { get; set; }
        [DataMember] public string Name { get; set; }
        /// <summary>
        /// A byte, so counts above 255 cannot be held.
        /// </summary>
        [DataMember] public byte NumberOfPowerCords { get; set; }
        [DataMember] public string OriginatingNamespace { get; set; }
        [DataMember] public string OtherIdentifyingInfo { get; set; }
        [DataMember] public string PartNumber { get; set; }
        [DataMember] public bool PoweredOn { get; set; }
        [DataMember] public bool Removable { get; set; }
        [DataMember] public bool Replaceable { get; set; }
        /// <summary>
        /// The two security properties each have both a NoValue member and an Is...Null flag; both
        /// mark that WMI gave nothing.
        /// </summary>
        [DataMember] public SecurityBreachValues SecurityBreach { get; set; }
        [DataMember] public SecurityStatusValues SecurityStatus { get; set; }
        [DataMember] public string SerialNumber { get; set; }
        /// <summary>
        /// ServiceDescriptions and ServicePhilosophy are separate arrays and nothing here ties
        /// their lengths or positions together.
        /// </summary>
        [DataMember] public string[] ServiceDescriptions { get; set; }
        [DataMember] public ServicePhilosophyValues[] ServicePhilosophy { get; set; }
        [DataMember] public string SKU { get; set; }
        [DataMember] public string SMBIOSAssetTag { get; set; }
        [DataMember] public string Status { get; set; }
        [DataMember] public string Tag { get; set; }
        [DataMember] public string[] TypeDescriptions { get; set; }
        [DataMember] public string Version { get; set; }
        [DataMember] public bool VisibleAlarm { get; set; }
        [DataMember] public float Weight { get; set; }
        [DataMember] public float Width { get; set; }
        /// <summary>
        /// Each flag belongs to the property named inside it; the object keeps no link between
        /// them, so the filling code must set both together.
        /// </summary>
        [DataMember] public bool IsAudibleAlarmNull { get; set; }
        [DataMember] public bool IsCurrentRequiredOrProducedNull { get; set; }
        [DataMember] public bool IsDepthNull { get; set; }
        [DataMember] public bool IsHeatGenerationNull { get; set; }
        [DataMember] public bool IsHeightNull { get; set; }
        [DataMember] public bool IsHotSwappableNull { get; set; }
        [DataMember] public bool IsInstallDateNull { get; set; }
        [DataMember] public bool IsLockPresentNull { get; set; }
        [DataMember] public bool IsNumberOfPowerCordsNull { get; set; }
        [DataMember] public bool IsPoweredOnNull { get; set; }
        [DataMember] public bool IsRemovableNull { get; set; }
        [DataMember] public bool IsReplaceableNull { get; set; }
        [DataMember] public bool IsSecurityBreachNull { get; set; }
        [DataMember] public bool IsSecurityStatusNull { get; set; }
        [DataMember] public bool IsVisibleAlarmNull { get; set; }
        [DataMember] public bool IsWeightNull { get; set; }
        [DataMember] public bool IsWidthNull { get; set; }
    }
}
