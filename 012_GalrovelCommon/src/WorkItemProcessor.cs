/*
 * Wraps a function so its inputs are processed on one named worker thread from
 * TopLevelWorkItemProcessor. Items can be fire-and-forget, with results and errors raised as
 * events, or synchronous, with the caller blocked until the result is ready. Processors that share
 * a thread name share one thread and one queue order.
 */
using System;
using System.Threading;

namespace Galrovel.Common
{
    public class WorkItemProcessor<T, TResult>
    {
        private class WorkItemWrapper
        {
            public T WorkItem;
            public bool IsSync;
            public TResult SyncProcessResult;
            public Exception SyncProcessException;
        }

        AutoResetEvent syncActionARE = new AutoResetEvent(false);
        string threadName;
        Func<T, TResult> action;

        protected internal WorkItemProcessor(string threadName, Func<T, TResult> action)
        {
            // A null name gets a freshly generated one, so each unnamed processor gets its own
            // thread.
            this.threadName = threadName ?? TopLevelWorkItemProcessor.GenerateNewThreadName();
            this.action = action;
        }

        protected internal WorkItemProcessor(Func<T, TResult> action)
            : this(null, action)
        {
        }

        /// <summary>
        /// Queue WorkItem to be processed asynchronously
        /// </summary>
        /// <param name="workItem"></param>
        public void QueueWorkItem(T workItem)
        {
            TopLevelWorkItemProcessor.QueueWorkItem(threadName, new WorkItemWrapper { WorkItem = workItem, IsSync = false }, ProcessWorkItem);
        }

        /// <summary>
        /// Queue WorkItem to be processed sychrously
        /// </summary>
        /// <param name="workItem"></param>
        /// <returns></returns>
        public TResult QueueWorkItemAndWait(T workItem)
        {
            WorkItemWrapper wiw = new WorkItemWrapper { WorkItem = workItem, IsSync = true };

            // The caller holds the wrapper's lock until Wait releases it. The worker can only
            // enter its lock after that, and the caller only leaves Wait once the worker's lock
            // block ends, so the result or exception is set by then. Called from code already
            // running on the same named thread, this waits forever, because the item queues behind
            // the running one.
            lock (wiw)
            {
                TopLevelWorkItemProcessor.QueueWorkItem(threadName, wiw, ProcessWorkItem);
                Monitor.Pulse(wiw);
                Monitor.Wait(wiw);
                // The work item's exception is rethrown as the inner exception of an
                // ApplicationException.
                if (wiw.SyncProcessException != null) throw new ApplicationException("Synchronous operation threw an exception.", wiw.SyncProcessException);
                return wiw.SyncProcessResult;
            }
        }

        void ProcessWorkItem(object workItemObject)
        {
            WorkItemWrapper wiw = (WorkItemWrapper)workItemObject;

            T workItem = wiw.WorkItem;

            if (wiw.IsSync)
            {
                lock (wiw)
                {
                    Monitor.Pulse(wiw);
                    try { wiw.SyncProcessResult = action(workItem); }
                    catch (Exception exc) { wiw.SyncProcessException = exc; }
                }
            }
            else
            {
                try
                {
                    // Events are raised on the worker thread; an exception from a
                    // WorkItemProcessed handler lands in the catch and raises WorkItemProcessError
                    // for the same item.
                    TResult result = action(workItem);
                    if (WorkItemProcessed != null)
                        WorkItemProcessed(this, new WorkItemProcessedEventArgs<T, TResult>(workItem, result));
                }
                catch (Exception exc)
                {
                    if (WorkItemProcessError != null)
                        WorkItemProcessError(this, new WorkItemProcessErrorEventArgs<T>(exc, workItem));
                }
            }
        }

        public event EventHandler<WorkItemProcessedEventArgs<T, TResult>> WorkItemProcessed;
        public event EventHandler<WorkItemProcessErrorEventArgs<T>> WorkItemProcessError;
    }
}
