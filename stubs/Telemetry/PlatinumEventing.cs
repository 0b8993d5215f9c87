// Stand-in for the vendor's telemetry service client (UpdateTelemetry.Platinum): with the user's consent
// each event is appended as one line of JSON to TelemetryEvents.txt in the holding folder, where the real
// client keeps events until it sends them; without consent nothing is recorded.
namespace Torritix.Obviria.UpdateTelemetry.Platinum
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Runtime.Serialization.Json;
    using System.Text;

    public sealed class PlatinumEventing : IDisposable
    {
        private readonly string _applicationName;
        private readonly string _applicationVersion;
        private readonly string _holdingDirectory;
        private readonly bool _consent;

        public PlatinumEventing(string applicationName, string applicationVersion, string holdingDirectory, IWebProxy proxy, bool consent)
        {
            _applicationName = applicationName;
            _applicationVersion = applicationVersion;
            _holdingDirectory = holdingDirectory;
            _consent = consent;
        }

        public void SendUpdateStartedEvent(string existingBios, string updateType, string releaseId, string isShared)
        {
            Record("UpdateStarted", "existingBios", existingBios, "updateType", updateType, "releaseId", releaseId, "isShared", isShared);
        }

        public void SendUpdateCompletedEvent(string existingBios, string updateType, string releaseId, string isShared, string detectionResult, string errorCode)
        {
            Record("UpdateCompleted", "existingBios", existingBios, "updateType", updateType, "releaseId", releaseId, "isShared", isShared, "detectionResult", detectionResult, "errorCode", errorCode);
        }

        public void SendUpdateFailedEvent(string existingBios, string updateType, string releaseId, string isShared, string detectionResult, string errorCode)
        {
            Record("UpdateFailed", "existingBios", existingBios, "updateType", updateType, "releaseId", releaseId, "isShared", isShared, "detectionResult", detectionResult, "errorCode", errorCode);
        }

        public void SendDownloadStartedEvent(string uri, string file, string releaseId)
        {
            Record("DownloadStarted", "uri", uri, "file", file, "releaseId", releaseId);
        }

        public void SendDownloadFailedEvent(string error, string hash, string file, string fileSize, string releaseId, string uri)
        {
            Record("DownloadFailed", "error", error, "hash", hash, "file", file, "fileSize", fileSize, "releaseId", releaseId, "uri", uri);
        }

        public void SendDownloadCompletedEvent(string file, string hash, string releaseId, string uri)
        {
            Record("DownloadCompleted", "file", file, "hash", hash, "releaseId", releaseId, "uri", uri);
        }

        public void Dispose()
        {
        }

        private void Record(string eventName, params string[] namesAndValues)
        {
            if (!_consent)
            {
                return;
            }

            var data = new Dictionary<string, string>
            {
                { "event", eventName },
                { "time", DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture) },
                { "application", _applicationName },
                { "version", _applicationVersion },
            };
            for (int i = 0; i < namesAndValues.Length; i += 2)
            {
                data[namesAndValues[i]] = namesAndValues[i + 1];
            }

            using (var stream = new MemoryStream())
            {
                new DataContractJsonSerializer(data.GetType(), new DataContractJsonSerializerSettings { UseSimpleDictionaryFormat = true }).WriteObject(stream, data);
                Directory.CreateDirectory(_holdingDirectory);
                File.AppendAllText(Path.Combine(_holdingDirectory, "TelemetryEvents.txt"), Encoding.UTF8.GetString(stream.ToArray()) + Environment.NewLine);
            }
        }
    }
}
