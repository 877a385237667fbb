/*
 * Writes rows through the ArchiveDBEntities and RadioArchiveEntities models into fresh SQLite
 * databases and reads them back through a second context. The values therefore come from the file,
 * not from objects the first context still tracks. Each test builds only the database it needs,
 * and Databases removes it afterwards.
 */
using System;
using System.Linq;
using Xunit;

namespace LegacyFileSystems.Tests
{
    public class ModelTests
    {
        [Fact]
        public void ArchiveRowsAreStoredAndReadBack()
        {
            using (new Databases("ArchiveDB"))
            {
                using (var archive = new ArchiveDBEntities())
                {
                    archive.Tape_Media.AddObject(new Tape_Media { MediaID = "m1", Capacity = "100" });
                    archive.Tape_HeaderFile.AddObject(new Tape_HeaderFile { ID = "h1", Title = "News" });
                    // The row points at m1 and h1 by key, which the read-back uses to find the
                    // header; FirstBlock is stored as text while EndBlock is a number.
                    archive.Tape_FilesArchive.AddObject(new Tape_FilesArchive { FileID = "f1", MediaID = "m1", HeaderID = "h1", FirstBlock = "3", EndBlock = 5, DateTime = new DateTime(2020, 1, 2) });
                    archive.SaveChanges();
                }
                using (var archive = new ArchiveDBEntities())
                {
                    var file = archive.Tape_FilesArchive.Single(o => o.MediaID == "m1");
                    // The boxed values are compared with Equals, so each value read back must keep
                    // both the value and the type of the literal it is compared with.
                    Assert.Equal(new object[] { "f1", "3", 5, new DateTime(2020, 1, 2) }, new object[] { file.FileID, file.FirstBlock, file.EndBlock, file.DateTime });
                    Assert.Equal("News", archive.Tape_HeaderFile.Single(o => o.ID == file.HeaderID).Title);
                }
            }
        }

        [Fact]
        public void RadioArchiveRowsAreStoredAndReadBack()
        {
            using (new Databases("RadioArchive"))
            {
                // A fresh Guid picks out the row, so the lookup does not rely on the ID given.
                var uniqueId = Guid.NewGuid();
                using (var archive = new RadioArchiveEntities())
                {
                    archive.Archive.AddObject(new Archive { ID = 7, UniqueId = uniqueId, FileAsli = "a.wav", Mozoo = 2 });
                    archive.SaveChanges();
                }
                using (var archive = new RadioArchiveEntities())
                {
                    var row = archive.Archive.Single(o => o.UniqueId == uniqueId);
                    Assert.Equal(new object[] { 7, "a.wav", 2 }, new object[] { row.ID, row.FileAsli, row.Mozoo });
                }
            }
        }
    }
}
