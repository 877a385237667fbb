/*
 * Translates a command tree into LINQ expressions and runs it through an IDataServiceQueryManager,
 * exposing any resulting rows through the IDataReader interface. The constructor does all the
 * work. A query is converted and enumerated as Read advances. An insert builds and saves a new
 * entity. A delete or update enumerates the matching entities, removes or mutates them, then saves
 * once. Any other tree falls back to a stored query over the raw text.
 * GetTypeFromObjectContextAssembly maps tree type descriptions to CLR types, and the reader hands
 * itself to the convertor along with the query manager and parameters. Rows are then read by
 * reflection, with the public properties of the row type serving as columns.
 */
using DataServiceInterface;
using DataServiceInterface.CommandHolders;
using GALROVEL.Utility.Dynamic;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Proxies;

namespace DataService.CommandResolver
{
    public class ServiceDataReader : IDataReader, IEnumerable, IAssemblyTypesAware
    {
        /// <summary>
        /// Row element type whose public properties are the reader's columns; it is set by the
        /// query, returning and stored-query paths.
        /// </summary>
        Type _type;
        /// <summary>
        /// Runs converted queries, tracks added and deleted entities and saves them; every command
        /// path goes through it.
        /// </summary>
        readonly IDataServiceQueryManager _queryManager;
        /// <summary>
        /// Row count for commands that return no row set: the SaveChanges result for inserts and
        /// updates, and the matched-entity count for deletes.
        /// </summary>
        public int RowsAffected { get; set; }

