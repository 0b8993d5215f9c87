/*
 * Two update operation kinds numbered from 1, so 0 names neither.
 */
namespace Torritix.Obviria.Update.Operations
{
    public enum UpdateOperationType
    {
        GetPdkUpdates = 1,

        GetPdkUpdatesIgnoreCustomLists = 2
    }
}
