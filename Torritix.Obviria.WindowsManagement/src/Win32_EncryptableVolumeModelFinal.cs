/*
 * Builds the serializable volume model from a WMI volume, copying each property so that one
 * unreadable property does not stop the others. The full constructor copies every property in its
 * own try block. The selective one copies only the names found in selectedProperties, together
 * with the null flag for values that have one. In both, VolumeType starts as Unknown and is
 * replaced only by a value defined in VolumeTypeValues, and failures are logged by property name
 * rather than thrown. The data contract carries the base model's name, so the object serializes as
 * a Win32_EncryptableVolumeModel.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

using Torritix.Obviria;
using Torritix.Obviria.FrameworkCore.WMI;
using Torritix.Obviria.Logger;

namespace Torritix.Obviria.WindowsManagement
{

	[Serializable]
	[DataContract(Name = "Win32_EncryptableVolumeModel")]
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
	internal class Win32_EncryptableVolumeModelFinal : Win32_EncryptableVolumeModel
	{
		private static readonly ILog _Logger = LogManager.GetLogger(typeof(Win32_EncryptableVolumeModelFinal));

		/// <summary>
		/// Copies all properties, each in its own try. If reading DriveLetter throws, the error is
		/// logged under that name, EncryptionMethod and the rest are still copied, and DriveLetter
		/// keeps its default.
		/// </summary>
		public Win32_EncryptableVolumeModelFinal(EncryptableVolume source) : base()
		{
			// This default stays when the source value fails the defined-value check or reading it
			// throws.
			this.VolumeType = Win32_EncryptableVolumeModel.VolumeTypeValues.Unknown;
			#region Get Properties
			try
			{
      			this.ConversionStatus = source.ConversionStatus;
			}
			catch (Exception ex)
			{
				_Logger.Error("Win32_EncryptableVolumeModel.ConversionStatus", ex);
			}
			try
			{
      			this.DeviceID = source.DeviceID;
			}
			catch (Exception ex)
			{
				_Logger.Error("Win32_EncryptableVolumeModel.DeviceID", ex);
			}
			try
			{
      			this.DriveLetter = source.DriveLetter;
			}
			catch (Exception ex)
			{
				_Logger.Error("Win32_EncryptableVolumeModel.DriveLetter", ex);
			}
			try
			{
      			this.EncryptionMethod = source.EncryptionMethod;
			}
			catch (Exception ex)
			{
				_Logger.Error("Win32_EncryptableVolumeModel.EncryptionMethod", ex);
			}
			// Null flags are copied apart from their values here, so a flag can be set even when
			// reading its value failed.
			try
			{
      			this.IsConversionStatusNull = source.IsConversionStatusNull;
			}
			catch (Exception ex)
			{
				_Logger.Error("Win32_EncryptableVolumeModel.IsConversionStatusNull", ex);
			}
			try
			{
      			this.IsEncryptionMethodNull = source.IsEncryptionMethodNull;
			}
			catch (Exception ex)
			{
				_Logger.Error("Win32_EncryptableVolumeModel.IsEncryptionMethodNull", ex);
			}
			try
			{
      			this.IsIsVolumeInitializedForProtectionNull = source.IsIsVolumeInitializedForProtectionNull;
			}
			catch (Exception ex)
			{
				_Logger.Error("Win32_EncryptableVolumeModel.IsIsVolumeInitializedForProtectionNull", ex);
			}
			try
			{
      			this.IsProtectionStatusNull = source.IsProtectionStatusNull;
			}
			catch (Exception ex)
			{
				_Logger.Error("Win32_EncryptableVolumeModel.IsProtectionStatusNull", ex);
			}
			try
			{
      			this.IsVolumeInitializedForProtection = source.IsVolumeInitializedForProtection;
			}
			catch (Exception ex)
			{
				_Logger.Error("Win32_EncryptableVolumeModel.IsVolumeInitializedForProtection", ex);
			}
			try
			{
      			this.IsVolumeTypeNull = source.IsVolumeTypeNull;
			}
			catch (Exception ex)
			{
				_Logger.Error("Win32_EncryptableVolumeModel.IsVolumeTypeNull", ex);
			}
			try
			{
      			this.ManagementClassName = source.ManagementClassName;
			}
			catch (Exception ex)
			{
				_Logger.Error("Win32_EncryptableVolumeModel.ManagementClassName", ex);
			}
			try
			{
      			this.OriginatingNamespace = source.OriginatingNamespace;
			}
			catch (Exception ex)
			{
				_Logger.Error("Win32_EncryptableVolumeModel.OriginatingNamespace", ex);
			}
			try
			{
      			this.PersistentVolumeID = source.PersistentVolumeID;
			}
			catch (Exception ex)
			{
				_Logger.Error("Win32_EncryptableVolumeModel.PersistentVolumeID", ex);
			}
			try
			{
      			this.ProtectionStatus = source.ProtectionStatus;
			}
			catch (Exception ex)
			{
				_Logger.Error("Win32_EncryptableVolumeModel.ProtectionStatus", ex);
			}
			try
			{
			    // The check works on the integer value: a number with no named member in
			    // VolumeTypeValues is logged, and VolumeType stays Unknown.
			    if (Enum.IsDefined(typeof(Win32_EncryptableVolumeModel.VolumeTypeValues), (int)source.VolumeType))
			    {
      			    this.VolumeType = source.VolumeType;
			    }
			    else
			    {
				    _Logger.Error($"Invalid value: Win32_EncryptableVolumeModel.VolumeType [{source.VolumeType}]");
			    }
			}
			catch (Exception ex)
			{
				_Logger.Error("Win32_EncryptableVolumeModel.VolumeType", ex);
			}
			#endregion Get Properties
		}

		/// <summary>
		/// Copies only the named properties, which the switch matches case-sensitively. An unknown
		/// name falls through and does nothing, and a repeated name just copies again. A null array
		/// throws from the foreach, which lies outside the try.
		/// </summary>
		public Win32_EncryptableVolumeModelFinal(EncryptableVolume source, string[] selectedProperties) : base()
		{
			// Set once before the loop, so VolumeType stays Unknown unless it is selected.
			this.VolumeType = Win32_EncryptableVolumeModel.VolumeTypeValues.Unknown;
		    foreach (string selectedProperty in selectedProperties)
		    {
			// The try sits inside the loop, so a failing property is logged and the loop moves on
			// to the next name.
			try
			{
				switch (selectedProperty)
				{
					case "ConversionStatus":
						// The null flag is set before the value, so it is kept even when reading
						// the value throws.
						this.IsConversionStatusNull = source.IsConversionStatusNull;
      			this.ConversionStatus = source.ConversionStatus;
						break;
					case "DeviceID":
      			this.DeviceID = source.DeviceID;
						break;
					case "DriveLetter":
      			this.DriveLetter = source.DriveLetter;
						break;
					case "EncryptionMethod":
						this.IsEncryptionMethodNull = source.IsEncryptionMethodNull;
      			this.EncryptionMethod = source.EncryptionMethod;
						break;
					case "IsVolumeInitializedForProtection":
						this.IsIsVolumeInitializedForProtectionNull = source.IsIsVolumeInitializedForProtectionNull;
      			this.IsVolumeInitializedForProtection = source.IsVolumeInitializedForProtection;
						break;
					case "ManagementClassName":
      			this.ManagementClassName = source.ManagementClassName;
						break;
					case "OriginatingNamespace":
      			this.OriginatingNamespace = source.OriginatingNamespace;
						break;
					case "PersistentVolumeID":
      			this.PersistentVolumeID = source.PersistentVolumeID;
						break;
					case "ProtectionStatus":
						this.IsProtectionStatusNull = source.IsProtectionStatusNull;
      			this.ProtectionStatus = source.ProtectionStatus;
						break;
					case "VolumeType":
						// IsVolumeTypeNull is copied even when the value below is rejected as
						// undefined.
						this.IsVolumeTypeNull = source.IsVolumeTypeNull;
					    if (Enum.IsDefined(typeof(Win32_EncryptableVolumeModel.VolumeTypeValues), (int)source.VolumeType))
					    {
      			        this.VolumeType = source.VolumeType;
					    }
					    else
					    {
						    _Logger.Error($"Invalid value: Win32_EncryptableVolumeModel.VolumeType [{source.VolumeType}]");
					    }
						break;
				}
			}
			catch (Exception ex)
			{
				// Logs under the requested name, for example
				// Win32_EncryptableVolumeModel.DeviceID.
				_Logger.Error(string.Concat("Win32_EncryptableVolumeModel.", selectedProperty), ex);
			}
		    }
		}
	}
}
