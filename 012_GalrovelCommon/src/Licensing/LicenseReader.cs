using System;
using System.Linq;

namespace Galrovel.Common.Licensing
{
    /// <summary>
    /// SLL (Galrovel License Libaray) is a simple and easy to use license library. This library should be used to obtain related values from an SLL-encrypted license file. 
    /// </summary>
    public static class LicenseReader
    {
        /// <summary>
        /// Sets the path of the license file to be used in SLL.
        /// </summary>
        /// <param name="licenseFilePath">The path of the license file.</param>
        /// <returns>If the file is read successfuly, it returns <see cref="LicenseState.Open"/>. Otherwise it returns <see cref="LicenseState.Corrupted"/> file config and <see cref="LicenseState.None"/> when initialized without any configuration.</returns>
        public static LicenseState SetLicenseFile(string licenseFilePath)
        {
            // Each call replaces the file used by every later Get call, because all reads go
            // through the single SLLHelper instance.
            return SLLHelper.Instance.SetLicenseFile(licenseFilePath);
        }


        /// <summary>
        /// Returns the string value for the specified entry name. 
        /// </summary>
        /// <param name="entryName">The name of the entry to be read.</param>
        /// <returns>Returns the string value of the entry wrapped in an <see cref="ILicenseValueResult"/>. If the entry name does not exists, or if the type of the entry value does not match the value requested, the IsConverted property is set to false. 
        /// If an entry name is empty or null an <see cref="ArgumentException"/> will be thrown.
        /// </returns>
        public static ILicenseValueResult<string> GetString(string entryName)
        {
            // A missing entry and an empty value look the same here: both give IsConverted false
            // and a null Result.
            return new StringLicenseValueResult(GetValue(entryName));
        }


        /// <summary>
        /// Returns the boolean value for the specified entry name. 
        /// </summary>
        /// <param name="entryName">The name of the entry to be read.</param>
        /// <returns>Returns the boolean value of the entry wrapped in an <see cref="ILicenseValueResult"/>. If the entry name does not exists, or if the type of the entry value does not match the value requested, the IsConverted property is set to false. 
        /// If an entry name is empty or null an <see cref="ArgumentException"/> will be thrown.
        /// </returns>
        public static ILicenseValueResult<bool> GetBoolean(string entryName)
        {
            // bool.TryParse accepts only "True" or "False" in any letter case, with surrounding
            // white space allowed. Values such as "1" or "yes" give IsConverted false.
            return new BooleanLicenseValueResult(GetValue(entryName));
        }

        /// <summary>
        /// Returns the byte value for the specified entry name. 
        /// </summary>
        /// <param name="entryName">The name of the entry to be read.</param>
        /// <returns>Returns the byte value of the entry wrapped in an <see cref="ILicenseValueResult"/>. If the entry name does not exists, or if the type of the entry value does not match the value requested, the IsConverted property is set to false. 
        /// If an entry name is empty or null an <see cref="ArgumentException"/> will be thrown.
        /// </returns>
        public static ILicenseValueResult<byte> GetByte(string entryName)
        {
            // Values outside 0 to 255, such as "256" or "-1", fail to parse instead of wrapping
            // around, so IsConverted is false and Result is 0.
            return new ByteLicenseValueResult(GetValue(entryName));
        }

        /// <summary>
        /// Returns the short value for the specified entry name. 
        /// </summary>
        /// <param name="entryName">The name of the entry to be read.</param>
        /// <returns>Returns the short value of the entry wrapped in an <see cref="ILicenseValueResult"/>. If the entry name does not exists, or if the type of the entry value does not match the value requested, the IsConverted property is set to false. 
        /// If an entry name is empty or null an <see cref="ArgumentException"/> will be thrown.
        /// </returns>
        public static ILicenseValueResult<short> GetShort(string entryName)
        {
            // A value outside the short range, such as "40000", is reported as not converted
            // rather than truncated.
            return new Int16LicenseValueResult(GetValue(entryName));
        }

        /// <summary>
        /// Returns the int value for the specified entry name. 
        /// </summary>
        /// <param name="entryName">The name of the entry to be read.</param>
        /// <returns>Returns the int value of the entry wrapped in an <see cref="ILicenseValueResult"/>. If the entry name does not exists, or if the type of the entry value does not match the value requested, the IsConverted property is set to false. 
        /// If an entry name is empty or null an <see cref="ArgumentException"/> will be thrown.
        /// </returns>
        public static ILicenseValueResult<int> GetInt(string entryName)
        {
            // When the entry is missing and the helper returns null, int.TryParse returns false
            // instead of throwing, so the caller only sees IsConverted false.
            return new Int32LicenseValueResult(GetValue(entryName));
        }

