/*
 * Declares a string logging callback, a provider contract with one StartPhase method, and four job
 * kinds.
 */
using System;

namespace EmbededFileSystemHsmClient
{
    public delegate void ProcessLogDelegate(string message);
    public interface IHSMPolicyEnforcementProvider
    {
        void StartPhase();
    }

    [Flags]
    public enum JobType
    {
        Backup = 0,
        Restore = 1,
        SetAccess = 2,
        Flush = 3,
    }
}
