/*
 * Shows a modal error dialog with a caller's summary and the innermost message of an exception
 * chain, unwrapping WCF fault details.
 */
using System;
using System.ServiceModel;

namespace HSMControlApplication
{
    internal class ExceptionHelper
    {
        public static void ExceptionSpecialHandler(Exception ex, string simple)
        {
            // dynamic holds both Exception and ExceptionDetail, which share Message and
            // InnerException.
            dynamic exx = ex;

            string detail = "";
            while (exx != null)
            {
                if (exx is FaultException<ExceptionDetail>)
                    exx = ((FaultException<ExceptionDetail>)exx).Detail;

                // Only the deepest link's message is kept.
                if (exx.InnerException == null)
                    detail = exx.Message;
                exx = exx.InnerException;
            }
            ErrorForm errorForm = new ErrorForm();
            errorForm.SimpleText = simple;
            errorForm.detail = detail;
            errorForm.ShowDialog();
        }
    }
}
