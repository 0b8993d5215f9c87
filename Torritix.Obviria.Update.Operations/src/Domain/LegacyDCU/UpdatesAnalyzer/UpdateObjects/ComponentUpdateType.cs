/*
 * Component update kinds numbered implicitly from Application 0 to Unknown 6.
 */
namespace Torritix.Obviria.Update.Operations.Domain.LegacyDCU.UpdatesAnalyzer.UpdateObjects
{
    public enum ComponentUpdateType
    {
        Application = 0,
        BIOS,
        Driver,
        Firmware,
        Patch,
        Utility,
        Unknown
    }
}
