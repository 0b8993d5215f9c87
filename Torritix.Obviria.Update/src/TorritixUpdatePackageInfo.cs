namespace Torritix.Obviria.Update
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    /// <summary>Provides information about a Software Component.</summary>
    [DataContract(Name = "TorritixUpdatePackageInfo")]
    [Serializable]
    public class TorritixUpdatePackageInfo : ITorritixUpdatePackageInfo
    {
        /// <summary>Constructs an uninitialized object.</summary>
        /// <remarks>Required by DataContractSerializer to support schema export.</remarks>
        public TorritixUpdatePackageInfo()
        {
        }

        /// <summary>Constructor.</summary>
        public TorritixUpdatePackageInfo(
            Guid identifier,
            String releaseId,
            String name,
            String vendorVersion,
            String torritixVersion,
            String releaseDate,
            Criticality criticality,
            ComponentType componentType,
            Category category,
            Boolean isInventoryComponent,
            Boolean isIsvLocked,
            Uri uri,
            String file,
            Int64 fileSize,
            String hashValue,
            HashAlgorithm hashAlgorithm,
            String description,
            UpdateDependency dependencies,
            Boolean hasDependency,
            Boolean isDependency,
            Boolean isDockUpdate,
            Boolean isRebootRequiredToContinue,
            Uri importantInfoUrl,
            String componentIdMatchingInventory = default,
            String inventoryVersion = default,
            List<String> sharedModules = default,
            List<ISVCertification> certifications = default,
            Guid? pluginId = default)
        {
            // Lists and the dependency object are stored by reference, so later changes by the
            // caller show up in this instance.
            this.Identifier = identifier;
            this.ReleaseId = releaseId;
            this.Name = name;
            this.VendorVersion = vendorVersion;
            this.TorritixVersion = torritixVersion;
            this.ReleaseDate = releaseDate;
            // Certifications, SharedModules and PluginId default to null when omitted, not to
            // empty lists.
            this.Certifications = certifications;
            this.Criticality = criticality;
            this.ComponentType = componentType;
            this.Category = category;
            this.IsInventoryComponent = isInventoryComponent;
            this.IsIsvLocked = isIsvLocked;
            this.DownloadUri = uri;
            this.File = file;
            this.FileSize = fileSize;
            this.HashValue = hashValue;
            this.HashAlgorithm = hashAlgorithm;
            this.Description = description;
            this.Dependencies = dependencies;
            this.HasDependency = hasDependency;
            this.IsDependency = isDependency;
            this.IsDockUpdate = isDockUpdate;
            this.IsRebootRequiredToContinue = isRebootRequiredToContinue;
            this.ImportantInfoUrl = importantInfoUrl;
            this.ComponentIdMatchingInventory = componentIdMatchingInventory;
            this.InventoryVersion = inventoryVersion;
            this.SharedModules = sharedModules;
            this.PluginId = pluginId;
        }

        /// <summary>Gets or sets a unique identifier of the software component.</summary>
        [DataMember(Name = "Identifier")]
        public Guid Identifier
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets a unique identifier of the software component. The identifier may repeat for software components that operate in a pair (e.g. ISV).</summary>
        [DataMember(Name = "ReleaseId")]
        public String ReleaseId
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets a human readable name of the software component.</summary>
        [DataMember(Name = "Name")]
        public String Name
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets a version as vendor defined it.</summary>
        [DataMember(Name = "VendorVersion")]
        public String VendorVersion
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets a version as Torritix defined it.</summary>
        [DataMember(Name = "TorritixVersion")]
        public String TorritixVersion
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets a release date in an ISO 8601 date-time string format as Torritix defined it or NULL.</summary>
        [DataMember(Name = "ReleaseDate")]
        public String ReleaseDate
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets a level of criticality of the software component.</summary>
        [DataMember(Name = "Criticality")]
        public Criticality Criticality
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets a type of the software component.</summary>
        [DataMember(Name = "ComponentType")]
        public ComponentType ComponentType
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets a kind of update category.</summary>
        [DataMember(Name = "Category")]
        public Category Category
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets a value indicating whether the update is an inventory component for managing driver updates in the Torritix Backup and Recovery application.</summary>
        [DataMember(Name = "IsInventoryComponent")]
        public Boolean IsInventoryComponent
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets a value indicating whether the update is locked for the ISV release cycles.</summary>
        [DataMember(Name = "IsIsvLocked")]
        public Boolean IsIsvLocked
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets a URI that specifies file location from where to download it.</summary>
        [DataMember(Name = "DownloadUri")]
        public Uri DownloadUri
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets a data file name.</summary>
        [DataMember(Name = "File")]
        public String File
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets a data file size.</summary>
        [DataMember(Name = "FileSize")]
        public Int64 FileSize
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets a cryptographic hash value for the data file.</summary>
        [DataMember(Name = "HashValue")]
        public String HashValue
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets an algorithm used to generate hash of the data file.</summary>
        [DataMember(Name = "HashAlgorithm")]
        public HashAlgorithm HashAlgorithm
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets an unstructured text further describing the update in a localized language.</summary>
        [DataMember(Name = "Description")]
        public String Description
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets a roots and requirements of the dependency.</summary>
        [DataMember(Name = "Dependencies")]
        public UpdateDependency Dependencies
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets a value indicating whether it has any dependency.</summary>
        [DataMember(Name = "HasDependency")]
        public Boolean HasDependency
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets a value indicating whether it is dependency for any parent.</summary>
        [DataMember(Name = "IsDependency")]
        public Boolean IsDependency
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets a value indicating whether it is dock update (in this way it can be selected manually).</summary>
        [DataMember(Name = "IsDockUpdate")]
        public Boolean IsDockUpdate
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets a value indicating whether it is required to reboot system to continue.</summary>
        [DataMember(Name = "IsRebootRequiredToContinue")]
        public Boolean IsRebootRequiredToContinue
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets a list of shared modules.</summary>
        [DataMember(Name = "SharedModules")]
        public List<String> SharedModules
        {
            get;
            protected set;
        }

        /// <summary>Gets the component id matching with the inventory data.</summary>
        [DataMember(Name = "ComponentIdMatchingInventory")]
        public String ComponentIdMatchingInventory
        {
            get;
            protected set;
        }

        /// <summary>Gets the version of the component in the inventory data.</summary>
        [DataMember(Name = "InventoryVersion")]
        public String InventoryVersion
        {
            get;
            protected set;
        }

        /// <summary>Gets a collection of certifications (required for ISV certified updates.)</summary>
        [DataMember(Name = "Certifications")]
        public List<ISVCertification> Certifications
        {
            get;
            protected set;
        }

        /// <summary>Gets an optional url with useful information about the update.</summary>
        [DataMember(Name = "ImportantInfoUrl")]
        public Uri ImportantInfoUrl
        {
            get;
            protected set;
        }

        /// <summary>Gets the plug-in ID that will be used to apply the update.</summary>
        [DataMember(Name = "PluginId")]
        public Guid? PluginId
        {
            get;
            protected set;
        }

        /// <summary>
        /// Application types sort first and BIOS last; for example, a driver gives 2 and BIOS gives
        /// 4. Any type not listed gives 0 and sorts ahead of all of them.
        /// </summary>
        public int SortOrder
        {
            get
            {
                if (this.ComponentType.Equals(ComponentType.Application) || this.ComponentType.Equals(ComponentType.Application2))
                {
                    return 1;
                }
                else if (this.ComponentType.Equals(ComponentType.Driver) || this.ComponentType.Equals(ComponentType.IsvDriver))
                {
                    return 2;
                }
                else if (this.ComponentType.Equals(ComponentType.Firmware))
                {
                    return 3;
                }
                else if (this.ComponentType.Equals(ComponentType.Bios))
                {
                    return 4;
                }
                else
                {
                    return 0;
                }
            }
        }

        public void AddRoots(List<Guid> roots)
        {
            // Dependencies and its Roots list must be non-null, or this throws
            // NullReferenceException; the default constructor leaves both null.
            this.Dependencies.Roots.AddRange(roots);
        }

        public void AddRequiredBy(List<Guid> parents)
        {
            // The same null rule applies to Dependencies and RequiredBy. Duplicate ids are
            // appended again and not merged.
            this.Dependencies.RequiredBy.AddRange(parents);
        }

        public void HasChildren(Boolean hasChildren)
        {
            this.HasDependency = hasChildren;
        }

        public void HasParent(Boolean hasParent)
        {
            this.IsDependency = hasParent;
        }

        public void HasRebootRequirement(Boolean isRebootRequired)
        {
            this.IsRebootRequiredToContinue = isRebootRequired;
        }

        public void AddDependencyGraph(UpdateDependency dependencyGraph)
        {
            // This replaces the whole dependency object and keeps no earlier roots or parents.
            this.Dependencies = dependencyGraph;
        }

        /// <summary>Gets a Hash Code for this instance.</summary>
        public override int GetHashCode()
        {
            // The hash uses the same fields Equals compares, so equal instances get equal hash
            // codes. The dependency, flag and list fields take part in neither.
            return this.CombineHashCode(this.Identifier, this.ReleaseId, this.Name, this.VendorVersion, this.ReleaseDate, this.Criticality, this.ComponentType, this.Category, this.DownloadUri, this.FileSize, this.HashValue, this.HashAlgorithm);
        }

        /// <summary>Determines whether the specified object is equal to the current object.</summary>
        public override bool Equals(object obj)
        {
            // If both refer to the same object return true.
            if (ReferenceEquals(obj, this))
            {
                return true;
            }

            // If parameter is null or of another type return false.
            if (obj is not TorritixUpdatePackageInfo other)
            {
                return false;
            }

            // Check for matching property fields.
            return other.Identifier == this.Identifier
                && other.ReleaseId == this.ReleaseId
                && other.Name == this.Name
                && other.VendorVersion == this.VendorVersion
                && other.ReleaseDate == this.ReleaseDate
                && other.Criticality == this.Criticality
                && other.ComponentType == this.ComponentType
                && other.Category == this.Category
                && other.DownloadUri == this.DownloadUri
                && other.FileSize == this.FileSize
                && other.HashValue == this.HashValue
                && other.HashAlgorithm == this.HashAlgorithm;
        }

        private int CombineHashCode(params object[] properties)
        {
            // Null fields are skipped and the rest are combined with XOR, so two equal values
            // cancel out, and swapping values between fields gives the same hash.
            return properties.Where(item => item is not null).Aggregate(0, (hash, item) => hash ^ item.GetHashCode());
        }
    }
}
