/*
 * Wraps a numeric error code as a Win32Exception. Four license codes (7002, 7049, 7055, 7056) get
 * fixed English messages, and any other code gets the system text for that code. The string
 * constructor keeps code 1359 and uses the caller's message through the base class.
 */
using System;
using System.ComponentModel;

namespace CbFlt
{
    [Serializable()]
    public class ECBFltError : Win32Exception, IDisposable
    {
        public ECBFltError(uint ErrorCode) 
        {
            // Casting to int turns codes above int.MaxValue into negative values.
            mErrorCode=(int)ErrorCode;
            
            switch (ErrorCode) 
            {
                case 7002:
                    mMessage = errInvalidData;
                    break;
                case 7049:
                    mMessage = errProductID;
                    break;
                case 7055:
                    mMessage = errInvalidKey;
                    break;
                case 7056:
                    mMessage = errExpired;
                    break;
                default:
                    mMessage = GetMessageFromErrorCode((int)ErrorCode);
                    break;
            }
        }

        /// <summary>
        /// Only the string constructor relies on this default, since it never assigns the field.
        /// </summary>
        private int mErrorCode = 1359;
        private string mMessage;
        private static string errInvalidKey = "Not valid license key";
        private static string errExpired = "Your license key is expired";
        private static string errProductID = "License key is used with not proper product";
        private static string errInvalidData = "License key missing some information";

        public ECBFltError(string Message):base(1359,Message) 
        { 

        }

        public override string Message
        {
            get
            {
                // mMessage stays null after the string constructor, so the message passed to base
                // is returned.
                return mMessage ?? base.Message;
            }
        }

        public override string ToString()
        {
            return this.Message;
        }

        public int DecodeException()
        {
            return mErrorCode;
        }
        public override int ErrorCode
        {
            get
            {
                return mErrorCode;
            }
        }

        private static string GetMessageFromErrorCode(int ErrorCode)
        {
            // A temporary Win32Exception is built only to read its system message text.
            return new Win32Exception(ErrorCode).Message;
        }

        protected virtual void Dispose(bool t)
        {
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
