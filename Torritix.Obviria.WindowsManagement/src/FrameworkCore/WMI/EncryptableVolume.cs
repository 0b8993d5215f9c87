/*
 * Wraps the WMI class Win32_EncryptableVolume, read from the MicrosoftVolumeEncryption namespace
 * under ROOT\CIMV2\Security rather than from ROOT\CIMV2. GetInstances hands the base helper's list
 * to EncryptableVolumeCollection, whose enumerator forwards each call to that list's enumerator.
 */
using System.Collections;
using System.Collections.Generic;
using Torritix.Obviria.WindowsManagement;

namespace Torritix.Obviria.FrameworkCore.WMI
{
    /// <summary>The WMI class Win32_EncryptableVolume: a volume that BitLocker can protect.</summary>
    public class EncryptableVolume : WmiObject
    {
        private const string ClassName = "Win32_EncryptableVolume";

        private EncryptableVolume(IDictionary<string, object> properties)
            : base(ClassName, @"ROOT\CIMV2\Security\MicrosoftVolumeEncryption", properties)
        {
        }

        public static EncryptableVolumeCollection GetInstances() => new EncryptableVolumeCollection(GetInstances(ClassName, properties => new EncryptableVolume(properties)));

        public uint ConversionStatus => Get<uint>();
        public string DeviceID => Get<string>();
        public string DriveLetter => Get<string>();
        public uint EncryptionMethod => Get<uint>();
        public bool IsVolumeInitializedForProtection => Get<bool>();
        public string PersistentVolumeID => Get<string>();
        public uint ProtectionStatus => Get<uint>();
        /// <summary>
        /// This is the only property that checks its own null flag: with no value it returns
        /// VolumeTypeValues.Unknown instead of calling Get.
        /// </summary>
        public Win32_EncryptableVolumeModel.VolumeTypeValues VolumeType => IsVolumeTypeNull ? Win32_EncryptableVolumeModel.VolumeTypeValues.Unknown : Get<Win32_EncryptableVolumeModel.VolumeTypeValues>();
        /// <summary>
        /// The other value-typed properties leave that check to the caller through these flags.
        /// </summary>
        public bool IsConversionStatusNull => IsNull();
        public bool IsEncryptionMethodNull => IsNull();
        public bool IsIsVolumeInitializedForProtectionNull => IsNull();
        public bool IsProtectionStatusNull => IsNull();
        public bool IsVolumeTypeNull => IsNull();

        /// <summary>The volumes WMI reports.</summary>
        public class EncryptableVolumeCollection : IEnumerable
        {
            private readonly List<EncryptableVolume> _volumes;

            internal EncryptableVolumeCollection(List<EncryptableVolume> volumes)
            {
                // Keeps the given list itself, not a copy.
                _volumes = volumes;
            }

            public int Count => _volumes.Count;

            /// <summary>
            /// foreach binds to this public typed GetEnumerator, but its Current is still object,
            /// so a foreach variable typed EncryptableVolume is cast per item.
            /// </summary>
            public EncryptableVolumeEnumerator GetEnumerator() => new EncryptableVolumeEnumerator(_volumes.GetEnumerator());

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

            public class EncryptableVolumeEnumerator : IEnumerator
            {
                private readonly IEnumerator _enumerator;

                internal EncryptableVolumeEnumerator(IEnumerator enumerator)
                {
                    _enumerator = enumerator;
                }

                public object Current => _enumerator.Current;

                public bool MoveNext() => _enumerator.MoveNext();

                public void Reset() => _enumerator.Reset();
            }
        }
    }
}
