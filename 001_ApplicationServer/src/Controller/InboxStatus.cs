namespace ApplicationServer.Controller
{
    /// <summary>
    /// Codes of Tape_Inbox.Status, shared with the producer that writes the inbox: a new request is
    /// Waiting; the controller moves it to InProgress when its job is made, then to Completed or
    /// Exception.
    /// </summary>
    enum InboxStatus
    {
        Waiting = 0,
        InProgress = 1,
        Completed = 2,
        Exception = 3,
        DuplicateProcessing = 4
    }
}
