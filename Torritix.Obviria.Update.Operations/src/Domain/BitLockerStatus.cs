/*
 * Four BitLocker states as uint values, Off 0 through Unavailable 3.
 */
namespace Torritix.Obviria.Update.Operations.Domain
{
    public enum BitLockerStatus : uint
    {
        Off = 0,
        On = 1,
        Unknown = 2,
        Unavailable = 3
    }
}
