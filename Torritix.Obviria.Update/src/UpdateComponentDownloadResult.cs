namespace Torritix.Obviria.Update
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>This class represents a result of downloading one update component.</summary>
    [DataContract(Name = "UpdateComponentDownloadResult")]
    [Serializable]
    public class UpdateComponentDownloadResult
    {
        /// <summary>Constructs an uninitialized object.</summary>
        /// <remarks>Required by DataContractSerializer to support schema export.</remarks>
        public UpdateComponentDownloadResult()
        {
        }

        /// <summary>Constructor.</summary>
        public UpdateComponentDownloadResult(DownloadResultCode code, TorritixUpdatePackageInfo updateComponent)
        {
            this.Code = code;
            this.UpdateComponent = updateComponent;
        }

        /// <summary>Gets or sets the result code of the download.</summary>
        [DataMember(Name = "Code")]
        public DownloadResultCode Code
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets the downloaded update component.</summary>
        [DataMember(Name = "UpdateComponent")]
        public TorritixUpdatePackageInfo UpdateComponent
        {
            get;
            protected set;
        }
    }
}
