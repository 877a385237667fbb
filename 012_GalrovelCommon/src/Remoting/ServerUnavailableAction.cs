namespace Galrovel.Common.Remoting
{
    /// <summary>
    /// Reactions to an unavailable server: cancel, retry, do nothing, or replace the message or
    /// proxy.
    /// </summary>
    public enum ServerUnavailableAction
    {
        Cancel,
        Retry,
        DoNothing,
        ReplaceReturnMessage,
        ReplaceRecoveredProxyAndRetry
    }
}
