namespace Torritix.Obviria.Update.Custom
{
    /// <summary>
    /// The hash algorithms a plug-in can name for its files.
    /// </summary>
    public enum HashAlgorithmName
    {
        MD5,
        SHA1,
        SHA256,
        SHA384,
        SHA512
    }
}
