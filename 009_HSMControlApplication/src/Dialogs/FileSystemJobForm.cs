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
    public class FileSystemJobForm : Form
    {
        public FileSystemJobForm(FileSystemJob fileSystemJob, ObjectContextProvider objectContextProvider, JobTypes jobType, FileSystemRequestCopyMetaData[] metaDatas, ExistanceActionEnum existanceAction, int metaDataLevel)
        {
            FileSystemRequestCopyMetaDatas = metaDatas;
            ExistanceActionEnum = existanceAction;
            MetaDataLevel = metaDataLevel;
        }

        public bool RunNow { get; set; }
        public bool FillWithInnerHierarchy { get; set; }
        public bool AllTogether { get; set; }
        public ExistanceActionEnum ExistanceActionEnum { get; set; }
        public int MetaDataLevel { get; set; }
        public string NewPath { get; set; }
        public FileSystemRequestCopyMetaData[] FileSystemRequestCopyMetaDatas { get; set; }
    }
}
