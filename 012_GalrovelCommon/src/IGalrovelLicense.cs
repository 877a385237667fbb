using System;
namespace Galrovel.Common
{
    /// <summary>
    /// A licence source that can report settings, expiry and whether it is still connected.
    /// </summary>
    public interface IGalrovelLicense
    {
        /// <summary>
        /// Gets settings value from license file
        /// </summary>
        string GetSettingValue(string key);

        /// <summary>
        /// Indicates whether license is expired
        /// </summary>
        bool IsExpired();
        
        /// <summary>
        /// Reports whether the licence source is still reachable.
        /// </summary>
        bool IsStillConnected();

        /// <summary>
        /// Occures when licence file availability state changed
        /// </summary>
        event EventHandler<LicenceAvailabilityChangedEventArgs> LicenceAvailabilityChanged;

    }
}
