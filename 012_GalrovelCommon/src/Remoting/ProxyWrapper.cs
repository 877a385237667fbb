using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace Galrovel.Common.Remoting
{
    /// <summary>
    /// Stands in front of a remoting proxy and forwards each call to it. When the server cannot be
    /// reached, ActivatorHelper.ServerUnavailable is raised and the handler's ActionToTake decides:
    /// Cancel throws ServiceCallCancelledException, Retry calls again, ReplaceReturnMessage returns the
    /// handler's message, ReplaceRecoveredProxyAndRetry calls again through the handler's proxy, and
    /// DoNothing returns the failure. An exception thrown by the service itself is wrapped in
    /// InternalServerException.
    /// </summary>
    internal class ProxyWrapper : RealProxy, IRemotingTypeInfo
    {
        private object _target;

        public ProxyWrapper(object target)
            : base(GetProxiedType(target))
        {
            _target = target;
        }

        private static Type GetProxiedType(object target)
        {
            return RemotingServices.IsTransparentProxy(target)
                ? RemotingServices.GetRealProxy(target).GetProxiedType()
                : target.GetType();
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            while (true)
            {
                var args = call.Args;
                try
                {
                    var result = call.MethodBase.Invoke(_target, args);
                    return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
                }
                catch (TargetInvocationException ex)
                {
                    var error = ex.InnerException;
                    if (!IsServerUnavailable(error))
                        return new ReturnMessage(new InternalServerException(new ReturnMessage(error, call)), call);

                    var e = new MethodCallFailureEventArgs(GetUrl(), call, error);
                    ActivatorHelper.RaiseServerUnavailable(e);
                    switch (e.ActionToTake)
                    {
                        case ServerUnavailableAction.Cancel:
                            return new ReturnMessage(new ServiceCallCancelledException(e.ServiceType, e.Method, error, e.CancelUserData), call);
                        case ServerUnavailableAction.Retry:
                            continue;
                        case ServerUnavailableAction.ReplaceReturnMessage:
                            return e.ReturnMessageToReplace;
                        case ServerUnavailableAction.ReplaceRecoveredProxyAndRetry:
                            _target = e.RecoveredPoxy;
                            continue;
                        default:
                            return new ReturnMessage(error, call);
                    }
                }
            }
        }

        /// <summary>
        /// The wrapper can be cast to whatever the wrapped proxy can be cast to.
        /// </summary>
        public bool CanCastTo(Type fromType, object o)
        {
            return fromType.IsInstanceOfType(_target);
        }

        public string TypeName
        {
            get { return GetProxiedType().FullName; }
            set { }
        }

        private string GetUrl()
        {
            var mbr = _target as MarshalByRefObject;
            return mbr == null ? null : RemotingServices.GetObjectUri(mbr);
        }

        /// <summary>
        /// Failures of the channel, as opposed to exceptions the service threw.
        /// </summary>
        private static bool IsServerUnavailable(Exception error)
        {
            return error is SocketException || error is WebException || error is RemotingException
                || error is System.IO.IOException;
        }
    }
}
