namespace TapeServer.ScsiCommands
{
    /// <summary>
    /// A part of a SCSI parameter list (header, block descriptor, mode page) that writes itself.
    /// </summary>
    public interface ICommandPartByteCodeProvider
    {
        byte GetLength();
        byte[] GetBinary();
    }
}
