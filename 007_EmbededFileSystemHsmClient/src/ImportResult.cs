/*
 * Holds a string address together with its FileSystemEntry in one object.
 */
namespace EmbededFileSystemHsmClient
{
    public class ImportResult
    {
        public string Address { get; set; }
        public FileSystemEntry FileSystemEntry { get; set; }
    }
}
