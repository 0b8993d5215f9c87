namespace Torritix.Obviria.Update
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// The three id lists are stored as passed and may be null after either constructor.
    /// </summary>
    [DataContract(Name = "UpdateDependency")]
    [Serializable]
    public class UpdateDependency
    {
        /// <summary>Constructs an uninitialized object.</summary>
        /// <remarks>Required by DataContractSerializer to support schema export.</remarks>
        public UpdateDependency()
        {
        }

        /// <summary>Constructor.</summary>
        public UpdateDependency(
            List<Guid> requires,
            List<Guid> requiredBy,
            List<Guid> roots)
        {
            this.Requires = requires;
            this.RequiredBy = requiredBy;
            this.Roots = roots;
        }

        /// <summary>Gets or sets required.</summary>
        [DataMember(Name = "Requires")]
        public List<Guid> Requires
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets required by.</summary>
        [DataMember(Name = "RequiredBy")]
        public List<Guid> RequiredBy
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets the roots.</summary>
        [DataMember(Name = "Roots")]
        public List<Guid> Roots
        {
            get;
            protected set;
        }
    }
}
