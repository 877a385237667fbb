using System;
using System.Reflection;

namespace Galrovel.Common.Remoting
{
    /// <summary>
    /// Raised when a remote service call is cancelled because the service could not be reached;
    /// carries the target service, the method and optional caller data.
    /// </summary>
    // Mono lets only exceptions of serializable types out of a RealProxy.
    [Serializable]
    public class ServiceCallCancelledException : ApplicationException
    {
        public Type ServiceType { get; private set; }
        public MethodBase Method { get; private set; }
        public object UserData { get; private set; }

        public ServiceCallCancelledException(Type serviceType, MethodBase method, Exception innerException)
            : this(serviceType, method, innerException, null)
        {

        }
        /// <summary>
        /// serviceType and method must not be null, because their names build the message.
        /// </summary>
        public ServiceCallCancelledException(Type serviceType, MethodBase method, Exception innerException, object userData)
            : base(string.Format("Service call to service:{0}.{1} was cancelled due to unaccessibility.", serviceType.Name, method.Name), innerException)
        {
            ServiceType = serviceType;
            Method = method;
            UserData = userData;
        }

    }
}
