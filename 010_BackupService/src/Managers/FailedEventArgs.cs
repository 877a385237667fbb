/*
 * Event data carrying a failure's exception and a hard-or-soft flag.
 */
using System;

namespace BackupService.Managers
{
    public class FailedEventArgs : EventArgs
    {
        public Exception Exception { get; set; }
        public bool HardOrSoft { get; set; }
    }
}
