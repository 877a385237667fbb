/*
 * Converts strings to a small set of types, and supplies default values for them, by comparing
 * type names.
 */
using System;

namespace GALROVEL.FilterEditor.Library
{
    class TypeHelper
    {
        /// <summary>
        /// Casts the boxed result, so TValue must match what GetObject produces; for example, int?
        /// unwraps to int and boxes an int, which the cast to int? accepts.
        /// </summary>
        public static TValue GetObject<TValue>(string value)
        {
            return (TValue)GetObject(value, typeof(TValue));
        }

        /// <summary>
        /// A type whose name starts with Nullable is replaced by its first generic argument, so
        /// int? becomes Int32. Only byte, short, int, long, string and DateTime are handled; other
        /// types throw NotSupportedException, and the Parse calls throw on text they cannot read.
        /// </summary>
        public static object GetObject(string value, Type type)
        {
            if (type.Name.StartsWith("Nullable"))
            {
                type = type.GetGenericArguments()[0];
            }

            if (type.Name.Equals(typeof(byte).Name))
                return byte.Parse(value);
            else if (type.Name.Equals(typeof(short).Name))
                return short.Parse(value);
            else if (type.Name.Equals(typeof(int).Name))
                return int.Parse(value);
            else if (type.Name.Equals(typeof(long).Name))
                return long.Parse(value);
            else if (type.Name.Equals(typeof(string).Name))
                return value;
            else if (type.Name.Equals(typeof(DateTime).Name))
                return DateTime.Parse(value);
            else
                throw new NotSupportedException();
        }

        /// <summary>
        /// Nullable types and string get null. Numeric types get a zero boxed as their own type,
        /// such as (short)0 for short, so unboxing to that type succeeds, and DateTime gets
        /// default(DateTime).
        /// </summary>
        public static object GetDefaultType(Type type)
        {
            if (type.Name.StartsWith("Nullable"))
            {
                return null;
            }

            if (type.Name.Equals(typeof(byte).Name))
                return (byte)0;
            else if (type.Name.Equals(typeof(short).Name))
                return (short)0;
            else if (type.Name.Equals(typeof(int).Name))
                return 0;
            else if (type.Name.Equals(typeof(long).Name))
                return 0L;
            else if (type.Name.Equals(typeof(string).Name))
                return null;
            else if (type.Name.Equals(typeof(DateTime).Name))
                return default(DateTime);
            else
                throw new NotSupportedException();
        }
    }
}
