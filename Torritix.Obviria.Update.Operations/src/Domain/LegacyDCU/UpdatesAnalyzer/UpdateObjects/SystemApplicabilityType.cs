/*
 * Two applicability sources, implicitly numbered Catalog 0 and Inventory 1.
 */
namespace Torritix.Obviria.Update.Operations.Domain.LegacyDCU.UpdatesAnalyzer.UpdateObjects
{
    public enum SystemApplicabilityType
    {
        Catalog,
        Inventory
    }
}
