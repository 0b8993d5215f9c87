// Stand-in for the WMI class SystemRestore (root\default) and its CreateRestorePoint method: the
// stand-in machine records each restore point as one line of restorepoints.txt in its folder.
namespace Stubs.Wmi
{
    using System;
    using System.IO;

    public static class SystemRestore
    {
        /// <summary>Records a restore point with its time and description; false when it cannot be recorded.</summary>
        public static bool CreateRestorePoint(string description)
        {
            try
            {
                File.AppendAllText(Machine.File("restorepoints.txt"), $"{DateTime.Now:yyyy-MM-dd HH:mm:ss}\t{description}{Environment.NewLine}");
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
