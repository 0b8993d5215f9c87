namespace Torritix.Obviria.FrameworkCore.ApplicationModel
{
    using System.Linq;
    using Torritix.Obviria.FrameworkCore.WMI;

    /// <summary>The vendor's own client application of the update service.</summary>
    internal static class ClientInfo
    {
        public static string Name => "Torritix Update";
    }

    /// <summary>The user logged on at the machine's console.</summary>
    internal static class LogonUser
    {
        /// <summary>Gets a value indicating whether someone is logged on at the console.</summary>
        public static bool AnyActiveConsoleSession => ComputerSystem.GetInstances().Cast<ComputerSystem>().Any(system => !string.IsNullOrEmpty(system.UserName));
    }
}
