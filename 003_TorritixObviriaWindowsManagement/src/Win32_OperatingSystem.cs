using System.ServiceModel;

using Torritix.Obviria.Logger;

namespace Torritix.Obviria.WindowsManagement
{
    /// <summary>
    /// Service for the operating system contract. It returns a single operating-system model.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    internal class Win32_OperatingSystem : IWin32_OperatingSystem
    {
        private static readonly ILog _Logger = LogManager.GetLogger(typeof(Win32_OperatingSystem));

        public Win32_OperatingSystemModel Get()
        {
            return SingleInstance.Get<FrameworkCore.WMI.OperatingSystem, Win32_OperatingSystemModel>(FrameworkCore.WMI.OperatingSystem.GetInstances, source => new Win32_OperatingSystemModelFinal(source), _Logger);
        }

        public Win32_OperatingSystemModel Get(string[] selectedProperties)
        {
            return SingleInstance.Get<FrameworkCore.WMI.OperatingSystem, Win32_OperatingSystemModel>(FrameworkCore.WMI.OperatingSystem.GetInstances, source => new Win32_OperatingSystemModelFinal(source, selectedProperties), _Logger);
        }
    }
}
