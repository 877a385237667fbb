using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using BackupSolutionSharedLib;
using QueryManagerCacheAndNotification;

namespace HSMControlApplication
{
    /// <summary>
    /// Placeholder: the dialog's constructor and the members the console uses, on an empty form.
    /// Its content comes with the dialogs' own issue.
    /// </summary>
    public class RunForm : Form
    {
        public DateTime ScheduledIn { get; set; } = DateTime.Now;
        public DateTime? ScheduleOut { get; set; }
        public string PromptExpirationTimeSpan { get; set; }
    }
}
