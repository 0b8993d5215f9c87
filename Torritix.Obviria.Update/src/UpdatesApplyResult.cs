namespace Torritix.Obviria.Update
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>This class represents a result of applying updates.</summary>
    [DataContract(Name = "UpdatesApplyResult")]
    [Serializable]
    public class UpdatesApplyResult : OperationResult
    {
        /// <summary>Constructs an uninitialized object.</summary>
        /// <remarks>Required by DataContractSerializer to support schema export.</remarks>
        public UpdatesApplyResult()
        {
        }

        /// <summary>Constructor.</summary>
        public UpdatesApplyResult(List<UpdateComponentApplyResult> updateComponentApplyResultList)
        {
            this.UpdateComponentApplyResultList = updateComponentApplyResultList;
        }

        /// <summary>Gets or sets a list of the update component apply results.</summary>
        [DataMember(Name = "UpdateComponentApplyResultList")]
        public List<UpdateComponentApplyResult> UpdateComponentApplyResultList
        {
            get;
            protected set;
        }
    }

    /// <summary>This class represents a result of applying and locking ISV updates.</summary>
    [DataContract(Name = "ISVUpdatesApplyResult")]
    [Serializable]
    public class ISVUpdatesApplyResult : OperationResult
    {
        /// <summary>Constructs an uninitialized object.</summary>
        /// <remarks>Required by DataContractSerializer to support schema export.</remarks>
        public ISVUpdatesApplyResult()
        {
        }

        /// <summary>Constructor.</summary>
        public ISVUpdatesApplyResult(List<ISVUpdateComponentApplyResult> isvUpdateComponentApplyResultList)
        {
            this.ISVUpdateComponentApplyResultList = isvUpdateComponentApplyResultList;
        }

        /// <summary>Gets or sets a list of the ISV update component apply results.</summary>
        [DataMember(Name = "ISVUpdateComponentApplyResultList")]
        public List<ISVUpdateComponentApplyResult> ISVUpdateComponentApplyResultList
        {
            get;
            protected set;
        }
    }
}
