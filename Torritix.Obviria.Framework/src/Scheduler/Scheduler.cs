namespace Torritix.Obviria.Scheduler
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Xml.Linq;

    /// <summary>What a scheduled event does when its time comes.</summary>
    public enum OperationType
    {
        Reboot,
        ProcessPendingUpdates,
    }

    /// <summary>An event registered for one time.</summary>
    public interface IScheduledEvent
    {
    }

    /// <summary>The scheduler's events, kept in its storage file.</summary>
    public interface IScheduler : IDisposable
    {
        /// <summary>Registers an event for the one time <paramref name="time"/>; null when it cannot be registered (the time has passed).</summary>
        IScheduledEvent RegisterOneTimeEvent(string applicationName, int operationType, DateTime time);
    }

    /// <summary>Opens the scheduler whose events are kept in an XML storage file.</summary>
    public class Scheduler : IScheduler
    {
        private readonly string _storagePath;
        private readonly XDocument _storage;

        private Scheduler(string storagePath)
        {
            _storagePath = storagePath;
            _storage = File.Exists(storagePath) ? XDocument.Load(storagePath) : new XDocument(new XElement("ScheduledEvents"));
        }

        /// <summary>Opens the scheduler kept in <paramref name="storageFullPath"/>; a missing file starts empty.</summary>
        public static IScheduler GetScheduler(string storageFullPath)
        {
            return new Scheduler(storageFullPath);
        }

        public IScheduledEvent RegisterOneTimeEvent(string applicationName, int operationType, DateTime time)
        {
            if (time.ToUniversalTime() <= DateTime.UtcNow)
            {
                return null;
            }

            _storage.Root.Add(new XElement(
                "Event",
                new XAttribute("Application", applicationName),
                new XAttribute("OperationType", (OperationType)operationType),
                new XAttribute("Time", time.ToUniversalTime().ToString("o", CultureInfo.InvariantCulture))));
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_storagePath)));
            _storage.Save(_storagePath);
            return new ScheduledEvent();
        }

        public void Dispose()
        {
        }

        private sealed class ScheduledEvent : IScheduledEvent
        {
        }
    }
}
