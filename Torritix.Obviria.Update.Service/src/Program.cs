/*
 * Main checks for a single argument and loads the settings before the port is read from them. It
 * opens the hosts through Open, which builds each one with Host. The process then waits on an
 * event that only the Ctrl+C handler sets, and closes all hosts before exiting with 0.
 */
namespace Torritix.Obviria.Update.Service
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.ServiceModel;
    using System.Threading;
    using Torritix.Obviria.Configuration;
    using Torritix.Obviria.ServiceShell.ServiceModel;
    using Torritix.Obviria.Update.Operations;
    using Torritix.Obviria.Update.Plugin;
    using Torritix.Obviria.WindowsManagement;

    /// <summary>
    /// Starts the update service: loads the settings file its argument names, hosts IUpdate and the
    /// WMI services on http://127.0.0.1:&lt;port&gt;/, and runs until it is stopped (Ctrl+C).
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("Usage: Torritix.Obviria.Update.Service.exe <settings file>");
                // Any other argument count prints the usage and exits with code 2 without loading
                // settings.
                return 2;
            }

            SettingsStore.Load(args[0]);
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                // Cancelling the default termination keeps the process alive, so the hosts are
                // closed in order below.
                e.Cancel = true;
                stop.Set();
            };

            // 8733 is passed as the default for the Service/Port setting.
            List<ServiceHost> hosts = Open(SettingsStore.Get("Service", "Port", 8733));
            Console.WriteLine($"Torritix update service listening on {hosts[0].BaseAddresses[0]}; Ctrl+C stops it.");
            stop.WaitOne();
            hosts.ForEach(host => host.Close());
            return 0;
        }

        /// <summary>Opens a host for each service on http://127.0.0.1:<paramref name="port"/>/.</summary>
        internal static List<ServiceHost> Open(int port)
        {
            var baseAddress = new Uri($"http://127.0.0.1:{port}/");
            var plugins = new PluginManager(PluginGroup.Global);
            // Plugin loading is started and not awaited, so the service can take calls before
            // loading finishes.
            _ = plugins.LoadAsync(CancellationToken.None);
            // Only the Update host takes its transfer mode from the BindingBehaviorAttribute on
            // IUpdate, which must be present; the WMI hosts stay Buffered.
            var hosts = new List<ServiceHost>
            {
                Host(new UpdateService(plugins), typeof(IUpdate), baseAddress, "Update", typeof(IUpdate).GetCustomAttribute<BindingBehaviorAttribute>().TransferMode),
                Host(new Win32_BIOS(), typeof(IWin32_BIOS), baseAddress, "Win32_BIOS"),
                Host(new Win32_EncryptableVolume(), typeof(IWin32_EncryptableVolume), baseAddress, "Win32_EncryptableVolume"),
                Host(new Win32_OperatingSystem(), typeof(IWin32_OperatingSystem), baseAddress, "Win32_OperatingSystem"),
                Host(new Win32_SystemEnclosure(), typeof(IWin32_SystemEnclosure), baseAddress, "Win32_SystemEnclosure"),
            };
            return hosts;
        }

        private static ServiceHost Host(object service, Type contract, Uri baseAddress, string name, TransferMode transferMode = TransferMode.Buffered)
        {
            var host = new ServiceHost(service, new Uri(baseAddress, name));
            // Message size is capped only at int.MaxValue, so large payloads are accepted.
            var binding = new BasicHttpBinding { TransferMode = transferMode, MaxReceivedMessageSize = int.MaxValue };
            // An empty relative address puts the endpoint at the host's base address.
            host.AddServiceEndpoint(contract, binding, string.Empty);
            host.Open();
            return host;
        }
    }
}
