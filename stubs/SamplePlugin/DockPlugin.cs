// Stand-in for another vendor's plug-in (an assembly the service loads from a plug-in folder): it
// updates a docking station's firmware. The dock's installed version is dock.txt of the stand-in
// machine folder (none when absent); the firmware it offers is DockFirmware.bin beside the plug-in.
namespace Stubs.SamplePlugin
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Torritix.Obviria.Update.Custom;
    using Torritix.Obviria.Update.Plugin;

    public class DockPlugin : IUpdatePlugin
    {
        public const string FirmwareVersion = "1.1.0";
        public static readonly Guid UpdateId = new Guid("5d0f4c2e-6b1a-4f43-9a57-2a4d1c9e8b10");
        private const string FirmwareFile = "DockFirmware.bin";

        public Guid UniqueID { get; } = new Guid("b4a8e1f2-3c5d-4e6f-8a9b-0c1d2e3f4a5b");

        /// <summary>Offers the firmware while the dock has another version.</summary>
        public Task<ComponentRequestInfo> DetectAsync(PluginContext context, CancellationToken cancellationToken)
        {
            string installed = File.Exists(Machine.File("dock.txt")) ? File.ReadAllText(Machine.File("dock.txt")).Trim() : null;
            if (installed == FirmwareVersion)
            {
                return Task.FromResult<ComponentRequestInfo>(null);
            }

            string firmware = Path.Combine(Path.GetDirectoryName(new Uri(GetType().Assembly.CodeBase).LocalPath), FirmwareFile);
            byte[] hash;
            using (var sha256 = System.Security.Cryptography.SHA256.Create())
            using (FileStream stream = File.OpenRead(firmware))
            {
                hash = sha256.ComputeHash(stream);
            }

            var item = new ComponentRequestItemInfo(new Uri(firmware), Path.Combine(context.DownloadPath, FirmwareFile), new HashInfo(HashAlgorithmName.SHA256, hash));
            return Task.FromResult(new ComponentRequestInfo(new List<ComponentRequestGroupInfo>
            {
                new ComponentRequestGroupInfo(UpdateId, "Dock Firmware", "Docking station firmware " + FirmwareVersion, FirmwareVersion, new List<ComponentRequestItemInfo> { item }),
            }));
        }

        /// <summary>Flashes the firmware when the host downloaded every file of the update.</summary>
        public Task<UpdateResponse> UpdateAsync(ResponseInfo responseInfo, IProgress<UpdateProgressInfo> progress, CancellationToken cancellationToken)
        {
            if (responseInfo.Items.Any(item => item.State != ResponseState.Success))
            {
                throw new InvalidOperationException("The firmware was not downloaded.");
            }

            File.WriteAllText(Machine.File("dock.txt"), FirmwareVersion);
            return Task.FromResult(new UpdateResponse(false));
        }
    }
}
