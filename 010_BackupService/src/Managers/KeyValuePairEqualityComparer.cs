/*
 * Treats two string-keyed pairs as equal when both key and value match by Equals, and hashes both,
 * so equal pairs hash alike.
 */
using System.Collections.Generic;

namespace BackupService.Managers
{
    class KeyValuePairEqualityComparer : IEqualityComparer<KeyValuePair<string, object>>
    {
        public bool Equals(KeyValuePair<string, object> x, KeyValuePair<string, object> y)
        {
            return x.Key.Equals(y.Key) && x.Value.Equals(y.Value);
        }

        public int GetHashCode(KeyValuePair<string, object> obj)
        {
            return obj.Value.GetHashCode() * 397 ^ obj.Key.GetHashCode();
        }
    }
}
