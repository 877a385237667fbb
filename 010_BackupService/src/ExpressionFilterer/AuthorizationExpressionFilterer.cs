/*
 * Rewrites LINQ expression trees so that each query root over an entity type gets an authorization
 * filter. The visitor looks at parameters typed as IQueryable of an entity and at property reads
 * on a BackupSolutionEntities context. For each one, reflection finds the single
 * AuthorizationManager method whose QueryInterceptorAttribute.Type1 matches the element type. That
 * method is invoked with the stored ObjectContextAware, and the original node is wrapped in
 * Queryable.Where with the returned predicate.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using QueryManagerCacheAndNotification;
using DataToBusinessSynthesizer;
using BackupService.Data;
using System.Reflection;
using BackupService.Managers;
#endregion

namespace BackupService.ExpressionFilterer
{
    /// <summary>
    /// Holds search values only: every member is an auto-property of a nullable or reference type,
    /// with no logic.
    /// </summary>
    internal class FileSystemEntrySearchCriteria
    {
        public long? FileSystemEntryId { get; set; }
        public int? ScopeLevel { get; set; }
        public long? TapeId { get; set; }
        public long? ParentId { get; set; }
        public string FileSystemEntryName { get; set; }
        public bool? IsDirectoryOrFile { get; set; }
        public long? ResourceId { get; set; }
        public string Linage { get; set; }
        public long? Size { get; set; }
        public string Linage2 { get; set; }
        public DateTime? BackupTime { get; set; }
        public DateTime? AccessTime { get; set; }
        public DateTime? ChangeTime { get; set; }
        public DateTime? CreateTime { get; set; }
        public int? SortOrder { get; set; }
        public long? FileSystemEntry_MetaDataId { get; set; }
        public long? FileSystemEntryId1 { get; set; }
        public long? FileSystemEntryMetaDataId { get; set; }
        public long? FileSystemMetaDataId { get; set; }
        public string MetaDataName { get; set; }
        public int? MetaDataType { get; set; }
        public string MetadataGroup { get; set; }
        public string Min { get; set; }
        public string Max { get; set; }
        public string Regex { get; set; }
        public string List { get; set; }
        public string Default { get; set; }
        public int? ComparisonOperator { get; set; }
        public long? FileSystemEntryMetadataValueId { get; set; }
        public long? FileSystemEntry_MetaDataId1 { get; set; }
        public byte[] MetaDataBinaryValue { get; set; }
        public long? MetaDataIntValue { get; set; }
        public string MetaDataStringValue { get; set; }
        public DateTime? MetaDataDateTimeValue { get; set; }
        public string MetaDataXmlValue { get; set; }
        public string MetaDataNTextValue { get; set; }
    }
    public class AuthorizationExpressionFilterer : ExpressionVisitor
    {
        QueryManager _queryManager;
        AuthorizationManager _authorizationManager;
         /// <summary>
         /// Passed as the sole argument to every interceptor method invoked below.
         /// </summary>
         readonly ObjectContextAware _objectContextAware = null;

        public AuthorizationExpressionFilterer(QueryManager _queryManager, AuthorizationManager _authorizationManager, ObjectContextAware objectContextAware)
        {
            this._queryManager = _queryManager;
            this._authorizationManager = _authorizationManager;
            this._objectContextAware = objectContextAware;
        }

       

        protected override Expression VisitParameter(ParameterExpression node)
        {
             Type type;        
            // Because IQueryable<T> is covariant, IQueryable<Tape> passes this test, while a
            // queryable of a value type does not.
            if (typeof(IQueryable<object>).IsAssignableFrom(node.Type))
            {
                // For IQueryable<Tape> this yields Tape; Single throws unless the parameter type
                // has exactly one generic argument.
                type = node.Type.GetGenericArguments().Single();

                // Single throws if no method, or more than one, carries an interceptor attribute
                // for this type, so each queried entity type needs exactly one; the returned
                // expression must be a predicate that Queryable.Where accepts for that type.
                Expression ex = (Expression) _authorizationManager.GetType().GetMethods().Where(o => o.GetCustomAttributes(typeof(QueryInterceptorAttribute), false).Any(p => ((QueryInterceptorAttribute)p).Type1 == type)).Single().Invoke(_authorizationManager, new object[] { _objectContextAware });

                // The node itself becomes the Where source and is not visited further, so the
                // filter is applied once per root.
                return Expression.Call(typeof(Queryable), "Where", new[] { type }, new Expression[] { node, ex });
            }
            return base.VisitParameter(node);
        }




        protected override Expression VisitMember(MemberExpression node)
        {
             Type type;        

             // Matches reads like context.Tape; for static members node.Expression is null, so the
             // check guards that case.
             if (node.Expression != null && node.Expression.Type == typeof(BackupSolutionEntities))
             {
                 // The cast assumes the member is a property; ObjectSet<Tape> gives Tape.
                 type = ((PropertyInfo)node.Member).PropertyType.GetGenericArguments().Single();

                 Expression ex = (Expression)_authorizationManager.GetType().GetMethods().Where(o => o.GetCustomAttributes(typeof(QueryInterceptorAttribute), false).Any(p => ((QueryInterceptorAttribute)p).Type1 == type)).Single().Invoke(_authorizationManager, new object[] { _objectContextAware });

                return Expression.Call(typeof(Queryable), "Where", new[] { type }, new Expression[] { node, ex });
            }
            

            return base.VisitMember(node);
        }
    }
}
