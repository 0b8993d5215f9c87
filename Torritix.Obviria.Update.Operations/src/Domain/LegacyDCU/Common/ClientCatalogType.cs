/*
 * Single-bit catalog flags 1, 2 and 4, so Pdk | Isv equals 5.
 */
using System;

namespace Torritix.Obviria.Update.Operations.Domain.LegacyDCU.Common
{
    [Flags]
    public enum ClientCatalogType
    {
        Pdk = 1 << 0,
        CustomPdk = 1 << 1,
        Isv = 1 << 2
    }
}
