/*
 * Holds plain public fields describing one match between a catalog component and a device. The
 * string fields start as empty strings rather than null.
 */
namespace Torritix.Obviria.Update.Operations.Domain.LegacyDCU.UpdatesAnalyzer
{
    internal class ComponentDeviceUpdateResult
    {
        #region Fields

        public bool IsUpdate;
        public bool IsComponentIdMatch;
        public bool IsPciInfoMatch;
        public string CatalogComponentDeviceId = string.Empty;
        public string ICDevName = string.Empty;
        public string ICVersion = string.Empty;
        public string CatalogName = string.Empty;
        public string CatalogVersion = string.Empty;
        public string ComponentID = string.Empty;

        #endregion
    }
}
