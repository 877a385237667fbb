/*
 * Turns files under a watched folder into backup and restore jobs and looks up their copies in a
 * tape catalog held in an Entity Framework context. A path is read as the watched folder, then a
 * tape pool name, then subfolders, then the file name; each method strips the folder prefix and
 * splits the rest on both slash kinds. The constructor resolves the job, the agent pool and the
 * metadata definition that stores each file's original name, and every catalog lookup filters on
 * that definition. Jobs are written as a serialized copy request plus a running-job request
 * scheduled at once, and WinForms dialogs supply metadata, versions or search selections. Each
 * method opens and disposes its own context, except the two enumerator methods, which close theirs
 * only when the caller disposes the returned enumerator.
 */
using BackupSolutionSharedLib;
using DataServiceNotificatorInterface;
using EmbededFileSystemHsmClient.MetaData.MetaDataForm;
using EmbededFileSystemHsmClient.Setting;
using BrinoDor;
using GALROVEL.Utility.Collections;
using GALROVEL.Utility.PInvoke;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Entity.Core.Objects;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using EntityKey = System.Data.Entity.Core.EntityKey;

namespace EmbededFileSystemHsmClient
{
    /// <summary>
    /// Besides building jobs, the class receives entity notifications through the onEntity
    /// callbacks and raises JobDone, PromptAdded and PromptDeleted to its subscribers.
    /// </summary>
    public class HsmHelper : BrinoDor.DataServiceNotificatorInterface
    {
        readonly string _jobName;
        readonly string _agentPoolName;
        /// <summary>
        /// Source of a fresh context for each call; no context is kept between calls, so entities
        /// passed in from outside must be attached before they are saved.
        /// </summary>
        private readonly ObjectContextProvider _objectContextProvider;

        readonly long _jobId;
        readonly long _agentPoolId;
        /// <summary>
        /// Id of the metadata definition named OriginalFileNameInAddress, read or created in the
        /// constructor; catalog queries find a file by the string value stored under this id.
        /// </summary>
        private readonly long _fileSystemEntryMetaDataId;


