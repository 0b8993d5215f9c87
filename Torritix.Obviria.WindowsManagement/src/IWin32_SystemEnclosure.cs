using System.ServiceModel;

namespace Torritix.Obviria.WindowsManagement
{
    /// <summary>Serves the WMI data of the system enclosure.</summary>
    [ServiceContract]
    public interface IWin32_SystemEnclosure
    {
        /// <summary>Gets every property.</summary>
        [OperationContract(Name = "Get")]
        Win32_SystemEnclosureModel Get();

        /// <summary>Gets only the properties named in selectedProperties; the others keep their defaults.</summary>
        [OperationContract(Name = "GetSelectedProperties")]
        Win32_SystemEnclosureModel Get(string[] selectedProperties);
    }
}
