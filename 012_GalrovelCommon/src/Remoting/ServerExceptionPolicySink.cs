/*
 * Wraps the next server sink in the channel chain. Exceptions from the synchronous path become the
 * call's reply. When the request is a method call, the exception is packed into a ReturnMessage;
 * any other message rethrows it. Asynchronous responses are handed straight on, and the sink
 * supplies no stream of its own.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;

namespace Galrovel.Common.Remoting
{
    /// <summary>
    /// Server channel sink placed after the formatter: an exception that escapes the sinks behind it
    /// goes back to the caller as the call's return message instead of breaking the channel.
    /// </summary>
    public class ServerExceptionPolicySink : BaseChannelObjectWithProperties, IServerChannelSink
    {
        private readonly IServerChannelSink next;

        public ServerExceptionPolicySink(IServerChannelSink next)
        {
            this.next = next;
        }

        public IServerChannelSink NextChannelSink { get { return next; } }

        public ServerProcessing ProcessMessage(IServerChannelSinkStack sinkStack, IMessage requestMsg, ITransportHeaders requestHeaders,
            Stream requestStream, out IMessage responseMsg, out ITransportHeaders responseHeaders, out Stream responseStream)
        {
            try
            {
                return next.ProcessMessage(sinkStack, requestMsg, requestHeaders, requestStream,
                    out responseMsg, out responseHeaders, out responseStream);
            }
            catch (Exception ex)
            {
                var call = requestMsg as IMethodCallMessage;
                // Without a method call, no ReturnMessage can be built, so the exception
                // propagates unchanged.
                if (call == null)
                    throw;
                responseMsg = new ReturnMessage(ex, call);
                // Only responseMsg carries the reply; with null headers and stream, the sink
                // before this one serializes the message itself.
                responseHeaders = null;
                responseStream = null;
                return ServerProcessing.Complete;
            }
        }

        public void AsyncProcessResponse(IServerResponseChannelSinkStack sinkStack, object state, IMessage msg,
            ITransportHeaders headers, Stream stream)
        {
            // Nothing is caught on this path, so exceptions during asynchronous responses are not
            // converted.
            sinkStack.AsyncProcessResponse(msg, headers, stream);
        }

        public Stream GetResponseStream(IServerResponseChannelSinkStack sinkStack, object state, IMessage msg, ITransportHeaders headers)
        {
            // Null means this sink offers no response stream, and the stack provides one
            // elsewhere.
            return null;
        }
    }
}
