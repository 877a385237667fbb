/*
 * Finds or creates the FileSystemEntry row for one dynamic catalog node (a name, a Parent chain,
 * sizes, times and extended attributes) and returns it. The method first resolves the node's
 * parent entry and tape, either below a given base entry or on the tape named by the node's
 * topmost ancestor. It then looks for an existing child with the same name under that parent. A
 * missing entry is added to the context, while an existing entry has its metadata links removed.
 * In both cases metadataloader then attaches the node's extended attributes.
 */
using System;
using System.Linq;
using BackupService.Data;
using GALROVEL.FileSystem.Index;
using System.Data.Entity.Core.Objects;

namespace BackupService.Managers
{
    public partial class JobManager : QueryManagerCacheAndNotification.DataChangesAwareInterface, IDisposable
    {



        private FileSystemEntry filesystementryMaking(FileSystemEntry fileSystemEntry, dynamic obj, BackupSolutionEntities backupSolutionEntities)
        {




            // Both stay null only when there is no base entry and obj.Parent is the tape itself,
            // so the entry is stored as a root with ParentId null.
            long? tapeId = null;
            FileSystemEntry parent = null;
            string name = obj.name;


            // A node without a parent hangs directly under the base entry, so a base entry is
            // required here.
            if ((obj.Parent == null))
            {
                if ((fileSystemEntry != null))
                {
                    tapeId = fileSystemEntry.TapeId;
                    parent = fileSystemEntry;
                }
                else
                {
                    throw new System.Exception("Impossible");
                }
            }
            else
            {

                if ((obj.Parent.Parent == null))
                {
                    if ((fileSystemEntry != null))
                    {

                        // Paths end in "/", so a base with Linage2 "/x/" and parent "a" gives
                        // "/x/a/", which is compared with each entry's Linage2 plus name plus "/".
                        // SingleOrDefault throws if two entries on the tape match.
                        string linage2 = (fileSystemEntry.Linage2 + obj.Parent.name + "/");
                        parent = backupSolutionEntities.FileSystemEntry.SingleOrDefault(entry => entry.TapeId == fileSystemEntry.TapeId && ((entry.Linage2 + entry.FileSystemEntryName) + "/") == linage2);

                        if (parent == null)
                        {
                            parent = DirectoryLoader1(fileSystemEntry, obj.Parent, backupSolutionEntities);
                        }
                           
                        tapeId = fileSystemEntry.TapeId;
                    }
                    else
                    {

                        // With no base entry, the parent's name is the tape name. Single throws
                        // unless exactly one tape has it.
                        string n = obj.Parent.name;
                        tapeId = backupSolutionEntities.Tape.Single(t => t.TapeName == n).TapeId;
                    }
                }
                else
                {
                    if ((fileSystemEntry != null))
                    {

                        dynamic objparentas = obj.Parent;


                        // With a base entry the whole chain goes into the path, so the ancestors
                        // c, b, T become "/T/b/c/", and a base Linage2 "/x/" then gives
                        // "/x/T/b/c/".
                        string linage2 = "/";
                        while ((objparentas != null))
                        {
                            linage2 = ("/" + objparentas.name + linage2);
                            objparentas = objparentas.Parent;
                        }
                        linage2 =  (fileSystemEntry.Linage2.TrimEnd('/') + linage2);
                        parent = backupSolutionEntities.FileSystemEntry.SingleOrDefault(entry => entry.TapeId == fileSystemEntry.TapeId && ((entry.Linage2 + entry.FileSystemEntryName) + "/") 
                                == linage2);
                    }
                    else
                    {

                        string linage2 = "/";
                        dynamic objparentas = obj.Parent;
                        // The loop stops before the topmost ancestor, because that name is the
                        // tape. For c, b, T the path is "/b/c/" and the tape is "T".
                        while ((objparentas.Parent != null))
                        {
                            linage2 = ("/" + objparentas.name + linage2);
                            objparentas = objparentas.Parent;
                        }
                        string n = objparentas.name;
                        tapeId = backupSolutionEntities.Tape.Single(t => t.TapeName == n).TapeId;

                        parent = backupSolutionEntities.FileSystemEntry.SingleOrDefault(entry => entry.TapeId == tapeId && ((entry.Linage2 + entry.FileSystemEntryName) + "/")
                                        == linage2);
                    }
                    if ((parent == null))
                    {

                        // When the lookup finds no parent directory, DirectoryLoader1 supplies
                        // one, and its TapeId is then used.
                        parent = this.DirectoryLoader1(fileSystemEntry, obj.Parent, backupSolutionEntities);
                    }
                       
                    tapeId = parent.TapeId;
                }
            }

            FileSystemEntry c = null;

            if ((parent == null))
            {
                // The parent may still be null here only in the root-on-tape case, which is
                // matched by a null ParentId.
                c = backupSolutionEntities.FileSystemEntry.SingleOrDefault(o => o.TapeId == tapeId && o.FileSystemEntryName == name && o.ParentId == null);
            }
            else
            {
                c = backupSolutionEntities.FileSystemEntry.SingleOrDefault(
                        o => o.TapeId == tapeId && o.FileSystemEntryName == name
                        && o.ParentId == parent.FileSystemEntryId);
            }

            if ((c == null))
            {
                c = new FileSystemEntry
                {
                    FileSystemEntry2 = parent,
                    FileSystemEntryName = obj.name,
                    IsDirectoryOrFile = (obj is directory),
                    Linage = "/",
                    Size = ((obj is directory) ? 0 : long.Parse(obj.length)),
                    BackupTime = DateTime.Parse(obj.backuptime).ToLocalTime(),
                    AccessTime = DateTime.Parse(obj.accesstime).ToLocalTime(),
                    ChangeTime = DateTime.Parse(obj.changetime).ToLocalTime(),
                    CreateTime = DateTime.Parse(obj.creationtime).ToLocalTime(),
                    TapeId = tapeId,
                };
                backupSolutionEntities.AddToFileSystemEntry(c);

                metadataloader(c, obj.extendedattributes, backupSolutionEntities);
            }
            else
            {


                {
                    // The navigation collection is copied into a list first, so deleting links
                    // does not change the collection while it is being iterated.
                    var entities1 = (from p1 in c.FileSystemEntry_FileSystemEntryMetaData select p1).ToArray().ToList();
                    foreach (FileSystemEntry_FileSystemEntryMetaData metadata in entities1)
                    {
                        (backupSolutionEntities as ObjectContext).DeleteObject(metadata);
                    }
                }

                // Metadata is rebuilt from the node each time, so a repeated load replaces the old
                // attributes instead of adding to them.
                metadataloader(c, obj.extendedattributes, backupSolutionEntities);
            }



            return c;
        }



    }
}
