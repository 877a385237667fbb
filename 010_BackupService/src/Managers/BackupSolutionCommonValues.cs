/*
 * Two shared enums whose underlying values start at zero, so a default AuthorizatonResponse is
 * both and a default ProcessResultEnum is NotProcessed.
 */
using System;

namespace BackupService.Managers
{
    public enum AuthorizatonResponse
    {
        both,
        owns,
        others,
        none
    }
    public enum ProcessResultEnum
    {
        NotProcessed,
        CannotReachAgent,
        AgentIsBusy,
        ResourceIsBusy,
        ResourceUnreachable,
        TapeIsBusy,
        Success,
        NotEnoughSpace,
        Conflicted
    }
}