        /// <summary>
        /// Returns the long value for the specified entry name. 
        /// </summary>
        /// <param name="entryName">The name of the entry to be read.</param>
        /// <returns>Returns the long value of the entry wrapped in an <see cref="ILicenseValueResult"/>. If the entry name does not exists, or if the type of the entry value does not match the value requested, the IsConverted property is set to false. 
        /// If an entry name is empty or null an <see cref="ArgumentException"/> will be thrown.
        /// </returns>
        public static ILicenseValueResult<long> GetLong(string entryName)
        {
            // A result of 0 is ambiguous on its own, so callers must check IsConverted to tell a
            // stored "0" from a failed read.
            return new Int64LicenseValueResult(GetValue(entryName));
        }

        /// <summary>
        /// Returns the float value for the specified entry name. 
        /// </summary>
        /// <param name="entryName">The name of the entry to be read.</param>
        /// <returns>Returns the float value of the entry wrapped in an <see cref="ILicenseValueResult"/>. If the entry name does not exists, or if the type of the entry value does not match the value requested, the IsConverted property is set to false. 
        /// If an entry name is empty or null an <see cref="ArgumentException"/> will be thrown.
        /// </returns>
        public static ILicenseValueResult<float> GetFloat(string entryName)
        {
            // float.TryParse uses the current culture, so "1.5" may fail or read differently on a
            // machine whose decimal separator is a comma.
            return new FloatLicenseValueResult(GetValue(entryName));
        }

        /// <summary>
        /// Returns the double value for the specified entry name. 
        /// </summary>
        /// <param name="entryName">The name of the entry to be read.</param>
        /// <returns>Returns the double value of the entry wrapped in an <see cref="ILicenseValueResult"/>. If the entry name does not exists, or if the type of the entry value does not match the value requested, the IsConverted property is set to false. 
        /// If an entry name is empty or null an <see cref="ArgumentException"/> will be thrown.
        /// </returns>
        public static ILicenseValueResult<double> GetDouble(string entryName)
        {
            // Parsing depends on the current culture, just as it does for float, so license values
            // written with one separator may not convert on every machine.
            return new DoubleLicenseValueResult(GetValue(entryName));
        }

        /// <summary>
        /// Returns the decimal value for the specified entry name. 
        /// </summary>
        /// <param name="entryName">The name of the entry to be read.</param>
        /// <returns>Returns the decimal value of the entry wrapped in an <see cref="ILicenseValueResult"/>. If the entry name does not exists, or if the type of the entry value does not match the value requested, the IsConverted property is set to false. 
        /// If an entry name is empty or null an <see cref="ArgumentException"/> will be thrown.
        /// </returns>
        public static ILicenseValueResult<decimal> GetDecimal(string entryName)
        {
            // decimal.TryParse also follows the current culture's number format, so the same
            // license file can convert on one machine and not on another.
            return new DecimalLicenseValueResult(GetValue(entryName));
        }

        /// <summary>
        /// Returns the DateTime value for the specified entry name. 
        /// </summary>
        /// <param name="entryName">The name of the entry to be read.</param>
        /// <returns>Returns the DateTime value of the entry wrapped in an <see cref="ILicenseValueResult"/>. If the entry name does not exists, or if the type of the entry value does not match the value requested, the IsConverted property is set to false. 
        /// If an entry name is empty or null an <see cref="ArgumentException"/> will be thrown.
        /// </returns>
        public static ILicenseValueResult<DateTime> GetDateTime(string entryName)
        {
            // DateTime.TryParse reads the value in the current culture, so an order like
            // "03/04/2020" can mean different days on different machines. A failed read gives
            // default(DateTime).
            return new DateTimeLicenseValueResult(GetValue(entryName));
        }

        /// <summary>
        /// Every typed getter shares this check, so the name rule is the same for all value types.
        /// </summary>
        private static string GetValue(string entryName)
        {
            // The name is checked before the helper is called, so an invalid name throws instead
            // of being reported as an unconverted value.
            if (entryName.IsEmpty())
                throw new ArgumentException("The entry name cannot be null or empty.", "entryName");

            return SLLHelper.Instance.GetValue(entryName);
        }


