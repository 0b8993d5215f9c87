namespace Torritix.Obviria.UpdateProcessing.Resources
{
    /// <summary>Fixed names the update processing relies on.</summary>
    public static class ResourceStrings
    {
        /// <summary>The signer of the vendor's own files.</summary>
        public const string VendorSigner = "Torritix";
    }
}
