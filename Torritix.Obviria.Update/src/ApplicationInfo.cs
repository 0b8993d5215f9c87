namespace Torritix.Obviria.Update
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>Describes the client application that calls the update service.</summary>
    [DataContract(Name = "ApplicationInfo")]
    [Serializable]
    public class ApplicationInfo
    {
        /// <summary>Constructs an uninitialized object.</summary>
        /// <remarks>Required by DataContractSerializer to support schema export.</remarks>
        public ApplicationInfo()
        {
        }

        /// <summary>Constructor.</summary>
        public ApplicationInfo(String name, String version, Boolean? telemetryConsent = null)
        {
            this.Name = name;
            this.Version = version;
            this.TelemetryConsent = telemetryConsent;
        }

        /// <summary>Gets or sets the name of the client application.</summary>
        [DataMember(Name = "Name")]
        public String Name
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets the version of the client application.</summary>
        [DataMember(Name = "Version")]
        public String Version
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets the user's telemetry consent; null when the client does not say, and the service setting applies.</summary>
        [DataMember(Name = "TelemetryConsent")]
        public Boolean? TelemetryConsent
        {
            get;
            protected set;
        }
    }
}
