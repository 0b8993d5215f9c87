namespace Torritix.Obviria.Update
{
    using System;

    /// <summary>The Exception that is thrown when an operation cannot proceed until the system is not rebooted.</summary>
    public sealed class WaitingForRebootException : UpdateOperationException
    {
        /// <inheritdoc />
        public WaitingForRebootException()
            : base()
        {
        }

        /// <inheritdoc />
        public WaitingForRebootException(String message)
            : base(message)
        {
        }

        /// <inheritdoc />
        public WaitingForRebootException(String message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
