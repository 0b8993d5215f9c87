namespace Torritix.Obviria.ServiceShell.Logger
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;
    using Torritix.Obviria.Logger;
    using Torritix.Obviria.ServiceShell.Configuration;
    using Torritix.Obviria.ServiceShell.Logger.Exception;
    using Torritix.Obviria.Update;

    /// <summary>The named properties of an activity record.</summary>
    public class LogPropertyDictionary : Dictionary<string, object>
    {
    }

    /// <summary>The level of an activity record.</summary>
    public enum ActivityLevel
    {
        Normal,
        Diagnostic,
    }

    /// <summary>One record of the activity log.</summary>
    public class ActivityRecord
    {
        /// <summary>Gets the time of the record (UTC).</summary>
        public DateTime Time { get; internal set; }

        public string ApplicationName { get; internal set; }

        public ActivityLevel Level { get; internal set; }

        public string Message { get; internal set; }

        /// <summary>Gets the record's properties, each value as text.</summary>
        public IDictionary<string, string> Properties { get; internal set; }

        /// <summary>Gets the record as the activity log keeps it: a Record element with its Property elements.</summary>
        public XElement ToXml()
        {
            return new XElement(
                "Record",
                new XAttribute("Time", Time.ToString("o", CultureInfo.InvariantCulture)),
                new XAttribute("Application", ApplicationName),
                new XAttribute("Level", Level),
                new XAttribute("Message", Message),
                Properties.Select(p => new XElement("Property", new XAttribute("Name", p.Key), new XAttribute("Value", p.Value))));
        }
    }

    /// <summary>Writes the activity records, one line of XML each, to the activity log under the log folder.</summary>
    public static class ActivityLogExtensions
    {
        /// <summary>Writes an activity record that the user is meant to see.</summary>
        public static void ActivityNormal(this ILog log, string applicationName, string message, LogPropertyDictionary properties = null)
        {
            ActivityLog.Append(ActivityLevel.Normal, applicationName, message, properties);
        }

        /// <summary>Writes an activity record with diagnostic detail.</summary>
        public static void ActivityDiagnostic(this ILog log, string applicationName, string message, LogPropertyDictionary properties = null)
        {
            ActivityLog.Append(ActivityLevel.Diagnostic, applicationName, message, properties);
        }
    }

    /// <summary>The activity log file: writing records, reading them back, and packing the log files.</summary>
    public static class ActivityLog
    {
        private static readonly object FileLock = new object();

        /// <summary>Gets the path of the activity log file.</summary>
        public static string ActivityLogFile => Path.Combine(ServiceCfg.ApplicationData.LogPath, "Activity.log");

        /// <summary>Gets the records of one application (of all with null) whose time lies within the range (both ends included), oldest first.</summary>
        public static IList<ActivityRecord> Read(string applicationName, TimeRange timeRange)
        {
            var records = new List<ActivityRecord>();
            lock (FileLock)
            {
                if (!File.Exists(ActivityLogFile))
                {
                    return records;
                }

                foreach (string line in File.ReadAllLines(ActivityLogFile))
                {
                    XElement element;
                    try
                    {
                        element = XElement.Parse(line);
                    }
                    catch (XmlException)
                    {
                        // A line cut short (the service stopped while writing) is skipped.
                        continue;
                    }

                    var record = new ActivityRecord
                    {
                        Time = DateTime.Parse((string)element.Attribute("Time"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind),
                        ApplicationName = (string)element.Attribute("Application"),
                        Level = (ActivityLevel)Enum.Parse(typeof(ActivityLevel), (string)element.Attribute("Level")),
                        Message = (string)element.Attribute("Message"),
                        Properties = element.Elements("Property").ToDictionary(p => (string)p.Attribute("Name"), p => (string)p.Attribute("Value")),
                    };
                    if ((applicationName == null || record.ApplicationName == applicationName) && record.Time >= timeRange.From && record.Time <= timeRange.To)
                    {
                        records.Add(record);
                    }
                }
            }

            return records;
        }

        /// <summary>Packs every file of the log folder into a zip archive; the stream is at its start.</summary>
        public static Stream CreateLogPackage()
        {
            var package = new MemoryStream();
            using (var archive = new ZipArchive(package, ZipArchiveMode.Create, true))
            {
                string logPath = ServiceCfg.ApplicationData.LogPath;
                foreach (string file in Directory.Exists(logPath) ? Directory.GetFiles(logPath) : new string[0])
                {
                    using (Stream entry = archive.CreateEntry(Path.GetFileName(file)).Open())
                    using (var source = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        source.CopyTo(entry);
                    }
                }
            }

            package.Position = 0;
            return package;
        }

        internal static void Append(ActivityLevel level, string applicationName, string message, LogPropertyDictionary properties)
        {
            XElement element = new ActivityRecord
            {
                Time = DateTime.UtcNow,
                ApplicationName = applicationName ?? string.Empty,
                Level = level,
                Message = message ?? string.Empty,
                Properties = (properties ?? new LogPropertyDictionary()).ToDictionary(p => p.Key, p => Convert.ToString(p.Value, CultureInfo.InvariantCulture) ?? string.Empty),
            }.ToXml();
            lock (FileLock)
            {
                try
                {
                    Directory.CreateDirectory(ServiceCfg.ApplicationData.LogPath);
                    File.AppendAllText(ActivityLogFile, element.ToString(SaveOptions.DisableFormatting) + Environment.NewLine);
                }
                catch (System.Exception exception) when (LogWriteFailure.IsIgnorable(exception))
                {
                    // A record that cannot be written must not stop the operation.
                }
            }
        }
    }
}
