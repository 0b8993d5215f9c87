// Stand-in for the machine the service runs on: the folder that describes it (WMI instances, the
// inventory, trusted files, update package exit codes). It is stubs/machine, copied beside this
// assembly, unless the environment variable STUBS_MACHINE names another folder. The programs the
// service starts (the inventory collector, update packages) run on the same machine: they inherit
// STUBS_MACHINE, which is set once the folder is known.
namespace Stubs
{
    using System;
    using System.IO;

    public static class Machine
    {
        /// <summary>Gets the folder that describes the stand-in machine.</summary>
        public static string Folder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("STUBS_MACHINE")
                    ?? Path.Combine(Path.GetDirectoryName(new Uri(typeof(Machine).Assembly.CodeBase).LocalPath), "machine");
                Environment.SetEnvironmentVariable("STUBS_MACHINE", folder);
                return folder;
            }
        }

        /// <summary>Gets the path of a file in the stand-in machine's folder.</summary>
        public static string File(string name) => Path.Combine(Folder, name);
    }
}
