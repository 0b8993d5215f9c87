namespace Torritix.Obviria.Interop
{
    using System;

    /// <summary>The shell's path functions.</summary>
    public static class Shell
    {
        /// <summary>Gets whether the path names a network location: a UNC path (\\server\share, //server/share) or an address with a host.</summary>
        public static bool PathIsNetworkPath(string path)
        {
            return !string.IsNullOrEmpty(path)
                && (path.StartsWith(@"\\", StringComparison.Ordinal) || path.StartsWith("//", StringComparison.Ordinal)
                    || (Uri.TryCreate(path, UriKind.Absolute, out Uri uri) && !string.IsNullOrEmpty(uri.Host)));
        }
    }
}
