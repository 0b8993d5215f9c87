namespace Torritix.Obviria.Update
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>This class represents a result of applying one update component.</summary>
    [DataContract(Name = "UpdateComponentApplyResult")]
    [KnownType(typeof(ISVUpdateComponentApplyResult))]
    [Serializable]
    public class UpdateComponentApplyResult
    {
        /// <summary>Constructs an uninitialized object.</summary>
        /// <remarks>Required by DataContractSerializer to support schema export.</remarks>
        public UpdateComponentApplyResult()
        {
        }

        /// <summary>Constructor.</summary>
        public UpdateComponentApplyResult(ApplyResultCode code, TorritixUpdatePackageInfo updateComponent)
        {
            this.Code = code;
            this.UpdateComponent = updateComponent;
        }

        /// <summary>Gets or sets the result code of the apply.</summary>
        [DataMember(Name = "Code")]
        public ApplyResultCode Code
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets the applied update component.</summary>
        [DataMember(Name = "UpdateComponent")]
        public TorritixUpdatePackageInfo UpdateComponent
        {
            get;
            protected set;
        }
    }

    /// <summary>This class represents a result of applying the update of one ISV device.</summary>
    [DataContract(Name = "ISVUpdateComponentApplyResult")]
    [Serializable]
    public class ISVUpdateComponentApplyResult : UpdateComponentApplyResult
    {
        /// <summary>Constructs an uninitialized object.</summary>
        /// <remarks>Required by DataContractSerializer to support schema export.</remarks>
        public ISVUpdateComponentApplyResult()
        {
        }

        /// <summary>Constructor.</summary>
        public ISVUpdateComponentApplyResult(ApplyResultCode code, TorritixUpdatePackageInfo updateComponent)
            : base(code, updateComponent)
        {
        }
    }
}
