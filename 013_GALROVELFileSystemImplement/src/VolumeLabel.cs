using System;

namespace GALROVEL.FileSystemImplement
{
    /// <summary>
    /// Holds one fixed 80-byte record as nine byte arrays. Each field's default array sets its
    /// length and so its offset in the record (3+1+6+1+13+13+14+28+1 = 80). setBytes and getBytes
    /// walk the fields in declaration order, so they stay inverse only while the lengths still sum
    /// to 80.
    /// </summary>
    class VolumeLabel
    {
        private byte[] labelIdentifier = new byte[] { Convert.ToByte('V'), Convert.ToByte('O'), Convert.ToByte('L') };
        private byte[] labelNumber = new byte[] { Convert.ToByte('1') };
        /// <summary>
        /// Starts as six zero bytes, unlike the other fields, which start filled with characters or
        /// spaces, so a fresh label serializes zeros at offsets 4 to 9.
        /// </summary>
        private byte[] volumeIdentifier = new byte[6];
        private byte[] volumeAccessibility = new byte[] { Convert.ToByte('L') };
        /// <summary>
        /// Thirteen spaces, occupying offsets 11 to 23 of the record.
        /// </summary>
        private byte[] reserved1 = new byte[] {Convert.ToByte(' '),Convert.ToByte(' '),Convert.ToByte(' '),Convert.ToByte(' '),Convert.ToByte(' '),Convert.ToByte(' '),Convert.ToByte(' '),Convert.ToByte(' '),Convert.ToByte(' '),Convert.ToByte(' '),Convert.ToByte(' '),Convert.ToByte(' '),Convert.ToByte(' ') };
        private byte[] implementationIdentifier = new byte[] { Convert.ToByte('L'), Convert.ToByte('T'), Convert.ToByte('F'), Convert.ToByte('S'), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' ') };
        private byte[] ownerIdentifier = new byte[] {Convert.ToByte('E'), Convert.ToByte('X'), Convert.ToByte('A'), Convert.ToByte('M'), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' ') };
        /// <summary>
        /// Twenty-eight spaces at offsets 51 to 78, the widest field.
        /// </summary>
        private byte[] reserved2 = new byte[] { Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' '), Convert.ToByte(' ') };
        /// <summary>
        /// Last byte of the record, at offset 79.
        /// </summary>
        private byte[] labelStandardVersion = new byte[] { Convert.ToByte('4') };
        public VolumeLabel()
        { }

        /// <summary>
        /// Getters hand out the live arrays and setters store the caller's array as is, so edits
        /// through either side change this label. An array of another length shifts every later
        /// offset in setBytes and getBytes.
        /// </summary>
        public byte[] LabelIdentifier { get => labelIdentifier; set => labelIdentifier = value; }
        public byte[] LabelNumber { get => labelNumber; set => labelNumber = value; }
        public byte[] VolumeIdentifier { get => volumeIdentifier; set => volumeIdentifier = value; }
        public byte[] VolumeAccessibility { get => volumeAccessibility; set => volumeAccessibility = value; }
        public byte[] Reserved1 { get => reserved1; set => reserved1 = value; }
        public byte[] ImplementationIdentifier { get => implementationIdentifier; set => implementationIdentifier = value; }
        public byte[] OwnerIdentifier { get => ownerIdentifier; set => ownerIdentifier = value; }
        public byte[] Reserved2 { get => reserved2; set => reserved2 = value; }
        public byte[] LabelStandardVersion { get => labelStandardVersion; set => labelStandardVersion = value; }

        /// <summary>
        /// Copies the record into the existing field arrays in place rather than allocating new
        /// ones, so arrays obtained earlier from the getters see the new bytes.
        /// </summary>
        public void setBytes(byte[] b)
        {
            // Only the total length is checked; field contents are taken as they are.
            if (b.Length!=80)
                throw new Exception("number of bytes not match");
            // Running read offset shared by all nine loops: it is 3 after LabelIdentifier and 10
            // after VolumeIdentifier, and it ends at 80 when the field lengths are unchanged.
            int count=0;
            for (int i = 0; i < LabelIdentifier.Length; i++)
            {
                LabelIdentifier[i] = b[count];
                count++;
            }
            for (int i = 0; i < LabelNumber.Length; i++)
            {
                LabelNumber[i] = b[count];
                count++;
            }
            for (int i = 0; i < VolumeIdentifier.Length; i++)
            {
                VolumeIdentifier[i] = b[count];
                count++;
            }
            for (int i = 0; i < VolumeAccessibility.Length; i++)
            {
                VolumeAccessibility[i] = b[count];
                count++;
            }
            for (int i = 0; i < Reserved1.Length; i++)
            {
                Reserved1[i] = b[count];
                count++;
            }
            for (int i = 0; i < ImplementationIdentifier.Length; i++)
            {
                ImplementationIdentifier[i] = b[count];
                count++;
            }
            for (int i = 0; i < OwnerIdentifier.Length; i++)
            {
                OwnerIdentifier[i] = b[count];
                count++;
            }
            for (int i = 0; i < Reserved2.Length; i++)
            {
                Reserved2[i] = b[count];
                count++;
            }
            // If replaced fields sum to fewer than 80 bytes, the trailing input bytes are left
            // unread; if more, b[count] throws IndexOutOfRangeException.
            for (int i = 0; i < LabelStandardVersion.Length; i++)
            {
                LabelStandardVersion[i] = b[count];
                count++;
            }
        }

        /// <summary>
        /// Builds a new 80-byte array on each call by concatenating the fields in the same order
        /// setBytes reads them, so getBytes after setBytes(b) returns a separate array equal to b.
        /// </summary>
        public byte[] getBytes()
        {
            int count = 0;
            // Bytes not written stay zero, which happens when replaced fields total fewer than 80;
            // more than 80 makes the write throw IndexOutOfRangeException.
            byte[] b= new byte[80];
            foreach (byte c in LabelIdentifier)
            {
                b[count] = c;
                count++;
            }
            foreach (byte c in LabelNumber)
            {
                b[count] = c;
                count++;
            }
            foreach (byte c in VolumeIdentifier)
            {
                b[count] = c;
                count++;
            }
            foreach (byte c in VolumeAccessibility)
            {
                b[count] = c;
                count++;
            }
            foreach (byte c in Reserved1)
            {
                b[count] = c;
                count++;
            }
            foreach (byte c in ImplementationIdentifier)
            {
                b[count] = c;
                count++;
            }
            foreach (byte c in OwnerIdentifier)
            {
                b[count] = c;
                count++;
            }
            foreach (byte c in Reserved2)
            {
                b[count] = c;
                count++;
            }
            // Lands at index 79 when all earlier fields keep their default lengths.
            foreach (byte c in LabelStandardVersion)
            {
                b[count] = c;
                count++;
            }
            return b;
        }
    }
}
