/*
 * Single-bit precedence flags; for example, Blacklist | Greenlist gives the combined value 6.
 */
using System;

namespace Torritix.Obviria.Update.Operations.Domain.LegacyDCU.Common
{
    [Flags]
    public enum PrecedenceFlags
    {
        Ignore = 1 << 0,
        Blacklist = 1 << 1,
        Greenlist = 1 << 2,
        Hiddenlist = 1 << 3
    }
}
