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
    public class MetaDataForm : Form
    {
        public class MyClass
        {
            public string GroupName { get; set; }
            public string MetaDataName { get; set; }
            public BindingList<MyClassValue> FileSystemEntryMetadataValue { get; set; }
        }

        public class MyClassValue
        {
            public string MetaDataStringValue { get; set; }
        }

        public MetaDataForm(List<MyClass> items, ObjectContextProvider objectContextProvider)
        {
        }
    }
}
