/*
 * Runs work items on named background threads, one thread and one FIFO queue per name, created on
 * first use. QueueWorkItem registers the thread record and enqueues under the threads lock. Each
 * thread waits on its AutoResetEvent for items and on RequestTerminate for shutdown. A timer asks
 * threads idle for more than 5 minutes to end, except names starting with Im_ in any letter case.
 * A thread exits only if its queue is still empty under that same lock, so an item queued after
 * removal starts a fresh thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;


namespace Galrovel.Common
{
    internal static class TopLevelWorkItemProcessor
    {
        private class ThreadRecord
        {
            public Thread Thread;
            public Queue<QueueItemRecord> Queue;
            public AutoResetEvent ARE;
            /// <summary>
            /// When the thread last became idle; set to DateTime.MaxValue while an item runs, so a
            /// busy thread never counts as idle.
            /// </summary>
            public DateTime IdleStart;
            public bool Immortal;
            public ManualResetEvent RequestTerminate;
        }

        private class QueueItemRecord
        {
            public object WorkItem;
            public Action<object> Action;
        }

        const int cleanupInterval = 180000;	// 3 minutes cleanup timer
        const int idleThreadExpireTimeout = 300000;	// 5 minutes of idleness
        private static System.Threading.Timer cleanupTimer;	// clean-up timer
        private static Dictionary<string, ThreadRecord> threads = new Dictionary<string, ThreadRecord>();
        private static int counter = 0;

        internal static void QueueWorkItem(string threadName, object workItem, Action<object> action)
        {
            ThreadRecord tr;
            Thread th;

            // Holding this lock across lookup, creation and enqueue means a thread deciding to
            // exit sees either the new item or has already left the dictionary.
            lock (threads)
            {
                if (threads.ContainsKey(threadName))
                    tr = threads[threadName];
                else
                {
                    th = new Thread(ThreadActions);

                    if (th.ThreadState != ThreadState.Unstarted)
                        throw new InvalidOperationException("User is not allowed to modify thread state in ThreadStarting event.");

                    th.Name = threadName;
                    th.IsBackground = true;
                    tr = new ThreadRecord
                    {
                        Thread = th,
                        Queue = new Queue<QueueItemRecord>(),
                        ARE = new AutoResetEvent(false),
                        RequestTerminate = new ManualResetEvent(false),
                        Immortal = threadName.StartsWith("Im_", StringComparison.OrdinalIgnoreCase)
                    };

                    lock (threads)
                    {
                        // The record is added before Start because ThreadActions finds its record
                        // by thread name and returns at once if it is absent.
                        threads.Add(threadName, tr);
                        th.Start();
                    }
                    InitializeCleanupTimerIfNot();
                }

                lock (tr.Queue)
                {
                    tr.Queue.Enqueue(new QueueItemRecord() { Action = action, WorkItem = workItem });
                    // Each enqueue signals once; several signals may merge into one, which is fine
                    // because the worker drains the queue until it is empty.
                    tr.ARE.Set();
                }
            }
        }

        private static void InitializeCleanupTimerIfNot()
        {
            if (cleanupTimer != null) return;

            // Created once, for the first new thread, and never stopped; it first fires after
            // 180000 ms and then every 180000 ms.
            cleanupTimer = new System.Threading.Timer(CleanupTimerActions);
            cleanupTimer.Change(cleanupInterval, cleanupInterval);
        }

        private static void CleanupTimerActions(object dummy)
        {
            ThreadRecord tr;

            lock (threads)
            {
                foreach (string tn in threads.Keys)
                {
                    tr = threads[tn];
                    // Only signals the thread; the thread removes its own record.
                    if (!tr.Immortal && DateTime.Now.Subtract(tr.IdleStart).TotalMilliseconds > idleThreadExpireTimeout)
                        threads[tn].RequestTerminate.Set();
                }
            }
        }

        private static void ThreadActions()
        {
            ThreadRecord tr;
            QueueItemRecord qir;
            lock (threads)
            {
                if (!threads.ContainsKey(Thread.CurrentThread.Name)) return;
                tr = threads[Thread.CurrentThread.Name];
            }

            while (true)
            {
                Monitor.Enter(tr.Queue);
                while (tr.Queue.Count == 0)
                {
                    Monitor.Exit(tr.Queue);
                    tr.IdleStart = DateTime.Now;
                    // Clears any termination request from before this idle period, so only a
                    // request made while idle ends the thread.
                    tr.RequestTerminate.Reset();
                    // WaitAny returns 1 when RequestTerminate fired rather than the item signal.
                    if (WaitHandle.WaitAny(new WaitHandle[] { tr.ARE, tr.RequestTerminate }) == 1)
                    {
                        lock (threads)
                            if (tr.Queue.Count == 0)
                            {
                                threads.Remove(Thread.CurrentThread.Name);
                                return;
                            }
                    }
                    Monitor.Enter(tr.Queue);
                }

                tr.IdleStart = DateTime.MaxValue;

                qir = tr.Queue.Dequeue();
                Monitor.Exit(tr.Queue);

                // Exceptions from the action are swallowed so one failing item does not end the
                // thread or the items queued behind it.
                try { qir.Action(qir.WorkItem); }
                catch { }
            }
        }

        internal static string GenerateNewThreadName()
        {
            // Yields WorkItemProcessor1, WorkItemProcessor2 and so on, one per call.
            return string.Format("WorkItemProcessor{0}", ++counter);
        }
    }
}
