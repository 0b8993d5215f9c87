using System;

namespace Torritix.Obviria.Update.Plugin
{
    /// <summary>
    /// What the host tells one plug-in: the folder its files are downloaded to.
    /// </summary>
    public class PluginContext
    {
        /// <summary>Creates the context of a plug-in whose files go to the folder.</summary>
        public PluginContext(string downloadPath)
        {
            DownloadPath = downloadPath;
        }

        /// <summary>The folder the host downloads the plug-in's files to.</summary>
        public string DownloadPath { get; }

        /// <summary>Told of each file's state as the host works on it; nothing listens to it.</summary>
        public void OnStateChanged(StateChangedEventArgs e)
        {
        }
    }

    /// <summary>The host's stages of a plug-in's file.</summary>
    public enum HostStage
    {
        Download
    }

    /// <summary>The host reached a stage with a file of a plug-in.</summary>
    public class StateChangedEventArgs : EventArgs
    {
        /// <summary>Creates the notice of the stage and the file.</summary>
        public StateChangedEventArgs(HostStage stage, ResponseItemInfo item)
        {
        }
    }
}
