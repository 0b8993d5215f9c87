namespace Torritix.Obviria.Update
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>Provides information about a locked ISV component.</summary>
    [DataContract(Name = "ISVComponent")]
    [Serializable]
    public class ISVComponent
    {
        /// <summary>Constructs an uninitialized object.</summary>
        /// <remarks>Required by DataContractSerializer to support schema export.</remarks>
        public ISVComponent()
        {
        }

        /// <summary>Constructor.</summary>
        public ISVComponent(String id, String name)
        {
            this.Id = id;
            this.Name = name;
        }

        /// <summary>Gets or sets the component id of the locked device.</summary>
        [DataMember(Name = "Id")]
        public String Id
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets a human readable name of the locked device.</summary>
        [DataMember(Name = "Name")]
        public String Name
        {
            get;
            protected set;
        }
    }

    /// <summary>Provides information about a certification of an ISV certified update.</summary>
    [DataContract(Name = "ISVCertification")]
    [Serializable]
    public class ISVCertification
    {
        /// <summary>Constructs an uninitialized object.</summary>
        /// <remarks>Required by DataContractSerializer to support schema export.</remarks>
        public ISVCertification()
        {
        }
    }
}
