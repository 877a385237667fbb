/*
 * Adapts the two-type WorkItemProcessor to actions with no result by wrapping each action in a
 * function that returns null, with object as the result type. Also defines the event argument
 * types for processed and failed work items.
 */
using System;

namespace Galrovel.Common
{
    public sealed class WorkItemProcessor<T> : WorkItemProcessor<T, object>
    {
        public WorkItemProcessor(string threadName, Action<T> action)
            : base(threadName, item => { action(item); return null; })
        {
        }

        /// <summary>
        /// Passes a null thread name on to the other constructor.
        /// </summary>
        public WorkItemProcessor(Action<T> action)
            : this(null, action)
        {
        }

        /// <summary>
        /// Forwards to the base method and gives the caller nothing back, since the wrapped
        /// action's result is always null.
        /// </summary>
        public void QueueWorkItemAndWait(T workItem)
        {
            base.QueueWorkItemAndWait(workItem);
        }
    }

    /// <summary>
    /// Both properties are set only through the constructor.
    /// </summary>
    public class WorkItemProcessedEventArgs<T, TResult> : EventArgs
    {
        public T WorkItem { get; private set; }
        public TResult Result { get; private set; }

        public WorkItemProcessedEventArgs(T workItem, TResult result)
        {
            WorkItem = workItem;
            Result = result;
        }
    }

    public class WorkItemProcessErrorEventArgs<T> : EventArgs
    {
        public Exception Exception { get; private set; }
        public T WorkItem { get; private set; }

        public WorkItemProcessErrorEventArgs(Exception ex, T workItem)
        {
            Exception = ex;
            WorkItem = workItem;
        }
    }

}
