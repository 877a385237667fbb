/*
 * States of a processed item: new, in process, or finished with or without an error.
 */
namespace ApplicationServer.Controller
{
    enum Status
    {
        New,
        FinishedWithError,
        FinishedSuccessfully,
        InProcess
    }
}
