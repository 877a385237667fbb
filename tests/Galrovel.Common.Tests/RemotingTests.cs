/*
 * Runs an echo service over a TCP remoting channel on loopback and calls it through
 * ActivatorHelper. The test checks a successful call, a server exception wrapped in
 * InternalServerException, and the ServerUnavailable event, where a handler decides for each
 * failed call whether to cancel it or retry it on a replacement proxy. The finally block removes
 * the channel, the service and the static event handler, so nothing stays registered for later
 * tests.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using Galrovel.Common.Remoting;
using Xunit;

namespace Galrovel.Common.Tests
{
    public interface IEcho
    {
        string Echo(string text);
        void Fail();
    }

    public class EchoService : MarshalByRefObject, IEcho
    {
        public string Echo(string text) { return "echo " + text; }
        public void Fail() { throw new InvalidOperationException("boom"); }
    }

    public class RemotingTests
    {
        private static int FreePort()
        {
            // Port 0 lets the operating system pick a free port, which is read back and then
            // released.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public void CallsGoThroughAndFailuresRaiseTheCallEvents()
        {
            var port = FreePort();
            // Bound to loopback; the channel name includes the port, so it differs from other
            // channels registered in the process.
            var channel = new TcpChannel(new Hashtable { { "port", port }, { "bindTo", "127.0.0.1" }, { "name", "echo" + port } }, null, null);
            ChannelServices.RegisterChannel(channel, false);
            var service = new EchoService();
            RemotingServices.Marshal(service, "echo");
            Action<MethodCallFailureEventArgs> handler = null;
            try
            {
                var echo = ActivatorHelper.GetService<IEcho>("tcp://127.0.0.1:{0}/echo", port.ToString());
                Assert.Equal("echo hi", echo.Echo("hi"));
                var serverError = Assert.Throws<InternalServerException>(() => echo.Fail());
                Assert.Equal("boom", serverError.InnerException.Message);

                // A port that has just been released with nothing listening on it, so calls
                // through this proxy fail to connect.
                var unreachable = ActivatorHelper.GetService<IEcho>("tcp://127.0.0.1:{0}/echo", FreePort().ToString());
                var failures = 0;
                handler = e =>
                {
                    failures++;
                    // On the first failure the call is cancelled, so it throws
                    // ServiceCallCancelledException naming Echo.
                    if (failures == 1)
                        e.ActionToTake = ServerUnavailableAction.Cancel;
                    else
                    {
                        // On later failures the handler supplies a proxy to the working endpoint
                        // and asks for a retry, so the second call returns "echo again" and the
                        // count ends at 2.
                        e.RecoveredPoxy = (MarshalByRefObject)Activator.GetObject(typeof(IEcho), "tcp://127.0.0.1:" + port + "/echo");
                        e.ActionToTake = ServerUnavailableAction.ReplaceRecoveredProxyAndRetry;
                    }
                };
                ActivatorHelper.ServerUnavailable += handler;

                var cancelled = Assert.Throws<ServiceCallCancelledException>(() => unreachable.Echo("lost"));
                Assert.Equal("Echo", cancelled.Method.Name);
                Assert.Equal("echo again", unreachable.Echo("again"));
                Assert.Equal(2, failures);
            }
            finally
            {
                // ServerUnavailable is static, so the handler must be removed before other tests
                // call through ActivatorHelper.
                ActivatorHelper.ServerUnavailable -= handler;
                RemotingServices.Disconnect(service);
                ChannelServices.UnregisterChannel(channel);
            }
        }
    }
}
