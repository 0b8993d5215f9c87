using System;
using System.Linq;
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
            try
            {
                // Single() throws unless WMI returns exactly one instance; the catch then gives an empty model.
                return new Win32_OperatingSystemModelFinal(FrameworkCore.WMI.OperatingSystem.GetInstances().Cast<FrameworkCore.WMI.OperatingSystem>().Single());
            }
            catch (Exception ex)
            {
                _Logger.Error(ex.ToString(), ex);
                return new Win32_OperatingSystemModel();
            }
        }

        public Win32_OperatingSystemModel Get(string[] selectedProperties)
        {
            try
            {
                return new Win32_OperatingSystemModelFinal(FrameworkCore.WMI.OperatingSystem.GetInstances().Cast<FrameworkCore.WMI.OperatingSystem>().Single(), selectedProperties);
            }
            catch (Exception ex)
            {
                _Logger.Error(ex.ToString(), ex);
                return new Win32_OperatingSystemModel();
            }
        }
    }
}
