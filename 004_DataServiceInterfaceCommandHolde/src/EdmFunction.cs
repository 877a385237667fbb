/*
 * Serializable description of a function used in a command tree: its full name, typed parameters,
 * return type and built-in type kind, plus a command-text attribute string, all carried as plain
 * data members.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DataServiceInterface.CommandHolders
{
    [DataContract]
    public class EdmFunction
    {
        #region Public Properties

        [DataMember]
        public IList<FunctionParameter> Parameters { get; set; }

        [DataMember]
        public TypeUsage ReturnType { get; set; }

        [DataMember]
        public string FullName { get; set; }

        [DataMember]
        public string CommandTextAttribute { get; set; }

        [DataMember]
        public BuiltInTypeKind BuiltInTypeKind { get; set; }

        #endregion
    }
}
