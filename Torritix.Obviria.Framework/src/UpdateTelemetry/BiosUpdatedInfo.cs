/*
 * Captures a successful BIOS update for telemetry. The constructor records the application, its
 * version, the BIOS version and the release id, and stamps the current UTC time. ToJsonString then
 * writes the object as JSON whose keys are the DataMember names.
 */
namespace Torritix.Obviria.UpdateTelemetry.Platinum
{
    using System;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json;
    using System.Text;

    /// <summary>A BIOS update that succeeded, kept for telemetry.</summary>
    [DataContract(Name = "BiosUpdatedInfo")]
    public class BiosUpdatedInfo
    {
        /// <summary>Constructor.</summary>
        public BiosUpdatedInfo(string applicationName, string applicationVersion, string biosVersion, string releaseId)
        {
            this.ApplicationName = applicationName;
            this.ApplicationVersion = applicationVersion;
            this.BiosVersion = biosVersion;
            this.ReleaseId = releaseId;
            // The "o" format is the round-trip form, so the string keeps its UTC marker and parses
            // back exactly; it records construction time, not a time passed in.
            this.UpdateTime = DateTime.UtcNow.ToString("o");
        }

        [DataMember(Name = "ApplicationName")]
        public string ApplicationName { get; private set; }

        [DataMember(Name = "ApplicationVersion")]
        public string ApplicationVersion { get; private set; }

        [DataMember(Name = "BiosVersion")]
        public string BiosVersion { get; private set; }

        [DataMember(Name = "ReleaseId")]
        public string ReleaseId { get; private set; }

        /// <summary>Gets when the update was installed (UTC, round-trip format).</summary>
        [DataMember(Name = "UpdateTime")]
        public string UpdateTime { get; private set; }

        /// <summary>Gets the object as JSON.</summary>
        public string ToJsonString()
        {
            using (var stream = new MemoryStream())
            {
                // A new serializer is built on each call; the stream ends up holding UTF-8 bytes,
                // which the next line decodes.
                new DataContractJsonSerializer(typeof(BiosUpdatedInfo)).WriteObject(stream, this);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }
    }
}
