namespace Galrovel.Common.WindowsControls
{
    /// <summary>
    /// States of an LED indicator: off, red or green.
    /// </summary>
    public enum LedStatus
    {
        Off,
        Red,
        Green
    }
}
