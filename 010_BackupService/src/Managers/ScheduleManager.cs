/*
 * Keeps a time-ordered queue of upcoming job runs and hands each run to the JobManager when its
 * time comes. A timer thread rebuilds the queue from the database: one full build first, then one
 * every eight minutes, covering the schedule trees of all active jobs. Each tree of year, month,
 * day, hour, minute and second ranges is expanded around the current moment until each leaf gives
 * a start and end time, and leaves that meet a ten-minute window are queued. A second thread waits
 * on the queue's monitor and wakes at the head's start time or when Tochanged pulses it. Job
 * change and delete notifications add or drop the entries of a single job.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using BackupService.Data;
using System.Globalization;
using BackupService.Scheduling;
using QueryManagerCacheAndNotification;
using System.Threading;

namespace BackupService.Managers
{
    /// <summary>
    /// Only onEntityChanged and onEntityDeleted are registered with the synthesizer in the
    /// constructor; the other interface handlers have empty bodies.
    /// </summary>
    internal class ScheduleManager : DataChangesAwareInterface, IDisposable
    {
        /// <summary>
        /// Orders queued runs by start time, earliest first; at the same time, a higher JobPriority
        /// comes first. It returns 0 only when both the time and the JobId match, so SortedList
        /// treats that pair as one key.
        /// </summary>
        private class Comparer : IComparer<DateTimeJob>
        {
            public int Compare(DateTimeJob x, DateTimeJob y)
            {
                switch (x.scheduledin.CompareTo(y.scheduledin))
                {
                    case 1: return 1;
                    case -1: return -1;
                    case 0://x==y
                        if (x.job.JobId != y.job.JobId)
                        {
                            if (x.job.JobPriority > y.job.JobPriority)
                                return -1;
                            if (x.job.JobPriority < y.job.JobPriority)
                                return 1;
                            // Different jobs with equal priority at the same time are ordered by
                            // JobId, so the order is the same both ways round. Returning 0 here
                            // would make the second Add throw a duplicate-key error.
                            return x.job.JobId.CompareTo(y.job.JobId);
                        }
                        else
                            return 0;//x==y
                    // Reached only if DateTime.CompareTo returns a value other than -1, 0 or 1.
                    default: throw new Exception("exception thrown");
                }
            }
        }
        /// <summary>
        /// Collects the range bounds of one leaf and all its ancestors, field by field, and turns
        /// them into the two DateTime values ScheduleIn and ScheduleOut.
        /// </summary>
        public class TrackingUnit
        {
            public DateTime ScheduleIn { get; set; }
            public DateTime ScheduleOut { get; set; }
            /// <summary>
            /// Type name of the leaf unit; NullKiller uses it to choose which finer fields to fill.
            /// </summary>
            public string LastChild = ""; 
            /// <summary>
            /// Every field starts null, so a field that no unit in the chain sets and that
            /// NullKiller doesn't fill stays null.
            /// </summary>
            public MockDateTime Start = new MockDateTime(null, null, null, null, null, null, null);
            public MockDateTime End = new MockDateTime(null, null, null, null, null, null, null);
            /// <summary>
            /// Fills the fields finer than the leaf with their lowest value, then builds both times
            /// in calendar c. Example: a leaf of type Hour with range 14 to 14 gets minute 0 and
            /// second 0, so ScheduleIn and ScheduleOut both come out as hour 14, minute 0, second 0
            /// on the date set by the ancestors.
            /// </summary>
            internal void NullKiller(Calendar c,DateTime now)
            {
                // Once backFlag is set it stays set, so each later block also runs: a Year leaf
                // fills month, day, hour, minute and second, while a Minute leaf fills only
                // second. Leaves of type Second or Day In Week set no flag and fill nothing.
                Boolean backFlag = LastChild == "Year";
                if (backFlag)
                {
                    Start.month = 1;
                    End.month = 1;
                }
                if (LastChild == "Month")
                    backFlag = true;
                if (backFlag)
                {
                    Start.day = 1;
                    End.day = 1;
                }
                if (LastChild == "Day In Month")
                    backFlag = true;
                if (backFlag)
                {
                    Start.hour = 0;
                    End.hour = 0;
                }
                if (LastChild == "Hour")
                    backFlag = true;
                if (backFlag)
                {
                    Start.minute = 0;
                    End.minute = 0;
                }
                if (LastChild == "Minute")
                    backFlag = true;
                if (backFlag)
                {
                    Start.second = 0;
                    End.second = 0;
                }
                // Calendar c reads year, month and day in its own system. Any field still null
                // makes .Value throw InvalidOperationException, which the catch in
                // TreeRunnerUpDownTracking swallows, so that leaf is not queued.
                ScheduleIn = new DateTime(Start.year.Value , Start.month.Value, Start.day.Value, Start.hour.Value, Start.minute.Value, Start.second.Value, c);
                ScheduleOut = new DateTime(End.year.Value, End.month.Value, End.day.Value, End.hour.Value, End.minute.Value, End.second.Value, c);
            }
        }
        private readonly JobManager _jobManager;
        /// <summary>
        /// Shared by both threads and the change handlers, and also the monitor object for lock,
        /// Wait and Pulse. Each entry uses the same DateTimeJob as key and value, and index 0 is
        /// always the earliest run under Comparer.
        /// </summary>
        private readonly SortedList<DateTimeJob, DateTimeJob> _toAdd = new SortedList<DateTimeJob, DateTimeJob>(new Comparer());
        /// <summary>
        /// _th runs SchedulingMain, which dispatches runs; _timer runs TimerRun, which rebuilds the
        /// queue. Both are background threads, so they don't keep the process alive.
        /// </summary>
        private readonly Thread _th;
        private readonly Thread _timer;
        private bool _disposed = false;
        
        public ScheduleManager(JobManager jobManager , DataToBusinessSynthesizer.DataToBusinessSynthesizer dataToBusinessSynthesizer)
        {
            _th = new Thread(SchedulingMain);
            _timer = new Thread(TimerRun);
            _th.IsBackground = true;
            _timer.IsBackground = true;
            _th.Start();
            _timer.Start();
            _jobManager = jobManager;
            // Subscribes to Job changes and deletions so the queue follows jobs that are switched
            // on or off or removed.
            dataToBusinessSynthesizer.registerDelegatorForChangedOnEntity("Job", this.onEntityChanged, "ScheduleManager");
            dataToBusinessSynthesizer.registerDelegatorForDeletedOnEntity("Job", this.onEntityDeleted, "ScheduleManager");
        }

        /// <summary>
        /// Runs one full build, then loops: sleep eight minutes, run a periodic build. If the first
        /// full build throws, the outer catch swallows it and the outer loop tries again at once.
        /// </summary>
        private void TimerRun()
        {
            while (!_disposed)
            {
                try
                {
                    Initialization(false, null);//full zodan ha
                    bool normalworkflag = true;

                    while (!_disposed)
                    {
                        // normalworkflag stays false when the last periodic build threw, so the
                        // next pass skips the sleep and retries straight away.
                        if (normalworkflag)
                        {
                            Thread.Sleep(new TimeSpan(0, 8, 0));//dar surati ke ghabli sahih bode dobare bekhab ta in k zaman begzare
                            if (_disposed)
                                break;
                        }
                        try
                        {
                            normalworkflag = false;
                            Initialization(true, null);//PEriodic zodan ha
                            normalworkflag = true;//dar surati ke tamam bode bashe k ok
                        }
                        catch (Exception e)
                        {
                        }

                    }
                    // Reached only after the inner loop has seen _disposed, so the outer loop ends
                    // too.
                    break;
                }
                catch (Exception e)
                {
                }

            }
        }

        /// <summary>
        /// Wakes SchedulingMain so it reads the queue head again after entries were added or
        /// removed. Monitor.Pulse must be called by the lock owner, hence the lock.
        /// </summary>
        private void Tochanged()
        {
            lock (_toAdd)
            {
                Monitor.Pulse(_toAdd);
            }
        }

        /// <summary>
        /// Handles at most one entry per pass while holding the lock. Monitor.Wait releases the
        /// lock while waiting, so builders and handlers can change the queue. A timed wait ends at
        /// the head's start time; the untimed wait on an empty queue lasts until the next pulse.
        /// </summary>
        private void SchedulingMain()
        {
            while (!_disposed)
            {
                Monitor.Enter(_toAdd);
                if (_toAdd.Count != 0)
                {
                    DateTime now = DateTime.Now;
                    // CompareTo(now) < 1 means the head starts at or before now. Example: a head
                    // due five seconds ago is sent to the JobManager and removed, while a head due
                    // three minutes from now makes the thread wait three minutes or until a pulse.
                    if (_toAdd.First().Value.scheduledin.CompareTo(now) < 1)
                    {
                        _jobManager.addDateTimeJob(_toAdd.First().Value);
                        _toAdd.RemoveAt(0);
                    }
                    else
                        Monitor.Wait(_toAdd, _toAdd.First().Value.scheduledin.Subtract(now));
                }
                else
                    Monitor.Wait(_toAdd);
                Monitor.Exit(_toAdd);
            }
        }

        /// <summary>
        /// periodicOrFull picks the queueing test in TreeRunnerUpDownTracking (true for periodic,
        /// false for full). A null j loads the root units of every active job; a Job loads only
        /// that job's roots.
        /// </summary>
        private void Initialization(bool periodicOrFull,Job j)
        {
            ScheduleUnit[] Su;
            using (BackupSolutionEntities e = new BackupSolutionEntities(new System.Data.Entity.Core.EntityClient.EntityConnection(Properties.Settings.Default.connectionString)))
            {
                // Root units are those with no parent (ScheduleUnit2 null). The Include calls load
                // type, calendar and job with them because the tree walk reads all three.
                if (j == null)
                    Su = e.ScheduleUnit.Include("ScheduleUnitType").Include("ScheduleUnitCalendar").Include("Job").
                        Where(a => a.ScheduleUnit2 == null && a.Job.IsActive).ToArray();
                else
                    Su = e.ScheduleUnit.Include("ScheduleUnitType").Include("ScheduleUnitCalendar").Include("Job").
                       Where(a => a.ScheduleUnit2 == null && a.Job.IsActive && a.JobId==j.JobId).ToArray();
                InitByTreeDownTracking(Su, periodicOrFull);
            }
            // Pulses after the build so the dispatcher reads the head again, even if it was in an
            // untimed wait.
            Tochanged();
        }
        /// <summary>
        /// Every tree in one build shares a single reference time, so all leaves are tested against
        /// the same window.
        /// </summary>
        private void InitByTreeDownTracking(ScheduleUnit[] ScheduleUnits,bool PeriodicOrFull)//true--> period false-->full
        {
            DateTime speartionPoint = DateTime.Now;
            foreach (ScheduleUnit su in ScheduleUnits)
            {
                TreeRunnerUpDownTracking(su, speartionPoint, PeriodicOrFull);
            }

        }
        /// <summary>
        /// Walks from leaf su up through each parent, checks each unit against its stored row and
        /// copies each unit's range into the matching TrackingUnit field, then has NullKiller build
        /// the times. A range that fails the check throws, and the caller's catch drops the leaf.
        /// </summary>
        private TrackingUnit trackingUnitMaker(DateTime now, string calendarName, ScheduleUnit su)
        {
            ScheduleUnit temp = su ;
            TrackingUnit t = new TrackingUnit();
            t.LastChild = temp.ScheduleUnitType.ScheduleUnitTypeName;
            bool throwflag;
            using (BackupSolutionEntities e = new BackupSolutionEntities(new System.Data.Entity.Core.EntityClient.EntityConnection(Properties.Settings.Default.connectionString)))
            {
                while (temp != null) 
                {

                    // The stored row is looked up by ScheduleUnitId. Units built fresh in
                    // TreeRunnerUpDownTracking are never given an id, so when no row matches they
                    // skip the check; clones keep the source id and are checked against that row.
                    ScheduleUnit x = e.ScheduleUnit.FirstOrDefault(o => o.ScheduleUnitId == temp.ScheduleUnitId);
                    if (x != null)
                    {
                        // A stored row without PeriodCounter is a plain range, and the in-memory
                        // range must lie inside it. Example: stored months 3 to 5 and a unit
                        // pinned by parentFixer to month 7 gives 7 > 5, so this throws and the
                        // leaf is dropped; this is how runs outside the stored range are skipped.
                        throwflag = !x.PeriodCounter.HasValue;
                        if (throwflag)
                        {
                            if (
                            (temp.ScheduleUnitStart < x.ScheduleUnitStart || temp.ScheduleUnitEnd > x.ScheduleUnitEnd || temp.ScheduleUnitEnd < x.ScheduleUnitStart)
                            )
                                throw new Exception("not in space");
                        }
                        else
                        {
                            int decreasing_loop;
                            Boolean isBadInterval=true;


                            if (temp.ScheduleUnitStart == temp.ScheduleUnitEnd)
                            {
                                if (temp.ScheduleUnitStart >= x.ScheduleUnitStart && temp.ScheduleUnitEnd <= x.ScheduleUnitEnd && temp.ScheduleUnitEnd >= x.ScheduleUnitStart)
                                    isBadInterval = false;
                            }
                            else
                            {
                                // A stored row with PeriodCounter P accepts a range only if it is
                                // one whole slice of the stored range; slices start at the stored
                                // start and step by P + 1. Example: stored 1 to 12 with P = 2
                                // accepts 1–3, 4–6, 7–9 and 10–12, and 2–4 throws.
                                decreasing_loop = x.ScheduleUnitStart;
                                while (decreasing_loop <= x.ScheduleUnitEnd)//masalan 0 zamane bad-->3
                                {
                                    if (temp.ScheduleUnitStart == decreasing_loop)
                                    {
                                        if (temp.ScheduleUnitEnd == (decreasing_loop + x.PeriodCounter.Value))
                                            isBadInterval = false;
                                    }
                                    decreasing_loop += x.PeriodCounter.Value + 1;//az mah 0 2 ro bgir
                                }
                                if (isBadInterval)
                                    throw new Exception("not in space");
                            }
                    }
                        }
                    // Each level writes only its own field, so after the walk reaches the root
                    // every level of the chain has contributed. The Day In Week value is stored
                    // but not read by NullKiller.
                    switch (temp.ScheduleUnitType.ScheduleUnitTypeName)
                    {
                        case "Year": t.Start.year = temp.ScheduleUnitStart; t.End.year = temp.ScheduleUnitEnd; break;
                        case "Month": t.Start.month = temp.ScheduleUnitStart; t.End.month = temp.ScheduleUnitEnd; break;
                        case "Day In Month": t.Start.day = temp.ScheduleUnitStart; t.End.day = temp.ScheduleUnitEnd; break;
                        case "Day In Week": t.Start.dayInWeek = temp.ScheduleUnitStart; t.End.dayInWeek = temp.ScheduleUnitEnd; break;
                        case "Hour": t.Start.hour = temp.ScheduleUnitStart; t.End.hour = temp.ScheduleUnitEnd; break;
                        case "Minute": t.Start.minute = temp.ScheduleUnitStart; t.End.minute = temp.ScheduleUnitEnd; break;
                        case "Second": t.Start.second = temp.ScheduleUnitStart; t.End.second = temp.ScheduleUnitEnd; break;
                    }
                    temp = temp.ScheduleUnit2;
                }
            }
            // The leaf's own calendar name picks the calendar. With any other name NullKiller is
            // not called and both times stay DateTime.MinValue; neither queueing test in
            // TreeRunnerUpDownTracking then passes, so the leaf is never queued.
            switch (calendarName)
            {
                case "Gregorian":
                    GregorianCalendar x = new GregorianCalendar();
                    t.NullKiller(x,now);
                    break;
                case "Persian":
                    PersianCalendar y = new PersianCalendar();
                    t.NullKiller(y, now);
                    break;
                case "Hijri":
                    HijriCalendar z = new HijriCalendar();
                    t.NullKiller(z, now);
                    break;   
            }
            return t;
        }
        /// <summary>
        /// Expands su's subtree in place around now until each leaf is a concrete range, then turns
        /// each leaf into a DateTimeJob and queues it if it meets the window. Ranges with a
        /// PeriodCounter are split into fixed slices. A child that skips a level, such as an Hour
        /// under a Year, is wrapped in one synthetic unit of the missing level for each value the
        /// window touches. parentFixer pins ancestors to the current values. These edits stay in
        /// memory; nothing here saves the context.
        /// </summary>
        private void TreeRunnerUpDownTracking(ScheduleUnit su, DateTime now, bool periodicOrFull)
        {
            // The window is ten minutes while TimerRun sleeps eight, so consecutive periodic
            // windows overlap and leave no gap between builds.
            DateTime now2 = now.AddMinutes(10);
            // now1 and now22 are the bounds for the synthetic units. Their year, month and day are
            // read through c (a day such as 31 of month 2 has no Gregorian DateTime); hours,
            // minutes and seconds are the same in every calendar.
            DateTime now1 = now;
            DateTime now22 = now2;
            Calendar c = new GregorianCalendar();
            // Maps type names to stored ScheduleUnitType rows so synthetic units get the right
            // ScheduleUnitTypeId. Two rows with the same name would make Add throw.
            Dictionary<string, ScheduleUnitType> ScheduleUnitTypes = new Dictionary<string, ScheduleUnitType>();
            using (BackupSolutionEntities e = new BackupSolutionEntities(new System.Data.Entity.Core.EntityClient.EntityConnection(Properties.Settings.Default.connectionString)))
            {
                ScheduleUnitType[] temp = e.ScheduleUnitType.Execute(System.Data.Entity.Core.Objects.MergeOption.NoTracking).ToArray();
                foreach (ScheduleUnitType item in temp)
                {
                    ScheduleUnitTypes.Add(item.ScheduleUnitTypeName, item);
                }
            }
            // Gregorian is the default. The calendar drives the month and day values of the
            // synthetic units and those set by parentFixer.
            if (su.ScheduleUnitCalendar.CalendarName == "Persian")
            {
                c = new PersianCalendar();                
            }
            else if (su.ScheduleUnitCalendar.CalendarName == "Hijri")
            {
                c = new HijriCalendar();
            }
            if (su.ScheduleUnit1.Count!=0)
            {
                for (int i = 0; i < su.ScheduleUnit1.Count; i++)
                {
                    ScheduleUnit temp = su.ScheduleUnit1.ElementAt(i);
                    // Year parent: entered when the child is a Month with a PeriodCounter or is
                    // not a Month at all. A Month without PeriodCounter is already concrete and is
                    // left alone.
                    if (!(temp.ScheduleUnitType.ScheduleUnitTypeName == "Month" && !temp.PeriodCounter.HasValue)
                        && su.ScheduleUnitType.ScheduleUnitTypeName == "Year")
                    {
                        if (temp.ScheduleUnitType.ScheduleUnitTypeName == "Month" && temp.PeriodCounter.HasValue)
                        {
                            su.ScheduleUnit1.Remove(temp);
                            // Splits the periodic Month into fixed slices of PeriodCounter + 1
                            // months. Example: months 1 to 12 with PeriodCounter 2 give 1–3, 4–6,
                            // 7–9 and 10–12; j = 13 exceeds 12 − 2 and the loop ends. The slices
                            // have no PeriodCounter, so the restart below doesn't split them
                            // again.
                            for (int j = temp.ScheduleUnitStart; j <= temp.ScheduleUnitEnd - temp.PeriodCounter.Value; j += (temp.PeriodCounter.Value + 1))
                            {
                                ScheduleUnit tmpSU = ScheduleUnitClone(temp);
                                tmpSU.ScheduleUnitEnd = j + temp.PeriodCounter.Value;
                                tmpSU.ScheduleUnitStart = j;
                                tmpSU.PeriodCounter = null;
                                tmpSU.ScheduleUnitParentId = su.ScheduleUnitId;
                                su.ScheduleUnit1.Add(tmpSU);
                            }
                            // The collection has changed, so the scan restarts at index 0 after
                            // the loop's increment.
                            i = -1;
                            continue;
                        }
                        if (temp.ScheduleUnitType.ScheduleUnitTypeName != "Month")
                        {
                            su.ScheduleUnit1.Remove(temp);
                            // This loop uses component bounds. If the window wraps, for example
                            // from minute 55 to minute 5, the units run to the last value of the
                            // current parent (55 to 59), the one parentFixer narrows it to.
                            for (int j = c.GetMonth(now1); j <= (c.GetMonth(now22) < c.GetMonth(now1) ? c.GetMonthsInYear(c.GetYear(now1)) : c.GetMonth(now22)); j++)
                            {
                                // One synthetic Month unit per month from now1 to now22, each
                                // holding a clone of the child that skipped a level, so that child
                                // ends up one level deeper under a unit of the skipped level. The
                                // lower branches build their units the same way.
                                ScheduleUnit x = new ScheduleUnit();
                                x.JobId = su.JobId;
                                x.Job = su.Job;
                                x.ScheduleUnitParentId = su.ScheduleUnitId;
                                x.ScheduleUnit2 = su;
                                x.ScheduleUnit1.Add(ScheduleUnitClone(temp));
                                x.ScheduleUnitCalendarId = su.ScheduleUnitCalendarId;
                                x.ScheduleUnitEnd = j;
                                x.ScheduleUnitStart = j;
                                x.ScheduleUnitTypeId = ScheduleUnitTypes["Month"].ScheduleUnitTypeId;
                                su.ScheduleUnit1.Add(x);
                            }
                        }
                        continue;
                    }
                    // Month parent: the same tests and steps as the Year branch one level down,
                    // with Day In Month as the expected child type.
                    if (!(temp.ScheduleUnitType.ScheduleUnitTypeName == "Day In Month" && !temp.PeriodCounter.HasValue)
                        && su.ScheduleUnitType.ScheduleUnitTypeName == "Month")
                    {
                        // Pins su to the current month and its ancestors to the current year, so
                        // the leaf's times fall in the present. trackingUnitMaker then rejects the
                        // leaf if the current month lies outside the stored range. Later passes
                        // call this with the same now1 and get the same values.
                        parentFixer(su, now1, false, c);
                        if (temp.ScheduleUnitType.ScheduleUnitTypeName == "Day In Month")
                        {
                            if (temp.PeriodCounter.HasValue)
                            {
                                su.ScheduleUnit1.Remove(temp);
                                for (int j = temp.ScheduleUnitStart; j <= temp.ScheduleUnitEnd - temp.PeriodCounter.Value; j += (temp.PeriodCounter.Value + 1))
                                {
                                    ScheduleUnit tmpSU = ScheduleUnitClone(temp);
                                    tmpSU.ScheduleUnitEnd = j + temp.PeriodCounter.Value;
                                    tmpSU.ScheduleUnitStart = j;
                                    tmpSU.PeriodCounter = null;
                                    tmpSU.ScheduleUnitParentId = su.ScheduleUnitId;
                                    su.ScheduleUnit1.Add(tmpSU);
                                }
                                i = -1;
                                continue;
                            }
                        }
                        if (temp.ScheduleUnitType.ScheduleUnitTypeName != "Day In Month")
                        {
                            su.ScheduleUnit1.Remove(temp);
                            // Example of the wrap: now1 on day 31 of a 31-day month at 23:55 and
                            // now22 on day 1 give GetDayOfMonth(now22) < 31, so the loop runs from
                            // 31 to GetDaysInMonth, which is day 31 only.
                            for (int j = c.GetDayOfMonth(now1); j <= (c.GetDayOfMonth(now22) < c.GetDayOfMonth(now1) ? c.GetDaysInMonth(c.GetYear(now1), c.GetMonth(now1)) : c.GetDayOfMonth(now22)); j++)
                            {
                                ScheduleUnit x = new ScheduleUnit()
                                {
                                    JobId = su.JobId,
                                    Job = su.Job,
                                    ScheduleUnitParentId = su.ScheduleUnitId,
                                    ScheduleUnit2 = su
                                };
                                x.ScheduleUnit1.Add(ScheduleUnitClone(temp));
                                x.ScheduleUnitCalendarId = su.ScheduleUnitCalendarId;
                                x.ScheduleUnitEnd = j;
                                x.ScheduleUnitStart = j;
                                x.ScheduleUnitTypeId = ScheduleUnitTypes["Day In Month"].ScheduleUnitTypeId;
                                su.ScheduleUnit1.Add(x);
                            }
                        }
                        continue;
                    }
                    // Day In Month parent: Hour is the expected child type, and periods are split
                    // as above.
                    if (!(temp.ScheduleUnitType.ScheduleUnitTypeName == "Hour" && !temp.PeriodCounter.HasValue)
                        && su.ScheduleUnitType.ScheduleUnitTypeName == "Day In Month")
                    {
                        parentFixer(su, now1, false, c);
                        if (temp.ScheduleUnitType.ScheduleUnitTypeName == "Hour")
                        {
                            if (temp.PeriodCounter.HasValue)
                            {
                                su.ScheduleUnit1.Remove(temp);
                                for (int j = temp.ScheduleUnitStart; j <= temp.ScheduleUnitEnd - temp.PeriodCounter.Value; j += (temp.PeriodCounter.Value + 1))
                                {
                                    ScheduleUnit tmpSU = ScheduleUnitClone(temp);
                                    tmpSU.ScheduleUnitEnd = j + temp.PeriodCounter.Value;
                                    tmpSU.ScheduleUnitStart = j;
                                    tmpSU.PeriodCounter = null;
                                    tmpSU.ScheduleUnitParentId = su.ScheduleUnitId;
                                    su.ScheduleUnit1.Add(tmpSU);
                                }
                                i = -1;
                                continue;
                            }
                        }
                        if (temp.ScheduleUnitType.ScheduleUnitTypeName != "Hour")
                        {
                            su.ScheduleUnit1.Remove(temp);
                            // Hours, minutes and seconds are read straight off DateTime because
                            // every calendar shares them. Example: now1 at 23:55 and now22 at
                            // 00:05 give the single hour 23.
                            for (int j = now1.Hour; j <= (now22.Hour < now1.Hour ? 23 : now22.Hour); j++)
                            {
                                ScheduleUnit x = new ScheduleUnit();
                                x.JobId = su.JobId;
                                x.Job = su.Job;
                                x.ScheduleUnitParentId = su.ScheduleUnitId;
                                x.ScheduleUnit2 = su;
                                x.ScheduleUnit1.Add(ScheduleUnitClone(temp));
                                x.ScheduleUnitCalendarId = su.ScheduleUnitCalendarId;
                                x.ScheduleUnitEnd = j;
                                x.ScheduleUnitStart = j;
                                x.ScheduleUnitTypeId = ScheduleUnitTypes["Hour"].ScheduleUnitTypeId;
                                su.ScheduleUnit1.Add(x);
                            }
                        }
                        continue;
                    }
                    // Hour parent: Minute is the expected child type.
                    if (!(temp.ScheduleUnitType.ScheduleUnitTypeName == "Minute" && !temp.PeriodCounter.HasValue)
                        && su.ScheduleUnitType.ScheduleUnitTypeName == "Hour")
                    {
                        parentFixer(su, now1, false, c);
                        if (temp.ScheduleUnitType.ScheduleUnitTypeName == "Minute")
                        {
                            if (temp.PeriodCounter.HasValue)
                            {
                                su.ScheduleUnit1.Remove(temp);
                                for (int j = temp.ScheduleUnitStart; j <= temp.ScheduleUnitEnd - temp.PeriodCounter.Value; j += (temp.PeriodCounter.Value + 1))
                                {
                                    ScheduleUnit tmpSU = ScheduleUnitClone(temp);
                                    tmpSU.ScheduleUnitEnd = j + temp.PeriodCounter.Value;
                                    tmpSU.ScheduleUnitStart = j;
                                    tmpSU.PeriodCounter = null;
                                    tmpSU.ScheduleUnitParentId = su.ScheduleUnitId;
                                    su.ScheduleUnit1.Add(tmpSU);
                                }
                                i = -1;
                                continue;
                            }
                        }
                        if (temp.ScheduleUnitType.ScheduleUnitTypeName != "Minute")
                        {
                            su.ScheduleUnit1.Remove(temp);
                            // Example: now1 at 10:55 and now22 at 11:05 give minutes 55 to 59.
                            for (int j = now1.Minute; j <= (now22.Minute < now1.Minute ? 59 : now22.Minute); j++)
                            {
                                ScheduleUnit x = new ScheduleUnit();
                                x.JobId = su.JobId;
                                x.Job = su.Job;
                                x.ScheduleUnitParentId = su.ScheduleUnitId;
                                x.ScheduleUnit2 = su;
                                x.ScheduleUnit1.Add(ScheduleUnitClone(temp));
                                x.ScheduleUnitCalendarId = su.ScheduleUnitCalendarId;
                                x.ScheduleUnitEnd = j;
                                x.ScheduleUnitStart = j;
                                x.ScheduleUnitTypeId = ScheduleUnitTypes["Minute"].ScheduleUnitTypeId;
                                su.ScheduleUnit1.Add(x);
                            }
                        }
                        continue;
                    }
                    // Minute parent: Second is the expected child type. parentFixer has no Second
                    // case, so pinning starts at the Minute unit and goes upward.
                    if (!(temp.ScheduleUnitType.ScheduleUnitTypeName == "Second" && !temp.PeriodCounter.HasValue)
                        && su.ScheduleUnitType.ScheduleUnitTypeName == "Minute")
                    {
                        parentFixer(su, now1, false, c);
                        if (temp.ScheduleUnitType.ScheduleUnitTypeName == "Second")
                        {
                            if (temp.PeriodCounter.HasValue)
                            {
                                su.ScheduleUnit1.Remove(temp);
                                for (int j = temp.ScheduleUnitStart; j <= temp.ScheduleUnitEnd - temp.PeriodCounter.Value; j += (temp.PeriodCounter.Value + 1))
                                {
                                    ScheduleUnit tmpSU = ScheduleUnitClone(temp);
                                    tmpSU.ScheduleUnitEnd = j + temp.PeriodCounter.Value;
                                    tmpSU.ScheduleUnitStart = j;
                                    tmpSU.PeriodCounter = null;
                                    tmpSU.ScheduleUnitParentId = su.ScheduleUnitId;
                                    su.ScheduleUnit1.Add(tmpSU);
                                }
                                i = -1;
                                continue;
                            }
                        }
                        if (temp.ScheduleUnitType.ScheduleUnitTypeName != "Second")
                        {
                            su.ScheduleUnit1.Remove(temp);

                            // now22 is now1 plus whole minutes, so both have the same second and
                            // this loop makes a single unit for now1's second.
                            for (int j = now1.Second; j <= now22.Second; j++)
                            {
                                ScheduleUnit x = new ScheduleUnit();
                                x.JobId = su.JobId;
                                x.Job = su.Job;
                                x.ScheduleUnitParentId = su.ScheduleUnitId;
                                x.ScheduleUnit2 = su;
                                x.ScheduleUnit1.Add(ScheduleUnitClone(temp));
                                x.ScheduleUnitCalendarId = su.ScheduleUnitCalendarId;
                                x.ScheduleUnitEnd = j;
                                x.ScheduleUnitStart = j;
                                x.ScheduleUnitTypeId = ScheduleUnitTypes["Second"].ScheduleUnitTypeId;
                                su.ScheduleUnit1.Add(x);
                            }
                        }
                    }
                }
                // Recurses after the loop, so each child sees the already expanded list and, where
                // it was wrapped, its synthetic parent.
                foreach (ScheduleUnit item in su.ScheduleUnit1)
                {
                    TreeRunnerUpDownTracking(item, now, periodicOrFull);
                }
            }
            else
            {
                try
                {
                    // Leaf: any exception from building or checking the chain, or from a duplicate
                    // Add, is swallowed here, so one bad leaf doesn't stop the rest of the tree.
                    TrackingUnit t = trackingUnitMaker( now, su.ScheduleUnitCalendar.CalendarName,su);
                    if (periodicOrFull)//periodic  hal ham nemishe periodic
                    {
                        // Periodic test: ScheduleIn must lie in [now, now2). Example with now at
                        // 10:00: a run at 10:09 is queued, but a run at 10:10 or at 9:59 is not.
                        if (t.ScheduleIn.CompareTo(now2) < 0)
                        {
                            if (t.ScheduleIn.CompareTo(now) >= 0)
                            {
                                DateTimeJob x;
                                x = new DateTimeJob(t.ScheduleIn, t.ScheduleOut, su.Job);
                                lock (_toAdd)
                                {
                                    // A DateTimeJob with the same start time and JobId as a queued
                                    // one compares equal, so Add throws ArgumentException and the
                                    // catch below discards it.
                                    _toAdd.Add(x, x);
                                }
                            }
                        }
                    }
                    else// full
                    {
                        // Full test: the run's span must overlap the window, with ScheduleIn at or
                        // before now2 and ScheduleOut after now. Example with now at 10:00: a leaf
                        // for hours 9 to 11 has ScheduleIn 9:00 and ScheduleOut 11:00 and is
                        // queued, and SchedulingMain sends it at once because its start has
                        // passed.
                        if ((now2.CompareTo(t.ScheduleIn) >= 0) && (now.CompareTo(t.ScheduleOut) < 0))//range hasel mishe spration--> ye bar mitone ham periodic ham full bede ham full
                        {
                            DateTimeJob x;
                            x = new DateTimeJob(t.ScheduleIn, t.ScheduleOut, su.Job);
                            lock (_toAdd)
                            {
                                _toAdd.Add(x, x);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                }
                  
            }
        }
        /// <summary>
        /// Deep-copies a unit and its subtree. Job, calendar and type objects are shared, not
        /// copied, and ScheduleUnitId is kept so trackingUnitMaker can match the clone to its
        /// stored row.
        /// </summary>
        private ScheduleUnit ScheduleUnitClone(ScheduleUnit item1)
        {
            ScheduleUnit x = new ScheduleUnit()
            {
                Job = item1.Job,
                JobId = item1.JobId,
                PeriodCounter = item1.PeriodCounter,
                ScheduleUnitCalendar = item1.ScheduleUnitCalendar,
                ScheduleUnitCalendarId = item1.ScheduleUnitCalendarId,
                ScheduleUnitEnd=item1.ScheduleUnitEnd,
                ScheduleUnitId = item1.ScheduleUnitId,
                ScheduleUnitParentId = item1.ScheduleUnitParentId,
                ScheduleUnitStart = item1.ScheduleUnitStart,
                ScheduleUnitType = item1.ScheduleUnitType,
                ScheduleUnitTypeId = item1.ScheduleUnitTypeId,
                ScheduleUnit2 = item1.ScheduleUnit2
            };
            
            // ToArray takes a snapshot of the children before the recursive copies are made.
            foreach (ScheduleUnit item in item1.ScheduleUnit1.ToArray())
            {
                x.ScheduleUnit1.Add( ScheduleUnitClone(item));
            }
            return x;
        }

        /// <summary>
        /// Sets su and then each ancestor to the single current value of its field in calendar c. When plus is
        /// true, the range is widened to the next value. A child whose end is below its start means
        /// the window rolled over, so its parent is widened by one. For example, a minute range of
        /// 59 to 0 makes the hour range h to h+1. Second is not handled here.
        /// </summary>
        private void parentFixer(ScheduleUnit su, DateTime now, Boolean plus, Calendar c)
        {
            Boolean wherePlus = false;
            if (su.ScheduleUnitType.ScheduleUnitTypeName == "Year")
            {
                if (plus)
                {
                    su.ScheduleUnitEnd = c.GetYear(c.AddYears(now, 1));
                    su.ScheduleUnitStart = c.GetYear(now);
                }
                else
                {
                    su.ScheduleUnitEnd = c.GetYear(now);
                    su.ScheduleUnitStart = c.GetYear(now);
                }
            }
            else if (su.ScheduleUnitType.ScheduleUnitTypeName == "Month")
            {
                if (plus)
                {
                    su.ScheduleUnitEnd = c.GetMonth(c.AddMonths(now, 1));
                    su.ScheduleUnitStart = c.GetMonth(now);
                }
                else
                {
                    su.ScheduleUnitEnd = c.GetMonth(now);
                    su.ScheduleUnitStart = c.GetMonth(now);
                }
            }
            else if (su.ScheduleUnitType.ScheduleUnitTypeName == "Day In Month")
            {
                if (plus)
                {
                    // Example with plus: on day 31 the next day is day 1, so the range becomes 31
                    // to 1; end below start sets wherePlus, and the month is widened too.
                    su.ScheduleUnitEnd = c.GetDayOfMonth(c.AddDays(now, 1));
                    su.ScheduleUnitStart = c.GetDayOfMonth(now);
                }
                else
                {
                    su.ScheduleUnitEnd = c.GetDayOfMonth(now);
                    su.ScheduleUnitStart = c.GetDayOfMonth(now);
                }
            }
            else if (su.ScheduleUnitType.ScheduleUnitTypeName == "Hour")
            {
                if (plus)
                {
                    su.ScheduleUnitEnd = c.AddHours(now, 1).Hour;
                    su.ScheduleUnitStart = now.Hour;
                }
                else
                {
                    su.ScheduleUnitEnd = now.Hour;
                    su.ScheduleUnitStart = now.Hour;
                }
            }
            else if (su.ScheduleUnitType.ScheduleUnitTypeName == "Minute")
            {
                if (plus)
                {
                    su.ScheduleUnitEnd = c.AddMinutes(now, 1).Minute;
                    su.ScheduleUnitStart = now.Minute;
                }
                else
                {
                    su.ScheduleUnitEnd = now.Minute;
                    su.ScheduleUnitStart = now.Minute;
                }
            }
            //not support second
            if (su.ScheduleUnitEnd < su.ScheduleUnitStart)
            {
                wherePlus = true;
            }
            if(su.ScheduleUnit2!=null)
                parentFixer(su.ScheduleUnit2, now, wherePlus,c);
        }

        /// <summary>
        /// Not registered in the constructor and has no effect. An added active job is picked up by
        /// the next build, which reads every active job from the database.
        /// </summary>
        public void onEntityAdded(object value, string typeOfValue, string userUniqueIdentifier)
        {
        }

        /// <summary>
        /// Drops every queued entry whose job has the deleted job's JobId, pulsing the dispatcher
        /// after each removal.
        /// </summary>
        public void onEntityDeleted(object value, string typeOfValue, string userUniqueIdentifier)
        {
            if (typeOfValue == "Job")
            {
                // The lock covers the whole foreach. ToArray copies the matches first, because
                // removing from a SortedList while enumerating it would throw.
                lock (_toAdd)
                foreach (var item in _toAdd.Where(x => x.Key.job.JobId == ((Job)value).JobId).ToArray())
                {
                    try
                    {
                        _toAdd.Remove(item.Key);
                        Tochanged();
                    }
                    catch (Exception e)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Reacts only when IsActive switches. Off to on rebuilds that job's entries in full mode,
        /// and on to off removes them; other Job edits leave the queue as it is.
        /// </summary>
        public void onEntityChanged(object oldValue, object currentValue, string typeOfValue, string userUniqueIdentifier)
        {
            if (typeOfValue == "Job")
            {
                if (!((Job)oldValue).IsActive && ((Job)currentValue).IsActive)
                {
                    // Full mode, so a run whose span already covers now is queued and fires at
                    // once.
                    Initialization(false, (Job)currentValue);
                }
                else if (((Job)oldValue).IsActive && !((Job)currentValue).IsActive)
                {
                    // Monitor.Enter and Exit hold the same lock as onEntityDeleted. Tochanged
                    // takes the lock again, which Monitor allows for the thread that owns it.
                    Monitor.Enter(_toAdd);
                    foreach (var item in _toAdd.Where(x => x.Key.job.JobId == ((Job)currentValue).JobId).ToArray())
                    {
                        try
                        {
                            _toAdd.Remove(item.Key);
                            Tochanged();
                        }
                        catch (Exception e)
                        {
                        }
                    }
                    Monitor.Exit(_toAdd);
                }
            }
        }

        /// <summary>
        /// The remaining handlers of DataChangesAwareInterface have no effect here.
        /// </summary>
        public void onEntityMaterialized(object entity, string typeOfValue, string userUniqueIdentifier)
        { }

        public void onMaterializingEntity(object entity, string typeOfValue, string userUniqueIdentifier)
        {}

        public void onAddingEntity(object value, string typename, string userUniqueIdentifier)
        {}

        public void onDeletingEntity(object value, string typename, string userUniqueIdentifier)
        {
        }

        public void onChangingEntity(object oldValue, object currentValue, string typename, string userUniqueIdentifier)
        { }

        /// <summary>
        /// Sets the flag first so both loops see it, then aborts the timer thread even if it is
        /// asleep. The pulse wakes a waiting SchedulingMain, which then sees _disposed and exits.
        /// </summary>
        public void Dispose()
        {
            _disposed = true;
            _timer.Abort();
            lock (_toAdd)
            {
                Monitor.Pulse(_toAdd);
            }
        }
    }
}
