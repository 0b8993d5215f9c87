namespace Torritix.Obviria.Interop
{
    using System;

    /// <summary>The shell's path functions.</summary>
    public static class Shell
    {
        /// <summary>Gets whether the path names a network location: a UNC path (\\server\share).</summary>
        public static bool PathIsNetworkPath(string path)
        {
            return path != null && path.StartsWith(@"\\", StringComparison.Ordinal);
        }
    }
}
