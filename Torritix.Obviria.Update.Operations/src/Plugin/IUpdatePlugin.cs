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
        /// <summary>The plug-in's own id, which its updates carry.</summary>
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

    /// <summary>What a plug-in's install tells the host.</summary>
    public class UpdateResponse
    {
        /// <summary>Creates the response.</summary>
        public UpdateResponse(bool rebootSystem)
        {
            RebootSystem = rebootSystem;
        }

        /// <summary>Whether the system must restart to finish the install.</summary>
        public bool RebootSystem { get; }
    }

    /// <summary>A progress report of a plug-in's install.</summary>
    public class UpdateProgressInfo
    {
    }

    /// <summary>
    /// Hands a plug-in's progress reports to the context the host created it in.
    /// </summary>
    public class MarshalProgress<T> : Progress<T>
    {
    }
}
