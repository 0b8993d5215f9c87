/*
 * Base for long-running update operations that run a subclass's Main once on a dedicated task,
 * with cancellation and observable progress. The constructor builds the task but does not start
 * it. Start launches it, Cancel signals the token given to Main, and Result blocks until the task
 * ends. When the task finishes in any state, a continuation logs a fault or cancellation and
 * raises Completed. GetProgress combines the shared progress state with the task status into one
 * snapshot.
 */
namespace Torritix.Obviria.Update.Operations {
    using System;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Torritix.Obviria.FrameworkCore.ApplicationModel;
    using Torritix.Obviria.Logger;
    using Torritix.Obviria.ServiceShell.Logger;

    internal abstract class Operation : IDisposable {
        private readonly CancellationTokenSource _Cancellation;
        private readonly Task<Operation> _Task;
        /// <summary>
        /// Written by the task body only when Main returns normally. It stays null if Main throws
        /// or is canceled.
        /// </summary>
        private OperationResult _Result;

        public event EventHandler Completed;
        private static readonly ILog _Logger = LogManager.GetLogger(typeof(Operation));

        #region Members

        #region Operation

        protected abstract OperationResult Main(CancellationToken cancellationToken);

        #endregion Operation
        #region Progress

        protected OperationProgressState ProgressState { get; }

        #endregion Progress
        #region Properties

        public bool IsCompleted => _Task.IsCompleted;
        public bool IsFaulted => _Task.IsFaulted;
        public bool IsCanceled => _Task.IsCanceled;
        public AggregateException Exception => _Task.Exception;

        #endregion Properties
        #region Context

        public Guid Id { get; }
        public ApplicationInfo ApplicationInfo { get; }
        public string ApplicationName => ApplicationInfo.Name;
        public string ApplicationVersion => ApplicationInfo.Version;

        #endregion Context
        #region Result

        public OperationResult Result {
            get {
                // Blocks until the task finishes. If the task faulted or was canceled, Wait throws
                // an AggregateException instead of returning. A call made before Start blocks
                // until the task is started and finishes.
                _Task.Wait();

                return _Result;
            }
        }

        #endregion Result

        #endregion Members
        #region Constructors

        protected Operation(ApplicationInfo applicationInfo) {
            _Cancellation = new CancellationTokenSource();

            var cancellationToken = _Cancellation.Token;
            // Passing the token to the Task constructor means a cancel before the task starts
            // marks it Canceled without running Main.
            _Task = new Task<Operation>(() => {
                _Result = Main(cancellationToken);
                return this;
            }, cancellationToken, TaskCreationOptions.LongRunning);

            // No continuation condition is given, so this runs for every outcome. It executes
            // synchronously on the thread that completes the task.
            _Task.ContinueWith(OnCompleted, TaskContinuationOptions.ExecuteSynchronously);

            ProgressState = new OperationProgressState();
            Id = Guid.NewGuid();

            ApplicationInfo = applicationInfo;
        }

        ~Operation() => Dispose(false);

        #endregion Constructors

        #region Methods

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public Task<Operation> Start() {
            _Task.Start();
            return _Task;
        }

        public OperationProgress GetProgress() {
            var progress = ProgressState;
            var id = Id;
            var name = ApplicationName;
            var cancellationRequested = _Cancellation.IsCancellationRequested;
            var isFaulted = IsFaulted;
            var isCanceled = IsCanceled;
            var isCompleted = IsCompleted;
            // Only the first inner exception of the flattened AggregateException is reported. It
            // is null when the task has not faulted.
            var exception = Exception?.Flatten().InnerExceptions.FirstOrDefault();

            return progress.ToOperationProgress(id, name, cancellationRequested, isFaulted, isCanceled, isCompleted, exception);
        }

        public void Cancel() => _Cancellation.Cancel();

        #endregion Methods
        #region Auxiliary methods

        protected virtual void Dispose(bool disposing) {
            // Disposes the cancellation token source whatever the disposing flag is.
            _Cancellation.Dispose();
        }

        protected virtual void OnCompleted(EventArgs e)
        {
            Completed?.Invoke(this, e);
        }

        private void OnCompleted(Task task) {
            if (task.IsFaulted) {
                _Logger.Error("Update operation error", task.Exception);
                _Logger.ActivityNormal(ApplicationName,$"Update operation error: {task.Exception?.Message}");
            } else if (task.IsCanceled) {
                _Logger.Info("Update operation cancelled");
            }

            OnCompleted(EventArgs.Empty);
        }

        #endregion Auxiliary methods
    }
}
