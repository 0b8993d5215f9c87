namespace Torritix.Obviria.ServiceShell.Logger.Exception
{
    using System;
    using System.IO;

    /// <summary>Tells the failures of a log write that the service rides over.</summary>
    public static class LogWriteFailure
    {
        /// <summary>Gets whether the exception only means the log file could not be written.</summary>
        public static bool IsIgnorable(Exception exception)
        {
            return exception is IOException || exception is UnauthorizedAccessException;
        }
    }
}
