using System.ServiceModel;

namespace Torritix.Obviria.WindowsManagement
{
    /// <summary>Serves the WMI data of the operating system.</summary>
    [ServiceContract]
    public interface IWin32_OperatingSystem
    {
        /// <summary>Gets every property.</summary>
        [OperationContract(Name = "Get")]
        Win32_OperatingSystemModel Get();

        /// <summary>Gets only the properties named in selectedProperties; the others keep their defaults.</summary>
        [OperationContract(Name = "GetSelectedProperties")]
        Win32_OperatingSystemModel Get(string[] selectedProperties);
    }
}
