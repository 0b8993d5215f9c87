using System;
using Torritix.Obviria.Update.Operations.Domain.LegacyDCU.Common;

namespace Torritix.Obviria.Update.Operations.Domain.LegacyDCU.Infrastructure
{
    /// <summary>
    /// Compares versions part by part, the parts split at dots: numbers as numbers ("1.10" is
    /// greater than "1.9"), other parts as text ignoring case; a missing part counts as "0".
    /// </summary>
    internal static class VersionComparer
    {
        public static VersionCompareResult Compare(string version, string otherVersion)
        {
            string[] parts = (version ?? string.Empty).Split('.');
            string[] otherParts = (otherVersion ?? string.Empty).Split('.');
            for (int i = 0; i < Math.Max(parts.Length, otherParts.Length); i++)
            {
                string part = i < parts.Length ? parts[i].Trim() : "0";
                string otherPart = i < otherParts.Length ? otherParts[i].Trim() : "0";
                int result = long.TryParse(part, out long number) && long.TryParse(otherPart, out long otherNumber)
                    ? number.CompareTo(otherNumber)
                    : string.Compare(part, otherPart, StringComparison.OrdinalIgnoreCase);
                if (result != 0)
                {
                    return result > 0 ? VersionCompareResult.VersionGreater : VersionCompareResult.VersionLesser;
                }
            }

            return VersionCompareResult.VersionEqual;
        }
    }
}
