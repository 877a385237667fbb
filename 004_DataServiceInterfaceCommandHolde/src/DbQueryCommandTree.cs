/*
 * The concrete command trees. A query tree holds one Query expression. Insert and update trees
 * each carry a list of set clauses, a target binding and a Returning expression, and update adds a
 * Predicate. A delete tree holds a target and a predicate, and a function tree adds nothing to the
 * base. All of them inherit the Parameters dictionary from DbCommandTree.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace DataServiceInterface.CommandHolders
{
    [DataContract]
    public class DbQueryCommandTree : DbCommandTree
    {
        [DataMember]
        public DbExpression Query { get; set; }
    } 

    [DataContract]
    public class DbInsertCommandTree : DbCommandTree
    {
        [DataMember]
        public System.Collections.Generic.IList<DbSetClause> SetClauses { get; set; }

        [DataMember]
        public DbExpression Returning { get; set; }

        [DataMember]
        public DbExpressionBinding Target { get; set; }
    }

    /// <summary>
    /// One assignment inside an insert or update. Property is the expression naming the column to
    /// set, and Value is the expression whose result goes into it. Both are full DbExpressions.
    /// </summary>
    [DataContract]
    public class DbSetClause
    {
        [DataMember]
        public DbExpression Property { get; set; }

        [DataMember]
        public DbExpression Value { get; set; }
    }

    [DataContract]
    public class DbDeleteCommandTree : DbCommandTree
    {
        [DataMember]
        public DbExpression Predicate { get; set; }

        [DataMember]
        public DbExpressionBinding Target { get; set; }
    }

    /// <summary>
    /// Carries only the Parameters dictionary inherited from DbCommandTree.
    /// </summary>
    [DataContract]
    public class DbFunctionCommandTree : DbCommandTree
    {
    }

    [DataContract]
    public class DbUpdateCommandTree : DbCommandTree
    {
        [DataMember]
        public System.Collections.Generic.IList<DbSetClause> SetClauses { get; set; }

        [DataMember]
        public DbExpressionBinding Target { get; set; }

        [DataMember]
        public DbExpression Returning { get; set; }

        [DataMember]
        public DbExpression Predicate { get; set; }

    }
}
