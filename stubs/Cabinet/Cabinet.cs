// Stand-in for the Windows cabinet (.cab) extraction: every file of the cab is extracted into a folder
// by Debian's gcab ("gcab -x -C <folder> <cab>").
namespace Stubs
{
    using System.Diagnostics;
    using System.IO;

    public static class Cabinet
    {
        /// <summary>Extracts every file of <paramref name="cabFile"/> into <paramref name="destination"/> (created when missing); true when gcab succeeded.</summary>
        public static bool ExtractAll(string cabFile, string destination)
        {
            Directory.CreateDirectory(destination);
            string arguments = $"-x -C \"{Path.GetFullPath(destination)}\" \"{Path.GetFullPath(cabFile)}\"";
            using (Process gcab = Process.Start(new ProcessStartInfo("gcab", arguments) { UseShellExecute = false }))
            {
                gcab.WaitForExit();
                return gcab.ExitCode == 0;
            }
        }
    }
}
