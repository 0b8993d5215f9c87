namespace Torritix.Obviria.Configuration
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// The settings file, which plays the part of the Windows registry: named values in sections,
    /// <c>&lt;Settings&gt;&lt;Section&gt;&lt;Name&gt;value&lt;/Name&gt;&lt;/Section&gt;&lt;/Settings&gt;</c>.
    /// A value that the file does not hold reads as its default. Before <see cref="Load"/> the values
    /// live in memory only.
    /// </summary>
    public static class SettingsStore
    {
        private static readonly object Sync = new object();
        private static XDocument _document = new XDocument(new XElement("Settings"));

        /// <summary>Gets the path of the settings file, or null before <see cref="Load"/>.</summary>
        public static string FilePath { get; private set; }

        /// <summary>Reads the settings file (the host or a test names it once); a missing file starts empty.</summary>
        public static void Load(string filePath)
        {
            lock (Sync)
            {
                FilePath = Path.GetFullPath(filePath);
                _document = File.Exists(FilePath) ? XDocument.Load(FilePath) : new XDocument(new XElement("Settings"));
            }
        }

        public static T Get<T>(string section, string name, T defaultValue)
        {
            lock (Sync)
            {
                XElement element = _document.Root.Element(section)?.Element(name);
                return element == null ? defaultValue : Parse<T>(element.Value);
            }
        }

        public static void Set<T>(string section, string name, T value)
        {
            lock (Sync)
            {
                XElement sectionElement = _document.Root.Element(section);
                if (sectionElement == null)
                {
                    _document.Root.Add(sectionElement = new XElement(section));
                }

                sectionElement.SetElementValue(name, Format(value));
                if (FilePath != null)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                    _document.Save(FilePath);
                }
            }
        }

        private static string Format<T>(T value)
        {
            if (value is string[] items)
            {
                return string.Join(";", items);
            }

            return Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
        }

        private static T Parse<T>(string text)
        {
            if (typeof(T) == typeof(string[]))
            {
                return (T)(object)text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToArray();
            }

            return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(text);
        }
    }
}
