/*
 * Wraps the exception returned in a remoting response message, keeps it as the inner exception and
 * names the called type and method in the message text.
 */
using System;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Serialization;

namespace Galrovel.Common.Remoting
{
	[Serializable]
	public class InternalServerException : ApplicationException
	{
		public InternalServerException(IMethodReturnMessage responseMessage)
			: base(GetMessage(responseMessage), responseMessage.Exception)
		{
		}

		public InternalServerException(SerializationInfo i, StreamingContext c)
			: base(i, c)
		{
		}

		/// <summary>
		/// Uses the method's reflected type name. A null message throws here, before the base
		/// constructor runs.
		/// </summary>
		private static string GetMessage(IMethodReturnMessage responseMessage)
		{
			return string.Format("Internal Server Exception occurred while trying to call {0}.{1}\r\n Check inner exception for actual server error",
				responseMessage.MethodBase.ReflectedType.Name, responseMessage.MethodName);
		}
	}
}
