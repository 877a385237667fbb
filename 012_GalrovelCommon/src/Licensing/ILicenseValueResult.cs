namespace Galrovel.Common.Licensing
{
    /// <summary>
    /// Result of converting a license value: a success flag plus a covariant typed result.
    /// </summary>
    public interface ILicenseValueResult<out TResult>
    {
        bool IsConverted { get; }

        TResult Result { get; }
    }
}
