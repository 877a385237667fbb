/*
 * Declares a serializable exception type that adds no state or behavior, only forwarding the
 * message and inner exception to Exception's constructors.
 */
using System;

namespace TapeServer
{
    [Serializable]
    public class ChangerTapeExistanceException : Exception
    {
        public ChangerTapeExistanceException()
        { }

        public ChangerTapeExistanceException(string message)
            : base(message)
        { }

        public ChangerTapeExistanceException(string message, Exception inner)
            : base(message, inner)
        { }

        /// <summary>
        /// Rebuilds the inherited message and inner exception from serialized data when an instance
        /// is deserialized.
        /// </summary>
        protected ChangerTapeExistanceException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        { }
    }
}
