namespace Torritix.Obviria.Logger.ExceptionHandling
{
    using System;

    /// <summary>Formats an exception for a log line.</summary>
    public static class ExceptionText
    {
        /// <summary>Gets the exception on its own lines, or nothing when there is none.</summary>
        public static string Describe(Exception exception)
        {
            return exception == null ? string.Empty : Environment.NewLine + exception;
        }
    }
}
