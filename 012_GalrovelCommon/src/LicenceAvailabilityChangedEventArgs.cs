using System;

namespace Galrovel.Common
{
    /// <summary>
    /// Tells an <see cref="IGalrovelLicense"/> listener whether the licence is now available.
    /// </summary>
    public class LicenceAvailabilityChangedEventArgs : EventArgs
    {
        public LicenceAvailabilityChangedEventArgs(bool isAvailable)
        {
            IsAvailable = isAvailable;
        }

        public bool IsAvailable { get; private set; }
    }
}
