/*
 * Exposes three remote-call failure events; because it derives from MarshalByRefObject, an
 * instance can be referenced across application domain boundaries. Each internal raiser calls its
 * handlers only if any are subscribed, and passes this instance as the sender.
 */
using System;

namespace Galrovel.Common.Remoting
{
    public class RemoteCallEvents:MarshalByRefObject 
    {
        #region Events

        public event EventHandler<MethodCallFailureEventArgs> ServerUnavailable;

        public event EventHandler<MethodCallFailureEventArgs> ServiceNotAvailable;

        public event EventHandler<MethodCallFailureEventArgs> GeneralRemotingError;        

        #endregion

        #region Raisers
        internal void RaiseServerUnavailable(MethodCallFailureEventArgs e)
        {
            if (ServerUnavailable != null) ServerUnavailable(this, e);
        }
        internal void RaiseServiceNotAvailable(MethodCallFailureEventArgs e)
        {
            if (ServiceNotAvailable != null) ServiceNotAvailable(this, e);            
        }

        internal void RaiseGeneralRemotingError(MethodCallFailureEventArgs e)
        {
            if (GeneralRemotingError != null) GeneralRemotingError(this, e);            
        }
        #endregion
    }       
}
