using System;
using DataToBusinessSynthesizer;

namespace EmbededFileSystemHsmClient
{
    /// <summary>A finished job (JobDone is raised nowhere yet).</summary>
    public class FIleAddressEventArgs : EventArgs
    {
    }

    /// <summary>A prompt of the server added or deleted; after a delete only its key is set.</summary>
    public class PromptEventArgs : EventArgs
    {
        public Prompt Prompt { get; set; }
        public long PromptId { get; set; }
    }

    /// <summary>
    /// A file version on tape: its local address (pool, folders, original name, in lower case)
    /// and times. Equal when all three are equal, so versions collapse in a set.
    /// </summary>
    public class TapeFileVersion
    {
        public string Address { get; set; }
        public DateTime createtime { get; set; }
        public DateTime changetime { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as TapeFileVersion;
            return other != null && other.Address == Address && other.createtime == createtime && other.changetime == changetime;
        }

        public override int GetHashCode()
        {
            return (Address ?? "").GetHashCode() ^ createtime.GetHashCode() ^ changetime.GetHashCode();
        }
    }

    /// <summary>A backed up file (pool, folders, original name) and its last access time.</summary>
    public class FlushResult
    {
        public string Address { get; set; }
        public DateTime LastAccess { get; set; }
    }

    /// <summary>The client sends no user identity of its own; the server knows the session's user.</summary>
    internal class UserIdentityProvider : IUserIdentityProvider
    {
        public string GetUserIdentity() { return string.Empty; }
    }
}
