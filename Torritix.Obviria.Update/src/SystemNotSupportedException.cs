namespace Torritix.Obviria.Update
{
    using System;

    /// <summary>The Exception that is thrown when a requested operation is not supported for the current system.</summary>
    public sealed class SystemNotSupportedException : UpdateOperationException
    {
        /// <inheritdoc />
        public SystemNotSupportedException()
            : base()
        {
        }

        /// <inheritdoc />
        public SystemNotSupportedException(String message)
            : base(message)
        {
        }

        /// <inheritdoc />
        public SystemNotSupportedException(String message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
