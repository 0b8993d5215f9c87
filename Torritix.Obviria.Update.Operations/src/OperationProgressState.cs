namespace Torritix.Obviria.Update.Operations
{
    using System;
    using System.Threading;

    /// <summary>
    /// The progress of a running operation. The operation changes the fields inside an
    /// <see cref="Access"/> scope, and clients read a snapshot built inside one.
    /// </summary>
    internal class OperationProgressState
    {
        private readonly object _sync = new object();

        public ProgressStage Stage { get; set; }

        public string ItemName { get; set; }

        public int CurrentItem { get; set; }

        public int TotalItem { get; set; }

        public long BytesDownloaded { get; set; }

        public long TotalBytesToDownload { get; set; }

        public float StageCompletion { get; set; }

        public float Completion { get; set; }

        /// <summary>Enters the state's lock until the returned scope is disposed.</summary>
        public IDisposable Access()
        {
            Monitor.Enter(_sync);
            return new Scope(_sync);
        }

        public OperationProgress ToOperationProgress(Guid operationId, string owner, bool isCancellationRequested, bool isFaulted, bool isCanceled, bool isCompleted, Exception exception)
        {
            using (Access())
            {
                return new OperationProgress(operationId, owner, ItemName, BytesDownloaded, TotalBytesToDownload, CurrentItem, TotalItem, Stage, StageCompletion, Completion, isCancellationRequested, isFaulted, isCanceled, isCompleted, exception);
            }
        }

        private sealed class Scope : IDisposable
        {
            private object _sync;

            public Scope(object sync)
            {
                _sync = sync;
            }

            public void Dispose()
            {
                if (_sync != null)
                {
                    Monitor.Exit(_sync);
                    _sync = null;
                }
            }
        }
    }
}
