// Stand-in for an update package (DUP, a Windows program that installs one update): copied under
// each package's file name, it writes the log that /l=<path> names (its switches and exit code)
// and exits with the code that dups.txt of the stand-in machine folder (STUBS_MACHINE, else the
// machine folder beside this program) gives for its file name, one "<file name> <exit code>" a
// line, '#' starting a comment; 0 when the file name is not listed.
namespace Stubs.Dup
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Reflection;

    public static class Program
    {
        public static int Main(string[] args)
        {
            string fileName = Path.GetFileName(Assembly.GetEntryAssembly().Location);
            string machine = Environment.GetEnvironmentVariable("STUBS_MACHINE") ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "machine");
            string dups = Path.Combine(machine, "dups.txt");
            int exitCode = (File.Exists(dups) ? File.ReadAllLines(dups) : new string[0])
                .Select(line => line.Trim())
                .Where(line => !line.StartsWith("#"))
                .Select(line => line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
                .Where(parts => parts.Length == 2 && string.Equals(parts[0], fileName, StringComparison.OrdinalIgnoreCase))
                .Select(parts => int.Parse(parts[1]))
                .FirstOrDefault();

            string log = args.FirstOrDefault(arg => arg.StartsWith("/l=", StringComparison.OrdinalIgnoreCase))?.Substring(3);
            if (!string.IsNullOrEmpty(log))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(log)));
                File.AppendAllText(log, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {fileName} {string.Join(" ", args)}: exit code {exitCode}{Environment.NewLine}");
            }

            return exitCode;
        }
    }
}
