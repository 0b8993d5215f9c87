/*
 * Three-way version comparison result, from VersionLesser 0 to VersionGreater 2.
 */
namespace Torritix.Obviria.Update.Operations.Domain.LegacyDCU.Common
{
    public enum VersionCompareResult
    {
        VersionLesser = 0,
        VersionEqual = 1,
        VersionGreater = 2
    }
}
