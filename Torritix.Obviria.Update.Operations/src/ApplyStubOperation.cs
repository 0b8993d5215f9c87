/*
 * Simulates an update run by publishing timed progress for a fixed list of stages and items, doing
 * no work beyond sleeping. Main adds up every stage's Duration into a total, then visits each item
 * of each stage in order. A stage with no item array is treated as one unnamed item. For each
 * item, ProcessItem publishes its stage, name and position, and IterateItem then refreshes the
 * completion fractions until the item's planned end. The result passed to the constructor is
 * returned unchanged.
 */
namespace Torritix.Obviria.Update.Operations
{
    using System;
    using System.Linq;
    using System.Threading;
    using Torritix.Obviria.FrameworkCore.ApplicationModel;

    internal sealed class ApplyStubOperation : Operation
    {
        #region Constants

        /// <summary>
        /// Milliseconds slept between progress updates. Cancellation is checked once per sleep, so
        /// a cancel request takes effect within about this long.
        /// </summary>
        private const int REPORT_INTERVAL = 250;

        #endregion Constants
        #region Fields

        private readonly StubStageInfo[] _StageInfoArray;
        private readonly OperationResult _OperationResult;

        #endregion Fields
        #region Constructors

        public ApplyStubOperation(ApplicationInfo applicationInfo, StubStageInfo[] stageInfoArray, OperationResult operationResult)
            : base(applicationInfo)
        {
            _StageInfoArray = stageInfoArray;
            _OperationResult = operationResult;
        }

        #endregion Constructors
        #region Operation members

        protected override OperationResult Main(CancellationToken cancellationToken)
        {
            // Total of all stage durations, used as the denominator of the overall Completion
            // fraction. For stages of 2 s and 3 s it is 5 s.
            var totalDuration = _StageInfoArray.Aggregate(TimeSpan.Zero, (current, next) => current + next.Duration);
            var startDateTime = DateTime.UtcNow;
            var startStageDateTime = startDateTime;
            // The three start times are planned, not measured: they advance by declared durations.
            // An item that overruns therefore does not push back the planned ends of the items
            // after it.
            var startItemDateTime = startDateTime;

            foreach (var stageInfo in _StageInfoArray) {
                var itemInfoArray = stageInfo.ItemInfoArray;

                if (itemInfoArray != null) {
                    for (var index = 0; index < itemInfoArray.Length; index++) {
                        var itemInfo = itemInfoArray[index];

                        IterateItem(totalDuration, startDateTime, startStageDateTime, startItemDateTime, stageInfo, itemInfo, index, itemInfoArray.Length, cancellationToken);

                        startItemDateTime += itemInfo.Duration;
                    }
                } else {
                    // A stage without items is reported as one item with no name, with CurrentItem
                    // and TotalItem both 0.
                    var itemInfo = new StubItemInfo { ItemName = null, Duration = stageInfo.Duration };
                    IterateItem(totalDuration, startDateTime, startStageDateTime, startItemDateTime, stageInfo, itemInfo, 0, 0, cancellationToken);
                    startItemDateTime += itemInfo.Duration;
                }

                startStageDateTime += stageInfo.Duration;
            }

            return _OperationResult;
        }

        private void IterateItem(TimeSpan totalDuration, DateTime startDateTime, DateTime startStageDateTime, DateTime startItemDateTime, StubStageInfo stageInfo, StubItemInfo itemInfo, int index, int length, CancellationToken cancellationToken)
        {
            var end = ProcessItem(totalDuration, startDateTime, startStageDateTime, stageInfo, itemInfo, index, length);

            TimeSpan stageDiff;
            TimeSpan totalDiff;
            var notCompleted = true;
            var plannedEnd = startItemDateTime + itemInfo.Duration;

            do {
                Thread.Sleep(REPORT_INTERVAL);
                cancellationToken.ThrowIfCancellationRequested();

                // Once the clock passes plannedEnd, the fractions are clamped to that end so they
                // never overshoot, and the loop stops after this last report. Example: a 1 s item
                // starting at 0 reports at about 0.25, 0.5 and 0.75 s, then exactly at 1 s.
                if ((end = DateTime.UtcNow) < plannedEnd) {
                    stageDiff = end - startStageDateTime;
                    totalDiff = end - startDateTime;
                } else {
                    stageDiff = plannedEnd - startStageDateTime;
                    totalDiff = plannedEnd - startDateTime;
                    notCompleted = false;
                }

                using (ProgressState.Access()) {
                    ProgressState.StageCompletion = (float)(stageDiff.TotalSeconds / stageInfo.Duration.TotalSeconds);
                    ProgressState.Completion = (float)(totalDiff.TotalSeconds / totalDuration.TotalSeconds);
                }
            } while (notCompleted);
        }

        private DateTime ProcessItem(TimeSpan totalDuration, DateTime startDateTime, DateTime startStageDateTime, StubStageInfo stageInfo, StubItemInfo itemInfo, int index, int length)
        {
            var end = DateTime.UtcNow;
            var stageDiff = end - startStageDateTime;
            var totalDiff = end - startDateTime;

            using (ProgressState.Access()) {
                ProgressState.Stage = stageInfo.Stage;
                ProgressState.ItemName = itemInfo.ItemName;
                ProgressState.CurrentItem = index;
                ProgressState.TotalItem = length;
                ProgressState.StageCompletion = (float)(stageDiff.TotalSeconds / stageInfo.Duration.TotalSeconds);
                ProgressState.Completion = (float)(totalDiff.TotalSeconds / totalDuration.TotalSeconds);
            }

            return end;
        }

        #endregion Operation members
    }
}
