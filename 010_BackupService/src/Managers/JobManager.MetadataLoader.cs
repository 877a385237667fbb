/*
 * Records a file-system entry's extended attributes in the backup database. Each attribute key is
 * split into an optional group and a name. A shared metadata definition is looked up or created
 * for that pair, then linked to the entry, and the attribute's first text value is attached to
 * that link. Only new definitions are saved here; the new links and values stay pending in the
 * context for the caller to save.
 */
using System;
using System.Linq;

using GALROVEL.Utility;

using BackupService.Data;

using BackupSolutionSharedLib;

using System.Data.Entity.Core.Objects;

using GALROVEL.FileSystem.Index;
using System.Xml.Serialization;
using System.Linq.Expressions;

namespace BackupService.Managers
{
    /// <summary>
    /// Class <c>JobManager</c> defines job manager instance
    /// </summary>
    public partial class JobManager : QueryManagerCacheAndNotification.DataChangesAwareInterface, System.IDisposable
    {
            #region metadataloader_with_database
        /// <summary>
        /// Does nothing when the attribute set or its xattr list is null; the entry and context
        /// must belong together so the new links can be tracked.
        /// </summary>
        private void metadataloader(FileSystemEntry fileSystemEntry, GALROVEL.FileSystem.Index.extendedattributes extendedattributes, BackupService.Data.BackupSolutionEntities backupSolutionEntities)
        {
            if(extendedattributes != null && extendedattributes.xattr != null)
            {

                foreach(extendedattributesXattr item in extendedattributes.xattr)
                {

                    // Empty pieces are dropped, so "exif_Make" gives group "exif" and name "Make",
                    // while "_Make" gives just the name "Make". "a_b_c" uses "a" and "b" and
                    // ignores "c". A key made only of underscores throws below.
                    string[] parts = item.key.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);

                    string metadataname = null, metadatagroup = null;
                    
                    if(parts.Length == 1)
                    {
                        metadataname = parts[0];
                    
                    }
                    else if(parts.Length > 1)
                    {
                        metadataname = parts[1];
                        metadatagroup = parts[0];
                    }
                    else
                    {
                        throw new Exception("invalid metadata");
                    }

                    // A key without a group matches only definitions whose group is null or empty.
                    FileSystemEntryMetaData metadata = backupSolutionEntities.FileSystemEntryMetaData.FirstOrDefault(kk => kk.MetaDataName == metadataname && (metadatagroup == null ? string.IsNullOrEmpty(kk.MetadataGroup) : kk.MetadataGroup == metadatagroup));

                    if(metadata == null)
                    {
                        metadata = new FileSystemEntryMetaData()
                        {
                            MetaDataType = 1,
                            MetaDataName = metadataname,
                            MetadataGroup = metadatagroup
                        };
                        backupSolutionEntities.FileSystemEntryMetaData.AddObject(metadata);
                        // Saved at once so that a later key with the same name and group finds
                        // this row through the database query above instead of adding a duplicate.
                        backupSolutionEntities.SaveChanges(SaveOptions.AcceptAllChangesAfterSave);
                    }

                    // Matched by object reference, which relies on the definition coming from this
                    // same context.
                    FileSystemEntry_FileSystemEntryMetaData concreteMetaData = fileSystemEntry.FileSystemEntry_FileSystemEntryMetaData.FirstOrDefault(o => o.FileSystemEntryMetaData == metadata);

                    if(concreteMetaData == null)
                    {

                        concreteMetaData = new FileSystemEntry_FileSystemEntryMetaData()
                        {
                             FileSystemEntryMetaData = metadata,
                             FileSystemEntry = fileSystemEntry
                        };

                        fileSystemEntry.FileSystemEntry_FileSystemEntryMetaData.Add(concreteMetaData);
                    }

                    if(item.value.Text != null)
                    {
                        // Only the first text entry is used. A value already on the link is
                        // skipped, and a different one is added beside the existing values rather
                        // than replacing them.
                        string value = item.value.Text.FirstOrDefault();

                        FileSystemEntryMetadataValue valueEntity = concreteMetaData.FileSystemEntryMetadataValue.FirstOrDefault(kk => kk.MetaDataStringValue == value);

                        if(valueEntity == null)
                        {

                            valueEntity = new FileSystemEntryMetadataValue()
                            {
                                MetaDataStringValue =item.value.Text.FirstOrDefault()
                            };

                            concreteMetaData.FileSystemEntryMetadataValue.Add(valueEntity);
                        }
                    }       
                }
            }
        }
        #endregion
    }
}
