namespace Galrovel.Common
{
    /// <summary>
    /// Selects a hash algorithm: MD5, SHA-1, or SHA-256, SHA-384, SHA-512.
    /// </summary>
    public enum HashAlgorithmMethod
    {
        MD5,
        SHA1,
        SHA256,
        SHA384,
        SHA512
    }
}
