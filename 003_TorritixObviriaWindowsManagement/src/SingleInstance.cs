using System;
using System.Collections;
using System.Linq;

using Torritix.Obviria.Logger;

namespace Torritix.Obviria.WindowsManagement
{
    /// <summary>
    /// Answers for a WMI class with a single instance, as Win32_BIOS does: the model of that
    /// instance, or an empty model with default values when WMI returns none, several, or fails.
    /// </summary>
    internal static class SingleInstance
    {
        public static TModel Get<TSource, TModel>(Func<IEnumerable> getInstances, Func<TSource, TModel> create, ILog logger)
            where TModel : new()
        {
            try
            {
                return create(getInstances().Cast<TSource>().Single());
            }
            catch (Exception ex)
            {
                logger.Error(ex.ToString(), ex);
                return new TModel();
            }
        }
    }
}
