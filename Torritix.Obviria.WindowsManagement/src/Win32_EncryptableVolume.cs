/*
 * Lists the encryptable volumes returned by EncryptableVolume.GetInstances through a
 * single-instance WCF service. Each Get overload fetches the collection and fills an array sized
 * to its count by walking the enumerator in step with the index. It wraps each volume in the final
 * model, either whole or limited to selectedProperties. Any exception while fetching or walking
 * discards the partial array, is logged, and yields an empty array.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

using Torritix.Obviria.FrameworkCore.WMI;

using Torritix.Obviria.Logger;
using System.ServiceModel;
using System.Reflection.Emit;
using Torritix.Obviria;


namespace Torritix.Obviria.WindowsManagement
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    internal class Win32_EncryptableVolume : IWin32_EncryptableVolume
    {
		private static readonly ILog _Logger = LogManager.GetLogger(typeof(Win32_EncryptableVolume));

		public Win32_EncryptableVolumeModel[] Get()
		{
			try
			{
			    EncryptableVolume.EncryptableVolumeCollection collection = EncryptableVolume.GetInstances();
			    Win32_EncryptableVolumeModel[] results = new Win32_EncryptableVolumeModel[collection.Count];
			    var enumerator = collection.GetEnumerator();
			    // The loop is bounded by Count rather than by MoveNext's result; with 3 volumes
			    // the array has length 3 and slots 0, 1 and 2 take them in enumeration order.
			    for (int i = 0; i < collection.Count; i++)
			    {
				    enumerator.MoveNext();
				    EncryptableVolume encryptableVolume = (EncryptableVolume)enumerator.Current;
				    results[i] = new Win32_EncryptableVolumeModelFinal(encryptableVolume);
			    }
			    return results;
			}
			catch (Exception ex)
			{
				_Logger.Error(ex.ToString(), ex);
				return new Win32_EncryptableVolumeModel[0];
			}
		}

		public Win32_EncryptableVolumeModel[] Get(string[] selectedProperties)
		{
			try
			{
			    EncryptableVolume.EncryptableVolumeCollection collection = EncryptableVolume.GetInstances();
			    Win32_EncryptableVolumeModel[] results = new Win32_EncryptableVolumeModel[collection.Count];
			    var enumerator = collection.GetEnumerator();
			    for (int i = 0; i < collection.Count; i++)
			    {
				    enumerator.MoveNext();
				    EncryptableVolume encryptableVolume = (EncryptableVolume)enumerator.Current;
				    results[i] = new Win32_EncryptableVolumeModelFinal(encryptableVolume, selectedProperties);
				}
			    return results;
			}
			catch (Exception ex)
			{
				_Logger.Error(ex.ToString(), ex);
				// An empty array is returned here, never null.
				return new Win32_EncryptableVolumeModel[0];
			}
		}
	}
}
