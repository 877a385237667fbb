/*
 * Both ICommandPartByteCodeProvider members, GetLength and GetBinary, throw
 * NotImplementedException when called.
 */
using System;


namespace TapeServer.ScsiCommands
{
    public class SpacePositioningInformation : ICommandPartByteCodeProvider
        {




        public byte GetLength()
        {
            throw new NotImplementedException();
        }

        public byte[] GetBinary()
        {
            throw new NotImplementedException();
        }
    }
}
