namespace Torritix.Obviria.Update.Operations
{
    using System;

    /// <summary>A stage that <see cref="ApplyStubOperation"/> simulates: how long it lasts and its items, if any.</summary>
    internal class StubStageInfo
    {
        public StubStageInfo(ProgressStage stage, TimeSpan duration, StubItemInfo[] itemInfoArray = null)
        {
            Stage = stage;
            Duration = duration;
            ItemInfoArray = itemInfoArray;
        }

        public ProgressStage Stage { get; }

        public TimeSpan Duration { get; }

        public StubItemInfo[] ItemInfoArray { get; }
    }

    /// <summary>An item of a simulated stage.</summary>
    internal class StubItemInfo
    {
        public string ItemName { get; set; }

        public TimeSpan Duration { get; set; }
    }
}