        /// <summary>
        /// Dispatches on the concrete command-tree type, and each of the four branches returns on
        /// its own. Only a tree matching none of them, including a null tree, reaches the
        /// stored-query fallback at the end.
        /// </summary>
        public ServiceDataReader(DbCommandTree dbCommandTree, ServiceParameter[] serviceParameter, IDataServiceQueryManager queryManager, string text)
        {
            _queryManager = queryManager;



            // One lambda parameter per service parameter, typed from the runtime type of its
            // value, so every value must be non-null; e.g. a parameter whose value is 5 becomes an
            // int parameter with the same name.
            var expressionParameters = serviceParameter.Select(o=> 
                Expression.Parameter(o.Value.GetType(), o.ParameterName)).ToArray();


            // Shared by every branch; parameters a branch adds to its _variableReference are
            // removed again before that branch returns normally.
            var dbExpressionToLinqExpressionConvertor = new DbExpressionToLinqExpressionConvertor(this, _queryManager, serviceParameter, expressionParameters);


            if (dbCommandTree is DbQueryCommandTree)
            {
                var dbQueryCommandTree = dbCommandTree as DbQueryCommandTree;
                var x = dbExpressionToLinqExpressionConvertor.Visit(dbQueryCommandTree.Query);
                // The converted query's type must have exactly one generic argument, e.g.
                // IQueryable<T>, and that argument becomes the row type; Single throws otherwise.
                _type = x.Type.GetGenericArguments().Single();
                // Rows are consumed as Read advances this enumerator.
                enumerator = _queryManager.CreateQuery(x).GetEnumerator();
                return;
            }
            else if (dbCommandTree is DbInsertCommandTree)
            {
                var dbInsertCommandTree = dbCommandTree as DbInsertCommandTree;

                dbExpressionToLinqExpressionConvertor.Visit(dbInsertCommandTree.Target.Expression);

                // Lambda parameter standing for the row being inserted, typed as the target's
                // resolved entity type and named after the tree's variable.
                var targetParameter = dbExpressionToLinqExpressionConvertor.InsertParameterExpression(GetTypeFromObjectContextAssembly(dbInsertCommandTree.Target.VariableType).Type, dbInsertCommandTree.Target.VariableName);

                // Registered before the set clauses and returning clause are visited, and removed
                // after them.
                dbExpressionToLinqExpressionConvertor._variableReference.Add(targetParameter);
                // The entity type needs a public parameterless constructor; GetConstructor returns
                // null otherwise and the Invoke call fails.
                var obj = targetParameter.Type.GetConstructor(Type.EmptyTypes).Invoke(null);

                // List<T> of the entity's runtime type, filled with the new entity only when a
                // returning clause needs a queryable source.
                var objList = typeof(List<>).MakeGenericType(obj.GetType()).GetConstructor(Type.EmptyTypes).Invoke(null);


                // Each clause is compiled into a lambda (target) => target.Property = value and
                // invoked on the new entity, so properties are set one clause at a time.
                foreach (var setClause in dbInsertCommandTree.SetClauses)
                {
                    var left = dbExpressionToLinqExpressionConvertor.Visit(setClause.Property);
                    var right = dbExpressionToLinqExpressionConvertor.Visit(setClause.Value);
                    // Assignment needs matching types, so the value is converted to the property
                    // type; e.g. an int value assigned to a long? property becomes Convert(value,
                    // long?).
                    if (right.Type != left.Type)
                        right= Expression.Convert(right, left.Type );
                    Expression.Lambda(Expression.Assign(left, right), targetParameter).Compile().DynamicInvoke(obj);
                }

                // Adding and saving happen before the returning clause is evaluated, so the
                // projection reads the entity as it stands after SaveChanges.
                _queryManager.Add(obj);
                var rowAffected = _queryManager.SaveChanges();


                if (dbInsertCommandTree.Returning != null)
                {

                    var returning = dbExpressionToLinqExpressionConvertor.Visit(dbInsertCommandTree.Returning);
                    // The saved entity is wrapped in a one-element list so the returning lambda
                    // can run as an in-memory Queryable.Select over it.
                    objList.GetType().GetMethod("Add").Invoke(objList, new object[] { obj });

                    var lambdaExpression = Expression.Lambda(returning, targetParameter);
                    // Takes the first public Queryable method named Select and closes it over the
                    // entity type and the returning expression's type. It is then applied to the
                    // list's AsQueryable with the returning lambda.
                    dynamic query = typeof(Queryable).GetMethods().First(o => o.Name == "Select").MakeGenericMethod(GetTypeFromObjectContextAssembly(dbInsertCommandTree.Target.VariableType).Type, returning.Type).Invoke(null, new object[] { typeof(Queryable).GetMethod("AsQueryable", new Type[] { objList.GetType() }).Invoke(null, new object[] { objList }), lambdaExpression });
                    // The query's runtime type carries one generic argument, the projected row
                    // type, which becomes the column source.
                    _type = ((IEnumerable<Type>)query.GetType().GetGenericArguments()).Single();


                    enumerator = ((IEnumerable)query).GetEnumerator();
                }
                else
                {
                    // Without a returning clause the SaveChanges result is the row count; with
                    // one, RowsAffected stays at its default 0 and the caller reads the returned
                    // row instead.
                    RowsAffected = rowAffected;
                }
                dbExpressionToLinqExpressionConvertor._variableReference.Remove(targetParameter);
                return;
            }
            else if (dbCommandTree is DbDeleteCommandTree)
            {

                var dbDeleteCommandTree = dbCommandTree as DbDeleteCommandTree;

                // Delete target parameter, registered before the predicate is visited and removed
                // after the deletes are saved.
                var variableParameterExpression = dbExpressionToLinqExpressionConvertor.InsertParameterExpression(GetTypeFromObjectContextAssembly(dbDeleteCommandTree.Target.VariableType).Type, dbDeleteCommandTree.Target.VariableName);

                dbExpressionToLinqExpressionConvertor._variableReference.Add(variableParameterExpression);

                var whereClauseExpression = dbExpressionToLinqExpressionConvertor.Visit(dbDeleteCommandTree.Predicate);

                // Source set of the target; its type must have one generic argument, which closes
                // Queryable.Where below.
                var sourceExpression = dbExpressionToLinqExpressionConvertor.Visit(dbDeleteCommandTree.Target.Expression);


                // (target) => predicate, used as the Where filter.
                var whereLambdaExpression = Expression.Lambda(whereClauseExpression, variableParameterExpression);



                // create a method call to the filter
                var filteredResults = Expression.Call(typeof(Queryable), "Where", sourceExpression.Type.GetGenericArguments(), sourceExpression, whereLambdaExpression);

                RowsAffected = 0;
                // Each matching entity is counted and handed to Delete as it is enumerated; e.g.
                // three matches give RowsAffected 3 whatever SaveChanges returns.
                foreach (var item in _queryManager.CreateQuery(filteredResults))
                {
                    RowsAffected++;
                    _queryManager.Delete(item);
                }

                // All deletes are persisted by one SaveChanges call after enumeration ends.
                _queryManager.SaveChanges();


                dbExpressionToLinqExpressionConvertor._variableReference.Remove(variableParameterExpression);
                return;

            }
            else if (dbCommandTree is DbUpdateCommandTree)
            {
                var dbUpdateCommandTree = dbCommandTree as DbUpdateCommandTree;

                var sourceExpression = dbExpressionToLinqExpressionConvertor.Visit(dbUpdateCommandTree.Target.Expression);


                // Target parameter for the predicate and the returning clause; Where is closed
                // over its type, so it must match the source's element type.
                var variableParameterExpression = dbExpressionToLinqExpressionConvertor.InsertParameterExpression(GetTypeFromObjectContextAssembly(dbUpdateCommandTree.Target.VariableType).Type, dbUpdateCommandTree.Target.VariableName);
                dbExpressionToLinqExpressionConvertor._variableReference.Add(variableParameterExpression);
                var whereClauseExpression = dbExpressionToLinqExpressionConvertor.Visit(dbUpdateCommandTree.Predicate);

                var whereLambdaExpression = Expression.Lambda(whereClauseExpression, variableParameterExpression);


                var filteredResults = Expression.Call(typeof(Queryable), "Where", new Type[] { variableParameterExpression.Type },
                    sourceExpression, whereLambdaExpression);

                // Requires a public parameterless constructor on the entity type; the list below
                // is typed from this instance.
                var obj = variableParameterExpression.Type.GetConstructor(Type.EmptyTypes).Invoke(null);

                // Collects every updated entity so a returning clause can project over them after
                // saving.
                var objList = typeof(List<>).MakeGenericType(obj.GetType()).GetConstructor(Type.EmptyTypes).Invoke(null);


                RowsAffected = 0;
                foreach (var item in _queryManager.CreateQuery(filteredResults))
                {
                    // Set clauses are visited and compiled again for each matched entity, so N
                    // entities and M clauses cost N×M compilations; e.g. 4 entities with 2 clauses
                    // compile 8 lambdas.
                    foreach (var setClause in dbUpdateCommandTree.SetClauses)
                    {
                        // The property side must convert to a member access; otherwise the as cast
                        // yields null and Update below fails.
                        var left = dbExpressionToLinqExpressionConvertor.Visit(setClause.Property) as MemberExpression;
                        var right = dbExpressionToLinqExpressionConvertor.Visit(setClause.Value);
                        if (!left.Type.Equals(right.Type))
                            right = Expression.Convert(right, left.Type);
                        // Update replaces the member access's object with a constant holding this
                        // entity, so the compiled parameterless lambda assigns straight into it,
                        // e.g. item.Name = value.
                        Expression.Lambda(Expression.Assign(left.Update(Expression.Constant(item)), right)).Compile().DynamicInvoke();
                    }
                    objList.GetType().GetMethod("Add").Invoke(objList, new object[] { item });

                    // Counts changed entities, e.g. 2 matches leave RowsAffected at 2 until the
                    // save below.
                    RowsAffected++;
                }
                {
                    // One SaveChanges call persists all updates after the loop.
                    var rowsAffected = _queryManager.SaveChanges();
                    var returning = dbUpdateCommandTree.Returning;
                    // With a returning clause, the loop's count stays in RowsAffected and the
                    // updated entities are projected in memory, as in the insert branch; otherwise
                    // the SaveChanges result replaces the count.
                    if (returning != null)
                    {
                        var updateResult = dbExpressionToLinqExpressionConvertor.Visit(returning);
                        var lambdaExpression = Expression.Lambda(updateResult, variableParameterExpression);
                        dynamic query = typeof(Queryable).GetMethods().First(o => o.Name == "Select").MakeGenericMethod(GetTypeFromObjectContextAssembly(dbUpdateCommandTree.Target.VariableType).Type, updateResult.Type).Invoke(null, new object[] { typeof(Queryable).GetMethod("AsQueryable", new Type[] { objList.GetType() }).Invoke(null, new object[] { objList }), lambdaExpression });
                        _type = ((IEnumerable<Type>)query.GetType().GetGenericArguments()).Single();
                        enumerator = ((IEnumerable)query).GetEnumerator();
                    }
                    else
                    {
                        RowsAffected = rowsAffected;
                    }
                }
                dbExpressionToLinqExpressionConvertor._variableReference.Remove(variableParameterExpression);
                return;

            }





            {
                // Fallback for any other tree: the raw command text and parameters run as a stored
                // query, which also supplies the row type through the out parameter.
                IEnumerable enumerableResult = _queryManager.ExecuteStoredQuery(text, serviceParameter, out _type);
                enumerator = enumerableResult.GetEnumerator();
            }
        }

        

