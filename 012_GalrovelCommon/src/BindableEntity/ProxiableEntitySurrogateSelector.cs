/*
 * Sends ProxiableEntity types, the binder's MarkerClass and MarshalByRefObject to
 * ProxiableEntitySerializationSurrogate, and passes every other type along the chain. The binder
 * turns MarshalByRefObject, as named in its own assembly, into MarkerClass, so the surrogate can
 * rebuild the real type from its stored name.
 */
using System;
using System.Runtime.Serialization;

namespace Galrovel.Common.BindableEntity
{
	public class ProxiableEntitySurrogateSelector : ISurrogateSelector
	{
        private ISurrogateSelector next;

		public void ChainSelector(ISurrogateSelector selector)
		{
			next = selector;
		}

		public ISurrogateSelector GetNextSelector()
		{
			return next;
		}

		/// <summary>
		/// A new surrogate is returned on each match with selector set to this; with no chained
		/// selector both results are null.
		/// </summary>
		public ISerializationSurrogate GetSurrogate(Type type, StreamingContext context, out ISurrogateSelector selector)
		{
            if (typeof(ProxiableEntity).IsAssignableFrom(type) ||
                type.Equals(typeof(ProxiableEntitySerializationBinder.MarkerClass)) ||
                type.Equals(typeof(MarshalByRefObject)))
            {
                selector = this;
                return new ProxiableEntitySerializationSurrogate();
            }
            else if (next != null)
                return next.GetSurrogate(type, context, out selector);
            else
            {
                selector = null;
                return null;
            }
		}
	}

    public class ProxiableEntitySerializationBinder : SerializationBinder
    {
        private Type marshType = typeof(MarshalByRefObject);

        public override Type BindToType(string assemblyName, string typeName)
        {
            if (marshType.Assembly.FullName == assemblyName && marshType.FullName == typeName)
                //This hack is to prevent the actual Serialization and Deserialization of MarshalByRefObject
                return typeof(MarkerClass);
            // Returning null leaves binding of all other types to the formatter's default.
            return null;
        }

        /// <summary>
        /// Has no members and serves only as a type to detect in the selector and surrogate.
        /// </summary>
        internal class MarkerClass { }
    }
}
