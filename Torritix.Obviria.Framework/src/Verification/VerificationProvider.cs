namespace Torritix.Obviria.Verification
{
    using System;
    using System.IO;
    using Stubs;
    using Torritix.Obviria.UpdateProcessing.Resources;

    /// <summary>The hash algorithms a file can be checked with.</summary>
    public enum HashType
    {
        MD5,
        SHA1,
        SHA256,
        SHA384,
        SHA512,
    }

    /// <summary>Checks files: their hash and their code signature.</summary>
    public static class VerificationProvider
    {
        /// <summary>Gets whether the file's digest, as hex, equals <paramref name="expectedHash"/> (case not regarded).</summary>
        public static bool VerifyHash(string filePath, string expectedHash, HashType hashType)
        {
            using (var algorithm = System.Security.Cryptography.HashAlgorithm.Create(hashType.ToString()))
            using (FileStream stream = File.OpenRead(filePath))
            {
                string actualHash = BitConverter.ToString(algorithm.ComputeHash(stream)).Replace("-", string.Empty);
                return string.Equals(actualHash, expectedHash, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>Gets whether the file carries a valid code signature.</summary>
        public static bool IsSigned(string filePath)
        {
            return CodeSignature.GetSigner(filePath) != null;
        }

        /// <summary>Gets whether the file is signed by the vendor.</summary>
        public static bool IsTorritixSigned(string filePath)
        {
            return CodeSignature.GetSigner(filePath) == ResourceStrings.VendorSigner;
        }
    }
}
