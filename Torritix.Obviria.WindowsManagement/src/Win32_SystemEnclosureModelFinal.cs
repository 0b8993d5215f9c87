/*
 * Builds the serializable enclosure model from a WMI SystemEnclosure instance, either copying
 * every property or only the properties the caller names. Both constructors first reset the two
 * security enums and then read the source one property at a time. Each read is guarded, so a
 * failure is logged through the shared static logger and the next property is still read. Enum
 * values and enum arrays are checked by their integer value against the model's own enum types,
 * and anything the model does not define is logged and left out. The class uses the contract name
 * Win32_SystemEnclosureModel instead of its own class name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Torritix.Obviria.Logger;
using Torritix.Obviria.FrameworkCore.WMI;
using Torritix.Obviria.ServiceShell.Configuration;
using System.Runtime.Serialization;



namespace Torritix.Obviria.WindowsManagement
{
    /// <summary>
    /// Every data field comes from Win32_SystemEnclosureModel; the only members added here are the
    /// static logger and the two constructors, which fill the inherited properties from a
    /// SystemEnclosure source.
    /// </summary>
    [Serializable]
    [DataContract(Name = @"Win32_SystemEnclosureModel")]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    internal class Win32_SystemEnclosureModelFinal : Win32_SystemEnclosureModel
    {
        /// <summary>
        /// Static and readonly, so one logger keyed to this type serves every instance and both
        /// constructors. Every entry either names the failing property as
        /// Win32_SystemEnclosureModel.&lt;Property&gt; with the exception, or starts with "Invalid
        /// value:" for a rejected enum value.
        /// </summary>
        private static readonly ILog _Logger = LogManager.GetLogger(typeof(Win32_SystemEnclosureModelFinal));

        /// <summary>
        /// A null source does not throw out of this constructor. Every read below, the enum casts
        /// included, sits in its own try, so each one fails with a NullReferenceException that is
        /// logged under its property name, and the result holds only the two NoValue enums and
        /// default values.
        /// </summary>
        public Win32_SystemEnclosureModelFinal(SystemEnclosure source)
        {
            // Set outside any try and before any reading, so SecurityBreach and SecurityStatus
            // hold NoValue whenever the checked copies further down reject a value or throw.
            this.SecurityBreach = SecurityBreachValues.NoValue;
            this.SecurityStatus = SecurityStatusValues.NoValue;
            // Every field gets its own try block so a single property that throws while being read
            // from the source is logged under its model name and the remaining fields are still
            // copied. The object is therefore always built, possibly with some fields left at
            // their defaults.
            try { this.AudibleAlarm = source.AudibleAlarm; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.AudibleAlarm", ex);}
            // Reference values such as this string are assigned as the source returns them, so a
            // null from the source stays null in the model.
            try { this.BreachDescription = source.BreachDescription; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.BreachDescription", ex);}
            try { this.CableManagementStrategy = source.CableManagementStrategy; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.CableManagementStrategy", ex);}
            try { this.Caption = source.Caption; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.Caption", ex);}
            // Each chassis type is checked by its integer value against the model's own enum,
            // since the source enum and the model enum are separate types. Undefined entries are
            // logged and dropped rather than failing the whole field, so the model array can be
            // shorter than the source one: a source of three entries with one undefined gives an
            // array of two. If the source collection itself is null, the foreach throws and the
            // outer catch logs it, which leaves ChassisTypes unset.
            try { List<Win32_SystemEnclosureModel.ChassisTypesValues> chassisTypes = new List<Win32_SystemEnclosureModel.ChassisTypesValues>(); foreach(SystemEnclosure.ChassisTypesValues chassisType in source.ChassisTypes) { if (Enum.IsDefined(typeof(Win32_SystemEnclosureModel.ChassisTypesValues), (int)chassisType)) { chassisTypes.Add((Win32_SystemEnclosureModel.ChassisTypesValues)chassisType); } else { _Logger.Error(@"Invalid value: Win32_SystemEnclosureModel.ChassisTypes [" + chassisType + @"]"); } } this.ChassisTypes = chassisTypes.ToArray(); }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.ChassisTypes", ex);}
            try { this.CreationClassName = source.CreationClassName; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.CreationClassName", ex);}
            try { this.CurrentRequiredOrProduced = source.CurrentRequiredOrProduced; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.CurrentRequiredOrProduced", ex);}
            // Depth, like every value that has an Is...Null flag, is assigned here without looking
            // at that flag, so the flag copied in the block below is what tells a consumer whether
            // Depth holds a real value.
            try { this.Depth = source.Depth; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.Depth", ex);}
            try { this.Description = source.Description; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.Description", ex);}
            try { this.HeatGeneration = source.HeatGeneration; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.HeatGeneration", ex);}
            try { this.Height = source.Height; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.Height", ex);}
            try { this.HotSwappable = source.HotSwappable; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.HotSwappable", ex);}
            try { this.InstallDate = source.InstallDate; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.InstallDate", ex);}
            // In this constructor the Is...Null flags are copied as fields of their own, next to
            // the values they describe, so a consumer can tell a missing source value from a real
            // zero or false.
            try { this.IsAudibleAlarmNull = source.IsAudibleAlarmNull; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.IsAudibleAlarmNull", ex);}
            // Unlike in the selective constructor, each flag here has its own try, separate from
            // its value's try, so a flag can still be copied when its value's read failed, and the
            // other way round.
            try { this.IsCurrentRequiredOrProducedNull = source.IsCurrentRequiredOrProducedNull; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.IsCurrentRequiredOrProducedNull", ex);}
            try { this.IsDepthNull = source.IsDepthNull; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.IsDepthNull", ex);}
            try { this.IsHeatGenerationNull = source.IsHeatGenerationNull; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.IsHeatGenerationNull", ex);}
            try { this.IsHeightNull = source.IsHeightNull; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.IsHeightNull", ex);}
            try { this.IsHotSwappableNull = source.IsHotSwappableNull; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.IsHotSwappableNull", ex);}
            try { this.IsInstallDateNull = source.IsInstallDateNull; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.IsInstallDateNull", ex);}
            try { this.IsLockPresentNull = source.IsLockPresentNull; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.IsLockPresentNull", ex);}
            try { this.IsNumberOfPowerCordsNull = source.IsNumberOfPowerCordsNull; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.IsNumberOfPowerCordsNull", ex);}
            try { this.IsPoweredOnNull = source.IsPoweredOnNull; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.IsPoweredOnNull", ex);}
            try { this.IsRemovableNull = source.IsRemovableNull; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.IsRemovableNull", ex);}
            try { this.IsReplaceableNull = source.IsReplaceableNull; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.IsReplaceableNull", ex);}
            try { this.IsSecurityBreachNull = source.IsSecurityBreachNull; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.IsSecurityBreachNull", ex);}
            try { this.IsSecurityStatusNull = source.IsSecurityStatusNull; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.IsSecurityStatusNull", ex);}
            try { this.IsVisibleAlarmNull = source.IsVisibleAlarmNull; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.IsVisibleAlarmNull", ex);}
            try { this.IsWeightNull = source.IsWeightNull; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.IsWeightNull", ex);}
            try { this.IsWidthNull = source.IsWidthNull; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.IsWidthNull", ex);}
            // The order of these assignments does not change the result, because no line reads a
            // field this constructor has already set; it only decides the order of the log
            // entries.
            try { this.LockPresent = source.LockPresent; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.LockPresent", ex);}
            try { this.ManagementClassName = source.ManagementClassName; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.ManagementClassName", ex);}
            try { this.Manufacturer = source.Manufacturer; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.Manufacturer", ex);}
            try { this.Model = source.Model; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.Model", ex);}
            try { this.Name = source.Name; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.Name", ex);}
            try { this.NumberOfPowerCords = source.NumberOfPowerCords; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.NumberOfPowerCords", ex);}
            try { this.OriginatingNamespace = source.OriginatingNamespace; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.OriginatingNamespace", ex);}
            try { this.OtherIdentifyingInfo = source.OtherIdentifyingInfo; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.OtherIdentifyingInfo", ex);}
            try { this.PartNumber = source.PartNumber; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.PartNumber", ex);}
            try { this.PoweredOn = source.PoweredOn; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.PoweredOn", ex);}
            try { this.Removable = source.Removable; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.Removable", ex);}
            try { this.Replaceable = source.Replaceable; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.Replaceable", ex);}
            // Only a value that the model enum defines is copied; any other value is logged with
            // its number and SecurityBreach keeps the zero set above. The same rule applies to
            // SecurityStatus on the next line.
            try { if (Enum.IsDefined(typeof(Win32_SystemEnclosureModel.SecurityBreachValues), (int)source.SecurityBreach)) { this.SecurityBreach = (Win32_SystemEnclosureModel.SecurityBreachValues)source.SecurityBreach; } else { _Logger.Error(@"Invalid value: Win32_SystemEnclosureModel.SecurityBreach [" + source.SecurityBreach + @"]"); } }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.SecurityBreach", ex);}
            // IsSecurityStatusNull was copied earlier in its own try, so it keeps the source's
            // flag even when this line rejects the value and leaves NoValue.
            try { if (Enum.IsDefined(typeof(Win32_SystemEnclosureModel.SecurityStatusValues), (int)source.SecurityStatus)) { this.SecurityStatus = (Win32_SystemEnclosureModel.SecurityStatusValues)source.SecurityStatus; } else { _Logger.Error(@"Invalid value: Win32_SystemEnclosureModel.SecurityStatus [" + source.SecurityStatus + @"]"); } }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.SecurityStatus", ex);}
            // Unlike ChassisTypes and ServicePhilosophy, this array and TypeDescriptions are
            // assigned as returned, with no check on their elements.
            try { this.SerialNumber = source.SerialNumber; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.SerialNumber", ex);}
            try { this.ServiceDescriptions = source.ServiceDescriptions; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.ServiceDescriptions", ex);}
            // Same filtering as ChassisTypes: undefined service philosophy entries are logged one
            // by one and left out of the array.
            try { List<Win32_SystemEnclosureModel.ServicePhilosophyValues> servicePhilosophies = new List<Win32_SystemEnclosureModel.ServicePhilosophyValues>(); foreach(SystemEnclosure.ServicePhilosophyValues servicePhilosophy in source.ServicePhilosophy) { if (Enum.IsDefined(typeof(Win32_SystemEnclosureModel.ServicePhilosophyValues), (int)servicePhilosophy)) { servicePhilosophies.Add((Win32_SystemEnclosureModel.ServicePhilosophyValues)servicePhilosophy); } else { _Logger.Error(@"Invalid value: Win32_SystemEnclosureModel.ServicePhilosophy [" + servicePhilosophy + @"]"); } } this.ServicePhilosophy = servicePhilosophies.ToArray(); }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.ServicePhilosophy", ex);}
            try { this.SKU = source.SKU; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.SKU", ex);}
            try { this.SMBIOSAssetTag = source.SMBIOSAssetTag; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.SMBIOSAssetTag", ex);}
            try { this.Status = source.Status; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.Status", ex);}
            try { this.Tag = source.Tag; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.Tag", ex);}
            try { this.TypeDescriptions = source.TypeDescriptions; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.TypeDescriptions", ex);}
            try { this.Version = source.Version; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.Version", ex);}
            try { this.VisibleAlarm = source.VisibleAlarm; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.VisibleAlarm", ex);}
            try { this.Weight = source.Weight; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.Weight", ex);}
            // Width is the last read; the constructor then returns with whatever subset of fields
            // succeeded, and the log entries are the only sign of which ones failed.
            try { this.Width = source.Width; }catch(Exception ex){_Logger.Error(@"Win32_SystemEnclosureModel.Width", ex);}
        }

        /// <summary>
        /// In the selective constructor each requested field is copied on its own, so one bad field
        /// does not stop the rest; the catch logs it under the requested name and the loop moves
        /// on. Names are matched case-sensitively, and a name with no case here, such as
        /// "IsDepthNull", is skipped without any log. A null selectedProperties throws before the
        /// loop, and an empty array leaves every field at its default apart from the two enums set
        /// above.
        /// </summary>
        public Win32_SystemEnclosureModelFinal(SystemEnclosure source, string[] selectedProperties)
        {
            // Both enum fields start at zero before any copying, so a source value that is out of
            // range, or a read that throws, leaves zero in place and never a stale or half-copied
            // value.
            this.SecurityBreach = SecurityBreachValues.NoValue;
            // NoValue also remains when SecurityStatus is never requested, so an absent name and a
            // rejected value look the same in the model. Only IsSecurityStatusNull tells them
            // apart, because it is set just when the name is requested.
            this.SecurityStatus = SecurityStatusValues.NoValue;
            // Names are handled in array order and duplicates are not removed. A name given twice
            // reads the source twice, the last read wins, and an invalid enum value is logged once
            // for each occurrence.
            foreach (string selectedProperty in selectedProperties)
            {
                // The try sits inside the loop, so an exception abandons only the current name's
                // case, and the loop goes on with the next name.
                try
                {
                    // Flags have no case names of their own: IsDepthNull, for example, is filled
                    // only when "Depth" is requested. The local lists declared in the ChassisTypes
                    // and ServicePhilosophy sections share this switch block's scope, so a new
                    // case must not reuse their names.
                    switch (selectedProperty)
                    {
                        // For nullable fields the Is...Null flag is copied before the value, and
                        // both sit in the same try, so if reading the value throws, the flag is
                        // already set while the value keeps its default.
                        case @"AudibleAlarm":
                            this.IsAudibleAlarmNull = source.IsAudibleAlarmNull;
                            this.AudibleAlarm = source.AudibleAlarm;
                            break;
                        case @"BreachDescription":
                            this.BreachDescription = source.BreachDescription;
                            break;
                        case @"CableManagementStrategy":
                            this.CableManagementStrategy = source.CableManagementStrategy;
                            break;
                        case @"Caption":
                            this.Caption = source.Caption;
                            break;
                        case @"ChassisTypes":
                            // If reading source.ChassisTypes throws or the collection is null, the
                            // loop's catch logs Win32_SystemEnclosureModel.ChassisTypes, the same
                            // text as the full constructor, and ChassisTypes stays unset. An
                            // undefined entry is logged by the source enum's member name when it
                            // has one and otherwise as a number, since string concatenation calls
                            // the enum's ToString.
                            List<Win32_SystemEnclosureModel.ChassisTypesValues> chassisTypes = new List<Win32_SystemEnclosureModel.ChassisTypesValues>(); foreach(SystemEnclosure.ChassisTypesValues chassisType in source.ChassisTypes) { if (Enum.IsDefined(typeof(Win32_SystemEnclosureModel.ChassisTypesValues), (int)chassisType)) { chassisTypes.Add((Win32_SystemEnclosureModel.ChassisTypesValues)chassisType); } else { _Logger.Error(@"Invalid value: Win32_SystemEnclosureModel.ChassisTypes [" + chassisType + @"]"); } } this.ChassisTypes = chassisTypes.ToArray();
                            break;
                        case @"CreationClassName":
                            this.CreationClassName = source.CreationClassName;
                            break;
                        case @"CurrentRequiredOrProduced":
                            this.IsCurrentRequiredOrProducedNull = source.IsCurrentRequiredOrProducedNull;
                            this.CurrentRequiredOrProduced = source.CurrentRequiredOrProduced;
                            break;
                        case @"Depth":
                            this.IsDepthNull = source.IsDepthNull;
                            this.Depth = source.Depth;
                            break;
                        case @"Description":
                            this.Description = source.Description;
                            break;
                        case @"HeatGeneration":
                            this.IsHeatGenerationNull = source.IsHeatGenerationNull;
                            this.HeatGeneration = source.HeatGeneration;
                            break;
                        case @"Height":
                            this.IsHeightNull = source.IsHeightNull;
                            this.Height = source.Height;
                            break;
                        case @"HotSwappable":
                            this.IsHotSwappableNull = source.IsHotSwappableNull;
                            this.HotSwappable = source.HotSwappable;
                            break;
                        case @"InstallDate":
                            this.IsInstallDateNull = source.IsInstallDateNull;
                            this.InstallDate = source.InstallDate;
                            break;
                        case @"LockPresent":
                            this.IsLockPresentNull = source.IsLockPresentNull;
                            this.LockPresent = source.LockPresent;
                            break;
                        case @"ManagementClassName":
                            this.ManagementClassName = source.ManagementClassName;
                            break;
                        case @"Manufacturer":
                            this.Manufacturer = source.Manufacturer;
                            break;
                        case @"Model":
                            this.Model = source.Model;
                            break;
                        case @"Name":
                            // A plain string such as Name takes a single read with no flag, so a
                            // failure here leaves only Name at its default.
                            this.Name = source.Name;
                            break;
                        case @"NumberOfPowerCords":
                            this.IsNumberOfPowerCordsNull = source.IsNumberOfPowerCordsNull;
                            this.NumberOfPowerCords = source.NumberOfPowerCords;
                            break;
                        case @"OriginatingNamespace":
                            this.OriginatingNamespace = source.OriginatingNamespace;
                            break;
                        case @"OtherIdentifyingInfo":
                            this.OtherIdentifyingInfo = source.OtherIdentifyingInfo;
                            break;
                        case @"PartNumber":
                            this.PartNumber = source.PartNumber;
                            break;
                        case @"PoweredOn":
                            this.IsPoweredOnNull = source.IsPoweredOnNull;
                            this.PoweredOn = source.PoweredOn;
                            break;
                        case @"Removable":
                            this.IsRemovableNull = source.IsRemovableNull;
                            this.Removable = source.Removable;
                            break;
                        case @"Replaceable":
                            this.IsReplaceableNull = source.IsReplaceableNull;
                            this.Replaceable = source.Replaceable;
                            break;
                        case @"SecurityBreach":
                            // The null flag is copied even if the value that follows is rejected
                            // as undefined, so the flag may say a value exists while the field
                            // still holds zero.
                            this.IsSecurityBreachNull = source.IsSecurityBreachNull;
                            // source.SecurityBreach is read twice on either path: once for the
                            // IsDefined check, then again either for the assignment or for the log
                            // text when the value is rejected.
                            if (Enum.IsDefined(typeof(Win32_SystemEnclosureModel.SecurityBreachValues), (int)source.SecurityBreach)) { this.SecurityBreach = (Win32_SystemEnclosureModel.SecurityBreachValues)source.SecurityBreach; } else { _Logger.Error(@"Invalid value: Win32_SystemEnclosureModel.SecurityBreach [" + source.SecurityBreach + @"]"); }
                            break;
                        case @"SecurityStatus":
                            this.IsSecurityStatusNull = source.IsSecurityStatusNull;
                            // Because the check goes through int, any source member whose number
                            // the model enum defines is accepted, even if the two enums use
                            // different member names for that number.
                            if (Enum.IsDefined(typeof(Win32_SystemEnclosureModel.SecurityStatusValues), (int)source.SecurityStatus)) { this.SecurityStatus = (Win32_SystemEnclosureModel.SecurityStatusValues)source.SecurityStatus; } else { _Logger.Error(@"Invalid value: Win32_SystemEnclosureModel.SecurityStatus [" + source.SecurityStatus + @"]"); }
                            break;
                        case @"SerialNumber":
                            this.SerialNumber = source.SerialNumber;
                            break;
                        case @"ServiceDescriptions":
                            this.ServiceDescriptions = source.ServiceDescriptions;
                            break;
                        case @"ServicePhilosophy":
                            // When the source array holds only undefined entries,
                            // ServicePhilosophy becomes an empty array rather than null, because
                            // ToArray runs after the loop whatever the loop kept.
                            List<Win32_SystemEnclosureModel.ServicePhilosophyValues> servicePhilosophies = new List<Win32_SystemEnclosureModel.ServicePhilosophyValues>(); foreach(SystemEnclosure.ServicePhilosophyValues servicePhilosophy in source.ServicePhilosophy) { if (Enum.IsDefined(typeof(Win32_SystemEnclosureModel.ServicePhilosophyValues), (int)servicePhilosophy)) { servicePhilosophies.Add((Win32_SystemEnclosureModel.ServicePhilosophyValues)servicePhilosophy); } else { _Logger.Error(@"Invalid value: Win32_SystemEnclosureModel.ServicePhilosophy [" + servicePhilosophy + @"]"); } } this.ServicePhilosophy = servicePhilosophies.ToArray();
                            break;
                        case @"SKU":
                            this.SKU = source.SKU;
                            break;
                        case @"SMBIOSAssetTag":
                            this.SMBIOSAssetTag = source.SMBIOSAssetTag;
                            break;
                        case @"Status":
                            this.Status = source.Status;
                            break;
                        case @"Tag":
                            this.Tag = source.Tag;
                            break;
                        case @"TypeDescriptions":
                            this.TypeDescriptions = source.TypeDescriptions;
                            break;
                        case @"Version":
                            this.Version = source.Version;
                            break;
                        case @"VisibleAlarm":
                            this.IsVisibleAlarmNull = source.IsVisibleAlarmNull;
                            this.VisibleAlarm = source.VisibleAlarm;
                            break;
                        case @"Weight":
                            this.IsWeightNull = source.IsWeightNull;
                            this.Weight = source.Weight;
                            break;
                        // A null entry in selectedProperties also matches no case, because a
                        // switch on a null string takes no branch, so it is passed over in the
                        // same way as an unknown name.
                        case @"Width":
                            this.IsWidthNull = source.IsWidthNull;
                            this.Width = source.Width;
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // The log text is built from the requested name, so it names the field that
                    // failed in the same way the full constructor does.
                    _Logger.Error("Win32_SystemEnclosureModel." + selectedProperty, ex);
                }
            }
        }
    }
}
