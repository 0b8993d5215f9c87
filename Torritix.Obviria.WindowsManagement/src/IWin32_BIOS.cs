using System.ServiceModel;

namespace Torritix.Obviria.WindowsManagement
{
    /// <summary>Serves the WMI data of the BIOS.</summary>
    [ServiceContract]
    public interface IWin32_BIOS
    {
        /// <summary>Gets every property.</summary>
        [OperationContract(Name = "Get")]
        Win32_BIOSModel Get();

        /// <summary>Gets only the properties named in selectedProperties; the others keep their defaults.</summary>
        [OperationContract(Name = "GetSelectedProperties")]
        Win32_BIOSModel Get(string[] selectedProperties);
    }
}
