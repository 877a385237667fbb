using System.Collections.Generic;
using System;
using BackupService.Data;

namespace BackupService.Scheduling
{
    /// <summary>
    /// Pairs a job with its planned start and end. The constructor stores both times as given and
    /// does not compare them.
    /// </summary>
    class DateTimeJob
    {
        public DateTime scheduledin { get; set; }
        public DateTime scheduledout { get; set; }
        public Job job { get; set; }

        public DateTimeJob() { }

        public DateTimeJob(DateTime ScheduledIn, DateTime ScheduledOut, Job j)
        {
            this.scheduledin = ScheduledIn;
            this.scheduledout = ScheduledOut;
            this.job = j;
        }
    }


    class MockDateTime
    {
        /// <summary>
        /// Keyed by readable labels, where a null value marks a field left open. It is filled only
        /// in the constructor, so setting a property later does not change it.
        /// </summary>
        public Dictionary<string, int?> innerList = new Dictionary<string, int?>();

        // <summary> 
        // Description: Initialize a new instance of the MockDateTime class. 
        //
        // <param name="Year">
        // The year (0 - 9999)
        // </param> 
        //
        // <param name="Month">
        // The month (1 - 12)
        // </param>
        // <param name="Day">
        // The day (1 - the number of days in month)
        // </param> 
        //
        // <param name="DayInWeek">
        // The Day (1 - 7 )
        // </param> 
        // 
        // <param name="Hour">
        // The Hour (0 - 23)
        // </param> 
        //
        // <param name="Minute">
        // The Minute (0 - 59)
        // </param> 
        //
        // <param name="Second">
        // The Second (0 - 59 )
        // </param> 
        // 
        public MockDateTime(int? Year, int? Month, int? Day, int? DayInWeek, int? Hour, int? Minute, int? Second)
        {
            // Values are stored as given. The ranges in the summary above are not checked here.
            this.year = Year;
            this.month = Month;
            this.day = Day;
            this.hour = Hour;
            this.minute = Minute;
            this.second = Second;
            this.dayInWeek = DayInWeek;
            // Each label is added once, so Add never meets a duplicate key here.
            innerList.Add("Year", Year);
            innerList.Add("Month", Month);
            innerList.Add("Day In Month", Day);
            innerList.Add("Hour", Hour);
            innerList.Add("Minute", Minute);
            innerList.Add("Second", Second);
            innerList.Add("Day In Week", DayInWeek);

        }

        public int? hour { get; set; }

        public int? minute { get; set; }

        public int? second { get; set; }

        public int? year { get; set; }

        public int? month { get; set; }

        public int? day { get; set; }

        public int? dayInWeek { get; set; }
    }
}
