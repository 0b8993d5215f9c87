using System;
using System.Threading;
using System.Threading.Tasks;

namespace Torritix.Obviria.Update.Plugin
{
    /// <summary>
    /// A plug-in: another vendor's assembly that detects the updates of its own components and
    /// installs them from the files the host downloaded for it.
    /// </summary>
    public interface IUpdatePlugin
    {
        Guid UniqueID { get; }

        /// <summary>
        /// Gets the updates the plug-in offers, one group of files each, or null when it offers
        /// none.
        /// </summary>
        Task<ComponentRequestInfo> DetectAsync(PluginContext context, CancellationToken cancellationToken);

        /// <summary>
        /// Installs one update from its files, each with the state the host reached for it.
        /// </summary>
        Task<UpdateResponse> UpdateAsync(ResponseInfo responseInfo, IProgress<UpdateProgressInfo> progress, CancellationToken cancellationToken);
    }

    public class UpdateResponse
    {
        public UpdateResponse(bool rebootSystem)
        {
            RebootSystem = rebootSystem;
        }

        public bool RebootSystem { get; }
    }

    public class UpdateProgressInfo
    {
        /// <summary>The share of the install done, from 0 to 1.</summary>
        public float Completion { get; set; }
    }

    /// <summary>
    /// Hands a plug-in's progress reports to the context the host created it in.
    /// </summary>
    public class MarshalProgress<T> : Progress<T>
    {
    }
}
