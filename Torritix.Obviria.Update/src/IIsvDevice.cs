/*
 * Declares one internal operation that takes a device's update packages.
 */
using System.Collections.Generic;

namespace Torritix.Obviria.Update
{
    internal interface IIsvDevice
    {
        void ReplaceUpdates(IEnumerable<TorritixUpdatePackageInfo> deviceUpdates);
    }
}
