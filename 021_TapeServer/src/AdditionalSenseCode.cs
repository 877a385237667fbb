namespace TapeServer
{
    /// <summary>
    /// Additional sense code and qualifier of fixed-format sense data, as (ASC &lt;&lt; 8) | ASCQ.
    /// </summary>
    public enum AdditionalSenseCode : ushort
    {
        RoundedParameter = 0x3700
    }
}