        /// <summary>
        /// Each result type keeps the rule that Result holds the type's default unless IsConverted
        /// is true.
        /// </summary>
        private class StringLicenseValueResult : ILicenseValueResult<string>
        {
            internal StringLicenseValueResult(string value)
            {
                // Unlike the other result types, no parsing happens here. Conversion succeeds for
                // any value that IsEmpty does not reject.
                this.IsConverted = !value.IsEmpty();
                this.Result = IsConverted ? value : null;
            }


            public bool IsConverted { get; private set; }

            public string Result { get; private set; }
        }

        private class BooleanLicenseValueResult : ILicenseValueResult<bool>
        {
            internal BooleanLicenseValueResult(string value)
            {
                bool boolVaule;
                this.IsConverted = bool.TryParse(value, out boolVaule);
                // A failed parse leaves Result false, which matches a stored "False". Only
                // IsConverted tells the two apart.
                this.Result = IsConverted ? boolVaule : false;
            }

            public bool IsConverted { get; private set; }

            public bool Result { get; private set; }
        }

        private class ByteLicenseValueResult : ILicenseValueResult<byte>
        {
            internal ByteLicenseValueResult(string value)
            {
                byte byteValue;
                this.IsConverted = byte.TryParse(value, out byteValue);
                // TryParse already sets the out value to zero when it fails. The explicit 0 keeps
                // the default visible.
                this.Result = IsConverted ? byteValue : (byte)0;
            }

            public bool IsConverted { get; private set; }

            public byte Result { get; private set; }
        }

        private class Int16LicenseValueResult : ILicenseValueResult<short>
        {
            internal Int16LicenseValueResult(string value)
            {
                short shortValue;
                this.IsConverted = short.TryParse(value, out shortValue);
                this.Result = IsConverted ? shortValue : (short)0;
            }

            public bool IsConverted { get; private set; }

            public short Result { get; private set; }
        }

        private class Int32LicenseValueResult : ILicenseValueResult<int>
        {
            internal Int32LicenseValueResult(string value)
            {
                int intValue;
                this.IsConverted = int.TryParse(value, out intValue);
                this.Result = IsConverted ? intValue : (int)0;
            }

            public bool IsConverted { get; private set; }

            public int Result { get; private set; }
        }

        private class Int64LicenseValueResult : ILicenseValueResult<long>
        {
            internal Int64LicenseValueResult(string value)
            {
                long longValue;
                this.IsConverted = long.TryParse(value, out longValue);
                this.Result = IsConverted ? longValue : (long)0;
            }

            public bool IsConverted { get; private set; }

            public long Result { get; private set; }
        }

        private class FloatLicenseValueResult : ILicenseValueResult<float>
        {
            internal FloatLicenseValueResult(string value)
            {
                float floatValue;
                this.IsConverted = float.TryParse(value, out floatValue);
                this.Result = IsConverted ? floatValue : (float)0;
            }

            public bool IsConverted { get; private set; }

            public float Result { get; private set; }
        }

        private class DoubleLicenseValueResult : ILicenseValueResult<double>
        {
            internal DoubleLicenseValueResult(string value)
            {
                double doubleValue;
                this.IsConverted = double.TryParse(value, out doubleValue);
                this.Result = IsConverted ? doubleValue : (double)0;
            }

            public bool IsConverted { get; private set; }

            public double Result { get; private set; }
        }

        private class DecimalLicenseValueResult : ILicenseValueResult<decimal>
        {
            internal DecimalLicenseValueResult(string value)
            {
                decimal decimalValue;
                this.IsConverted = decimal.TryParse(value, out decimalValue);
                this.Result = IsConverted ? decimalValue : (decimal)0;
            }

            public bool IsConverted { get; private set; }

            public decimal Result { get; private set; }
        }

        private class DateTimeLicenseValueResult : ILicenseValueResult<DateTime>
        {
            internal DateTimeLicenseValueResult(string value)
            {
                DateTime dateTimeValue;
                this.IsConverted = DateTime.TryParse(value, out dateTimeValue);
                // default(DateTime) is 01/01/0001 00:00:00. It is a legal date, so it must not be
                // taken as a real license value.
                this.Result = IsConverted ? dateTimeValue : default(DateTime);
            }

            public bool IsConverted { get; private set; }

            public DateTime Result { get; private set; }
        }
    }
}
