/*
 * Loads a catalog manifest from XML, picking the PDK or ISV source by catalog type, and then lists
 * or searches its software components. The static LoadCatalogFile deserializes and checks a
 * manifest on its own and does not touch any instance. GetComponents and GetComponentByIdentifier
 * read the instance's Manifest property, which the caller must set first, since no method in the
 * class assigns it. A manifest counts as usable only when its component list is non-null and
 * non-empty; otherwise loading throws.
 */
namespace Torritix.Obviria.Update.Operations.Domain.LegacyDCU.UpdatesAnalyzer
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Xml.Serialization;

    using Torritix.Obviria.Update.XmlModels;

    /// <summary>
    ///  Wrapper class for parsing software component information from catalog XML files
    /// </summary>
    public class CatalogInfo
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CatalogInfo"/> class
        /// </summary>
        internal CatalogInfo()
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the catalog manifest.
        /// </summary>
        /// <value>
        /// The catalog manifest.
        /// </value>
        public DupCatalogManifest Manifest { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Loads the catalog file.
        /// </summary>
        /// <param name="catalogPath">The catalog path.</param>
        /// <param name="isvCatalogPath">The isv catalog path.</param>
        /// <param name="catalogType">Type of the catalog.</param>
        /// <returns>
        /// Catalog info file
        /// </returns>
        public static DupCatalogManifest LoadCatalogFile(string catalogPath, string isvCatalogPath, Common.ClientCatalogType catalogType)
        {
            try
            {
                DupCatalogManifest manifest = null;

                DupCatalogManifest pdkCatalogManifest = null;
                bool isPdkCatalogManifestValid = false;

                // Pdk and CustomPdk both read catalogPath and record that path on the manifest.
                // Isv reads isvCatalogPath instead, so each call uses only one of the two paths.
                if (catalogType == Common.ClientCatalogType.Pdk || catalogType == Common.ClientCatalogType.CustomPdk)
                {
                    pdkCatalogManifest = XmlSerialized.LoadFromFile<DupCatalogManifest>(catalogPath);
                    pdkCatalogManifest.FilePath = catalogPath;
                    isPdkCatalogManifestValid = (pdkCatalogManifest.SoftwareComponents != null) && (pdkCatalogManifest.SoftwareComponents.Count > 0);
                }

                DupCatalogManifest isvCatalogManifest = null;
                bool isIsvCatalogManifestValid = false;

                if (catalogType == Common.ClientCatalogType.Isv)
                {
                    isvCatalogManifest = XmlSerialized.LoadFromFile<DupCatalogManifest>(isvCatalogPath);
                    // A manifest is valid only when it has at least one component. For example, an
                    // ISV catalog with an empty component list fails here and then throws in the
                    // switch below.
                    isIsvCatalogManifestValid = (isvCatalogManifest?.SoftwareComponents != null) && (isvCatalogManifest.SoftwareComponents.Count > 0);
                }

                // An invalid manifest for the chosen type, or any unlisted type value, throws
                // ArgumentOutOfRangeException. The exception names catalogType rather than the
                // file, so the message identifies only the type.
                switch (catalogType)
                {
                    case Common.ClientCatalogType.Pdk:
                        if (isPdkCatalogManifestValid)
                        {
                            manifest = pdkCatalogManifest;
                        }
                        else
                        {
                            throw new ArgumentOutOfRangeException(nameof(catalogType), catalogType, null);
                        }

                        break;

                    case Common.ClientCatalogType.CustomPdk:
                        if (isPdkCatalogManifestValid)
                        {
                            manifest = pdkCatalogManifest;
                        }
                        else
                        {
                            throw new ArgumentOutOfRangeException(nameof(catalogType), catalogType, null);
                        }

                        break;

                    case Common.ClientCatalogType.Isv:
                        if (isIsvCatalogManifestValid)
                        {
                            // Every component from the ISV catalog is flagged IsvUpdate before it
                            // is returned. Components from PDK catalogs are left unchanged.
                            isvCatalogManifest.SoftwareComponents.ForEach(component => { component.IsvUpdate = true; });
                            manifest = isvCatalogManifest;
                        }
                        else
                        {
                            throw new ArgumentOutOfRangeException(nameof(catalogType), catalogType, null);
                        }

                        break;

                    default:
                        throw new ArgumentOutOfRangeException(nameof(catalogType), catalogType, null);
                }

                return manifest;
            }
            catch (Exception e)
            {
                // Any exception is written to Trace and then rethrown with its stack trace intact.
                // This covers both deserialization failures and the validity throws above.
                Trace.WriteLine(e);
                throw;
            }
        }

        /// <summary>
        /// Gets the components.
        /// </summary>
        /// <returns>Software component list</returns>
        public List<SoftwareComponent> GetComponents()
        {
            List<SoftwareComponent> components = new List<SoftwareComponent>();
            // When no manifest is set, the method returns a new empty list rather than null.
            if (this.Manifest == null)
            {
                return components;
            }

            this.Manifest.SoftwareComponents.ForEach(component =>
            {
                // Components whose ManifestPath contains ".." are left out, so relative paths that
                // climb out of the catalog's folder are dropped.
                if (!component.ManifestPath.Contains(".."))
                {
                    components.Add(component);
                }
            });

            return components;
        }

        /// <summary>
        /// Gets the component by identifier, searching the software components and the prerequisite software components.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>Software component matching identifier</returns>
        public SoftwareComponent GetComponentByIdentifier(string id)
        {
            List<SoftwareComponent> components = new List<SoftwareComponent>();
            // Main components go in before prerequisites, so when an identifier appears in both
            // lists the main component is returned. The ".." filter from GetComponents is not
            // applied here.
            components.AddRange(this.Manifest.SoftwareComponents);
            components.AddRange(this.Manifest.Prerequisites.SoftwareComponents);
            // Identifiers are compared with case-sensitive ordinal string equality, and null is
            // returned when nothing matches.
            return components.FirstOrDefault(component => component.Identifier == id);
        }

        #endregion
    }
}
