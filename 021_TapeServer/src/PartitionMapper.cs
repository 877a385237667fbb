/*
 * Translates between numeric partition indices and the names "a" and "b" for a medium with exactly
 * two partitions, numbered from the starting index given to the constructor. Only starting indices
 * 0 and 1 are handled. Any other index, or any number or name outside the two valid ones, raises
 * NotSupportedException.
 */
using System;

namespace TapeServer
{
    public class PartitionMapper
    {
        private readonly uint _startingIndex;

        public PartitionMapper(uint startingIndex) => _startingIndex = startingIndex;

        /// <summary>
        /// With starting index 0, partitions 0 and 1 map to "a" and "b"; with starting index 1,
        /// partitions 1 and 2 do.
        /// </summary>
        public string GetPartitionName(uint partitionNumber)
        {
            if (_startingIndex == 0)
            {
                if (partitionNumber == 0)
                {
                    return "a";
                }

                if (partitionNumber == 1)
                {
                    return "b";
                }
                throw new NotSupportedException();
            }

            if (_startingIndex == 1)
            {
                if (partitionNumber == 1)
                {
                    return "a";
                }

                if (partitionNumber == 2)
                {
                    return "b";
                }
                throw new NotSupportedException();
            }
            throw new NotSupportedException();
        }

        /// <summary>
        /// Inverse of GetPartitionName; names are compared exactly, so "A" or "a " throws.
        /// </summary>
        public uint GetPartitionNumber(string partitionName)
        {
            if (_startingIndex == 0)
            {
                if (partitionName == "a")
                {
                    return 0;
                }

                if (partitionName == "b")
                {
                    return 1;
                }
                throw new NotSupportedException();
            }

            if (_startingIndex == 1)
            {
                if (partitionName == "a")
                {
                    return 1;
                }

                if (partitionName == "b")
                {
                    return 2;
                }
                throw new NotSupportedException();
            }
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the partner partition: with starting index 1, 2 gives 1 and 1 gives 2; with
        /// starting index 0, 0 and 1 swap.
        /// </summary>
        public byte GetOtherPartitionNumber(byte pN)
        {
            if (_startingIndex == 0)
            {
                if (pN == 1)
                {
                    return 0;
                }

                if (pN == 0)
                {
                    return 1;
                }
                throw new NotSupportedException();
            }

            if (_startingIndex == 1)
            {
                if (pN == 1)
                {
                    return 2;
                }

                if (pN == 2)
                {
                    return 1;
                }
                throw new NotSupportedException();
            }
            throw new NotSupportedException();
        }
    }
}
