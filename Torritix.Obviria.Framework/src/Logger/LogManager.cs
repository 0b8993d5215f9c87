namespace Torritix.Obviria.Logger
{
    using System;
    using System.IO;
    using Torritix.Obviria.Logger.ExceptionHandling;
    using Torritix.Obviria.ServiceShell.Configuration;
    using Torritix.Obviria.ServiceShell.Logger.Exception;

    /// <summary>Writes messages of one part of the service to the service log.</summary>
    public interface ILog
    {
        void Debug(object message);

        void Debug(object message, Exception exception);

        void Info(object message);

        void Warn(object message);

        void Warn(object message, Exception exception);

        void Error(object message);

        void Error(object message, Exception exception);
    }

    /// <summary>Hands out the loggers; every logger appends to the service log file under the data root.</summary>
    public static class LogManager
    {
        private static readonly object FileLock = new object();

        /// <summary>Gets the path of the service log file.</summary>
        public static string ServiceLogFile => Path.Combine(ServiceCfg.ApplicationData.LogPath, "Service.log");

        public static ILog GetLogger(Type type)
        {
            return new FileLog(type.FullName);
        }

        /// <summary>Appends one line: time, level, logger name, message and the exception if any.</summary>
        internal static void Write(string level, string loggerName, object message, Exception exception)
        {
            string line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {level,-5} {loggerName} - {message}{ExceptionText.Describe(exception)}{Environment.NewLine}";
            lock (FileLock)
            {
                try
                {
                    Directory.CreateDirectory(ServiceCfg.ApplicationData.LogPath);
                    File.AppendAllText(ServiceLogFile, line);
                }
                catch (Exception failure) when (LogWriteFailure.IsIgnorable(failure))
                {
                    // A log line that cannot be written must not stop the service.
                }
            }
        }

        private sealed class FileLog : ILog
        {
            private readonly string _name;

            public FileLog(string name)
            {
                _name = name;
            }

            public void Debug(object message) => Write("DEBUG", _name, message, null);

            public void Debug(object message, Exception exception) => Write("DEBUG", _name, message, exception);

            public void Info(object message) => Write("INFO", _name, message, null);

            public void Warn(object message) => Write("WARN", _name, message, null);

            public void Warn(object message, Exception exception) => Write("WARN", _name, message, exception);

            public void Error(object message) => Write("ERROR", _name, message, null);

            public void Error(object message, Exception exception) => Write("ERROR", _name, message, exception);
        }
    }
}
