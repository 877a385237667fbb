namespace Galrovel.Common
{
    /// <summary>
    /// Remote license status: OK, or the remote side is not accessible.
    /// </summary>
    public enum RemoteLicenseState
    {
        OK,
        NotAccessible
    }
}
