/*
 * A serializable copy of a database command parameter. It holds the System.Data settings (DbType,
 * direction, nullability, size, source column, row version and null mapping) together with the
 * value itself.
 */
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace DataServiceInterface
{
    [DataContract]
    [SuppressMessage("Ignore", "SA1600: Elements should be documented")]
    [KnownType(typeof(DBNull))]
    public class ServiceParameter
    {
        [DataMember]
        public DbType DbType { get; set; }

        [DataMember]
        public ParameterDirection Direction { get; set; }

        [DataMember]
        public bool IsNullable { get; set; }

        [DataMember]
        public string ParameterName { get; set; }

        [DataMember]
        public string SourceColumn { get; set; }

        [DataMember]
        public DataRowVersion SourceVersion { get; set; }

        /// <summary>
        /// The value is typed as object, so the serializer must be told about runtime types it
        /// cannot infer. DBNull is declared as a known type so that a database null survives the
        /// trip.
        /// </summary>
        [DataMember]
        public object Value { get; set; }

        [DataMember]
        public bool SourceColumnNullMapping { get; set; }

        [DataMember]
        public int Size { get; set; }
    }
}
