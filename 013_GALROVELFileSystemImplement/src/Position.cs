/*
 * Pairs a numeric location with a partition name; Clone makes a shallow memberwise copy.
 */
using System;

namespace GALROVEL.FileSystemImplement
{
    public class Position: ICloneable
    {
        public ulong Location { get; set; }

        public string PartitionName { get; set; }

        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
