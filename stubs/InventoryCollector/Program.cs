// Stand-in for the vendor's inventory collector (a Windows program that scans the machine's
// hardware): writes the stand-in machine's inventory, inventory.xml of the folder that
// STUBS_MACHINE names (else of the machine folder beside this program), to the path it is given.
namespace Stubs.InventoryCollector
{
    using System;
    using System.IO;

    public static class Program
    {
        public static int Main(string[] args)
        {
            string machine = Environment.GetEnvironmentVariable("STUBS_MACHINE") ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "machine");
            try
            {
                File.Copy(Path.Combine(machine, "inventory.xml"), args[0], true);
                return 0;
            }
            catch (Exception exception)
            {
                Console.Error.WriteLine(exception.Message);
                return 1;
            }
        }
    }
}
