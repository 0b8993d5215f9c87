namespace Torritix.Obviria.Update
{
    using System;

    /// <summary>The Exception that is thrown when an update operation cannot be started or completed.</summary>
    public class UpdateOperationException : Exception
    {
        /// <inheritdoc />
        public UpdateOperationException()
            : base()
        {
        }

        /// <inheritdoc />
        public UpdateOperationException(String message)
            : base(message)
        {
        }

        /// <inheritdoc />
        public UpdateOperationException(String message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
