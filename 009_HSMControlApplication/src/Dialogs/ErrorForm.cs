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
    public class ErrorForm : Form
    {
        public string SimpleText { get; set; }
        public string detail { get; set; }
    }
}
