// Stand-in for the machine the service runs on: the folder that describes it (WMI instances, the
// inventory, trusted files, update package exit codes). It is stubs/machine, copied beside this
// assembly, unless the environment variable STUBS_MACHINE names another folder.
namespace Stubs
{
    using System;
    using System.IO;

    public static class Machine
    {
        /// <summary>Gets the folder that describes the stand-in machine.</summary>
        public static string Folder => Environment.GetEnvironmentVariable("STUBS_MACHINE")
            ?? Path.Combine(Path.GetDirectoryName(new Uri(typeof(Machine).Assembly.CodeBase).LocalPath), "machine");

        /// <summary>Gets the path of a file in the stand-in machine's folder.</summary>
        public static string File(string name) => Path.Combine(Folder, name);
    }
}
