/*
 * Builds tool tip text for file system entries and jobs: an entry lists its metadata, a job shows
 * its request text, and any other object, null included, yields an empty string.
 */
using System.Linq;
using System.Text;

namespace HSMControlApplication
{
    public class ToolTipStringProvider : IToolTipStringProvider
    {
        public string GetToolTipString(object obj)
        {
            if (obj is FileSystemEntry)
            {
                FileSystemEntry fileSystemEntry = obj as FileSystemEntry;
                StringBuilder stringBuilder = new StringBuilder();
                // A metadata link can hold several values, and each value gets its own line that
                // repeats the metadata name, e.g. Author : A\r\nAuthor : B.
                foreach (var item in fileSystemEntry.FileSystemEntry_FileSystemEntryMetaData)
                {
                    foreach (FileSystemEntryMetadataValue value in item.FileSystemEntryMetadataValue)
                    {
                        stringBuilder.Append(item.FileSystemEntryMetaData.MetaDataName + " : " + value.MetaDataStringValue + "\r\n");
                    }
                }
                // The text keeps a line break after the last value, and an entry with no metadata
                // values gives an empty string.
                return stringBuilder.ToString();
            }
            else if (obj is FileSystemJob)
            {
                return (obj as FileSystemJob).JobRequest;
            }
            return string.Empty;
        }
    }
}
