/*
 * Round-trips FileSystemRequest objects through XML and checks that what is read back matches what
 * was built. ThroughJobRequest writes a request twice, once with a plain XmlSerializer and once
 * with FileSystemRequest.serialize. It fails if the two texts differ, then reads the XmlSerializer
 * text back with FileSystemRequest.deserialize. Each test builds one kind of request (copy,
 * format, enumeration), passes it through this helper and asserts on the fields of the returned
 * Item.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using BackupSolutionSharedLib;
using Xunit;

namespace BackupSolutionSharedLib.Tests
{
    /// <summary>Requests written the way the clients write them and read the way the server's JobManager reads them.</summary>
    public class FileSystemRequestTests
    {
        /// <summary>
        /// Because both writers must give the same text, a test catches a difference in either
        /// writing path before anything is read.
        /// </summary>
        private static FileSystemRequest ThroughJobRequest(FileSystemRequest request)
        {
            // Clients write with a plain XmlSerializer (009) or with serialize (007, 001, 019).
            var output = new StringBuilder();
            new XmlSerializer(typeof(FileSystemRequest)).Serialize(new StringWriter(output), request);
            var viaSerialize = new StringWriter();
            FileSystemRequest.serialize(viaSerialize, request);
            // The whole texts are compared as strings, so a difference in whitespace, namespaces
            // or the XML declaration fails here, not only a difference in values.
            Assert.Equal(output.ToString(), viaSerialize.ToString());
            // Only the XmlSerializer output is read back; after the equality check, reading the
            // other text would give the same result.
            return FileSystemRequest.deserialize(new StringReader(output.ToString()));
        }

        [Fact]
        public void CopyRequestWithMetaDataReachesTheServerUnchanged()
        {
            // As 009 drag and drop builds it: one fresh item filled in place, then a second one.
            var copy = new FileSystemRequestCopy();
            // The item is added default-constructed and its first destination is then set in
            // place. This only works if a new CopyItem already has a to array with at least one
            // slot; otherwise the next line throws.
            copy.CopyItem.Add(new CopyItem());
            copy.CopyItem[0].to[0] = "tape://T01/dir/f.txt";
            copy.CopyItem[0].from = "sharing://share/dir/f.txt";
            copy.CopyItem[0].IsIncludeMetaData = true;
            copy.CopyItem[0].MetaData = new[]
            {
                new FileSystemRequestCopyMetaData { MetaDataName = "Title", MetaDataValue = "News" },
                new FileSystemRequestCopyMetaData { MetaDataName = "OriginalFileNameInAddress", MetaDataValue = "f.txt" }
            };
            // The second item has an empty MetaData array, so an empty list also has to survive
            // the round trip next to a filled one.
            copy.CopyItem.Add(new CopyItem { from = "backup://A/R/T02/g", to = new[] { "ftp://site/g" }, MetaData = new FileSystemRequestCopyMetaData[0] });
            copy.ExistanceAction = ExistanceActionEnum.ForceBackup;
            // A negative level checks that the sign survives serialization.
            copy.MetaDataLevel = -1;

            object item = ThroughJobRequest(new FileSystemRequest { Item = copy }).Item;

            // 010 picks the job by the exact type of Item, then reads each item's first destination.
            Assert.Equal(typeof(FileSystemRequestCopy), item.GetType());
            var read = (FileSystemRequestCopy)item;
            Assert.Equal(ExistanceActionEnum.ForceBackup, read.ExistanceAction);
            Assert.Equal(-1, read.MetaDataLevel);
            Assert.Equal(new[] { "sharing://share/dir/f.txt", "backup://A/R/T02/g" }, read.CopyItem.Select(c => c.from));
            // Only the first destination of each item is compared, the one the reader takes.
            Assert.Equal(new[] { "tape://T01/dir/f.txt", "ftp://site/g" }, read.CopyItem.Select(c => c.to.First()));
            // The metadata was written through MetaDataName and MetaDataValue but is read through
            // Name and Value, so this holds only if both pairs give the same data.
            Assert.Equal(new[] { "Title=News", "OriginalFileNameInAddress=f.txt" },
                read.CopyItem[0].MetaData.Select(c => c.Name + "=" + c.Value));
            // The server maps Type and Mode by name onto HSMMetaData's enums.
            Assert.All(read.CopyItem[0].MetaData, c => Enum.Parse(typeof(HSMMetaData.MetaDataMetaDataItemType), c.Type.ToString(), true));
            // Type and Mode were never set, so these checks cover their default values.
            // Enum.Parse, ignoring case, throws on a name with no matching member, and that fails
            // Assert.All.
            Assert.All(read.CopyItem[0].MetaData, c => Enum.Parse(typeof(HSMMetaData.MetaDataMode), c.Mode.ToString(), true));
        }

        [Fact]
        public void FormatRequestCarriesItsInnerRequest()
        {
            var request = new FileSystemRequest
            {
                Item = new FileSystemRequestFormat
                {
                    newName = "backup://A/R/T01",
                    format = FormatEnum.TV,
                    Item = new FileSystemRequestMakeDirectory()
                }
            };

            // The format request nests a second request in its own Item; the cast fails if the
            // outer type changes on the way.
            var read = (FileSystemRequestFormat)ThroughJobRequest(request).Item;

            Assert.Equal("backup://A/R/T01", read.newName);
            Assert.Equal(FormatEnum.TV, read.format);
            // IsType requires the exact nested type, so the inner request must come back as the
            // same kind, not just some request.
            Assert.IsType<FileSystemRequestMakeDirectory>(read.Item);
        }

        [Fact]
        public void EnumerationKeepsOnlyTheFiltersGiven()
        {
            // DateTime equality compares ticks and ignores Kind, so the check below depends only
            // on the clock time surviving the round trip.
            var modifiedAfter = new DateTime(2020, 5, 6, 7, 8, 9);
            var request = new FileSystemRequest
            {
                Item = new FileSystemRequestEnumerateFileSystemEntries
                {
                    path = "tape://T01",
                    searchPattern = "*",
                    searchOption = "AllDirectories",
                    MetaDataLevel = 2,
                    selectByModifiedAfter = modifiedAfter,
                    selectByModifiedAfterSpecified = true,
                    selectByArchiveBit = false,
                    selectByArchiveBitSpecified = true
                }
            };

            // Filters that are set carry their Specified flag as true. The archive-bit value false
            // equals the default, so only that flag shows it was given.
            var read = (FileSystemRequestEnumerateFileSystemEntries)ThroughJobRequest(request).Item;

            // searchOption travels as a string; Enum.Parse throws on an unknown name, so this also
            // checks the text is a valid SearchOption name.
            Assert.Equal(SearchOption.AllDirectories, (SearchOption)Enum.Parse(typeof(SearchOption), read.searchOption));
            Assert.True(read.selectByModifiedAfterSpecified);
            Assert.Equal(modifiedAfter, read.selectByModifiedAfter);
            Assert.True(read.selectByArchiveBitSpecified);
            Assert.False(read.selectByArchiveBit);
            // Filters never set keep Specified false after reading, so the reader treats them as
            // not given.
            Assert.False(read.selectByNotAccessedFromSpecified);
            Assert.False(read.selectByCreateAfterSpecified);
        }
    }
}