        /// <summary>
        /// Maps a command-tree type description to a CLR type: entities by name through the query
        /// manager, primitives by name, collections by their element, and row types by building a
        /// new class. Any other kind throws NotSupportedException.
        /// </summary>
        public GeneratedTypeInfo GetTypeFromObjectContextAssembly(TypeUsage typeUsage)
        {
            // Entity types are looked up by name; IsPrimitive stays false.
            if (typeUsage.EdmType is EntityType)
            {
                return new GeneratedTypeInfo
                {
                    Type= _queryManager.GetTypeFromObjectContextAssembly((typeUsage.EdmType as EntityType).Name)
                }     ;
            }
            else if (typeUsage.EdmType is PrimitiveType)
            {
                // Chooses the CLR type from the primitive's type name, taking the nullable form
                // when the usage is nullable; e.g. "System.Int32" with Nullable true gives int?.
                // String and byte[] are reference types and ignore Nullable, and unlisted names
                // such as "System.Decimal" throw NotSupportedException.
                switch ((typeUsage.EdmType as PrimitiveType).Type)
                {
                    case "System.Int64":
                        return new GeneratedTypeInfo() { Type = typeUsage.Nullable ? typeof(long?) : typeof(long), IsPrimitive = true };
                    case "System.Byte":
                        return new GeneratedTypeInfo() { Type = typeUsage.Nullable ? typeof(byte?) : typeof(byte), IsPrimitive = true };
                    case "System.Int32":
                        return new GeneratedTypeInfo() { Type = typeUsage.Nullable ? typeof(int?) : typeof(int), IsPrimitive = true };
                    case "System.Int16":
                        return new GeneratedTypeInfo() { Type = typeUsage.Nullable ? typeof(short?) : typeof(short), IsPrimitive = true };
                    case "System.String":
                        return new GeneratedTypeInfo() { Type = typeof(string), IsPrimitive = true }; 
                    case "System.Boolean":
                        return new GeneratedTypeInfo() { Type = typeUsage.Nullable ? typeof(bool?) : typeof(bool), IsPrimitive = true }; 
                    case "System.DateTime":
                        return new GeneratedTypeInfo() { Type = typeUsage.Nullable ? typeof(DateTime?) : typeof(DateTime), IsPrimitive = true }; 
                    case "System.DateTimeOffset":
                        return new GeneratedTypeInfo() { Type = typeUsage.Nullable ? typeof(DateTimeOffset?) : typeof(DateTimeOffset), IsPrimitive = true }; 
                    case "System.Guid":
                        return new GeneratedTypeInfo() { Type = typeUsage.Nullable ? typeof(Guid?) : typeof(Guid), IsPrimitive = true }; 
                    case "System.Byte[]":
                        return new GeneratedTypeInfo() { Type = typeof(byte[]), IsPrimitive = true }; 
                    case "System.TimeSpan":
                        return new GeneratedTypeInfo() { Type = typeUsage.Nullable ? typeof(TimeSpan?) : typeof(TimeSpan), IsPrimitive = true };
                    default:
                        throw new NotSupportedException();
                }
            }
            else if (typeUsage.EdmType is CollectionType)
            {
                // A collection resolves to its element type, not to a collection type, and keeps
                // the element's IsPrimitive flag.
                return GetTypeFromObjectContextAssembly(((CollectionType)typeUsage.EdmType).TypeUsage);
            }

            else if (typeUsage.EdmType is RowType)
            {
                // A new transient builder is created on every call that resolves a row type.
                var assemblyBuilder = TransientAssemblyBuilder.CreateInstance(AssemblyBuilderAccess.Run, null, "DynamicAssembly");

                // Each row column becomes a private field named with a leading underscore, plus a
                // property under the column's own name, typed by resolving the column recursively.
                // E.g. columns Id (Int32) and Name (String) give _Id:int and _Name:string with
                // properties Id and Name.
                var aclass = assemblyBuilder.CreateType(((RowType)typeUsage.EdmType).EdmProperties.Select(o => new TransientFields()
                {
                    Name = "_" + o.Name,
                    Type = GetTypeFromObjectContextAssembly(o.TypeUsage).Type,
                    EncapsulateFieldOrNot = true,
                    FieldAttributes = FieldAttributes.Private,
                    InitInConstructor = true,
                    PropertyName = o.Name
                }).ToArray(), TypeAttributes.Public, null, null);


                // The built class is returned with IsPrimitive false.
                return new GeneratedTypeInfo()
                {
                    Type = aclass
                }; ;
            }
            else
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Set by Close and reported by IsClosed.
        /// </summary>
        private bool _isClosed;

        public void Close()
        {
            _isClosed = true;
            // The enumerator is null for commands that returned no rows, hence the check.
            if (enumerator != null) ((IEnumerator<object>)enumerator).Dispose();
        }

        public int Depth
        {
            get { throw new NotImplementedException(); }
        }

        public DataTable GetSchemaTable()
        {
            throw new NotImplementedException();
        }

        public bool IsClosed
        {
            get { return _isClosed; }
        }

        /// <summary>
        /// Row source set by queries, stored queries, and inserts or updates with a returning
        /// clause; other commands leave it null.
        /// </summary>
        private IEnumerator enumerator;

        /// <summary>
        /// Advances the same enumerator as Read.
        /// </summary>
        public bool NextResult()
        {
            return enumerator.MoveNext();
        }

        public bool Read()
        {
            // Advances to the next row; returns false once the rows are exhausted.
            return enumerator.MoveNext();
        }

        public int RecordsAffected
        {
            get { throw new NotImplementedException(); }
        }

        public void Dispose()
        {
            throw new NotImplementedException();
        }

        public int FieldCount
        {
            // Columns are the public properties of the row type, so FieldCount is their number;
            // e.g. a row type with Id and Name gives 2.
            get { return _type.GetProperties().Count(); }
        }

        public bool GetBoolean(int i)
        {
            throw new NotImplementedException();
        }

        public byte GetByte(int i)
        {
            throw new NotImplementedException();
        }

        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            throw new NotImplementedException();
        }

