using System;

namespace Torritix.Obviria.Update
{
    /// <summary>Filters SoftwareComponent instances by several attributes, to allow to suppress faulty or irrelevant device updates.</summary>
    public sealed class SoftwareComponentFilter
    {
        /// <summary>Constructor.</summary>
        /// <param name="update">A template object that provides the filter criterias.</param>
        public SoftwareComponentFilter(TorritixUpdatePackageInfo update)
        {
            // The filter copies its criteria once from the template, and a null template throws
            // NullReferenceException here.
            this.ReleaseId = update.ReleaseId;
            this.ComponentType = update.ComponentType;
            this.Criticality = update.Criticality;
            this.Category = update.Category;
            // The two flags are plain booleans with no "ignore" state, so false is a real
            // criterion and not a wildcard.
            this.IsInventoryComponent = update.IsInventoryComponent;
            this.IsIsvLocked = update.IsIsvLocked;
        }

        /// <summary>Gets a unique identifier of the software component. If null or empty, then will be ignored by the filter.</summary>
        public String ReleaseId
        {
            // The properties are get-only and set only in the constructor, so a filter cannot
            // change after it is built.
            get;
        }

        /// <summary>
        /// Gets a value indicating whether the filter should consider a specific type of a working component that software component should be
        /// a driver, or bios, or firmware, or application. If it is equal to Undefined then will be ignored by the filter.
        /// </summary>
        public ComponentType ComponentType
        {
            get;
        }

        /// <summary>
        /// Gets a value indicating whether the filter should consider a specific type of a criticality for the software component.
        ///  If it is equal to Undefined then will be ignored by the filter.
        /// </summary>
        public Criticality Criticality
        {
            get;
        }

        /// <summary>
        /// Gets a value indicating whether the filter should consider a specific kind of a category for the software component, e.g. AUTOMATIC_RECOVERY.
        /// If it is equal to Undefined then will be ignored by the filter.
        /// </summary>
        public Category Category
        {
            get;
        }

        /// <summary>Gets a value indicating whether the filter should consider the software component as inventory.</summary>
        public Boolean IsInventoryComponent
        {
            get;
        }

        /// <summary>Gets a value indicating whether the filter should consider the software component as isv-locked.</summary>
        public Boolean IsIsvLocked
        {
            get;
        }
    }
}
