namespace Torritix.Obviria.Transfer
{
    using System;
    using System.IO;
    using System.Net;
    using System.Threading;
    using Torritix.Obviria.Logger;
    using Torritix.Obviria.ServiceShell.Proxy;
    using Torritix.Obviria.Update;

    /// <summary>The state of a file transfer.</summary>
    public enum TransferOperationStatus
    {
        InProgress,
        Completed,
        Failed,
        Cancelled,
    }

    /// <summary>A file transfer as its progress callback sees it.</summary>
    public interface IFileTransferOperation
    {
        TransferOperationStatus TransferStatus { get; }

        long BytesTransferred { get; }

        /// <summary>Gets the size of the file, or -1 when the source does not tell it.</summary>
        long TotalBytesToTransfer { get; }
    }

    /// <summary>Downloads files from http, https and file addresses.</summary>
    public static class FileTransfer
    {
        /// <summary>The time-out of a download.</summary>
        public static readonly TimeSpan TimeOut = TimeSpan.FromMinutes(2);

        /// <summary>The time-out of a download of large files.</summary>
        public static readonly TimeSpan LongTimeOut = TimeSpan.FromMinutes(30);

        private static readonly ILog Logger = LogManager.GetLogger(typeof(FileTransfer));

        /// <summary>
        /// Downloads <paramref name="remote"/> to the file <paramref name="local"/> through the proxy that
        /// <paramref name="proxyInfo"/> describes (else the system's), calling <paramref name="progress"/> after
        /// each block and at the end. Returns false, with no file left behind, when it fails or is cancelled.
        /// </summary>
        public static bool Download(Uri remote, string local, ProxyInfo proxyInfo, CancellationToken cancellationToken, bool useLongTimeOut = false, Action<IFileTransferOperation> progress = null)
        {
            var operation = new TransferOperation();
            bool created = false;
            try
            {
                cancellationToken.ThrowIfCancellationRequested();
                WebRequest request = WebRequest.Create(remote);
                request.Timeout = (int)(useLongTimeOut ? LongTimeOut : TimeOut).TotalMilliseconds;
                if (request is HttpWebRequest httpRequest)
                {
                    httpRequest.ReadWriteTimeout = request.Timeout;
                    httpRequest.Proxy = ProxySelector.GetAutoSelectedWebProxy(remote, proxyInfo);
                }

                using (cancellationToken.Register(request.Abort))
                using (WebResponse response = request.GetResponse())
                using (Stream source = response.GetResponseStream())
                using (FileStream target = File.Create(local))
                {
                    created = true;
                    operation.TotalBytesToTransfer = response.ContentLength;
                    var buffer = new byte[81920];
                    int read;
                    while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        target.Write(buffer, 0, read);
                        operation.BytesTransferred += read;
                        progress?.Invoke(operation);
                    }
                }

                cancellationToken.ThrowIfCancellationRequested();
                operation.TransferStatus = TransferOperationStatus.Completed;
                progress?.Invoke(operation);
                return true;
            }
            catch (Exception exception)
            {
                Logger.Warn($"Download of '{remote}' failed", exception);
                if (created)
                {
                    File.Delete(local);
                }

                operation.TransferStatus = cancellationToken.IsCancellationRequested ? TransferOperationStatus.Cancelled : TransferOperationStatus.Failed;
                progress?.Invoke(operation);
                return false;
            }
        }

        private sealed class TransferOperation : IFileTransferOperation
        {
            public TransferOperationStatus TransferStatus { get; set; } = TransferOperationStatus.InProgress;

            public long BytesTransferred { get; set; }

            public long TotalBytesToTransfer { get; set; } = -1;
        }
    }
}
