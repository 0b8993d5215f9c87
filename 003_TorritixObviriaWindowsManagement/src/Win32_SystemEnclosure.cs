using System.ServiceModel;

using Torritix.Obviria.Logger;

namespace Torritix.Obviria.WindowsManagement
{
    /// <summary>
    /// Service for the system enclosure contract. It returns a single enclosure model.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    internal class Win32_SystemEnclosure : IWin32_SystemEnclosure
    {
        private static readonly ILog _Logger = LogManager.GetLogger(typeof(Win32_SystemEnclosure));

        public Win32_SystemEnclosureModel Get()
        {
            return SingleInstance.Get<FrameworkCore.WMI.SystemEnclosure, Win32_SystemEnclosureModel>(FrameworkCore.WMI.SystemEnclosure.GetInstances, source => new Win32_SystemEnclosureModelFinal(source), _Logger);
        }

        public Win32_SystemEnclosureModel Get(string[] selectedProperties)
        {
            return SingleInstance.Get<FrameworkCore.WMI.SystemEnclosure, Win32_SystemEnclosureModel>(FrameworkCore.WMI.SystemEnclosure.GetInstances, source => new Win32_SystemEnclosureModelFinal(source, selectedProperties), _Logger);
        }
    }
}
