namespace Torritix.Obviria.Update
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>This class represents a result of downloading updates.</summary>
    [DataContract(Name = "UpdatesDownloadResult")]
    [Serializable]
    public class UpdatesDownloadResult : OperationResult
    {
        /// <summary>Constructs an uninitialized object.</summary>
        /// <remarks>Required by DataContractSerializer to support schema export.</remarks>
        public UpdatesDownloadResult()
        {
        }

        /// <summary>Constructor.</summary>
        public UpdatesDownloadResult(List<UpdateComponentDownloadResult> updateComponentDownloadResultList)
        {
            // The list is kept by reference and a null list is not rejected.
            this.UpdateComponentDownloadResultList = updateComponentDownloadResultList;
        }

        /// <summary>Gets or sets a list of the update component download results.</summary>
        [DataMember(Name = "UpdateComponentDownloadResultList")]
        public List<UpdateComponentDownloadResult> UpdateComponentDownloadResultList
        {
            // Both the list and each entry may be null when built through the default constructor
            // or deserialization.
            get;
            protected set;
        }
    }
}
