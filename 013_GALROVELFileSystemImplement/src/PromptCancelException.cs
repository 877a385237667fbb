/*
 * Declares an exception type deriving from System.Exception; each constructor just passes its
 * arguments to the matching base constructor.
 */
using System;

namespace GALROVEL.FileSystemImplement
{
    class PromptCancelException : System.Exception
    {
        public PromptCancelException()
        {
        }

        public PromptCancelException(string message) : base(message)
        {
        }

        public PromptCancelException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data during deserialization.
        /// </summary>
        protected PromptCancelException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
