/*
 * Declares a callback that receives a total count and the current position within it.
 */
namespace Torritix.Obviria.Update.Operations
{
    internal delegate void InventoryScanProgress(int total, int current);
}
