/*
 * Serves the BIOS record through a single-instance WCF service. Each Get overload wraps the one
 * BIOS instance in the final model, whole or limited to selectedProperties, and on any failure
 * logs it and returns an empty model instead of throwing.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

using Torritix.Obviria;
using Torritix.Obviria.FrameworkCore;
using Torritix.Obviria.FrameworkCore.WMI;
using Torritix.Obviria.Logger;

using System.ServiceModel;

using System.Reflection.Emit;

namespace Torritix.Obviria.WindowsManagement
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    internal class Win32_BIOS : IWin32_BIOS
    {
		private static readonly ILog _Logger = LogManager.GetLogger(typeof(Win32_BIOS));

		public Win32_BIOSModel Get()
		{
			try
			{
			    // Single throws when there are zero or several instances, which lands in the catch
			    // below.
			    return new Win32_BIOSModelFinal(BIOS.GetInstances().Cast<BIOS>().Single());
			}
			catch (Exception ex)
			{
				_Logger.Error(ex.ToString(), ex);
				return new Win32_BIOSModel();
			}
		}

		public Win32_BIOSModel Get(string[] selectedProperties)
		{
			try
			{
			    return new Win32_BIOSModelFinal(BIOS.GetInstances().Cast<BIOS>().Single(), selectedProperties);
			}
			catch (Exception ex)
			{
				_Logger.Error(ex.ToString(), ex);
				return new Win32_BIOSModel();
			}
		}
	}
}