        public char GetChar(int i)
        {
            throw new NotImplementedException();
        }

        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
        {
            throw new NotImplementedException();
        }

        public IDataReader GetData(int i)
        {
            throw new NotImplementedException();
        }

        public string GetDataTypeName(int i)
        {
            return _type.GetProperties()[i].DeclaringType.Name;
        }

        public DateTime GetDateTime(int i)
        {
            throw new NotImplementedException();
        }

        public decimal GetDecimal(int i)
        {
            throw new NotImplementedException();
        }

        public double GetDouble(int i)
        {
            throw new NotImplementedException();
        }

        public Type GetFieldType(int i)
        {
            throw new NotImplementedException();
        }

        public float GetFloat(int i)
        {
            throw new NotImplementedException();
        }

        public Guid GetGuid(int i)
        {
            throw new NotImplementedException();
        }

        public Int16 GetInt16(int i)
        {
            throw new NotImplementedException();
        }

        public Int32 GetInt32(int i)
        {
            throw new NotImplementedException();
        }

        public Int64 GetInt64(int i)
        {
            throw new NotImplementedException();
        }

        public string GetName(int i)
        {
            // Ordinals index the array GetProperties returns for the row type.
            return _type.GetProperties()[i].Name;
        }

        public int GetOrdinal(string name)
        {
            throw new NotImplementedException();
        }

        public string GetString(int i)
        {
            throw new NotImplementedException();
        }

        public object GetValue(int i)
        {
            // Reads property i of the current row by reflection, using the row's runtime type
            // rather than _type.
            return enumerator.Current.GetType().GetProperties()[i].GetValue(enumerator.Current, null);

        }

        public int GetValues(object[] values)
        {
            throw new NotImplementedException();
        }

        public bool IsDBNull(int i)
        {
            throw new NotImplementedException();
        }

        public object this[string name]
        {
            get { throw new NotImplementedException(); }
        }

        public object this[int i]
        {
            get { throw new NotImplementedException(); }
        }

        public int VisibleFieldCount { get; set; }

        public IEnumerator GetEnumerator()
        {
            throw new NotImplementedException();
        }
        public bool HasRows { get; set; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual Type GetProviderSpecificFieldType(int ordinal)
        {
            return GetFieldType(ordinal);
        }

        /// <summary>
        /// Provider-specific values are the same reflected values GetValue returns.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual object GetProviderSpecificValue(int ordinal)
        {
            return GetValue(ordinal);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual int GetProviderSpecificValues(object[] values)
        {
            return GetValues(values);
        }
    }
}
