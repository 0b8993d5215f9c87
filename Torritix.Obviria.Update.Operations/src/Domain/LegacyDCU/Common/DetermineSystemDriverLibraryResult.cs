/*
 * Outcome codes for finding a system driver library, with Success as zero.
 */
namespace Torritix.Obviria.Update.Operations.Domain.LegacyDCU.Common
{
    public enum DetermineSystemDriverLibraryResult
    {
        Success = 0,
        ModelNotFound = 1,
        OsNotFound = 2,
        ModelNotSupported = 3
    }
}
