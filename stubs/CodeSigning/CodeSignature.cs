// Stand-in for the operating system's code-signature check (Windows Authenticode verification): a file
// is signed, and by whom, when its SHA-256 is listed in the stand-in machine's trusted.txt, one file a
// line as "<sha256 hex> <signer>"; lines starting with '#' are comments.
namespace Stubs
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;

    public static class CodeSignature
    {
        /// <summary>Gets the signer of the file, or null when it is not signed.</summary>
        public static string GetSigner(string filePath)
        {
            string hash;
            using (var sha256 = SHA256.Create())
            using (FileStream stream = File.OpenRead(filePath))
            {
                hash = BitConverter.ToString(sha256.ComputeHash(stream)).Replace("-", string.Empty);
            }

            string trusted = Machine.File("trusted.txt");
            return (File.Exists(trusted) ? File.ReadAllLines(trusted) : new string[0])
                .Select(line => line.Trim())
                .Where(line => !line.StartsWith("#"))
                .Select(line => line.Split(new[] { ' ', '\t' }, 2))
                .Where(parts => parts.Length == 2 && string.Equals(parts[0], hash, StringComparison.OrdinalIgnoreCase))
                .Select(parts => parts[1].Trim())
                .FirstOrDefault();
        }
    }
}
