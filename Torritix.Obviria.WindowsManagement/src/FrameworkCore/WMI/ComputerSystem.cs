using System.Collections;
using System.Collections.Generic;

namespace Torritix.Obviria.FrameworkCore.WMI
{
    /// <summary>The WMI class Win32_ComputerSystem: the machine itself.</summary>
    public class ComputerSystem : WmiObject
    {
        private const string ClassName = "Win32_ComputerSystem";

        private ComputerSystem(IDictionary<string, object> properties)
            : base(ClassName, @"ROOT\CIMV2", properties)
        {
        }

        public static IEnumerable GetInstances() => GetInstances(ClassName, properties => new ComputerSystem(properties));

        public string Model => Get<string>();

        /// <summary>Gets the user logged on at the console (domain\name), or null when nobody is logged on.</summary>
        public string UserName => Get<string>();
    }
}
