using System;
using System.Linq;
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
            try
            {
                // Single() throws unless WMI returns exactly one instance; the catch then gives an empty model.
                return new Win32_SystemEnclosureModelFinal(FrameworkCore.WMI.SystemEnclosure.GetInstances().Cast<FrameworkCore.WMI.SystemEnclosure>().Single());
            }
            catch (Exception ex)
            {
                _Logger.Error(ex.ToString(), ex);
                return new Win32_SystemEnclosureModel();
            }
        }

        public Win32_SystemEnclosureModel Get(string[] selectedProperties)
        {
            try
            {
                return new Win32_SystemEnclosureModelFinal(FrameworkCore.WMI.SystemEnclosure.GetInstances().Cast<FrameworkCore.WMI.SystemEnclosure>().Single(), selectedProperties);
            }
            catch (Exception ex)
            {
                _Logger.Error(ex.ToString(), ex);
                return new Win32_SystemEnclosureModel();
            }
        }
    }
}
