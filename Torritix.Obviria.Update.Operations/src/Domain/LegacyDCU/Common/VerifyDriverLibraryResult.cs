/*
 * Verification outcomes numbered implicitly 0 to 3, with ValidForSystem as zero.
 */
namespace Torritix.Obviria.Update.Operations.Domain.LegacyDCU.Common
{
    public enum VerifyDriverLibraryResult
    {
        ValidForSystem = 0,
        ModelMismatch, 
        OsMismatch, 
        NoDriverDataFound
    }
}
