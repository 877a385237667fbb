/*
 * Contracts for a view that shows errors and info and accepts a handler for checking or failing
 * items by id.
 */
using System;

namespace ApplicationServer.Controller
{
    public interface IInboxStateAware
    {
        void Check(long id);
        void FailReported(long id);
    }

    public interface IView
    {
        void ReportError(Exception exception);
        void ReportInfo(string info);
        void RegisterInboxStateAware(IInboxStateAware inboxStateAware);
    }
}
