using System;

namespace Torritix.Obviria.Update.Plugin
{
    /// <summary>
    /// What the host tells one plug-in: the folder its files are downloaded to, and the state of
    /// each file as the host works on it.
    /// </summary>
    public class PluginContext
    {
        public PluginContext(string downloadPath)
        {
            DownloadPath = downloadPath;
        }

        public string DownloadPath { get; }

        public event EventHandler<StateChangedEventArgs> StateChanged;

        public void OnStateChanged(StateChangedEventArgs e)
        {
            StateChanged?.Invoke(this, e);
        }
    }

    public enum HostStage
    {
        Download
    }

    public class StateChangedEventArgs : EventArgs
    {
        public StateChangedEventArgs(HostStage stage, ResponseItemInfo item)
        {
            Stage = stage;
            Item = item;
        }

        public HostStage Stage { get; }

        public ResponseItemInfo Item { get; }
    }
}
