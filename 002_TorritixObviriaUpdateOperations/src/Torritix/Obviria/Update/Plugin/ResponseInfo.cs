using System.Collections.ObjectModel;

namespace Torritix.Obviria.Update.Plugin
{
    /// <summary>
    /// The files of one update as the host hands them to the plug-in to install.
    /// </summary>
    public class ResponseInfo
    {
        public ResponseInfo(ReadOnlyCollection<ResponseItemInfo> items)
        {
            Items = items;
        }

        public ReadOnlyCollection<ResponseItemInfo> Items { get; }
    }

    public class ResponseItemInfo
    {
        public ResponseItemInfo(ComponentRequestItemInfo item, ResponseState state)
        {
            Item = item;
            State = state;
        }

        public ComponentRequestItemInfo Item { get; }

        public ResponseState State { get; }
    }

    public enum ResponseState
    {
        Success,
        Failure
    }
}
