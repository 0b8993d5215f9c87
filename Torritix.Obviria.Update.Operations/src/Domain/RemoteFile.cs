using System;
using System.IO;
using System.Threading;
using Torritix.Obviria.Logger;
using Torritix.Obviria.ServiceShell.Logger;
using Torritix.Obviria.Transfer;

namespace Torritix.Obviria.Update.Operations.Domain
{
    /// <summary>
    /// Downloads files and unpacks cabinet files.
    /// </summary>
    internal static class RemoteFile
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(RemoteFile));

        /// <summary>
        /// Downloads remote to the file local (its folder is created); interruptFunction sees the
        /// transfer's progress.
        /// </summary>
        public static bool Download(string applicationName, Uri remote, string local, ProxyInfo proxyInfo, CancellationToken cancellationToken, bool useLongTimeOut = false, Action<IFileTransferOperation> interruptFunction = null)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(local)));
            bool downloaded = FileTransfer.Download(remote, local, proxyInfo, cancellationToken, useLongTimeOut, interruptFunction);
            if (!downloaded)
            {
                Logger.ActivityDiagnostic(applicationName, $"Download of '{remote}' failed");
            }

            return downloaded;
        }

        /// <summary>
        /// Extracts every file of a cabinet file into destination.
        /// </summary>
        public static bool ExtractAllFilesFromCab(string file, string destination, Action<float> progress = null)
        {
            bool extracted = Stubs.Cabinet.ExtractAll(file, destination);
            progress?.Invoke(1f);
            return extracted;
        }
    }
}
