/*
 * Implements DbParameter as a plain holder of values: every member is an auto-property. The
 * constructor sets Input direction and the Current row version, and ResetDbType falls back to
 * String.
 */
using System.Data;
using System.Data.Common;

namespace GALROVEL.ServiceDataProvider
{
    /// <summary>
    /// A parameter of a ServiceCommand; ServiceCommand copies it into the ServiceParameter sent
    /// over the wire.
    /// </summary>
    public class ServiceDbParameter : DbParameter
    {
        public ServiceDbParameter()
        {
            // These defaults make a parameter created by the factory or by an object initializer
            // an input bound to current row values.
            Direction = ParameterDirection.Input;
            SourceVersion = DataRowVersion.Current;
        }

        public override DbType DbType { get; set; }

        public override ParameterDirection Direction { get; set; }

        public override bool IsNullable { get; set; }

        public override string ParameterName { get; set; }

        public override int Size { get; set; }

        public override string SourceColumn { get; set; }

        public override bool SourceColumnNullMapping { get; set; }

        public override DataRowVersion SourceVersion { get; set; }

        public override object Value { get; set; }

        public override void ResetDbType()
        {
            DbType = DbType.String;
        }
    }
}
