/*
 * Turns a string into a boxed value of a given simple type, and gives the default value for such a
 * type. Both methods first deal with a Nullable wrapper and then pick a branch by comparing the
 * type's short Name.
 */
using System;

namespace GALROVEL.SearchEngine.Library
{
    internal class TypeHelper
    {
        public static TValue GetObject<TValue>(string value)
        {
            return (TValue)GetObject(value, typeof(TValue));
        }

        /// <summary>
        /// Types are compared by short Name only, so any type named Int32 takes the int branch. For
        /// example GetObject("42", typeof(int?)) unwraps Nullable`1 to Int32 and returns a boxed
        /// 42, which the generic overload can cast to int?.
        /// </summary>
        public static object GetObject(string value, Type type)
        {
            if (type.Name.StartsWith("Nullable"))
            {
                type = type.GetGenericArguments()[0];
            }

            if (type.Name.Equals(typeof(byte).Name))
            {
                // Parse throws FormatException on text that is not a number, and OverflowException
                // outside 0 to 255, such as on "300".
                return Byte.Parse(value);
            }
            else if (type.Name.Equals(typeof(short).Name))
            {
                return short.Parse(value);
            }
            else if (type.Name.Equals(typeof(int).Name))
            {
                return int.Parse(value);
            }
            else if (type.Name.Equals(typeof(long).Name))
            {
                return long.Parse(value);
            }
            else if (type.Name.Equals(typeof(string).Name))
            {
                return value;
            }
            else if (type.Name.Equals(typeof(DateTime).Name))
            {
                return DateTime.Parse(value);
            }
            else if (type.Name.Equals(typeof(bool).Name))
            {
                // Convert.ToBoolean accepts "true" or "false" in any letter case and returns false
                // for null.
                return Convert.ToBoolean(value);
            }
            else
            {
                throw new NotSupportedException();
            }
        }

        public static Object GetDefaultType(Type type)
        {

            // A Nullable type gets null before its argument is looked at.
            if (type.Name.StartsWith("Nullable"))
            {
                return null;
            }

            if (type.Name.Equals(typeof(byte).Name))
            {
                return (byte)0;
            }
            else if (type.Name.Equals(typeof(short).Name))
            {
                return (short)0;
            }
            else if (type.Name.Equals(typeof(int).Name))
            {
                return 0;
            }
            else if (type.Name.Equals(typeof(long).Name))
            {
                return 0L;
            }
            else if (type.Name.Equals(typeof(string).Name))
            {
                return null;
            }
            else if (type.Name.Equals(typeof(DateTime).Name))
            {
                return new DateTime();
            }

            // Types other than byte, short, int, long, string and DateTime end here.
            throw new NotSupportedException();
        }
    }
}
