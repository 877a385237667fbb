/*
 * Sits in the client remoting chain ahead of a formatter sink and rewrites replies so that any
 * transparent proxy coming back from a call is replaced by a ProxyWrapper proxy.
 * SyncProcessMessage forwards the call. It then checks the return value and the by-ref or out
 * arguments, either wrapping a proxy directly or walking an object's fields through
 * CheckAndModifyObjectGraph to wrap proxies nested inside it. IsProx ignores proxies already
 * backed by ProxyWrapper, so a value is not wrapped twice. Asynchronous calls pass through
 * untouched, and the channel-sink members are unsupported.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Contexts;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Serialization;

namespace Galrovel.Common.Remoting
{
    public class ProxyManagerClientFormatterSink : BaseChannelSinkWithProperties,IClientFormatterSink
    {
        /// <summary>
        /// Held as the formatter interface so NextSink can return it; every message call is
        /// delegated to it.
        /// </summary>
        private IClientFormatterSink nextSink;
        
        public ProxyManagerClientFormatterSink(IMessageSink nextSink)
        {
            if (nextSink == null) throw new System.ArgumentNullException("next sink cannot be null", "nextsink");

            // A message sink that is not a formatter sink becomes null here and is rejected below.
            this.nextSink = nextSink as IClientFormatterSink;
            
            if (this.nextSink == null) throw new System.ArgumentException("Next sink provided to ProxyManagerClientFormatterSink must be a formatter sink.");
        }
        #region IMessageSink Members

        public IMessageCtrl AsyncProcessMessage(IMessage msg, IMessageSink replySink)
        {
            // Async replies are not inspected, so proxies returned this way reach the caller
            // unwrapped.
            return nextSink.AsyncProcessMessage(msg, replySink);
        }
        public IMessageSink NextSink
        {
            get { return this.nextSink; }
        }
        

        public IMessage SyncProcessMessage(IMessage msg)
        {
            IMethodReturnMessage res = (IMethodReturnMessage) nextSink.SyncProcessMessage(msg);

            // Replies carrying an exception are returned unchanged, without looking at out
            // arguments or the return value.
            if (res.Exception != null) return res;
            IMethodCallMessage call = (IMethodCallMessage) msg;


            object retproxy = null;
            object[] args = null;

            // The test itself rewrites nested fields in place, and Any stops at the first matching
            // out argument, so the remaining ones are handled by the loop below.
            if (res.OutArgs.Any(p=>p!=null &&(IsProx(p) || CheckAndModifyObjectGraph(p))))
            {
                // The array is indexed by parameter position, while OutArgs holds only the by-ref
                // values in order; for F(int a, ref X b, out Y c), OutArgs is [b, c] and args
                // becomes [null, b, c].
                args = new object[call.ArgCount];
                var pars = call.MethodBase.GetParameters();                
                var arg = res.OutArgs.GetEnumerator();
                arg.MoveNext();
                for (int i = 0; i < args.Length; i++)
                {
                    if (!pars[i].ParameterType.IsByRef) continue;

                    if (arg.Current != null)
                    {                                                                    
                        if (IsProx(arg.Current)) args[i] = Wrap(arg.Current);
                        else
                        {
                            CheckAndModifyObjectGraph(arg.Current);
                            args[i] = arg.Current;
                        }

                    }
                    if (!arg.MoveNext()) break;
                }
            }

            if (res.ReturnValue != null)
            {
                if (IsProx(res.ReturnValue)) retproxy = Wrap(res.ReturnValue);
                else if (CheckAndModifyObjectGraph(res.ReturnValue)) retproxy = res.ReturnValue;
            }

            if (retproxy != null || args != null)
            {
                // When only the return value changed, the out arguments still have to be copied
                // into a full-size array, because the new ReturnMessage replaces the original
                // reply entirely.
                if (res.OutArgCount > 0 && args == null)
                {
                    args = new object[call.ArgCount];
                    var pars = call.MethodBase.GetParameters();
                    var arg = res.OutArgs.GetEnumerator();
                    arg.MoveNext();
                    for (int i = 0; i < args.Length; i++)
                    {
                        if (!pars[i].ParameterType.IsByRef) continue;

                        args[i] = arg.Current;
                        if (!arg.MoveNext()) break;
                    }

                }

                // If only out arguments changed, retproxy is null and the original return value is
                // kept.
                return new ReturnMessage(retproxy ?? res.ReturnValue,
                                         args,
                                         res.OutArgCount,
                                         res.LogicalCallContext,
                                         call);

            }
            else return res;
        }

        /// <summary>
        /// Walks all instance fields recursively and wraps any unwrapped proxy found. It returns
        /// true if anything was replaced. Each object is visited only once, so cyclic references end.
        /// </summary>
        private static bool CheckAndModifyObjectGraph(object p)
        {
            return CheckAndModifyObjectGraph(p, new ObjectIDGenerator());
        }

        private static bool CheckAndModifyObjectGraph(object p, ObjectIDGenerator seen)
        {
            // Proxies are not walked into, and value types are skipped.
            if (p == null || RemotingServices.IsTransparentProxy(p) || p.GetType().IsValueType ) return false;

            bool firstTime;
            // ObjectIDGenerator tracks object identity, so an object reached twice, including
            // through a cycle, is walked once and the second visit reports false.
            seen.GetId(p, out firstTime);
            if (!firstTime) return false;

            bool res = false;
            // Private fields declared in base classes are not returned by this call, so they are
            // not walked.
            var fs =
                p.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            foreach (var fieldInfo in fs)
            {
                var val = fieldInfo.GetValue(p);
                if (val == null) continue;
                if (IsProx(val))
                {
                    fieldInfo.SetValue(p, Wrap(val));
                    res = true;
                }
                else if (CheckAndModifyObjectGraph(val, seen)) res = true;
            }
            return res;
        }

        private static object Wrap(object p)
        {
            // The caller gets the wrapper's own transparent proxy in place of the original one.
            return new ProxyWrapper(p).GetTransparentProxy();
        }
        private static bool IsProx(object value)
        {
            // Only a real proxy whose type is exactly ProxyWrapper counts as already wrapped; a
            // subclass of ProxyWrapper would not.
            return value != null && RemotingServices.IsTransparentProxy(value) &&
                   !(RemotingServices.GetRealProxy(value).GetType().Equals(typeof(ProxyWrapper)));
        }
        #endregion

        #region IClientChannelSink Members
        
        public void AsyncProcessRequest(IClientChannelSinkStack sinkStack, IMessage msg, ITransportHeaders headers, Stream stream)
        {
            // Only the message-sink path is used; each channel-sink member throws
            // NotSupportedException.
            throw new NotSupportedException();
        }

        public void AsyncProcessResponse(IClientResponseChannelSinkStack sinkStack, Object state, ITransportHeaders headers, Stream stream)
        {
            throw new NotSupportedException();
        }

        public Stream GetRequestStream(IMessage msg, ITransportHeaders headers)
        {
            throw new NotSupportedException();
        }
        public IClientChannelSink NextChannelSink
        {
            get { throw new NotSupportedException(); }
        }

        public void ProcessMessage(IMessage msg, ITransportHeaders requestHeaders, Stream requestStream, out ITransportHeaders responseHeaders, out Stream responseStream)
        {
            throw new NotSupportedException();

        }

        #endregion
    }


}
