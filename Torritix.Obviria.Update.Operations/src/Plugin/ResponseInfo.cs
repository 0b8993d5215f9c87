using System.Collections.ObjectModel;

namespace Torritix.Obviria.Update.Plugin
{
    /// <summary>
    /// The files of one update as the host hands them to the plug-in to install.
    /// </summary>
    public class ResponseInfo
    {
        /// <summary>Creates the response of the files.</summary>
        public ResponseInfo(ReadOnlyCollection<ResponseItemInfo> items)
        {
            Items = items;
        }

        /// <summary>One entry for each file of the update.</summary>
        public ReadOnlyCollection<ResponseItemInfo> Items { get; }
    }

    /// <summary>One file of an update with the state the host reached for it.</summary>
    public class ResponseItemInfo
    {
        /// <summary>Creates the entry of the requested file.</summary>
        public ResponseItemInfo(ComponentRequestItemInfo item, ResponseState state)
        {
            State = state;
        }

        /// <summary>Whether the host got the file.</summary>
        public ResponseState State { get; }
    }

    /// <summary>Whether the host got a file.</summary>
    public enum ResponseState
    {
        Success,
        Failure
    }
}
