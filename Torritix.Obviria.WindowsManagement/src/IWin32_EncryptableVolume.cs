using System.ServiceModel;

namespace Torritix.Obviria.WindowsManagement
{
    /// <summary>Serves the WMI data of the volumes that BitLocker can protect, one model each.</summary>
    [ServiceContract]
    public interface IWin32_EncryptableVolume
    {
        /// <summary>Gets every property.</summary>
        [OperationContract(Name = "Get")]
        Win32_EncryptableVolumeModel[] Get();

        /// <summary>Gets only the properties named in selectedProperties; the others keep their defaults.</summary>
        [OperationContract(Name = "GetSelectedProperties")]
        Win32_EncryptableVolumeModel[] Get(string[] selectedProperties);
    }
}
