/*
 * Carries the details of a failed remoting method call to event handlers and lets them pick a
 * response. The constructor fixes the service URL, the call message and an optional exception, and
 * ServiceType and Method are read from that message. Handlers set ActionToTake and may supply a
 * replacement transparent proxy, a return message to use instead, or user data.
 */
using System;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting;

namespace Galrovel.Common.Remoting
{
  public class MethodCallFailureEventArgs : EventArgs
  {
    public ServerUnavailableAction ActionToTake { get; set; }
    public Type ServiceType { get { return MethodCallMessage.MethodBase.ReflectedType; } }
    public MethodBase Method { get { return MethodCallMessage.MethodBase; } }
    public IMethodCallMessage MethodCallMessage { get; private set; }
    public string ServiceURL { get; private set; }
    public Exception Exception { get; private set; }
    public object CancelUserData { get; set; }
    private MarshalByRefObject recoveredProxy;
    public MarshalByRefObject RecoveredPoxy
    {
      get { return recoveredProxy; }
      set
      {
        // Rejects any object that is not a transparent proxy, so the value a handler hands back
        // can stand in for the service proxy.
        if (!RemotingServices.IsTransparentProxy(value))
          throw new ArgumentException("The recovered proxy must be a transparent proxy to the service.", "value");

        recoveredProxy = value;
      }
    }

    public IMethodReturnMessage ReturnMessageToReplace { get; set; }

    public MethodCallFailureEventArgs(string serviceURL, IMethodCallMessage methodCallMessage)
      : this(serviceURL, methodCallMessage, null)
    {
    }

    public MethodCallFailureEventArgs(string serviceURL, IMethodCallMessage methodCallMessage, Exception ex)
    {
      this.ServiceURL = serviceURL;
      this.MethodCallMessage = methodCallMessage;
      this.Exception = ex;
    }
  }
}
