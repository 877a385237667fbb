using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Proxies;
using System.Security.Cryptography;
using AutoMapper;
using System.Security;

namespace Galrovel.Common.Remoting
{
    /// <summary>
    /// Provides some static members to use when creating objects remotely
    /// </summary>
    public static class ActivatorHelper
    {
        #region Events

        /// <summary>
        /// Raised when a remote call fails to reach its server; only one handler list, shared by
        /// all services.
        /// </summary>
        public static event Action<MethodCallFailureEventArgs> ServerUnavailable;

        #endregion

        #region Methods

        public static T GetService<T>(string urlFormat, params string[] tokens)
        {
            // Tokens fill the numbered placeholders of urlFormat.
            return GetService<T>(string.Format(urlFormat, tokens));
        }

        /// <summary>
        /// Gets the specified service.
        /// </summary>
        /// <typeparam name="T">The type of the service.</typeparam>
        /// <param name="url">The URL of the service.</param>
        /// <returns>A transparent proxy of the requested service.</returns>
        public static T GetService<T>(string url)
        {
            // GetObject only builds a proxy and does not contact the server, so an unreachable
            // server shows up on the first call.
            var service = Activator.GetObject(typeof(T), url);
            // The wrapper proxy sits in front of the remoting proxy so call failures can be caught
            // and reported.
            var proxy = new ProxyWrapper(service);
            return (T)proxy.GetTransparentProxy();
        }

        internal static void RaiseServerUnavailable(MethodCallFailureEventArgs e)
        {
            // No handler means the notification is dropped.
            if (ServerUnavailable != null) ServerUnavailable(e);
        }

        #endregion
    }
}
