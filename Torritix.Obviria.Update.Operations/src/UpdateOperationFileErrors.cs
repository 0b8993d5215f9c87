using System;

namespace Torritix.Obviria.Update.Operations
{
    /// <summary>
    /// Reports scan progress as a count of processed items out of a total.
    /// </summary>
    internal delegate void InventoryScanProgress(int total, int current);

    [Flags]
    internal enum UpdateOperationFileErrors
    {
        NoError = 0,
        DownloadError = 1,
        FileSizeError = 2,
        HashError = 4,
        SignatureError = 8
    }
}
