/*
 * Flags for the checks a file failed; they combine bitwise, e.g. HashError|SignatureError = 12.
 */
using System;

namespace Torritix.Obviria.Update.Operations
{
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
