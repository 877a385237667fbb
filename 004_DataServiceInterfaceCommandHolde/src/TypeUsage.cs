/*
 * Pairs an EdmType with a nullability flag, so one type description can be used as nullable or
 * not.
 */
using System;
using System.Runtime.Serialization;

namespace DataServiceInterface.CommandHolders
{
    [DataContract]
    public class TypeUsage
    {
        #region Public Properties

        [DataMember]
        public bool Nullable { get; set; }

        [DataMember]
        public EdmType EdmType { get; set; }

        #endregion
    }
}
