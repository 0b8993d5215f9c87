/*
 * Builds a BIOS data model from a BIOS source object by copying its properties across, one
 * try/catch per property, so a failure on one property is logged and the rest still copy. One
 * constructor copies every property. The other copies only the property names it is given, and
 * brings each value's IsXxxNull flag along with it. Both filter BiosCharacteristics against the
 * model's own enum, logging and dropping any value it does not define. Every failure goes to one
 * shared static logger under a "Win32_BIOSModel.<property>" tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Torritix.Obviria.FrameworkCore.WMI;
using Torritix.Obviria.Logger;
using Torritix.Obviria.WindowsManagement;


namespace Torritix.Obviria.WindowsManagement
{
	#region OBVIRIA_INTERNAL_USE_ONLY_Win32_BIOS Class

	/// <summary>
	/// Data set class for Win32_BIOSModel
	/// </summary>
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
	[System.Runtime.Serialization.DataContractAttribute(Name = "Win32_BIOSModel")]
	[Serializable]
	internal class Win32_BIOSModelFinal : Win32_BIOSModel
	{
		/// <summary>
		/// Shared by all instances. Every error it records is tagged with the model property that
		/// failed, so a log line points at one field.
		/// </summary>
		private static readonly ILog _Logger = LogManager.GetLogger(typeof(Win32_BIOSModelFinal));

		/// <summary>
		/// Copies every property. Each assignment sits in its own try block, so an exception while
		/// reading or setting one property is logged and only that property is skipped by this
		/// constructor. The blocks do not depend on each other's results. Here the IsXxxNull flags
		/// are copied in separate blocks after all the values, unlike the selective constructor,
		/// which pairs each flag with its value.
		/// </summary>
		public Win32_BIOSModelFinal(BIOS source)
		{
			try
			{
				// A new list of the model's enum type is built instead of assigning the source
				// array directly, because the source uses its own nested BiosCharacteristicsValues
				// type. If source.BiosCharacteristics is null, the foreach throws a
				// NullReferenceException, which the catch below logs, and BiosCharacteristics is
				// not assigned.
				List<BiosCharacteristicsValues> characteristics = new List<BiosCharacteristicsValues>();
				foreach (BIOS.BiosCharacteristicsValues value in source.BiosCharacteristics)
				{
					// Matching is by number, not by name. If the source holds 7 and the model enum
					// defines a member with value 7, it is kept. If the source holds 99 and the
					// model defines none, it is logged and dropped. The result can therefore be
					// shorter than the source array. The boxed int must match the model enum's
					// underlying type, or Enum.IsDefined throws, which the outer catch logs.
					if (Enum.IsDefined(typeof(BiosCharacteristicsValues), (int)value))
					{
						characteristics.Add((BiosCharacteristicsValues)value);
					}
					else
					{
						_Logger.Error("Invalid value: " + "Win32_BIOSModel.BiosCharacteristics [" + value + "]");
					}
				}
				// Assigned only once the whole loop has finished, so an exception partway through
				// leaves BiosCharacteristics as it was rather than half filled.
				this.BiosCharacteristics = characteristics.ToArray();
			}
			catch (Exception exception)
			{
				// This one catch covers reading the source array, the filtering and the final
				// assignment.
				_Logger.Error("Win32_BIOSModel.BiosCharacteristics", exception);
			}
			try
			{
				this.BIOSVersion = source.BIOSVersion;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.BIOSVersion", exception);
			}
			try
			{
				this.BuildNumber = source.BuildNumber;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.BuildNumber", exception);
			}
			try
			{
				this.Caption = source.Caption;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.Caption", exception);
			}
			try
			{
				this.CodeSet = source.CodeSet;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.CodeSet", exception);
			}
			try
			{
				this.CurrentLanguage = source.CurrentLanguage;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.CurrentLanguage", exception);
			}
			try
			{
				this.Description = source.Description;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.Description", exception);
			}
			try
			{
				this.EmbeddedControllerMajorVersion = source.EmbeddedControllerMajorVersion;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.EmbeddedControllerMajorVersion", exception);
			}
			try
			{
				this.EmbeddedControllerMinorVersion = source.EmbeddedControllerMinorVersion;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.EmbeddedControllerMinorVersion", exception);
			}
			try
			{
				this.IdentificationCode = source.IdentificationCode;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.IdentificationCode", exception);
			}
			try
			{
				this.InstallableLanguages = source.InstallableLanguages;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.InstallableLanguages", exception);
			}
			try
			{
				this.InstallDate = source.InstallDate;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.InstallDate", exception);
			}
			try
			{
				// This block and the null-flag blocks after it run independently of the value
				// blocks above, so a flag can be copied even when its value failed to copy, or the
				// other way round.
				this.IsEmbeddedControllerMajorVersionNull = source.IsEmbeddedControllerMajorVersionNull;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.IsEmbeddedControllerMajorVersionNull", exception);
			}
			try
			{
				this.IsEmbeddedControllerMinorVersionNull = source.IsEmbeddedControllerMinorVersionNull;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.IsEmbeddedControllerMinorVersionNull", exception);
			}
			try
			{
				this.IsInstallableLanguagesNull = source.IsInstallableLanguagesNull;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.IsInstallableLanguagesNull", exception);
			}
			try
			{
				this.IsInstallDateNull = source.IsInstallDateNull;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.IsInstallDateNull", exception);
			}
			try
			{
				this.IsPrimaryBIOSNull = source.IsPrimaryBIOSNull;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.IsPrimaryBIOSNull", exception);
			}
			try
			{
				this.IsReleaseDateNull = source.IsReleaseDateNull;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.IsReleaseDateNull", exception);
			}
			try
			{
				this.IsSMBIOSMajorVersionNull = source.IsSMBIOSMajorVersionNull;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.IsSMBIOSMajorVersionNull", exception);
			}
			try
			{
				this.IsSMBIOSMinorVersionNull = source.IsSMBIOSMinorVersionNull;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.IsSMBIOSMinorVersionNull", exception);
			}
			try
			{
				this.IsSMBIOSPresentNull = source.IsSMBIOSPresentNull;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.IsSMBIOSPresentNull", exception);
			}
			try
			{
				this.IsSoftwareElementStateNull = source.IsSoftwareElementStateNull;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.IsSoftwareElementStateNull", exception);
			}
			try
			{
				this.IsSystemBiosMajorVersionNull = source.IsSystemBiosMajorVersionNull;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.IsSystemBiosMajorVersionNull", exception);
			}
			try
			{
				this.IsSystemBiosMinorVersionNull = source.IsSystemBiosMinorVersionNull;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.IsSystemBiosMinorVersionNull", exception);
			}
			try
			{
				this.IsTargetOperatingSystemNull = source.IsTargetOperatingSystemNull;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.IsTargetOperatingSystemNull", exception);
			}
			try
			{
				this.LanguageEdition = source.LanguageEdition;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.LanguageEdition", exception);
			}
			try
			{
				this.ListOfLanguages = source.ListOfLanguages;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.ListOfLanguages", exception);
			}
			try
			{
				this.ManagementClassName = source.ManagementClassName;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.ManagementClassName", exception);
			}
			try
			{
				this.Manufacturer = source.Manufacturer;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.Manufacturer", exception);
			}
			try
			{
				this.Name = source.Name;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.Name", exception);
			}
			try
			{
				this.OriginatingNamespace = source.OriginatingNamespace;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.OriginatingNamespace", exception);
			}
			try
			{
				this.OtherTargetOS = source.OtherTargetOS;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.OtherTargetOS", exception);
			}
			try
			{
				this.PrimaryBIOS = source.PrimaryBIOS;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.PrimaryBIOS", exception);
			}
			try
			{
				this.ReleaseDate = source.ReleaseDate;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.ReleaseDate", exception);
			}
			try
			{
				this.SerialNumber = source.SerialNumber;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.SerialNumber", exception);
			}
			try
			{
				this.SMBIOSBIOSVersion = source.SMBIOSBIOSVersion;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.SMBIOSBIOSVersion", exception);
			}
			try
			{
				this.SMBIOSMajorVersion = source.SMBIOSMajorVersion;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.SMBIOSMajorVersion", exception);
			}
			try
			{
				this.SMBIOSMinorVersion = source.SMBIOSMinorVersion;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.SMBIOSMinorVersion", exception);
			}
			try
			{
				this.SMBIOSPresent = source.SMBIOSPresent;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.SMBIOSPresent", exception);
			}
			try
			{
				this.SoftwareElementID = source.SoftwareElementID;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.SoftwareElementID", exception);
			}
			try
			{
				this.SoftwareElementState = source.SoftwareElementState;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.SoftwareElementState", exception);
			}
			try
			{
				this.Status = source.Status;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.Status", exception);
			}
			try
			{
				this.SystemBiosMajorVersion = source.SystemBiosMajorVersion;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.SystemBiosMajorVersion", exception);
			}
			try
			{
				this.SystemBiosMinorVersion = source.SystemBiosMinorVersion;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.SystemBiosMinorVersion", exception);
			}
			try
			{
				this.TargetOperatingSystem = source.TargetOperatingSystem;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.TargetOperatingSystem", exception);
			}
			try
			{
				this.Version = source.Version;
			}
			catch (Exception exception)
			{
				_Logger.Error("Win32_BIOSModel.Version", exception);
			}
		}
		/// <summary>
		/// Copies only the properties named in selectedProperties; anything not named is left
		/// untouched by this constructor. The foreach sits outside the try, so a null
		/// selectedProperties throws out of the constructor instead of being logged. A name listed
		/// twice is simply copied twice. The try is per name: a failure on one name is logged and
		/// the loop moves on to the next.
		/// </summary>
		public Win32_BIOSModelFinal(BIOS source, string[] selectedProperties)
		{
			foreach (string selectedProperty in selectedProperties)
			{
				try
				{
					// Matching is exact and case-sensitive. There is no default case, so an
					// unknown, misspelled or differently cased name is ignored without logging.
					// The IsXxxNull flags have no cases of their own and cannot be requested by
					// name; they are copied only together with their value.
					switch (selectedProperty)
					{
						case "BiosCharacteristics":
							// Same filtering as the full constructor: values that the model enum
							// does not define are logged and dropped. A null source array throws
							// here, and the per-name catch logs it.
							List<BiosCharacteristicsValues> characteristics = new List<BiosCharacteristicsValues>();
							foreach (BIOS.BiosCharacteristicsValues value in source.BiosCharacteristics)
							{
								if (Enum.IsDefined(typeof(BiosCharacteristicsValues), (int)value))
								{
									characteristics.Add((BiosCharacteristicsValues)value);
								}
								else
								{
									_Logger.Error("Invalid value: " + "Win32_BIOSModel.BiosCharacteristics [" + value + "]");
								}
							}
							this.BiosCharacteristics = characteristics.ToArray();
							break;
						case "BIOSVersion":
							this.BIOSVersion = source.BIOSVersion;
							break;
						case "BuildNumber":
							this.BuildNumber = source.BuildNumber;
							break;
						case "Caption":
							this.Caption = source.Caption;
							break;
						case "CodeSet":
							this.CodeSet = source.CodeSet;
							break;
						case "CurrentLanguage":
							this.CurrentLanguage = source.CurrentLanguage;
							break;
						case "Description":
							this.Description = source.Description;
							break;
						case "EmbeddedControllerMajorVersion":
							// The null flag is copied before the value. If reading the value
							// throws, the flag has already been set while the value keeps whatever
							// it held before. For example, a true flag can sit next to an
							// unassigned value.
							this.IsEmbeddedControllerMajorVersionNull = source.IsEmbeddedControllerMajorVersionNull;
							this.EmbeddedControllerMajorVersion = source.EmbeddedControllerMajorVersion;
							break;
						case "EmbeddedControllerMinorVersion":
							// Same pairing as above: flag first, then value.
							this.IsEmbeddedControllerMinorVersionNull = source.IsEmbeddedControllerMinorVersionNull;
							this.EmbeddedControllerMinorVersion = source.EmbeddedControllerMinorVersion;
							break;
						case "IdentificationCode":
							this.IdentificationCode = source.IdentificationCode;
							break;
						case "InstallableLanguages":
							// Flag first, then value, as for the other paired properties.
							this.IsInstallableLanguagesNull = source.IsInstallableLanguagesNull;
							this.InstallableLanguages = source.InstallableLanguages;
							break;
						case "InstallDate":
							// Flag first, then value. A failure on the value read leaves only the
							// flag copied.
							this.IsInstallDateNull = source.IsInstallDateNull;
							this.InstallDate = source.InstallDate;
							break;
						case "LanguageEdition":
							this.LanguageEdition = source.LanguageEdition;
							break;
						case "ListOfLanguages":
							this.ListOfLanguages = source.ListOfLanguages;
							break;
						case "ManagementClassName":
							this.ManagementClassName = source.ManagementClassName;
							break;
						case "Manufacturer":
							this.Manufacturer = source.Manufacturer;
							break;
						case "Name":
							this.Name = source.Name;
							break;
						case "OriginatingNamespace":
							this.OriginatingNamespace = source.OriginatingNamespace;
							break;
						case "OtherTargetOS":
							this.OtherTargetOS = source.OtherTargetOS;
							break;
						case "PrimaryBIOS":
							// Flag first, then value; the same pattern applies to every nullable
							// property below.
							this.IsPrimaryBIOSNull = source.IsPrimaryBIOSNull;
							this.PrimaryBIOS = source.PrimaryBIOS;
							break;
						case "ReleaseDate":
							this.IsReleaseDateNull = source.IsReleaseDateNull;
							this.ReleaseDate = source.ReleaseDate;
							break;
						case "SerialNumber":
							this.SerialNumber = source.SerialNumber;
							break;
						case "SMBIOSBIOSVersion":
							this.SMBIOSBIOSVersion = source.SMBIOSBIOSVersion;
							break;
						case "SMBIOSMajorVersion":
							// The SMBIOS major, minor and presence properties each carry their own
							// flag. Each is copied only when its own name is requested, not when a
							// sibling's name is.
							this.IsSMBIOSMajorVersionNull = source.IsSMBIOSMajorVersionNull;
							this.SMBIOSMajorVersion = source.SMBIOSMajorVersion;
							break;
						case "SMBIOSMinorVersion":
							this.IsSMBIOSMinorVersionNull = source.IsSMBIOSMinorVersionNull;
							this.SMBIOSMinorVersion = source.SMBIOSMinorVersion;
							break;
						case "SMBIOSPresent":
							this.IsSMBIOSPresentNull = source.IsSMBIOSPresentNull;
							this.SMBIOSPresent = source.SMBIOSPresent;
							break;
						case "SoftwareElementID":
							this.SoftwareElementID = source.SoftwareElementID;
							break;
						case "SoftwareElementState":
							// Flag first, then value.
							this.IsSoftwareElementStateNull = source.IsSoftwareElementStateNull;
							this.SoftwareElementState = source.SoftwareElementState;
							break;
						case "Status":
							this.Status = source.Status;
							break;
						case "SystemBiosMajorVersion":
							// The system BIOS major and minor versions are separate names.
							// Requesting one does not copy the other or its flag.
							this.IsSystemBiosMajorVersionNull = source.IsSystemBiosMajorVersionNull;
							this.SystemBiosMajorVersion = source.SystemBiosMajorVersion;
							break;
						case "SystemBiosMinorVersion":
							this.IsSystemBiosMinorVersionNull = source.IsSystemBiosMinorVersionNull;
							this.SystemBiosMinorVersion = source.SystemBiosMinorVersion;
							break;
						case "TargetOperatingSystem":
							// Flag first, then value, like the other nullable cases.
							this.IsTargetOperatingSystemNull = source.IsTargetOperatingSystemNull;
							this.TargetOperatingSystem = source.TargetOperatingSystem;
							break;
						case "Version":
							this.Version = source.Version;
							break;
					}
				}
				catch (Exception exception)
				{
					// The tag is built from the requested name, so the log shows exactly which
					// entry in selectedProperties failed, in the same format the full constructor
					// uses.
					_Logger.Error("Win32_BIOSModel." + selectedProperty, exception);
				}
			}
		}
	}
	#endregion

} //namespace
