using Xunit;

// The settings, the stand-in machine folder and the current operation are process-wide, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