        /// <summary>
        /// True when some running-job request of this helper's job is in the pre-running or running
        /// state, checked with one Any query against the store.
        /// </summary>
        public bool CheckanyActivejobs()
        {
            using (var context = (BackupSolutionEntities)_objectContextProvider.GetObjectContext())
            {
                return context.FileSystemJob.Any(o => (o.JobId == this._jobId) && o.RunningJobRequest.Any(p=>p.Status==((int)JobExecutionStatus.JobPreRunning) || p.Status == ((int)JobExecutionStatus.JobRunning) )); 
            }
        }
        public bool CheckIfTapepoolExists(string tapePool)
        {
            using (var context = (BackupSolutionEntities)_objectContextProvider.GetObjectContext())
            {
                return context.TapePool.Any(o => o.TapePoolName == tapePool);
            }
        }
        /// <summary>
        /// Looks for the newest catalog copy of a file whose create and change times match the
        /// given ones exactly; true means such a copy exists and is returned in fileSystemEntry.
        /// </summary>
        public bool CheckIfFileIsOffline(string path, DateTime change, DateTime create, out FileSystemEntry fileSystemEntry)
        {
            fileSystemEntry = null;
            // The prefix test ignores case, and Remove then drops exactly as many characters as
            // the configured folder has, so the rest starts at the separator before the pool name.
            if (path.ToLower().StartsWith(Setting.Setting.Settings.FilteredDirectory.ToLower()))
            {
                path = path.Remove(0, Setting.Setting.Settings.FilteredDirectory.Length);
                // Empty pieces are dropped, so leading, trailing and doubled separators do not
                // matter; with folder C:\Hsm, C:\Hsm\Pool1\docs\x\a.txt gives [Pool1, docs, x,
                // a.txt].
                var s = path.Split(new[] { @"\", "/" }, StringSplitOptions.RemoveEmptyEntries);
                // At least a pool name and a file name are needed; a path naming only the pool
                // falls through to false.
                if (s.Length > 1)
                {
                    var fileName = s.Last();
                    
                    using (var context = (BackupSolutionEntities)_objectContextProvider.GetObjectContext())
                    {


                        try
                        {
                            var tapePoolName = s[0];
                            // Folders between pool and file, wrapped in slashes: [Pool1, docs, x,
                            // a.txt] gives /docs/x/, and [Pool1, a.txt] gives just /.
                            var linage2 = s.Length == 2 ? "/" :
                                '/' + string.Join("/", s.Skip(1).Take(s.Length - 2)) + '/';
                              // The Includes load the entry's metadata links, definitions and
                              // values with it, so callers can read them after this context is
                              // disposed; the filter takes entries whose IsDirectoryOrFile is
                              // false, in the same folder, with both times equal, the
                              // original-name value equal to the file name and a tape in the named
                              // pool, newest BackupTime first.
                              fileSystemEntry = context.FileSystemEntry.Include("FileSystemEntry_FileSystemEntryMetaData").Include("FileSystemEntry_FileSystemEntryMetaData.FileSystemEntryMetaData").Include("FileSystemEntry_FileSystemEntryMetaData.FileSystemEntryMetadataValue").Where(o =>
                            !o.IsDirectoryOrFile &&
                                o.Linage2 == linage2
                                 && o.CreateTime == create &&
                                 o.ChangeTime == change
                                && o.FileSystemEntry_FileSystemEntryMetaData.Any(data => data.FileSystemEntryMetaDataId == _fileSystemEntryMetaDataId && data.FileSystemEntryMetadataValue.Any(m => m.MetaDataStringValue == fileName))
                                 && o.Tape.Tape_TapePool.Any(p => p.TapePool.TapePoolName == tapePoolName)).OrderByDescending(o=>o.BackupTime).FirstOrDefault();
                           
                            if (fileSystemEntry != null)
                                return true;
                            else
                                return false;
                        }
                        catch (Exception)
                        {
                            return false;
                        }
                        
                    }
                }
            }
            return false;
        }

       
        /// <summary>
        /// Metadata choices remembered per address prefix entered in the metadata dialog, so later
        /// backups under that prefix reuse them without asking again; kept only for the life of
        /// this object.
        /// </summary>
        readonly Dictionary<string, List<MetaDataEntry>> _filters=new Dictionary<string, List<MetaDataEntry>>();
        /// <summary>
        /// Fails through Single when the job or agent pool name matches no row or more than one, so
        /// an object is only built for names that exist exactly once.
        /// </summary>
        public HsmHelper(string jobName, string agentPoolName, ObjectContextProvider objectContextProvider)
        {
            _jobName = jobName;
            _agentPoolName = agentPoolName;
            _objectContextProvider = objectContextProvider;
            using (var context = (BackupSolutionEntities)_objectContextProvider.GetObjectContext())
            {
                    _jobId = context.Job.Single(o => o.JobName == _jobName).JobId;
                    _agentPoolId = context.AgentPool.Single(o => o.AgentPoolName == _agentPoolName).AgentPoolId;
                // The original-name definition is created on first use; SaveChanges runs before
                // its id is read, because the store assigns the id on insert.
                var fileSystemEntryMetaData = context.FileSystemEntryMetaData.SingleOrDefault(o=>o.MetaDataName=="OriginalFileNameInAddress");
                if (fileSystemEntryMetaData != null) _fileSystemEntryMetaDataId = fileSystemEntryMetaData.FileSystemMetaDataId;
                else
                {
                    fileSystemEntryMetaData = new FileSystemEntryMetaData()
                        {
                            MetaDataName = "OriginalFileNameInAddress",
                            MetaDataType = 1,
                            MetadataGroup = null,
                        };
                    context.FileSystemEntryMetaData.AddObject(fileSystemEntryMetaData);
                    context.SaveChanges();
                    _fileSystemEntryMetaDataId = fileSystemEntryMetaData.FileSystemMetaDataId;
                }
            }
        }
        /// <summary>
        /// Builds a backup job that copies the file from the agent share to tape, with metadata
        /// from the Default group, from a remembered filter or from the metadata dialog, plus the
        /// original file name.
        /// </summary>
        public void MakebackupJob(JobUnit jobUnit)
        {
            
            if (jobUnit.FileAddress.ToLower().StartsWith(Setting.Setting.Settings.FilteredDirectory.ToLower()))
            {
                var format = jobUnit.FileAddress;
                var fileName = format.Remove(0, Setting.Setting.Settings.FilteredDirectory.Length);
                var s = fileName.Split(new[] { @"\", "/" }, StringSplitOptions.RemoveEmptyEntries);

                // Duplicates are checked by job name before anything else, so a second backup of
                // the same address throws even while the first job is still queued.
                if (JobExists(jobUnit.FileAddress, JobType.Backup))
                    throw new Exception("Job already exists for file:\"" + jobUnit.FileAddress + "\"");

                if (s.Length > 1)
                {
                    var originalFileName = s.Last();
                    // Unlike the other methods, this keeps the file name and has no leading slash:
                    // [Pool1, docs, x, a.txt] gives docs/x/a.txt, used as the tape target below.
                    var linage2 = string.Join("/", s.Skip(1));

                    using (var context = (BackupSolutionEntities)_objectContextProvider.GetObjectContext())
                    {
                        var MetaDatas = new List<MetaDataEntry>();
                        // One entry per metadata name of the Default group; a second definition
                        // with the same name only sets the group of the existing entry again
                        // instead of adding a row.
                        foreach (var myClass in context.FileSystemEntryMetaData.Where(o => o.MetadataGroup == "Default"))
                        {
                            if (!MetaDatas.Any(o => o.MetaDataName == myClass.MetaDataName))
                                MetaDatas.Add(new MetaDataEntry()
                                 {
                                     MetaDataName = myClass.MetaDataName,
                                     GroupName = myClass.MetadataGroup
                                 });
                            else
                            {
                                MetaDatas.Single(o => o.MetaDataName == myClass.MetaDataName).GroupName = myClass.MetadataGroup;
                            }
                           
                        }
                        if (Setting.Setting.Settings.AskMetaDataForBackupOrNot)
                        {
                            // The first key that is a case-sensitive prefix of the address is
                            // used; if two remembered prefixes both match, SingleOrDefault throws.
                            var filter = _filters.Keys.SingleOrDefault(s1 => jobUnit.FileAddress.StartsWith(s1));
                            if (filter != null)
                            {
                                // ToList gives a new list, so adding the original-name entry
                                // further down does not grow the remembered list.
                                MetaDatas = _filters[filter].ToList();
                            }
                            else
                            {
                                var metaDataForm = new MetaDataForm(MetaDatas,_objectContextProvider);

                                metaDataForm.Text = "MetaData : " + jobUnit.FileAddress;
                                metaDataForm.StartPosition = FormStartPosition.CenterParent;
                                // On OK the list, as it stands after the dialog, is remembered
                                // under the filter the user typed, if any; on any other result all
                                // metadata is dropped and only the original name is sent.
                                if (metaDataForm.ShowDialog() == DialogResult.OK)
                                {
                                    if(!string.IsNullOrEmpty(metaDataForm.Filter) )
                                        _filters.Add(metaDataForm.Filter, MetaDatas.ToList());
                                }
                                else
                                {
                                    MetaDatas.Clear();
                                }
                            }
                           
                        }
                        var tapePoolName = s[0];
                        // The pool must already exist; otherwise no job is written and the
                        // exception after this block is thrown.
                        var tapePool = context.TapePool.SingleOrDefault(o => o.TapePoolName == tapePoolName);
                        if (tapePool != null)
                        {
                            var tapePoolId = tapePool.TapePoolId;
                            

                            var fileSystemJob = new FileSystemJob();
                            // The name is backup: plus the relative path, e.g.
                            // backup:Pool1\docs\x\a.txt; JobExists searches for exactly this form.
                            fileSystemJob.FileSystemJobName = "backup:" + fileName.TrimStart('\\', '/');
                            fileSystemJob.JobId = _jobId;
                            fileSystemJob.JobTargetedTapePoolId = tapePoolId;
                            fileSystemJob.JobTargetedAgentPoolId = _agentPoolId;

                            var fileSystemRequest = new BackupSolutionSharedLib.FileSystemRequest();
                            fileSystemJob.JobCreationDate=DateTime.Now;
                            fileSystemJob.DeleteOnComplete = true;
                            fileSystemJob.Completable = true;
                            fileSystemRequest.Item = new BackupSolutionSharedLib.FileSystemRequestCopy();
                           var fileSystemRequestCopy= ((BackupSolutionSharedLib.FileSystemRequestCopy)fileSystemRequest.Item);
                            fileSystemRequestCopy.CopyItem.Add(new BackupSolutionSharedLib.CopyItem());
                            fileSystemRequestCopy.CopyItem[0].IsIncludeMetaData = true;

                            // Every backup records the file name as it was in the watched folder,
                            // which is the value the offline check, restore and search queries
                            // match on.
                            MetaDatas.Add(new MetaDataEntry()
                                {
                                    MetaDataName = "OriginalFileNameInAddress",
                                    GroupName = null,
                                    FileSystemEntryMetadataValue =new BindingList<MetaDataEntryValue>() {new MetaDataEntryValue(){MetaDataStringValue = originalFileName}}
                                });
                            // One request item per value: an entry with values v1 and v2 gives two
                            // name/value pairs, and entries without values add nothing.
                            fileSystemRequestCopy.CopyItem[0].MetaData =
                                MetaDatas.Where(o=>o.FileSystemEntryMetadataValue.Count!=0).
                                SelectMany(o=>o.FileSystemEntryMetadataValue,
                                (o, p) =>
                                new BackupSolutionSharedLib.FileSystemRequestCopyMetaData()
                                    {
                                        MetaDataName = o.MetaDataName, MetaDataValue = p.MetaDataStringValue
                                    }).ToArray();
                            
                            fileSystemRequestCopy.CopyItem[0].from = "sharing://" + Setting.Setting.Settings.AgentResourceName+"/" + fileName.TrimStart('\\', '/').Replace('\\','/');
                            fileSystemRequestCopy.CopyItem[0].to= new []{"tape://"+linage2};

                            fileSystemRequestCopy.ExistanceAction = ExistanceActionEnum.ForceBackup;
                            fileSystemRequestCopy.MetaDataLevel = -1;

                            var output = new StringBuilder();
                            // The request is stored as serialized text in JobRequest, so whatever
                            // runs the job reads it from the job row.
                            FileSystemRequest.serialize(new StringWriter(output), fileSystemRequest);
                            fileSystemJob.JobRequest = output.ToString();
                            context.FileSystemJob.AddObject(fileSystemJob);
                            // The job row is saved first; the second save then adds a running-job
                            // request linked to it and scheduled for the current time.
                            context.SaveChanges();


                            var runningJobRequest = new RunningJobRequest();
                            runningJobRequest.ScheduledIn = DateTime.Now;
                            runningJobRequest.FileSystemJob = fileSystemJob;
                            context.RunningJobRequest.AddObject(runningJobRequest);
                            context.SaveChanges();
                            return;
                        }
                        // Reached only when the tape pool was not found; note the message has no
                        // space before Not.
                        throw new Exception("tape pool " + tapePoolName + "Not Exists for file:\"" + jobUnit.FileAddress + "\"");
                    }
                }
                // The address names only a pool, or nothing after the folder, so there is no file
                // to back up.
                throw new Exception("cannot make job here for file:\"" + jobUnit.FileAddress + "\"");
            }
            throw new Exception("Not In Filtered Area");
        }

        /// <summary>
        /// Builds a restore job that copies one tape version back to the share; the version comes
        /// from RealAddress, from a version dialog or, by setting, is simply the newest backup.
        /// </summary>
        public void MakeRestoreJob(JobUnit jobUnit)
        {
            if (jobUnit.FileAddress.ToLower().StartsWith(Setting.Setting.Settings.FilteredDirectory.ToLower()))
            {
                var format = jobUnit.FileAddress;
                var fileName = format.Remove(0, Setting.Setting.Settings.FilteredDirectory.Length);
                var s = fileName.Split(new[] { @"\", "/" }, StringSplitOptions.RemoveEmptyEntries);

             

                if (s.Length > 1)
                {
                    var originalFileName = s.Last();
                    // Same folder form as in the offline check: [Pool1, docs, x, a.txt] gives
                    // /docs/x/.
                    string linage2 = s.Length == 2 ? "/" :
                        '/' + string.Join("/", s.Skip(1).Take(s.Length - 2)) + '/';
                // A restore is refused when either a backup or a restore job already exists for
                // the same address.
                if (JobExists(jobUnit.FileAddress, JobType.Restore))
                    throw new Exception("Job already exists for file:\"" + jobUnit.FileAddress + "\"");
                using (var context = (BackupSolutionEntities)_objectContextProvider.GetObjectContext())
                {
                    var tapePoolName = s[0];
                    // Single throws when the pool name is unknown, before any dialog is shown.
                    var tapePoolId = context.TapePool.Single(o => o.TapePoolName == tapePoolName).TapePoolId;
                    
                    RestoreModel selectedEntry=null;
                    // Search passes the exact tape address here, so no catalog lookup or dialog is
                    // needed.
                    if (jobUnit.RealAddress != null)
                    {
                        selectedEntry = new RestoreModel()
                            {
                                Address = jobUnit.RealAddress
                            };
                    }
                    else
                    {
                        
                        var restoreXtraForm = new RestoreXtraForm();
                        restoreXtraForm.StartPosition=FormStartPosition.CenterParent;
                        // The version list, oldest first, is queried and filled into the form even
                        // when the setting below means the form is never shown.
                        restoreXtraForm.RestoreModels =
                            context.FileSystemEntry.Where(o =>o.Tape.Tape_TapePool.Any(tapePool => tapePool.TapePoolId == tapePoolId)&& o.Linage2 == linage2&&
                o.FileSystemEntry_FileSystemEntryMetaData.Any(k => k.FileSystemEntryMetaDataId == _fileSystemEntryMetaDataId && k.FileSystemEntryMetadataValue.Any(m => m.MetaDataStringValue == originalFileName))).OrderBy(o => o.BackupTime).Select(
                                o => new RestoreModel()
                                {
                                    Address = "tape://" + o.Tape.TapeName + o.Linage2 + o.FileSystemEntryName,
                                   
                                    BackupTime = o.BackupTime,
                                    AccessTime = o.AccessTime,
                                    ChangeTime = o.ChangeTime,
                                    CreateTime = o.CreateTime,
                                }).ToList();
                        if (Setting.Setting.Settings.AskVersionForRestoreOrRestoreLast)
                        {
                            if (restoreXtraForm.ShowDialog() != DialogResult.OK)
                                throw new Exception("job canceled for file:\"" + jobUnit.FileAddress + "\"");
                            // Yields null when nothing is selected, which ends in the no-version
                            // exception; SingleOrDefault throws if more than one is selected.
                            selectedEntry =restoreXtraForm.SelectedRestoreModels.SingleOrDefault();
                            
                        }
                        else
                        {
                            // Without the dialog the newest backup wins; FirstOrDefault returns
                            // null when the file has no catalog entry.
                            selectedEntry = context.FileSystemEntry.Where(o =>o.Tape.Tape_TapePool.Any(tapePool => tapePool.TapePoolId == tapePoolId)&& o.Linage2 == linage2&&
                o.FileSystemEntry_FileSystemEntryMetaData.Any(k => k.FileSystemEntryMetaDataId == _fileSystemEntryMetaDataId && k.FileSystemEntryMetadataValue.Any(m => m.MetaDataStringValue == originalFileName))).OrderByDescending(o => o.BackupTime).Select(
                                o => new RestoreModel()
                                {
                                    Address = "tape://" + o.Tape.TapeName + o.Linage2 + o.FileSystemEntryName,
                                    BackupTime = o.BackupTime,
                                    AccessTime = o.AccessTime,
                                    ChangeTime = o.ChangeTime,
                                    CreateTime = o.CreateTime,

                                }).FirstOrDefault();
                        }
                    }
                    // Rows are written only when a version was found or given; the save order
                    // matches the backup path.
                    if (selectedEntry != null)
                    {
                        var fileSystemJob = new FileSystemJob();
                        fileSystemJob.FileSystemJobName = "restore:"+fileName.TrimStart('\\', '/');
                        fileSystemJob.JobId = _jobId;
                        
                        fileSystemJob.JobTargetedAgentPoolId = _agentPoolId;

                        var fileSystemRequest = new BackupSolutionSharedLib.FileSystemRequest();
                        fileSystemJob.JobCreationDate = DateTime.Now;
                        fileSystemJob.DeleteOnComplete = true;
                        fileSystemJob.Completable = true;
                        fileSystemRequest.Item = new BackupSolutionSharedLib.FileSystemRequestCopy();
                        var fileSystemRequestCopy = ((BackupSolutionSharedLib.FileSystemRequestCopy)fileSystemRequest.Item);
                        fileSystemRequestCopy.CopyItem.Add(new BackupSolutionSharedLib.CopyItem());
                        // Restores carry no metadata; the target is the file's place on the agent
                        // share, built the same way as the backup source.
                        fileSystemRequestCopy.CopyItem[0].IsIncludeMetaData = false;
                        fileSystemRequestCopy.CopyItem[0].MetaData =null;
                        fileSystemRequestCopy.CopyItem[0].from = selectedEntry.Address;
                        fileSystemRequestCopy.CopyItem[0].to = new[] { "sharing://" + Setting.Setting.Settings.AgentResourceName+"/"+ fileName.TrimStart('\\', '/').Replace('\\', '/') };

                        fileSystemRequestCopy.ExistanceAction = ExistanceActionEnum.ForceRestoreNotOnHsm;
                        fileSystemRequestCopy.MetaDataLevel = -1;

                        var output = new StringBuilder();
                        FileSystemRequest.serialize(new StringWriter(output), fileSystemRequest);
                        fileSystemJob.JobRequest = output.ToString();
                        context.FileSystemJob.AddObject(fileSystemJob);
                        context.SaveChanges();


                        var runningJobRequest = new RunningJobRequest();
                        runningJobRequest.ScheduledIn = DateTime.Now;
                        runningJobRequest.FileSystemJob = fileSystemJob;
                        context.RunningJobRequest.AddObject(runningJobRequest);
                        context.SaveChanges();
                        return;
                    }
                    throw new Exception("there isnt any version (selected) for restore for file:\"" + jobUnit.FileAddress + "\"");
                }
            }
                // The address has fewer than two parts after the folder, so it names no file.
                throw new Exception("cannot make job here");
            }
            throw new Exception("Not In Filtered Area");
        }

        /// <summary>
        /// Lets the user search catalog copies under a pool or subfolder, filter and pick results,
        /// then restores or flushes each picked item; it always returns null or throws.
        /// </summary>
        public IEnumerator<SearchModel> Search(string path)
        {
            if (path.ToLower().StartsWith(Setting.Setting.Settings.FilteredDirectory.ToLower()))
            {
                path = path.Remove(0, Setting.Setting.Settings.FilteredDirectory.Length);
                var s = path.Split(new[] { @"\", "/" }, StringSplitOptions.RemoveEmptyEntries);
                // Unlike the other methods, a path with only a pool name is accepted here, but one
                // naming nothing after the folder throws.
                if(s.Length==0)
                    throw new Exception( "tape pool should be specified");
                var fileName = s.Last();
                // Here every part after the pool counts as a folder: [Pool1, docs] gives /docs/,
                // and StartsWith below also takes entries in deeper folders.
                var linage2 = s.Length == 1 ? "/" :
                    '/' + string.Join("/", s.Skip(1).Take(s.Length - 1)) + '/';
                
                using (var context = (BackupSolutionEntities)_objectContextProvider.GetObjectContext())
                {
                    var tapePoolName = s[0];
                    long tapePoolId = context.TapePool.Single(o => o.TapePoolName == tapePoolName).TapePoolId;
                    // The watched folder is kept as written (no '\' turned into '/') and joined
                    // with the platform's separator, so the address passes the folder prefix test
                    // of MakeRestoreJob and Flush.
                    var trimEnd = Setting.Setting.Settings.FilteredDirectory.TrimEnd('\\', '/') + Path.DirectorySeparatorChar;

                    var fileSystemEntry =
                        context.FileSystemEntry
                        .Where(
                        o =>
                            o.Tape.Tape_TapePool.Any(tapePool => tapePool.TapePoolId == tapePoolId) &&
                            o.Linage2.StartsWith(linage2) &&
                            o.FileSystemEntry_FileSystemEntryMetaData.Any(k =>
                                k.FileSystemEntryMetaDataId == _fileSystemEntryMetaDataId &&
                                k.FileSystemEntryMetadataValue.Any(m => !string.IsNullOrEmpty(m.MetaDataStringValue))));

                    // One result per value of every metadata row of each entry; each result also
                    // carries that entry's first original-name value, used to rebuild its address
                    // in the watched folder.
                    var searchModels =fileSystemEntry.SelectMany( entry =>entry.FileSystemEntry_FileSystemEntryMetaData,
                            (o, data) => new { o, data, MetaDataStringValue = o.FileSystemEntry_FileSystemEntryMetaData.FirstOrDefault(p=>p.FileSystemEntryMetaDataId==_fileSystemEntryMetaDataId).FileSystemEntryMetadataValue.FirstOrDefault().MetaDataStringValue})
                               .SelectMany(arg =>
                        arg.data.FileSystemEntryMetadataValue,
                        (arg, value) =>
                            new SearchModel()
                            {
                                MetaDataName=arg.data.FileSystemEntryMetaData.MetaDataName,

                                MetaDataValue =
                              value.MetaDataStringValue,

                                TapeAddress = "tape://" + arg.o.Tape.TapeName + arg.o.Linage2 + arg.o.FileSystemEntryName,
                                BackupTime =arg.o.BackupTime,
                                AccessTime = arg.o.AccessTime,
                                ChangeTime = arg.o.ChangeTime,
                                CreateTime =arg.o.CreateTime,
                                StorageAddress =
                                    trimEnd + tapePoolName + arg.o.Linage2 +
                                    arg.MetaDataStringValue
                            })
                               .OrderByDescending(o => o.ChangeTime);


                    // The query stays unexecuted until the filter form reads it; only after OK is
                    // the filtered query shown in the search form.
                    var filterForm = new FilterXtraForm<SearchModel>();
                    
                    filterForm.StartPosition=FormStartPosition.CenterParent;
                    filterForm.SourceControl = searchModels;
                    filterForm.ShowDialog();
                    if (filterForm.DialogResult == DialogResult.OK)
                    {
                        var searchForm = new SearchXtraForm();
                        searchForm.DataSource = filterForm.GetFilteredQueriable();
                        searchForm.StartPosition = FormStartPosition.CenterParent;
                        if (searchForm.ShowDialog() == DialogResult.OK)
                        {
                            var selectedItems = searchForm.SelectedItems;
                            // Failures of single items are collected so the other picked items
                            // still run; all messages are thrown together as one exception at the
                            // end.
                            string sbException="";
                            foreach (var searchModel in selectedItems)
                            {
                               if (searchModel.Restore)
                                {
                                    try
                                    {
                                        // StorageAddress looks like C:\Hsm\Pool1/docs/x/a.txt; the
                                        // split in MakeRestoreJob takes both slash kinds, so it
                                        // parses to the same parts as a typed path.
                                        MakeRestoreJob(new JobUnit()
                                            {
                                                JobType
                                                    =JobType.Restore,
                                                FileAddress = searchModel.StorageAddress,
                                                RealAddress = searchModel.TapeAddress
                                            });
                                    }
                                    catch (Exception exception)
                                    {
                                        sbException +=exception.Message+"\r\n";
                                    }

                                 
                                }
                                else if (searchModel.Flush)
                                {
                                    try
                                    {
                                        Flush(searchModel.StorageAddress);
                                    }
                                    catch (Exception ex)
                                    {
                                        sbException += ex.Message + "\r\n";
                                    }
                                }
                            }
                            if(sbException!="")
                                throw new Exception(sbException);
                        }
                    }
                    
                }
            }
            else
            throw new Exception( "Not In Filtered Area");
            // Reached after a completed search or a cancelled dialog alike; callers get no
            // enumerator from this method.
            return null;
        }

        /// <summary>
        /// Looks for an existing job of this helper's job id by its name, so it matches only
        /// addresses written with the same case and separators as when the job was made.
        /// </summary>
        public bool JobExists(string fileName, JobType jobType)
        {
            if (fileName.ToLower().StartsWith(Setting.Setting.Settings.FilteredDirectory.ToLower()))
            {
                fileName = fileName.Remove(0, Setting.Setting.Settings.FilteredDirectory.Length);
                var s = fileName.Split(new[] { @"\", "/" }, StringSplitOptions.RemoveEmptyEntries);

                if (s.Length > 1)
                {
                    if (JobType.Restore == jobType)
                    {
                        using (var context = (BackupSolutionEntities) this._objectContextProvider.GetObjectContext())
                        {
                            // s1 is the relative path without leading separators, e.g.
                            // Pool1\docs\x\a.txt, matching the names MakebackupJob and
                            // MakeRestoreJob write.
                            var s1 = fileName.TrimStart('\\', '/');
                            return context.FileSystemJob.Any(p => p.JobId == _jobId && (p.FileSystemJobName == "backup:" + s1 || p.FileSystemJobName == "restore:" + s1));
                        }
                    }

                    else if (JobType.Backup == jobType)
                    {
                        using (var context = (BackupSolutionEntities)this._objectContextProvider.GetObjectContext())
                        {
                            var s1 = fileName.TrimStart('\\', '/');
                            return context.FileSystemJob.Any(p => p.JobId == _jobId && p.FileSystemJobName == "backup:"+s1);
                        }
                    }
                    else throw new NotSupportedException();

                }
            }
            // Addresses outside the watched folder, or with no file part, count as having no job.
            return false;
        }
        public event EventHandler<FIleAddressEventArgs> JobDone;
        /// <summary>
        /// The handler is copied to a local first, so an unsubscribe between the null check and the
        /// call cannot cause a null call; the same pattern is used for the prompt events.
        /// </summary>
        public void OnJobDone(FIleAddressEventArgs e) { var handler = this.JobDone; if (handler != null) handler(this, e); }
        public void onEntityAdded(KeyValuePair<string, object>[] key, string typeOfValue, string userUniqueIdentifier)
        {
            if (typeOfValue == "Prompt")
            {
                using (var context = (BackupSolutionEntities)this._objectContextProvider.GetObjectContext())
                {
                    // The key pairs are copied into an EntityKey on the Prompt set of the default
                    // container, and the added row is loaded by that key.
                    var prompt = (Prompt)context.GetObjectByKey(new EntityKey(context.DefaultContainerName + "." + typeOfValue, key.Select(pair => new KeyValuePair<string, object>(pair.Key, pair.Value))));
                    OnPromptAdded(new PromptEventArgs() { Prompt = prompt, PromptId = prompt.PromptId });
                }
            }
        }

        public void onEntityDeleted(KeyValuePair<string, object>[] key, string typeOfValue, string userUniqueIdentifier)
        {
            if (typeOfValue == "Prompt")
            {
                using (var context = (BackupSolutionEntities)this._objectContextProvider.GetObjectContext())
                {
                    // A deleted row cannot be loaded, so a Prompt is built by reflection from the
                    // context's namespace and only its key properties are set from the pairs
                    // before PromptDeleted is raised.
                    var type1 = context.GetType().Assembly.GetType(context.GetType().Namespace + "." + typeOfValue);
                    var prompt = (Prompt)type1.GetConstructor(Type.EmptyTypes).Invoke(new object[0]);
                    foreach (var pair in key)
                    {
                        type1.GetProperty(pair.Key).SetValue(prompt, pair.Value, null);
                    }
                    OnPromptDeleted(new PromptEventArgs() { Prompt = prompt, PromptId = prompt.PromptId });
                }
            }
        }

        /// <summary>
        /// Changes and materialization are part of the notification contract but need no action
        /// here.
        /// </summary>
        public void onEntityChanged(KeyValuePair<string, object>[] key, string typeOfValue, string userUniqueIdentifier)
        {
        }

        public void onEntityMaterialized(KeyValuePair<string, object>[] key, string typeOfValue, string userUniqueIdentifier)
        {
        }

        /// <summary>
        /// Empties a local file whose current times match a catalog copy, keeping the file but not
        /// its content.
        /// </summary>
        public void Flush(string s)
        {
            FileSystemEntry fileSystemEntry;
            // The file's last-write and creation times must equal the catalog entry's change and
            // create times for the file to count as backed up.
            if (CheckIfFileIsOffline(s, File.GetLastWriteTime(s), File.GetCreationTime(s), out fileSystemEntry) &&
                s.Length!=0)
            {
                // Truncate cuts the file to zero length; the catalog times are then written back
                // in UTC, so the file still matches its entry on a later offline check.
                var fileStream = new FileStream(s, FileMode.Truncate);
                FileOp.SetFileTime(fileStream.SafeFileHandle, fileSystemEntry.CreateTime.ToUniversalTime(),
                                   fileSystemEntry.AccessTime.ToUniversalTime(), fileSystemEntry.ChangeTime.ToUniversalTime());
                fileStream.Close();
            }
        }

        /// <summary>
        /// Lists every catalog file as a pool-relative address for importing, but only when the
        /// given path is the watched folder itself.
        /// </summary>
        public IEnumerator<ImportResult> GetImportList(string filePath)
        {
            if (filePath.ToLower().StartsWith(Setting.Setting.Settings.FilteredDirectory.ToLower()))
            {
                var format = filePath;
                var fileName = format.Remove(0, Setting.Setting.Settings.FilteredDirectory.Length);
                var s = fileName.Split(new[] { @"\", "/" }, StringSplitOptions.RemoveEmptyEntries);
                if (s.Length == 0)
                {
                    // This context is not in a using block, because the query runs lazily; it is
                    // disposed when the returned proxy raises Disposed, so callers must dispose
                    // the enumerator.
                    var ocex = (BackupSolutionEntities)_objectContextProvider.GetObjectContext();

                        // An entry on a tape in two pools gives two results, one per pool name,
                        // each addressed as pool plus Linage2 plus original name, e.g.
                        // Pool1/docs/x/a.txt.
                        var query = ocex.FileSystemEntry.Where(o => o.Tape.Tape_TapePool.Any() && !o.IsDirectoryOrFile).
                       SelectMany(o => o.Tape.Tape_TapePool.Select(p => p.TapePool.TapePoolName),
                             (entry, s1) => new { entry, s1 })
                       .Select(entry => new ImportResult
                       {
                           Address = entry.s1 + entry.entry.Linage2 + entry.entry.FileSystemEntry_FileSystemEntryMetaData.FirstOrDefault(m => m.FileSystemEntryMetaDataId == _fileSystemEntryMetaDataId).FileSystemEntryMetadataValue.FirstOrDefault().MetaDataStringValue,
                           FileSystemEntry = entry.entry
                       });
                        var disposableEnumerable = new DisposableEnumeratorProxy<ImportResult>(query.GetEnumerator());

                        disposableEnumerable.Disposed += (sender, args) => ocex.Dispose();
                        return disposableEnumerable;

                }
            }
            return null;
        }


        public event EventHandler<PromptEventArgs> PromptAdded;
        public void OnPromptAdded(PromptEventArgs e) { var handler = this.PromptAdded; if (handler != null) handler(this, e); }
        public event EventHandler<PromptEventArgs> PromptDeleted;
        public void OnPromptDeleted(PromptEventArgs e) { var handler = this.PromptDeleted; if (handler != null) handler(this, e); }
        /// <summary>
        /// Attaches the given Prompt and marks it Modified, so all its properties are written; any
        /// exception is caught and the caller gets no signal of it.
        /// </summary>
        public void SavePrompt(Prompt prompt)
        {
            try
            {
                using (var context = (BackupSolutionEntities)_objectContextProvider.GetObjectContext())
                {
                    context.Attach(prompt);
                    context.ObjectStateManager.ChangeObjectState(prompt, System.Data.Entity.EntityState.Modified);
                    context.SaveChanges();
                }
            }
            catch (Exception)
            {
            }
        }

    
        /// <summary>
        /// Sets AccessTime on the given entity itself and saves the whole entity as modified
        /// through a new context; the entity must not be tracked by another open context.
        /// </summary>
        internal void SetLastAccess(FileSystemEntry fileSystemEntry, DateTime dateTime)
        {
            fileSystemEntry.AccessTime = dateTime;
           using (var context = (BackupSolutionEntities)_objectContextProvider.GetObjectContext())
           {
                    context.Attach(fileSystemEntry);
                    context.ObjectStateManager.ChangeObjectState(fileSystemEntry, System.Data.Entity.EntityState.Modified);
                    context.SaveChanges();
           }
        }

        /// <summary>
        /// Returns the files stored directly in one folder of a pool as lowercased addresses with
        /// their create and change times, or null for paths outside the watched folder.
        /// </summary>
        internal HashSet<TapeFileVersion> GetFolderFiles( string filePath)
        {
            
            if (filePath.ToLower().StartsWith(Setting.Setting.Settings.FilteredDirectory.ToLower()))
            {
                var format = filePath;
                var fileName = format.Remove(0, Setting.Setting.Settings.FilteredDirectory.Length);
                var s = fileName.Split(new[] { @"\", "/" }, StringSplitOptions.RemoveEmptyEntries);
                if (s.Length >= 1)
                {
                   
                    using (var context = (BackupSolutionEntities)_objectContextProvider.GetObjectContext())
                    {
                        // Every part after the pool is a folder, and Linage2 must match exactly,
                        // so files in deeper folders are left out: [Pool1, docs] gives /docs/.
                        var linage2 = s.Length == 1 ? "/" : '/' + string.Join("/", s.Skip(1).Take(s.Length - 1)) + '/';
                        var tapepoolname = s[0];
                        var query =context.FileSystemEntry.Where(o =>  o.Tape.Tape_TapePool.Any(pool => pool.TapePool.TapePoolName==tapepoolname) && !o.IsDirectoryOrFile && o.Linage2==linage2).
                               SelectMany(o => o.Tape.Tape_TapePool.Select(p => p.TapePool.TapePoolName),
                                     (entry, s1) => new { entry, s1 })
                                .Select(o =>new TapeFileVersion
                               {
                                   Address = (o.s1 + o.entry.Linage2 +o.entry.FileSystemEntry_FileSystemEntryMetaData.FirstOrDefault(m => m.FileSystemEntryMetaDataId == _fileSystemEntryMetaDataId).FileSystemEntryMetadataValue.FirstOrDefault().MetaDataStringValue)
                                   .ToLower(),
                                   createtime = o.entry.CreateTime,
                                   changetime = o.entry.ChangeTime,
                               }

                                  );
                        // Distinct removes duplicates in the store query; the set is filled before
                        // the context is disposed, so it stays usable after return.
                        var q =new HashSet<TapeFileVersion>( query.Distinct());

                        return q;


                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Lists catalog files with their last access time, least recently accessed first, only for
        /// the watched folder itself; the context lives until the returned enumerator is disposed.
        /// </summary>
        public IEnumerator<FlushResult> GetListOfFileOrderedBylastAccess(string filePath)
        {
            if (filePath.ToLower().StartsWith(Setting.Setting.Settings.FilteredDirectory.ToLower()))
            {
                var format = filePath;
                var fileName = format.Remove(0, Setting.Setting.Settings.FilteredDirectory.Length);
                var s = fileName.Split(new[] { @"\", "/" }, StringSplitOptions.RemoveEmptyEntries);
                if (s.Length == 0)
                {
                    var ocex = (BackupSolutionEntities)_objectContextProvider.GetObjectContext();


                    // Distinct works on address and access time together, so versions of one file
                    // with different access times stay separate rows.
                    var query = ocex.FileSystemEntry.Where(o => o.Tape.Tape_TapePool.Any() && !o.IsDirectoryOrFile).
                       SelectMany(o => o.Tape.Tape_TapePool.Select(p => p.TapePool.TapePoolName),
                             (entry, s1) => new { entry, s1 })
                       .Select(entry => new FlushResult
                       {
                           Address = entry.s1 + entry.entry.Linage2 + entry.entry.FileSystemEntry_FileSystemEntryMetaData.FirstOrDefault(m=>m.FileSystemEntryMetaDataId==_fileSystemEntryMetaDataId).FileSystemEntryMetadataValue.FirstOrDefault().MetaDataStringValue,
                         
                           LastAccess = entry.entry.AccessTime
                       }).Distinct().OrderBy(result=>result.LastAccess);

                    var disposableEnumerable = new DisposableEnumeratorProxy<FlushResult>(query.GetEnumerator());

                    disposableEnumerable.Disposed += (sender, args) => ocex.Dispose();
                    return disposableEnumerable;

                }
            }
            return null;
        }
    }
}
