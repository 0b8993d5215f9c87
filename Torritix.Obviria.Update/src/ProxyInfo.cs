namespace Torritix.Obviria.Update
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>Describes the proxy server that the client uses to reach the internet.</summary>
    [DataContract(Name = "ProxyInfo")]
    [Serializable]
    public class ProxyInfo
    {
        /// <summary>Constructs an uninitialized object.</summary>
        /// <remarks>Required by DataContractSerializer to support schema export.</remarks>
        public ProxyInfo()
        {
        }

        /// <summary>Constructor.</summary>
        public ProxyInfo(Uri address, String userName = null, String password = null)
        {
            this.Address = address;
            this.UserName = userName;
            this.Password = password;
        }

        /// <summary>Gets or sets the address of the proxy server.</summary>
        [DataMember(Name = "Address")]
        public Uri Address
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets the user name for the proxy server, or null when it needs none.</summary>
        [DataMember(Name = "UserName")]
        public String UserName
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets the password for the proxy server.</summary>
        [DataMember(Name = "Password")]
        public String Password
        {
            get;
            protected set;
        }
    }
}
