/*
 * Turns a WCF fault's ExceptionDetail chain into plain Exceptions that carry only the messages.
 */
using System;
using System.ServiceModel;

namespace HostUtilities
{
    /// <summary>
    /// Provide Exception helper functionality.
    /// </summary>
    public class ExceptionHelper
    {
        /// <summary>
        /// Recurses down InnerException: a detail A with inner B yields Exception(A.Message)
        /// wrapping Exception(B.Message), and a null argument throws NullReferenceException.
        /// </summary>
        public static Exception ExceptionDetailToException(ExceptionDetail exceptionDetail)
        {
            if (exceptionDetail.InnerException != null)
            {
                return new Exception(exceptionDetail.Message, ExceptionDetailToException(exceptionDetail.InnerException));
            }
            else
            {
                return new Exception(exceptionDetail.Message);
            }
        }
    }
}
