/*
 * Translates a tree of Db* command nodes into a System.Linq.Expressions tree made of Queryable and
 * Enumerable calls, which starts from the expression the query manager returns for each scanned
 * model type. Each Visit overload handles one node kind and reaches its children through
 * Visit(DbExpression), which dispatches back here by Accept. Nodes that bind a variable (filter,
 * project, sort, skip, join, group-by, apply) create a ParameterExpression and add it to the
 * shared _variableReference list while their lambda bodies are visited, then remove it, so
 * variable references resolve by name against what is currently in scope. CLR types come from the
 * assembly-types service and parameter values from the service parameter array. Join results use
 * row types built at runtime. Node kinds with no translation throw NotImplementedException or
 * NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity.SqlServer;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Reflection.Emit;
using DataServiceInterface.CommandHolders;
using GALROVEL.Utility.Dynamic;

namespace DataService.CommandResolver
{
    /// <summary>
    /// One instance carries per-query state (the parameter values and the variable scope list), so
    /// each instance serves the translation of a single command tree.
    /// </summary>
    public class DbExpressionToLinqExpressionConvertor : DbExpressionVisitor<Expression>
    {
        /// <summary>
        /// Maps the tree's type descriptions to CLR types; the code reads both .Type and
        /// .IsPrimitive from what it returns.
        /// </summary>
        private readonly IAssemblyTypesAware _assemblyTypesAware;
        /// <summary>
        /// Supplies the root LINQ expression for a model type, which becomes the source wherever a
        /// scan has no ParameterExpression of its own.
        /// </summary>
        private readonly IDataServiceQueryManager _queryManager;
        /// <summary>
        /// Values for parameter references and for LIKE patterns or escapes that resolve to
        /// parameters; entries are matched by ParameterName with Single, so each name must occur
        /// exactly once.
        /// </summary>
        private DataServiceInterface.ServiceParameter[] _parameters;
        private readonly ParameterExpression[] _parameterExpressions;

        /// <summary>
        /// Lambda parameters that are in scope while child nodes are visited. Each binding visit
        /// adds its parameter before visiting bodies that may use the variable and removes it
        /// before returning. A variable reference is looked up here by name.
        /// </summary>
        public readonly List<ParameterExpression> _variableReference = new List<ParameterExpression>();

        /// <summary>
        /// Only stores its arguments; the Visit methods do all the work.
        /// </summary>
        public DbExpressionToLinqExpressionConvertor(IAssemblyTypesAware assemblyTypesAware,
            IDataServiceQueryManager queryManager, DataServiceInterface.ServiceParameter[] serviceParameters,
            ParameterExpression[] parameterExpressions)
        {
            _assemblyTypesAware = assemblyTypesAware;
            _queryManager = queryManager;
            _parameters = serviceParameters;
            _parameterExpressions = parameterExpressions;
        }

        #region Overriden Methods

        /// <summary>
        /// Resolves a variable reference to the ParameterExpression registered under the same name.
        /// SingleOrDefault throws if two in-scope parameters share that name. A name that is not
        /// registered produces the "Variable Not Exists" exception, e.g. a predicate that uses a
        /// variable of an enclosing node that has already removed it.
        /// </summary>
        public override Expression Visit(DbVariableReferenceExpression expression)
        {
            var parameterExpression =
                _variableReference.SingleOrDefault(o => o.Name == expression.VariableName);
            if (parameterExpression == null)
            {
                throw new Exception("Variable Not Exists");
            }
            return parameterExpression;
        }

        /// <summary>
        /// Translates UNION ALL as Queryable.Concat. Concat needs both sides to have the same
        /// element type, so both inputs must be projections, and the right side is forced to the
        /// left side's types before it is visited.
        /// </summary>
        public override Expression Visit(DbUnionAllExpression expression)
        {
            var left = Visit(expression.Left);
            if (expression.Left is DbProjectExpression)
            {
                // Overwrites the right projection's result type, and below the right input's own
                // result type, with the left's. This mutates the input tree, so the right Select
                // builds the same element type as the left one.
                if (expression.Right is DbProjectExpression)
                {
                    ((DbProjectExpression)expression.Right).Projection.ResultType =
                        ((DbProjectExpression)expression.Left).Projection.ResultType;
                }
                else
                {
                    throw new NotSupportedException();
                }
            }
            else
            {
                throw new NotSupportedException();
            }
            expression.Right.ResultType = expression.Left.ResultType;
            var right = Visit(expression.Right);
            // left.Type is IQueryable<T>, so its single generic argument T supplies Concat<T>.
            var concatExpression = Expression.Call(typeof(Queryable), "Concat", left.Type.GetGenericArguments(), left,
                                                   right);
            return concatExpression;

        }
        public override Expression Visit(DbTreatExpression expression)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Translates a skip node: the input is ordered by its sort clauses, then Queryable.Skip is
        /// applied with the visited count. Skip is called on the ordered sequence, so at least one
        /// sort clause is needed to give it a source.
        /// </summary>
        public override Expression Visit(DbSkipExpression expression)
        {
            // The input is visited before the node's variable is registered, so the input cannot
            // refer to that variable, while the sort keys and the count below can.
            var analyzedExpression = Visit(expression.Input.Expression);

            var parameterExpression = Expression.Parameter(
                _assemblyTypesAware.GetTypeFromObjectContextAssembly(expression.Input.VariableType).Type,
                expression.Input.VariableName);
            _variableReference.Add(parameterExpression);
            Expression countExpression = Visit(expression.Count);

            MethodCallExpression orderByExpression = null;

            foreach (var sortClause in expression.SortOrder)
            {
                // The sort key becomes a lambda over this node's variable. Its type Func<T, K>
                // gives GetGenericArguments() = [T, K], which are exactly the type arguments
                // OrderBy<TSource, TKey> and the ThenBy variants need.
                var sortExpression = Expression.Lambda(Visit(sortClause.Expression), parameterExpression);
                // The first clause starts the ordering and every later clause chains on it. For
                // clauses (Name asc, Age desc) the result is OrderBy(x =>
                // x.Name).ThenByDescending(x => x.Age).
                if (orderByExpression == null)
                {
                    if (sortClause.Ascending)
                    {
                        orderByExpression = Expression.Call(typeof(Queryable), "OrderBy", sortExpression.Type.GetGenericArguments(),
                                                            analyzedExpression, sortExpression);
                    }
                    else
                    {
                        orderByExpression = Expression.Call(typeof(Queryable), "OrderByDescending", sortExpression.Type.GetGenericArguments(),
                                                            analyzedExpression, sortExpression);
                    }
                }
                else if (sortClause.Ascending)
                {
                    orderByExpression = Expression.Call(typeof(Queryable), "ThenBy", sortExpression.Type.GetGenericArguments(),
                                                        orderByExpression, sortExpression);
                }
                else
                {
                    orderByExpression = Expression.Call(typeof(Queryable), "ThenByDescending", sortExpression.Type.GetGenericArguments(),
                                                        orderByExpression, sortExpression);
                }
            }

            // Skip<T> takes only the element type, which is the type of this node's variable.
            var skipExpression = Expression.Call(typeof(Queryable), "Skip", new[] { parameterExpression.Type },
                                                 orderByExpression, countExpression
                );
            // Removing the variable after the last use keeps _variableReference limited to the
            // variables of enclosing nodes.
            _variableReference.Remove(parameterExpression);
            return skipExpression;
        }

        /// <summary>
        /// Builds OrderBy/OrderByDescending for the first sort clause and ThenBy/ThenByDescending
        /// for each later one, in clause order. The input is visited before the variable is
        /// registered. With no sort clauses the loop does not run, and the returned expression is
        /// null.
        /// </summary>
        public override Expression Visit(DbSortExpression expression)
        {
            MethodCallExpression orderByExpression = null;
            var inputExpression = Visit(expression.Input.Expression);
            var parameterExpression = Expression.Parameter(
                _assemblyTypesAware.GetTypeFromObjectContextAssembly(expression.Input.VariableType).Type,
                expression.Input.VariableName);
            _variableReference.Add(parameterExpression);
            foreach (var sortClause in expression.SortOrder)
            {
                // Each key lambda's Func<T, K> type supplies the [T, K] generic arguments for the
                // sort call, the same way as in the skip translation.
                var sortExpression = Expression.Lambda(Visit(sortClause.Expression), parameterExpression);
                if (orderByExpression == null)
                {
                    if (sortClause.Ascending)
                    {
                        orderByExpression = Expression.Call(typeof(Queryable), "OrderBy", sortExpression.Type.GetGenericArguments(),
                                                            inputExpression, sortExpression);
                    }
                    else
                    {
                        orderByExpression = Expression.Call(typeof(Queryable), "OrderByDescending", sortExpression.Type.GetGenericArguments(),
                                                            inputExpression, sortExpression);
                    }
                }
                else if (sortClause.Ascending)
                {
                    orderByExpression = Expression.Call(typeof(Queryable), "ThenBy", sortExpression.Type.GetGenericArguments(),
                                                        orderByExpression, sortExpression);
                }
                else
                {
                    orderByExpression = Expression.Call(typeof(Queryable), "ThenByDescending", sortExpression.Type.GetGenericArguments(),
                                                        orderByExpression, sortExpression);
                }

            }
            _variableReference.Remove(parameterExpression);
            return orderByExpression;
        }

        /// <summary>
        /// Translates a scan into the source of a query. If the node carries a ParameterExpression,
        /// the scan becomes member access to TargetKey on that parameter, e.g. a collection
        /// property of an outer element.
        /// </summary>
        public override Expression Visit(DbScanExpression expression)
        {
            if (expression.ParameterExpression != null)
            {
                return Expression.PropertyOrField(expression.ParameterExpression, expression.TargetKey);
            }

            // Otherwise the element type of the collection result is mapped to a model type, and
            // the query manager supplies the root expression for that type.
            var modelType =
                _assemblyTypesAware.GetTypeFromObjectContextAssembly(((CollectionType)expression.ResultType.EdmType).TypeUsage);
            var visitExpression = _queryManager.GetExpression(modelType.Type);
            return visitExpression;
        }

        public override Expression Visit(DbRelationshipNavigationExpression expression)
        {
            throw new NotImplementedException();
        }

        public override Expression Visit(DbRefExpression expression)
        {
            throw new NotImplementedException();
        }

        public override Expression Visit(DbQuantifierExpression expression)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Property access on the visited instance. PropertyOrField resolves EdmMemberName by name
        /// on the instance's CLR type and throws if no property or field has that name.
        /// </summary>
        public override Expression Visit(DbPropertyExpression expression)
        {
            return Expression.PropertyOrField(Visit(expression.Instance), expression.EdmMemberName);
        }

        /// <summary>
        /// Creates a parameter but does not add it to _variableReference, so variable references
        /// cannot resolve to it unless the caller registers it.
        /// </summary>
        public ParameterExpression InsertParameterExpression(Type type, String name)
        {
            return Expression.Parameter(type, name);
        }

        /// <summary>
        /// Translates a projection into Queryable.Select. The input is visited first. The
        /// projection body is then visited with the node's variable in scope and wrapped in a
        /// lambda over that variable.
        /// </summary>
        public override Expression Visit(DbProjectExpression expression)
        {
            var inputExpression = Visit(expression.Input.Expression);
            var resultType =
                _assemblyTypesAware.GetTypeFromObjectContextAssembly(expression.Input.Expression.ResultType);
            var parameterExpression = Expression.Parameter(
                _assemblyTypesAware.GetTypeFromObjectContextAssembly(expression.Input.VariableType).Type,
                expression.Input.VariableName);
            _variableReference.Add(parameterExpression);

            var projectonExpression = Visit(expression.Projection);
            var lambdaExpression = Expression.Lambda(projectonExpression, parameterExpression);

            // Queryable.Select needs an IQueryable<T> source for the variable's type T. An input
            // that is only, for example, an IEnumerable<T> collection property is wrapped with
            // AsQueryable first. Inputs that already qualify are left unchanged.
            if (!typeof(IQueryable<>).MakeGenericType(parameterExpression.Type).IsAssignableFrom(inputExpression.Type))
            {
                inputExpression = Expression.Call(typeof(Queryable), "AsQueryable", new[] { parameterExpression.Type },
                                                  inputExpression);
            }

            // Select<TSource, TResult> takes the variable type and the projection body's type,
            // e.g. Select<Order, decimal> for a projection of o.Total.
            var selectExpression = Expression.Call(
                typeof(Queryable), "Select", new[] { parameterExpression.Type, projectonExpression.Type },
                inputExpression, lambdaExpression);
            _variableReference.Remove(parameterExpression);
            return selectExpression;
        }

        /// <summary>
        /// Turns a parameter reference into a constant holding the service parameter's value, found
        /// by name with Single, so a missing or duplicated name throws.
        /// </summary>
        public override Expression Visit(DbParameterReferenceExpression expression)
        {
            var parameter = _parameters.Single(o => o.ParameterName == expression.ParameterName);
            var type = _assemblyTypesAware.GetTypeFromObjectContextAssembly(expression.ResultType);
            Expression constant = null;

            // A nullable parameter whose value is DBNull becomes a null constant typed with the
            // mapped CLR type, so that comparisons against typed members still type-check.
            if (parameter.IsNullable && parameter.Value is DBNull)
            {
                constant = Expression.Constant(null, type.Type);
            }
            else if (parameter.IsNullable)
            {
                // A nullable parameter with a real value keeps the mapped type, e.g. a boxed 5
                // typed as int? when the mapping yields int?, which lets it meet a nullable column
                // without conversion.
                constant = Expression.Constant(parameter.Value, type.Type);
            }
            else
            {
                // A non-nullable parameter takes its constant type from the value's runtime type.
                constant = Expression.Constant(parameter.Value);
            }

            return constant;
        }

        /// <summary>
        /// Both operands are visited in order and combined with Expression.Or. On bool operands
        /// this is a logical OR node that does not short-circuit.
        /// </summary>
        public override Expression Visit(DbOrExpression expression)
        {
            var left = Visit(expression.Left);
            var right = Visit(expression.Right);

            var orExpression = Expression.Or(left, right);
            return orExpression;
        }

        public override Expression Visit(DbOfTypeExpression expression)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// A null literal becomes a null constant of the mapped CLR type. Expression.Constant
        /// throws if that type cannot hold null, such as a non-nullable value type.
        /// </summary>
        public override Expression Visit(DbNullExpression expression)
        {
            var typeInfo = _assemblyTypesAware.GetTypeFromObjectContextAssembly(expression.ResultType);

            return Expression.Constant(null, typeInfo.Type);
        }

        /// <summary>
        /// Expression.Not on a bool operand gives logical negation; on an integer operand it gives
        /// bitwise complement.
        /// </summary>
        public override Expression Visit(DbNotExpression expression)
        {
            return Expression.Not(Visit(expression.Argument));
        }

        /// <summary>
        /// Builds a value from argument expressions and takes one of three routes depending on the
        /// mapped result type and the arguments.
        /// </summary>
        public override Expression Visit(DbNewInstanceExpression expression)
        {
            var typeInfo = _assemblyTypesAware.GetTypeFromObjectContextAssembly(expression.ResultType);
            var list = new List<Expression>();

            // For a type reported as primitive, each argument is converted to that type when
            // needed and the arguments form an array exposed as IQueryable. For example, constants
            // 1 and 2 with type int give new int[] { 1, 2 }.AsQueryable().
            if (typeInfo.IsPrimitive)
            {
                foreach (var arg in expression.Arguments)
                {
                    var visitExpression = Visit(arg);
                    if(typeInfo.Type != visitExpression.Type)
                    {
                        visitExpression =   Expression.Convert(visitExpression, typeInfo.Type);
                    }
                    list.Add(visitExpression);
                }
                var newArrayExpression = Expression.NewArrayInit(typeInfo.Type,list);
                return Expression.Call(typeof (Queryable), "AsQueryable", new[] {typeInfo.Type},newArrayExpression);
            }

            // A single constant argument is returned as is when its type already matches. If the
            // types differ and the target type has exactly one property, the constant is wrapped
            // by calling the constructor that takes that property's type, after converting the
            // constant if needed.
            if (expression.Arguments.Count == 1 &&
                expression.Arguments[0].ExpressionKind == DbExpressionKind.Constant)
            {
                var visit = Visit(expression.Arguments[0]);
                if (visit.Type != typeInfo.Type)
                {
                    // When the target has zero or several properties, the constant falls through
                    // and is returned unwrapped.
                    var properties = typeInfo.Type.GetProperties();
                    if (properties.Length == 1)
                    {
                        var constructor = typeInfo.Type.GetConstructor(new[] {properties[0].PropertyType});
                        var arguments = new[] {properties[0].PropertyType != visit.Type
                                                   ? Expression.Convert(visit, properties[0].PropertyType)
                                                   : visit};
                        var newExpression = Expression.New(constructor, arguments, properties);
                        if (newExpression != null)
                            return newExpression;
                    }
                }
                return visit;
            }
            // In the general case arguments are matched to the properties of the target type by
            // position, in the order GetProperties returns them. Each argument is converted when
            // its type differs from the matching property's type, e.g. an int argument for a long
            // property gets a Convert to long.
            using (var propsEnumerator  = typeInfo.Type.GetProperties().ToList().GetEnumerator())
            {
                foreach (var arg in expression.Arguments)
                {
                    propsEnumerator.MoveNext();
                    var visit = Visit(arg);
                    Expression expressionHolder = null;
                    if (propsEnumerator.Current.PropertyType != visit.Type)
                    {
                        expressionHolder = Expression.Convert(visit, propsEnumerator.Current.PropertyType);
                    }
                    else
                    {
                        expressionHolder = visit;
                    }
                    list.Add(expressionHolder);
                }
            }

            // The constructor is found by the property types in the same GetProperties order, and
            // New is given the properties as members, so the argument at position i initialises
            // property i.
            var constructorInfo =
                typeInfo.Type.GetConstructor(typeInfo.Type.GetProperties().Select(o => o.PropertyType).ToArray());
            return Expression.New(constructorInfo, list, typeInfo.Type.GetProperties());
        }

        /// <summary>
        /// Translates a limit into Queryable.Take with the visited limit as the count. The element
        /// type comes from the argument's single generic argument. WithTies is read but does not
        /// change the result.
        /// </summary>
        public override Expression Visit(DbLimitExpression expression)
        {
            Expression visit = Visit(expression.Argument);

            Expression constant = Visit(expression.Limit);
            var takeQueriable = Expression.Call(typeof (Queryable), "Take", visit.Type.GetGenericArguments(), visit,
                                      constant);
            var withTies = expression.WithTies;
            return takeQueriable;
        }

        /// <summary>
        /// Rewrites LIKE on a string argument into a String method call: a pattern wrapped in %
        /// becomes Contains, a trailing % only becomes StartsWith, and a leading % only becomes
        /// EndsWith. Patterns of other shapes throw NotImplementedException; non-string arguments
        /// throw NotSupportedException.
        /// </summary>
        public override Expression Visit(DbLikeExpression expression)
        {
            var argExpression = Visit(expression.Argument);

            // The string check uses the mapped CLR type of the argument, not the type of the
            // visited expression.
            if (_assemblyTypesAware.GetTypeFromObjectContextAssembly(expression.Argument.ResultType).Type == typeof (string))
            {
                var patternExpression = Visit(expression.Pattern);
                var escapeExpression = Visit(expression.Escape);
                string pattern;
                string escape;
                // Pattern and escape must each come out as a constant, or as a ParameterExpression
                // whose Name matches a service parameter. The text is needed at translation time
                // to choose the method, and any other expression shape throws.
                if (patternExpression is ConstantExpression)
                {
                    pattern = ((ConstantExpression) patternExpression).Value as string;
                }
                else if (patternExpression is ParameterExpression)
                {
                    pattern =
                        _parameters.Single(o => o.ParameterName == ((ParameterExpression)patternExpression).Name).Value as string;
                }
                else
                {
                    throw new NotImplementedException();
                }

                if (escapeExpression is ConstantExpression)
                {
                    escape = ((ConstantExpression)escapeExpression).Value as string;
                }
                else if (escapeExpression is ParameterExpression)
                {
                    escape =
                        _parameters.Single(o => o.ParameterName == ((ParameterExpression) escapeExpression).Name).Value as
                        string;
                }
                else
                {
                    throw new NotImplementedException();
                }

                // The Contains route is taken only when the final % is not preceded by the escape
                // string. With no escape, "%abc%" qualifies. With escape "~", a pattern ending in
                // "~%" skips this block.
                if (pattern.EndsWith("%") && !(!string.IsNullOrEmpty(escape) && pattern.EndsWith(escape + "%")))
                {
                    if (pattern.StartsWith("%"))
                    {
                        if (!string.IsNullOrEmpty(escape))
                        {
                            // Every occurrence of the escape string is removed from the pattern
                            // before the outer % characters are trimmed.
                            pattern = pattern.Replace(escape, "");
                        }
                        // Drops the first and the last character. For "%abc%" this is Substring(1,
                        // 5 - 2) = "abc", giving arg.Contains("abc").
                        pattern = pattern.Substring(1, pattern.Length - 2);
                        return
                            Expression.Call(argExpression,
                                            typeof (string).GetMethod("Contains", new[] {typeof (string)}),
                                            Expression.Constant(pattern,typeof(string)));
                    }
                }

                // Reached for a pattern that ends in % but does not start with one, e.g. "abc%".
                if (pattern.EndsWith("%") && !pattern.StartsWith("%"))
                {
                    if (!string.IsNullOrEmpty(escape))
                    {
                        pattern = pattern.Replace(escape, "");
                    }
                    // Drops only the trailing %: "abc%" has length 4, Substring(0, 3) = "abc",
                    // giving arg.StartsWith("abc").
                    pattern = pattern.Substring(0, pattern.Length - 1);
                    return
                        Expression.Call(argExpression,
                                        typeof (string).GetMethod("StartsWith", new[] {typeof (string)}),
                                        Expression.Constant(pattern,typeof (string)));
                }

                // Reached for a pattern that starts with % but does not end with one, e.g. "%abc".
                if (!pattern.EndsWith("%") && pattern.StartsWith("%"))
                {
                    if (!string.IsNullOrEmpty(escape))
                    {
                        pattern = pattern.Replace(escape, "");
                    }
                    // Drops only the leading %: "%abc" has length 4, Substring(1, 3) = "abc",
                    // giving arg.EndsWith("abc").
                    pattern = pattern.Substring(1, pattern.Length-1);
                    return
                        Expression.Call(argExpression,
                                        typeof (string).GetMethod("EndsWith", new[] {typeof (string)}),
                                        Expression.Constant(pattern, typeof(string)));
                }

                // Patterns without a leading or trailing %, such as "abc" or "a%c", and patterns
                // that are %-wrapped but escaped at the end, have no translation.
                throw new NotImplementedException();
            }
            else
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Translates joins. Both inputs are visited and their variables registered, then the join
        /// condition is analysed. Inner and left outer joins are built with Join, GroupJoin, Select
        /// and SelectMany, and all other join kinds throw. Every path that returns removes both
        /// variables from _variableReference.
        /// </summary>
        public override Expression Visit(DbJoinExpression expression)
        {
            // The left variable is registered before the right input is visited, so the right
            // input may refer to the left variable.
            var analyzedLeftInputExpression = Visit(expression.Left.Expression);
            var leftParameterExpression = Expression.Parameter(
                _assemblyTypesAware.GetTypeFromObjectContextAssembly(expression.Left.VariableType).Type,
                expression.Left.VariableName);
            _variableReference.Add(leftParameterExpression);

            var analyzedRightInputExpression = Visit(expression.Right.Expression);
            var rightParameterExpression = Expression.Parameter(
                _assemblyTypesAware.GetTypeFromObjectContextAssembly(expression.Right.VariableType).Type,
                expression.Right.VariableName);
            _variableReference.Add(rightParameterExpression);

            Expression leftKeyExpression = null;
            Expression rightKeyExpression = null;
            Expression joinConditionExpression = null;

            // An equality-style comparison is split into a left key and a right key for key-based
            // joins; any other condition is kept whole and later applied as a Where filter.
            if (expression.JoinCondition is DbComparisonExpression)
            {
                leftKeyExpression = Visit(((DbComparisonExpression)expression.JoinCondition).Left);
                rightKeyExpression = Visit(((DbComparisonExpression)expression.JoinCondition).Right);
                // Join and GroupJoin need both keys to have the same type. Only a value type
                // paired with its own Nullable form is reconciled, by lifting the plain side to
                // Nullable; any other mismatch throws NotSupportedException.
                if (leftKeyExpression.Type != rightKeyExpression.Type)
                {
                    if (leftKeyExpression.Type.IsValueType && rightKeyExpression.Type.IsValueType)
                    {
                        // Example: left key int?, right key int. The right key is not generic and
                        // int? equals Nullable<int>, so the right key is converted to int?.
                        if (!rightKeyExpression.Type.IsGenericType &&
                            (leftKeyExpression.Type ==
                             typeof (Nullable<>).MakeGenericType(rightKeyExpression.Type)) &&
                            leftKeyExpression.Type.GetGenericArguments().Single() == rightKeyExpression.Type)
                        {
                            rightKeyExpression =
                                Expression.Convert(rightKeyExpression,
                                                   typeof (Nullable<>).MakeGenericType(rightKeyExpression.Type));
                        }
                        else if (!leftKeyExpression.Type.IsGenericType && (rightKeyExpression.Type == typeof (Nullable<>).MakeGenericType(leftKeyExpression.Type)) && rightKeyExpression.Type.GetGenericArguments().Single() == leftKeyExpression.Type)
                        {
                            leftKeyExpression =
                                Expression.Convert(leftKeyExpression,
                                                   typeof (Nullable<>).MakeGenericType(leftKeyExpression.Type));
                        }
                        else
                        {
                            throw new NotSupportedException();
                        }

                    }
                    else
                    {
                        throw new NotSupportedException();
                    }
                }

                // The comparison may name the right variable first, as in b.Id = a.BId. If the
                // left key does not contain the left variable, the keys are swapped so that each
                // key lambda below is built over the variable it actually uses.
                if (!ExpressioonHelper.Contains(leftKeyExpression, leftParameterExpression))
                {
                    var tempExpression = leftKeyExpression;
                    leftKeyExpression = rightKeyExpression;
                    rightKeyExpression = tempExpression;
                }
            }
            else
            {
                joinConditionExpression = Visit(expression.JoinCondition);
            }

            // Dispatches on the node kind; only InnerJoin and LeftOuterJoin produce an expression.
            switch (((DbExpression)expression).ExpressionKind)
            {
                case DbExpressionKind.Except:
                    throw new NotImplementedException();
                case DbExpressionKind.GroupJoin:
                    throw new NotImplementedException();
                case DbExpressionKind.InnerJoin:
                    if (expression.JoinCondition is DbComparisonExpression)
                    {
                        // Equality inner join: Queryable.Join with the two key lambdas and a
                        // result selector that builds a runtime type from the two matched
                        // elements. Any other comparison kind throws.
                        if (expression.JoinCondition.ExpressionKind == DbExpressionKind.Equals)
                        {
                            // These are fresh unnamed parameters for the result selector, separate
                            // from the named variables that the key lambdas use.
                            var leftElementParameter =
                                Expression.Parameter(analyzedLeftInputExpression.Type.GetGenericArguments().Single());
                            var rightElementParameter =
                                Expression.Parameter(analyzedRightInputExpression.Type.GetGenericArguments().Single());
                            // The join's result row properties, in order, describe the fields of
                            // the runtime output type. Each field is a private field initialised
                            // in the constructor, with a property of the row property's name.
                            var rowProperties =
                                ((RowType)((CollectionType)((DbExpression)expression).ResultType.EdmType).TypeUsage.EdmType)
                                    .EdmProperties;

                            var outputType =
                                GALROVEL.Utility.Dynamic.TransientAssemblyBuilder.CreateInstance(AssemblyBuilderAccess.Run, null,
                                                                                             "DynamicAssembly").CreateType(
                                                                                                 rowProperties.Select(o => new TransientFields
                                                                                                     {
                                                                                                         Name = "_" + o.Name,
                                                                                                         Type = _assemblyTypesAware.GetTypeFromObjectContextAssembly(o.TypeUsage).Type,
                                                                                                         EncapsulateFieldOrNot = true,
                                                                                                         FieldAttributes = FieldAttributes.Private,
                                                                                                         InitInConstructor = true,
                                                                                                         PropertyName = o.Name
                                                                                                     }).ToArray(),
                                                                                                 TypeAttributes.Public, null, null);
                            // The selector passes the left and right elements to the output type's
                            // constructor, looked up by those two element types. This relies on
                            // the runtime type having a constructor with exactly those parameters,
                            // in row order, and the properties are given as members in the same
                            // order.
                            var resultSelector = Expression.Lambda(
                                Expression.New(
                                    outputType.GetConstructor(new[]
                                                                  {
                                                                      leftElementParameter.Type,
                                                                      rightElementParameter.Type
                                                                  }),
                                    new Expression[] { leftElementParameter, rightElementParameter },
                                    outputType.GetProperties()),
                                leftElementParameter, rightElementParameter);

                            // Join needs an IQueryable<T> outer source, so a left input that is
                            // only enumerable is wrapped with AsQueryable; the right input is
                            // passed unchanged.
                            if (!typeof(IQueryable<>).MakeGenericType(analyzedLeftInputExpression.Type.GetGenericArguments().Single())
                                                     .IsAssignableFrom(analyzedLeftInputExpression.Type))
                            {
                                analyzedLeftInputExpression = Expression.Call(typeof(Queryable), "AsQueryable",
                                                                              analyzedLeftInputExpression.Type.GetGenericArguments(),
                                                                              analyzedLeftInputExpression);
                            }

                            // Join<TOuter, TInner, TKey, TResult>: the key type is taken from the
                            // left key after any Nullable lifting, which the right key now shares.
                            var joinMeth = Expression.Call(typeof (Queryable), "Join",
                                                      new[]
                                                          {
                                                              leftElementParameter.Type,
                                                              rightElementParameter.Type,
                                                              leftKeyExpression.Type,
                                                              outputType
                                                          },
                                                      analyzedLeftInputExpression,
                                                      analyzedRightInputExpression, Expression.Lambda(leftKeyExpression, leftParameterExpression),
                                                      Expression.Lambda(rightKeyExpression, rightParameterExpression),
                                                      resultSelector);
                            _variableReference.Remove(leftParameterExpression);
                            _variableReference.Remove(rightParameterExpression);
                            return joinMeth;
                        }
                        throw new NotImplementedException();
                    }
                    else
                    {
                        // Non-equality inner join, as a correlated filter. Each left element is
                        // paired with the right input filtered by the condition, and the pairs are
                        // then flattened. The pair type has property a1 for the left element and
                        // a2 for an IEnumerable of right elements.
                        var outputType1 =
                            GALROVEL.Utility.Dynamic.TransientAssemblyBuilder.CreateInstance(AssemblyBuilderAccess.Run, null,
                                                                                         "DynamicAssembly").CreateType(
                                                                                             new[]
                                                                                                 {
                                                                                                     new TransientFields
                                                                                                         {
                                                                                                             Name = "_a1",
                                                                                                             Type = analyzedLeftInputExpression.Type.GetGenericArguments().Single(),
                                                                                                             EncapsulateFieldOrNot = true,
                                                                                                             FieldAttributes = FieldAttributes.Private,
                                                                                                             InitInConstructor = true,
                                                                                                             PropertyName = "a1"
                                                                                                         },
                                                                                                     new TransientFields
                                                                                                         {
                                                                                                             Name = "_a2",
                                                                                                             Type = typeof(IEnumerable<>).MakeGenericType(analyzedRightInputExpression.Type.GetGenericArguments()),
                                                                                                             EncapsulateFieldOrNot = true,
                                                                                                             FieldAttributes = FieldAttributes.Private,
                                                                                                             InitInConstructor = true,
                                                                                                             PropertyName = "a2"
                                                                                                         }
                                                                                                 },
                                                                                             TypeAttributes.Public, null, null);
                        var resultType = _assemblyTypesAware.GetTypeFromObjectContextAssembly(((DbExpression)expression).ResultType).Type;
                        // The Where lambda's parameter is only the right variable. The left
                        // variable in the condition is bound because this Where sits inside the
                        // pair selector lambda over the left variable.
                        var whereMeth = Expression.Call(typeof(Queryable), "Where", new[] { rightParameterExpression.Type }, analyzedRightInputExpression,
                                                  Expression.Lambda(joinConditionExpression, rightParameterExpression));
                        // The pair selector calls the pair type's constructor found by (left type,
                        // type of the Where call) and passes the left element together with its
                        // filtered right sequence.
                        var pairSelector = Expression.Lambda(
                            Expression.New(
                                outputType1.GetConstructor(new[]
                                                               {
                                                                   leftParameterExpression.Type,
                                                                   whereMeth.Type
                                                               }),
                                new Expression[] { leftParameterExpression, whereMeth },
                                outputType1.GetProperties()),
                            leftParameterExpression);
                        // Select turns each left element into one pair, and the SelectMany below
                        // expands each pair into one result per right element in a2.
                        var selectMeth = Expression.Call(typeof(Queryable), "Select",
                                                         new[] { leftParameterExpression.Type, outputType1 },
                                                         analyzedLeftInputExpression, pairSelector);

                        var collectionParameter = Expression.Parameter(outputType1);
                        var pairParameter = Expression.Parameter(outputType1);
                        var rightElementParameter = Expression.Parameter(rightParameterExpression.Type);

                        // SelectMany with a collection selector pair => pair.a2 and a result
                        // selector (pair, right) => new Result(pair.a1, right). Left elements
                        // whose a2 is empty produce no result, which gives inner-join behaviour.
                        var selectManyMeth = Expression.Call(typeof (Queryable), "SelectMany",
                                                             new[]
                                                                 {
                                                                     outputType1,
                                                                     rightParameterExpression.Type,
                                                                     resultType
                                                                 }, selectMeth,
                                                             Expression.Lambda(
                                                                 Expression.MakeMemberAccess(collectionParameter,
                                                                                             outputType1.GetProperty("a2")),
                                                                 collectionParameter),
                                                             Expression.Lambda(
                                                                 Expression.New(
                                                                     resultType.GetConstructor(new[]
                                                                                                   {
                                                                                                       leftParameterExpression.Type,
                                                                                                       rightParameterExpression.Type
                                                                                                   }),
                                                                     new Expression[]
                                                                         {
                                                                             Expression.MakeMemberAccess(pairParameter, outputType1.GetProperty("a1")),
                                                                             rightElementParameter
                                                                         },
                                                                     resultType.GetProperties())
                                                                 , pairParameter, rightElementParameter));
                        _variableReference.Remove(leftParameterExpression);
                        _variableReference.Remove(rightParameterExpression);
                        return selectManyMeth;
                    }
                case DbExpressionKind.LeftOuterJoin:
                    if (expression.JoinCondition is DbComparisonExpression)
                    {
                        if (expression.JoinCondition.ExpressionKind == DbExpressionKind.Equals)
                        {
                            // Equality left outer join: GroupJoin collects the matching right
                            // elements for each left element into a pair type, and DefaultIfEmpty
                            // turns an empty group into a single null. The SelectMany below then
                            // yields a result row for every left element.
                            var outputType =
                                GALROVEL.Utility.Dynamic.TransientAssemblyBuilder.CreateInstance(AssemblyBuilderAccess.Run, null,
                                                                                             "DynamicAssembly").CreateType(
                                                                                                 new[]
                                                                                                     {
                                                                                                         new TransientFields
                                                                                                             {
                                                                                                                 Name = "_a1",
                                                                                                                 Type = analyzedLeftInputExpression.Type.GetGenericArguments().Single(),
                                                                                                                 EncapsulateFieldOrNot = true,
                                                                                                                 FieldAttributes = FieldAttributes.Private,
                                                                                                                 InitInConstructor = true,
                                                                                                                 PropertyName = "a1"
                                                                                                             },
                                                                                                         new TransientFields
                                                                                                             {
                                                                                                                 Name = "_a2",
                                                                                                                 Type = typeof(IEnumerable<>).MakeGenericType(analyzedRightInputExpression.Type.GetGenericArguments()),
                                                                                                                 EncapsulateFieldOrNot = true,
                                                                                                                 FieldAttributes = FieldAttributes.Private,
                                                                                                                 InitInConstructor = true,
                                                                                                                 PropertyName = "a2"
                                                                                                             }
                                                                                                     },
                                                                                                 TypeAttributes.Public, null, null);
                            var leftElementParameter =
                                Expression.Parameter(analyzedLeftInputExpression.Type.GetGenericArguments().Single(), "p1");
                            var groupParameter =
                                Expression.Parameter(
                                    typeof(IEnumerable<>).MakeGenericType(analyzedRightInputExpression.Type.GetGenericArguments()), "p2");
                            var leftElementType = analyzedLeftInputExpression.Type.GetGenericArguments().Single();
                            var rightElementParameter =
                                Expression.Parameter(analyzedRightInputExpression.Type.GetGenericArguments().Single());

                            // Enumerable.DefaultIfEmpty on the group yields one default element
                            // when the group is empty. For a right input of reference type, that
                            // default element is null.
                            var defaultIfEmptyMeth = Expression.Call(typeof(Enumerable), "DefaultIfEmpty",
                                                                     groupParameter.Type.GetGenericArguments(), groupParameter);
                            // The pair constructor is found by the pair type's own property types
                            // in GetProperties order, so a1 and a2 must come back in declaration
                            // order for the arguments to line up.
                            var groupSelector = Expression.Lambda(
                                Expression.New(
                                    outputType.GetConstructor(outputType.GetProperties().Select(o => o.PropertyType).ToArray()),
                                    new Expression[] { leftElementParameter, defaultIfEmptyMeth },
                                    outputType.GetProperties()),
                                leftElementParameter, groupParameter);

                            // GroupJoin<TOuter, TInner, TKey, TResult> uses the same key lambdas
                            // as the inner join. Each left element is paired with its possibly
                            // empty set of right matches.
                            var groupJoin = Expression.Call(typeof(Queryable), "GroupJoin",
                                                        new[] { leftElementType, rightElementParameter.Type, leftKeyExpression.Type, outputType },
                                                        analyzedLeftInputExpression,
                                                        analyzedRightInputExpression, Expression.Lambda(leftKeyExpression, leftParameterExpression),
                                                        Expression.Lambda(rightKeyExpression, rightParameterExpression),
                                                        groupSelector);

                            var resultType =
                                _assemblyTypesAware.GetTypeFromObjectContextAssembly(((DbExpression)expression).ResultType).Type;
                            var pairParameter = Expression.Parameter(outputType);
                            var collectionParameter = Expression.Parameter(outputType);

                            // Flattens each pair: the collection selector reads a2, which already
                            // went through DefaultIfEmpty. The result selector builds the join's
                            // result type from (a1, right). A left element with no matches
                            // therefore produces exactly one result whose right part is null.
                            var selectManyMeth = Expression.Call(typeof(Queryable), "SelectMany",
                                                                 new[]
                                                                 {
                                                                     outputType,
                                                                     rightElementParameter.Type,
                                                                     resultType
                                                                 }, groupJoin,
                                                                 Expression.Lambda(
                                                                     Expression.MakeMemberAccess(collectionParameter,
                                                                                                 outputType.GetProperty("a2")),
                                                                     collectionParameter),
                                                                 Expression.Lambda(
                                                                     Expression.New(
                                                                         resultType.GetConstructor(new[]
                                                                                                       {
                                                                                                           leftElementType,
                                                                                                           rightElementParameter.Type
                                                                                                       }),
                                                                         new Expression[]
                                                                             {
                                                                                 Expression.MakeMemberAccess(pairParameter, outputType.GetProperty("a1")),
                                                                                 rightElementParameter
                                                                             },
                                                                         resultType.GetProperties())
                                                                     , pairParameter, rightElementParameter));
                            _variableReference.Remove(leftParameterExpression);
                            _variableReference.Remove(rightParameterExpression);
                            return selectManyMeth;
                        }
                        else
                        {
                            throw new NotImplementedException();
                        }
                    }
                    else
                    {
                        // Non-equality left outer join: built like the non-equality inner join,
                        // except that DefaultIfEmpty is applied to each pair's filtered right
                        // sequence inside SelectMany.
                        var outputType1 =
                               GALROVEL.Utility.Dynamic.TransientAssemblyBuilder.CreateInstance(AssemblyBuilderAccess.Run, null,
                                                                                            "DynamicAssembly").CreateType(
                                                                                                new[]
                                                                                                    {
                                                                                                        new TransientFields
                                                                                                            {
                                                                                                                Name = "_a1",
                                                                                                                Type = analyzedLeftInputExpression.Type.GetGenericArguments().Single(),
                                                                                                                EncapsulateFieldOrNot = true,
                                                                                                                FieldAttributes = FieldAttributes.Private,
                                                                                                                InitInConstructor = true,
                                                                                                                PropertyName = "a1"
                                                                                                            },
                                                                                                        new TransientFields
                                                                                                            {
                                                                                                                Name = "_a2",
                                                                                                                Type = typeof(IEnumerable<>).MakeGenericType(analyzedRightInputExpression.Type.GetGenericArguments()),
                                                                                                                EncapsulateFieldOrNot = true,
                                                                                                                FieldAttributes = FieldAttributes.Private,
                                                                                                                InitInConstructor = true,
                                                                                                                PropertyName = "a2"
                                                                                                            }
                                                                                                    },
                                                                                                TypeAttributes.Public, null, null);
                        var resultType = _assemblyTypesAware.GetTypeFromObjectContextAssembly(((DbExpression)expression).ResultType).Type;
                        // As in the inner case, the Where lambda sees the left variable through
                        // the enclosing pair selector lambda.
                        var whereMeth = Expression.Call(typeof(Queryable), "Where", new[] { rightParameterExpression.Type }, analyzedRightInputExpression,
                                                  Expression.Lambda(joinConditionExpression, rightParameterExpression));
                        var pairSelector = Expression.Lambda(
                            Expression.New(
                                outputType1.GetConstructor(new[]
                                                               {
                                                                   leftParameterExpression.Type,
                                                                   whereMeth.Type
                                                               }),
                                new Expression[] { leftParameterExpression, whereMeth },
                                outputType1.GetProperties()),
                            leftParameterExpression);
                        var selectMeth = Expression.Call(typeof(Queryable), "Select",
                                                         new[] { leftParameterExpression.Type, outputType1 },
                                                         analyzedLeftInputExpression, pairSelector);

                        var collectionParameter = Expression.Parameter(outputType1);
                        var pairParameter = Expression.Parameter(outputType1);
                        var rightElementParameter = Expression.Parameter(rightParameterExpression.Type);

                        var resultSelector = Expression.Lambda(
                            Expression.New(
                                resultType.GetConstructor(new[]
                                                              {
                                                                  leftParameterExpression.Type,
                                                                  rightParameterExpression.Type
                                                              }),
                                new Expression[]
                                    {
                                        Expression.MakeMemberAccess(pairParameter, outputType1.GetProperty("a1")),
                                        rightElementParameter
                                    },
                                resultType.GetProperties()),
                            pairParameter, rightElementParameter);
                        var collectionAccess = Expression.MakeMemberAccess(collectionParameter, outputType1.GetProperty("a2"));

                        // The collection selector is pair => pair.a2.DefaultIfEmpty(). A left
                        // element whose filtered right sequence is empty still produces one
                        // result, with a default right element.
                        var selectManyMeth = Expression.Call(typeof(Queryable), "SelectMany",
                                                             new[]
                                                                 {
                                                                     outputType1,
                                                                     rightParameterExpression.Type,
                                                                     resultType
                                                                 }, selectMeth,
                                                             Expression.Lambda(
                                                                 Expression.Call(typeof(Enumerable), "DefaultIfEmpty",
                                                                                 collectionAccess.Type.GetGenericArguments(),
                                                                                 collectionAccess),
                                                                 collectionParameter),
                                                             resultSelector);
                        _variableReference.Remove(leftParameterExpression);
                        _variableReference.Remove(rightParameterExpression);
                        return selectManyMeth;
                    }
                // Right and full outer joins, and every other join kind, throw
                // NotImplementedException.
                case DbExpressionKind.RightOuterJoin:
                case DbExpressionKind.FullOuterJoin:
                default:
                    throw new NotImplementedException();

            }
        }

        public override Expression Visit(DbIsOfExpression expression)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// IS NULL is built as argument == typed null. The null is produced by visiting a synthetic
        /// null node with the argument's result type.
        /// </summary>
        public override Expression Visit(DbIsNullExpression expression)
        {
            var visitExpression = Visit(expression.Argument);
            // Visiting the synthetic node maps the type exactly as for a literal null, so the null
            // constant has the CLR type that the mapping assigns to the argument's type.
            var nullExpression = Visit(new DbNullExpression() { ExpressionKind = DbExpressionKind.Null, ResultType = expression.Argument.ResultType });
            // If the visited argument's type differs from the null's type, e.g. an int member
            // against an int? null, the argument is converted so that Expression.Equal gets
            // matching operand types.
            if (visitExpression.Type != nullExpression.Type)
            {
                visitExpression = Expression.Convert(visitExpression, nullExpression.Type);
            }
            return Expression.Equal(visitExpression, nullExpression);
        }

        /// <summary>
        /// IS EMPTY becomes !Queryable.Any(source). The source must be an IQueryable&lt;T&gt;,
        /// whose single generic argument supplies Any&lt;T&gt;.
        /// </summary>
        public override Expression Visit(DbIsEmptyExpression expression)
        {
            var visitExpression = Visit(expression.Argument);

            return
                Expression.Not(Expression.Call(typeof (Queryable), "Any", visitExpression.Type.GetGenericArguments(),
                                               visitExpression));
        }

        public override Expression Visit(DbIntersectExpression expression)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Translates a group-by into GroupBy followed by Select. The key is a runtime row built
        /// from the key expressions. The select builds the result row from the group key's
        /// properties followed by the aggregates, each computed over the group.
        /// </summary>
        public override Expression Visit(DbGroupByExpression expression)
        {
            // The input is visited before any variable of this node is registered.
            var analyzedInput = Visit(expression.Input.Expression);
            // The group variable is registered so that aggregate arguments written against it can
            // be resolved while the result selector is built.
            var parameterExpression = Expression.Parameter(
                _assemblyTypesAware.GetTypeFromObjectContextAssembly(expression.Input.GroupVariableType).Type,
                expression.Input.GroupVariableName);
            _variableReference.Add(parameterExpression);

            var keySelectorExpression = new DbNewInstanceExpression();
            var edmPropertyList = new List<EdmProperty>();
            // The first Keys.Count() properties of the result row describe the key columns, in key
            // order. For a result row (Region, Total) with one key, only Region goes into the key
            // description.
            for (int i = 0;
                 i < expression.Keys.Count();
                 i++)
            {
                edmPropertyList.Add(new EdmProperty
                                        {
                                            Name =
                                                ((RowType)
                                                 ((CollectionType)expression.ResultType.EdmType).
                                                     TypeUsage.EdmType).EdmProperties[i].Name,
                                            DefaultValue =
                                                ((RowType)
                                                 ((CollectionType)expression.ResultType.EdmType).
                                                     TypeUsage.EdmType).EdmProperties[i].DefaultValue,
                                            TypeUsage =
                                                ((RowType)
                                                 ((CollectionType)expression.ResultType.EdmType).
                                                     TypeUsage.EdmType).EdmProperties[i].TypeUsage,
                                            Nullable =
                                                ((RowType)
                                                 ((CollectionType)expression.ResultType.EdmType).
                                                     TypeUsage.EdmType).EdmProperties[i].Nullable
                                        });
            }
            // The synthetic key node gets a collection-of-row result type over those key
            // properties, and visiting it maps that row to the CLR key type.
            keySelectorExpression.ResultType = new TypeUsage
            {
                EdmType =
                    new CollectionType
                    {
                        TypeUsage = new TypeUsage
                        {
                            EdmType = new RowType
                            {
                                EdmProperties =
                                    edmPropertyList
                            },
                            Nullable = false
                        }
                    }
            };

            keySelectorExpression.Arguments = expression.Keys;
            // The keys are written against the input variable, the aggregates' arguments against the
            // group variable: both stand for an element of the input.
            var keyParameter = Expression.Parameter(parameterExpression.Type, expression.Input.VariableName);
            _variableReference.Add(keyParameter);
            Expression keySelectorAnalyzer = Visit(keySelectorExpression);
            _variableReference.Remove(keyParameter);

            // The key selector is a lambda over the key parameter, i.e. element => new Key(...).
            var lamndaExpression = Expression.Lambda(keySelectorAnalyzer, keyParameter);


            // GroupBy<TSource, TKey> yields IQueryable<IGrouping<TKey, TSource>>.
            var queryable = Expression.Call(typeof (Queryable), "GroupBy",
                                            new[]
                                                {
                                                    parameterExpression.Type,
                                                    keySelectorAnalyzer.Type
                                                }, analyzedInput, lamndaExpression);
            // With no keys and no enclosing variables in scope (only this node's group variable is
            // registered), DefaultIfEmpty makes an empty input still produce one group element.
            // The Select below therefore runs once and yields one result row, as an aggregate
            // without grouping does.
            if (expression.Keys.Count() == 0 && _variableReference.Count < 2)
            {
                queryable = Expression.Call(typeof (Queryable), "DefaultIfEmpty",
                                            new[]
                                                {
                                                    typeof (IGrouping<,>).MakeGenericType(
                                                        new[] {keySelectorAnalyzer.Type, parameterExpression.Type})
                                                }, queryable);
            }

            // The Select runs over groups, so the input variable name is rebound to an
            // IGrouping<TKey, TSource> parameter. Key column references and aggregates then read
            // from the group.
            var paramterOfInput = Expression.Parameter(typeof(IGrouping<,>).MakeGenericType(
                                            new[] { keySelectorAnalyzer.Type, parameterExpression.Type }), expression.Input.VariableName);
            _variableReference.Add(paramterOfInput);
            var subqueryExpressions = new List<DbExpression>();
            // Each key column becomes a nested property access <group>.Key.<name>, expressed as Db
            // nodes and resolved by name to the grouping parameter when the selector is visited.
            for (int i = 0; i < edmPropertyList.Count; i++)
            {
                var tempExpression = new DbPropertyExpression()
                                         {
                                             EdmMemberName = "Key",
                                             ExpressionKind = DbExpressionKind.Property,
                                             Instance = new DbVariableReferenceExpression()
                                                            {
                                                                ExpressionKind = DbExpressionKind.VariableReference,
                                                                VariableName = paramterOfInput.Name
                                                            },
                                             ResultType = keySelectorExpression.ResultType
                                         };
                var innerExpression = new DbPropertyExpression()
                {
                    EdmMemberName = edmPropertyList[i].Name,
                    Instance = tempExpression,
                    ExpressionKind = DbExpressionKind.Property,
                    ResultType = edmPropertyList[i].TypeUsage
                };

                subqueryExpressions.Add(innerExpression);
            }

            // Each aggregate becomes a function node whose SourceExpression is the grouping
            // parameter, so its translation aggregates over the group's elements. Every aggregate
            // must be a DbFunctionAggregate, or the cast throws.
            subqueryExpressions.AddRange(expression.Aggregates.Select(o => new DbFunctionExpression()
                                                                               {
                                                                                   SourceExpression = paramterOfInput,
                                                                                   ExpressionKind =
                                                                                       DbExpressionKind.Function,
                                                                                   ResultType = o.ResultType,
                                                                                   Arguments = o.Arguments.ToList(),
                                                                                   EdmFunc = ((DbFunctionAggregate)o).EdmFunction
                                                                               }));

            // The selector constructs the group-by's result row with key columns first and
            // aggregates after, the same positional order the row type uses.
            var selectorExpression = new DbNewInstanceExpression()
                                         {
                                             ResultType = ((DbExpression) expression).ResultType,
                                             Arguments = subqueryExpressions.ToArray()
                                         };
            var selectEsxppression = Visit(selectorExpression);

            var lamdaExpression = Expression.Lambda(selectEsxppression, paramterOfInput);

            // Select<IGrouping<TKey, TSource>, TResult> over the grouped sequence, which has
            // possibly gone through DefaultIfEmpty.
            var selectQueryable = Expression.Call(typeof (Queryable), "Select",
                                                  new[]
                                                      {
                                                          paramterOfInput.Type,
                                                          selectEsxppression.Type
                                                      }, queryable, lamdaExpression);
            // Both this node's group variable and the grouping parameter leave scope. The key
            // parameter was already removed after the key selector was visited.
            _variableReference.Remove(parameterExpression);
            _variableReference.Remove(paramterOfInput);
            return selectQueryable;
        }

        public override Expression Visit(DbRefKeyExpression expression)
        {
            throw new NotImplementedException();
        }

        public override Expression Visit(DbEntityRefExpression expression)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Maps canonical function names to LINQ calls. The aggregates Count, Min, Max and Sum work
        /// on SourceExpression, a group supplied by the group-by translation, while the string
        /// functions work on their visited arguments. Any other name throws NotSupportedException.
        /// </summary>
        public override Expression Visit(DbFunctionExpression expression)
        {
            if (expression.EdmFunc.FullName == "Edm.Count")
            {
                // Count ignores its arguments and counts the group's elements. For an
                // IGrouping<TKey, TElement> source, the last generic argument TElement is the
                // Count type argument.
                return Expression.Call(typeof(Enumerable),
                                       "Count",
                                       new Type[] { expression.SourceExpression.Type.GetGenericArguments().Last() },
                                       expression.SourceExpression);
            }
            if (expression.EdmFunc.FullName == "Edm.Min")
            {
                // The aggregate argument must visit to a member access directly on a parameter,
                // e.g. g.Price. Other shapes throw NotSupportedException, and a nested access such
                // as g.A.B fails the cast to ParameterExpression.
                var functionExpresion = Visit(expression.Arguments[0]);
                if (functionExpresion.NodeType != ExpressionType.MemberAccess)
                {
                    throw new NotSupportedException();
                }

                // The selector reuses the member access's own parameter, so MIN(g.Price) becomes
                // group.AsQueryable().Min(g => g.Price).
                var minSelector = Expression.Lambda(functionExpresion,
                                                    (ParameterExpression)
                                                    ((MemberExpression)functionExpresion).Expression);
                // The element type of the group is the last generic argument of its type, e.g.
                // Order for IGrouping<Key, Order>.
                var modelType = expression.SourceExpression.Type.GetGenericArguments().Last();
                return Expression.Call(typeof (Queryable), "Min",
                                       new[]
                                           {
                                               modelType,
                                               functionExpresion.Type
                                           }, Expression.Call(typeof (Queryable), "AsQueryable", new[] { modelType },
                                                              expression.SourceExpression), minSelector);
            }

            if (expression.EdmFunc.FullName == "Edm.Max")
            {
                var functionExpresion = Visit(expression.Arguments[0]);
                if (functionExpresion.NodeType != ExpressionType.MemberAccess)
                {
                    throw new NotSupportedException();
                }
                // Same construction as Min: the member access and its parameter form the selector,
                // and the group is exposed as IQueryable before Queryable.Max<TSource, TResult>.
                var maxSelector = Expression.Lambda(functionExpresion,
                                                    (ParameterExpression)
                                                    ((MemberExpression)functionExpresion).Expression);
                var modelType2 = expression.SourceExpression.Type.GetGenericArguments().Last();
                return Expression.Call(typeof(Queryable), "Max",
                                           new[]
                                           {
                                               modelType2,
                                               functionExpresion.Type
                                           }, Expression.Call(typeof(Queryable), "AsQueryable", new[] { modelType2 },
                                                              expression.SourceExpression), maxSelector);
            }

            if (expression.EdmFunc.FullName == "Edm.ToLower")
            {
                return Expression.Call(Visit(expression.Arguments[0]),
                                       typeof (string).GetMethod("ToLower", new Type[] {}));
            }

            if (expression.EdmFunc.FullName == "Edm.IndexOf")
            {
                // The first argument is searched for within the second. The 0-based .NET result is
                // shifted by one, so "abc".IndexOf("b") = 1 gives 2, and a search with no match
                // (-1) gives 0.
                return Expression.Add(Expression.Call(Visit(expression.Arguments[1]),
                                                      typeof (string).GetMethod("IndexOf", new Type[] {typeof (string)}),
                                                      Visit(expression.Arguments[0])), Expression.Constant(1));
            }

            if (expression.EdmFunc.FullName == "Edm.Concat")
            {
                // String concatenation is an Add node bound to String.Concat(string, string),
                // because Add has no built-in string operator.
                return Expression.Add(Visit(expression.Arguments[0]), Visit(expression.Arguments[1]),
                                      typeof (string).GetMethod("Concat", new[] {typeof (string), typeof (string)}));
            }

            if (expression.EdmFunc.FullName == "Edm.Length")
            {
                // Length reads the string's Length property, so the argument must visit to a
                // string-typed expression.
                return Expression.Property(Visit(expression.Arguments[0]), "Length");
            }

            if (expression.EdmFunc.FullName == "Edm.Trim")
            {
                return Expression.Call(Visit(expression.Arguments[0]), typeof (string).GetMethod("Trim", new Type[] {}));
            }

            if (expression.EdmFunc.FullName == "SqlServer.STR")
            {
                // Builds a call to SqlFunctions.StringConvert by invoking Expression.Call(Type,
                // string, Type[], Expression[]) through reflection. The overload is chosen from
                // the visited argument types, and a failure inside surfaces as a
                // TargetInvocationException.
                return
                    (Expression)
                    typeof (Expression).GetMethod("Call", new[] {typeof (Type), typeof (string), typeof (Type[]), typeof(Expression[])}).Invoke(null,
                                                                                                   new object[]
                                                                                                       {
                                                                                                           typeof (
                                                                                                               SqlFunctions),
                                                                                                           "StringConvert",
                                                                                                           Type.EmptyTypes,
                                                                                                           expression.Arguments.Select(
                                                                                                               dbExpression=>Visit(dbExpression)).ToArray()
                                                                                                       });
            }

            if (expression.EdmFunc.FullName == "Edm.Sum")
            {
                var functionExpresion = Visit(expression.Arguments[0]);
                if (functionExpresion.NodeType != ExpressionType.MemberAccess)
                {
                    throw new NotSupportedException();
                }
                var maxSelector = Expression.Lambda(functionExpresion,
                                                    (ParameterExpression)
                                                    ((MemberExpression)functionExpresion).Expression);
                var modelType2 = expression.SourceExpression.Type.GetGenericArguments().Last();
                // Only TSource is given because the Queryable.Sum overloads are not generic in the
                // result. The overload is picked by the selector's return type, e.g.
                // Expression<Func<T, decimal>> selects the decimal Sum.
                return Expression.Call(typeof(Queryable), "Sum",
                                           new[] {modelType2 }, Expression.Call(typeof(Queryable), "AsQueryable", new[] { modelType2 },
                                                              expression.SourceExpression), maxSelector);
            }
            throw new NotSupportedException();
        }

        /// <summary>
        /// Translates a filter into Queryable.Where. The input is visited first, and the predicate
        /// is visited with the node's variable in scope.
        /// </summary>
        public override Expression Visit(DbFilterExpression expression)
        {
            var visitExpression = Visit(expression.Input.Expression);
            var parameterExpression = Expression.Parameter(
                _assemblyTypesAware.GetTypeFromObjectContextAssembly(expression.Input.VariableType).Type,
                expression.Input.VariableName);
            _variableReference.Add(parameterExpression);
            var predicateExpression = Visit(expression.Predicate);
            var lambdaExpression = Expression.Lambda(predicateExpression, parameterExpression);
            // The input is always passed through AsQueryable<T>, so that Where receives an
            // IQueryable<T> of the variable's type even when the input is only enumerable.
            var asQueriable = Expression.Call(typeof(Queryable), "AsQueryable", new[] { parameterExpression.Type }, visitExpression);
            var whereExpression = Expression.Call(typeof (Queryable), "Where",
                                                  new[] {parameterExpression.Type},
                                                  asQueriable, lambdaExpression);

            _variableReference.Remove(parameterExpression);

            return whereExpression;
        }

        public override Expression Visit(DbExceptExpression expression)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Handles element (single-value) nodes for three argument shapes; any other argument
        /// throws NotSupportedException.
        /// </summary>
        public override Expression Visit(DbElementExpression expression)
        {
            if (expression.Argument is DbGroupByExpression)
            {

                // Over a group-by, the result is the count of produced rows. With no keys and no
                // enclosing variables, that count is 1 because of the DefaultIfEmpty step in the
                // group-by translation.
                var visitExpression = Visit(expression.Argument);
                return Expression.Call(typeof (Queryable), "Count", visitExpression.Type.GetGenericArguments(),
                                       visitExpression);
            }
            else if (expression.Argument is DbProjectExpression)
            {
                // A projection argument is returned as the projected query itself, without
                // selecting a single element.
                var analyzedExpression = Visit(expression.Argument);
                return analyzedExpression;
            }
            else if (expression.Argument is DbLimitExpression)
            {
                // Over a limit, FirstOrDefault takes the first row, and then the row's only
                // property is read. The row type must have exactly one property, or Single throws.
                var analyzedExpression = Visit(expression.Argument);
                var firstMethod=
                    Expression.Call(typeof(Queryable), "FirstOrDefault", analyzedExpression.Type.GetGenericArguments(),
                                    analyzedExpression);
                return Expression.MakeMemberAccess(firstMethod,firstMethod.Type.GetProperties().Single());
            }
            else
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Distinct&lt;T&gt; uses the single generic argument of the visited IQueryable&lt;T&gt;.
        /// </summary>
        public override Expression Visit(DbDistinctExpression expression)
        {
            var analyzedExpression = Visit(expression.Argument);
            return Expression.Call(typeof (Queryable), "Distinct", analyzedExpression.Type.GetGenericArguments(),
                                   analyzedExpression);
        }

        public override Expression Visit(DbDerefExpression expression)
        {
            throw new NotImplementedException();
        }


        public override Expression Visit(DbCrossJoinExpression expression)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The constant's expression type is the runtime type of the value, so a boxed int gives an
        /// int constant. Comparisons below add conversions when this does not match the other side.
        /// </summary>
        public override Expression Visit(DbConstantExpression expression)
        {
            return Expression.Constant(expression.Value);
        }

        /// <summary>
        /// Translates comparisons. Both sides are visited, left first, and aligned in type before
        /// the node is built. Comparison kinds other than the five handled here throw
        /// NotSupportedException.
        /// </summary>
        public override Expression Visit(DbComparisonExpression expression)
        {
            var left = Visit(expression.Left);

            var right = Visit(expression.Right);

            // For equality only the Nullable gap is bridged, in either direction: an int side
            // facing an int? side is converted to int?. Other type differences reach
            // Expression.Equal unchanged.
            if (expression.ExpressionKind == DbExpressionKind.Equals)
            {
                if (Nullable.GetUnderlyingType(right.Type) == left.Type)
                {
                    left = Expression.Convert(left, right.Type);
                }

                if (right.Type == Nullable.GetUnderlyingType(left.Type))
                {
                    right = Expression.Convert(right, left.Type);
                }

                return Expression.Equal(left, right);
            }

            if (expression.ExpressionKind == DbExpressionKind.GreaterThan)
            {
                // For ordering comparisons the right side is always converted to the left side's
                // type, e.g. an int constant against a long member becomes a long.
                if (right.Type != left.Type)
                {
                    right = Expression.Convert(right, left.Type);
                }
                // Strings have no > operator in expression trees, so the comparison becomes
                // String.Compare(left, right, InvariantCultureIgnoreCase) > 0. With this, "b" >
                // "A" is true, because case is ignored and "b" sorts after "a".
                if (right.Type == typeof (string))
                {
                    return
                        Expression.GreaterThan(
                            Expression.Call(typeof (string), "Compare", new Type[] {}, left, right,
                                            Expression.Constant(StringComparison.InvariantCultureIgnoreCase)),
                            Expression.Constant(0));
                }
                return Expression.GreaterThan((left), (right));
            }

            if (expression.ExpressionKind == DbExpressionKind.LessThan)
            {
                if (right.Type != left.Type)
                {
                    right = Expression.Convert(right, left.Type);
                }
                // Same String.Compare form as the greater-than case, tested with < 0.
                if (right.Type == typeof(string))
                {
                    return
                        Expression.LessThan(
                            Expression.Call(typeof(string), "Compare", new Type[] { }, left, right,
                                            Expression.Constant(StringComparison.InvariantCultureIgnoreCase)),
                           Expression.Constant(0));
                }
                return Expression.LessThan((left), (right));
            }


            if (expression.ExpressionKind == DbExpressionKind.GreaterThanOrEquals)
            {
                if (right.Type != left.Type)
                {
                    right = Expression.Convert(right, left.Type);
                }
                // Same String.Compare form, tested with >= 0; equal strings that differ only in
                // case pass.
                if (right.Type == typeof(string))
                {
                    return
                        Expression.GreaterThanOrEqual(
                            Expression.Call(typeof(string), "Compare", new Type[] { }, left, right,
                                            Expression.Constant(StringComparison.InvariantCultureIgnoreCase)),
                           Expression.Constant(0));
                }
                return Expression.GreaterThanOrEqual((left), (right));
            }

            if (expression.ExpressionKind == DbExpressionKind.LessThanOrEquals)
            {
                if (right.Type != left.Type)
                {
                    right = Expression.Convert(right, left.Type);
                }
                // Same String.Compare form, tested with <= 0.
                if (right.Type == typeof(string))
                {
                    return
                        Expression.LessThanOrEqual(
                            Expression.Call(typeof(string), "Compare", new Type[] { }, left, right,
                                            Expression.Constant(StringComparison.InvariantCultureIgnoreCase)),
                           Expression.Constant(0));
                }
                return Expression.LessThanOrEqual((left), (right));
            }

            throw new NotSupportedException();
        }

        /// <summary>
        /// A cast becomes Expression.Convert to the mapped result type, which throws when no
        /// conversion exists between the two CLR types.
        /// </summary>
        public override Expression Visit(DbCastExpression expression)
        {
            var visitExpression = Visit(expression.Argument);
            var resultExpressionType =
                _assemblyTypesAware.GetTypeFromObjectContextAssembly(((DbExpression) expression).ResultType);
            return Expression.Convert(visitExpression, resultExpressionType.Type);
        }

        /// <summary>
        /// Folds a CASE into nested conditional expressions, one WHEN at a time. WHEN a THEN 1 WHEN
        /// b THEN 2 ELSE 3 becomes a ? 1 : (b ? 2 : 3). Only the first When and Then of each level
        /// are used; the rest recurse.
        /// </summary>
        public override Expression Visit(DbCaseExpression expression)
        {
            var when = Visit(expression.When.First());
            var then = Visit(expression.Then.First());
            var convertionType = _assemblyTypesAware.GetTypeFromObjectContextAssembly(((DbExpression) expression).ResultType).Type;
            Expression elseExpression =null;
            // With more WHEN clauses left, the else branch is a new CASE node over the remaining
            // When/Then pairs with the same Else, visited recursively.
            if(expression.When.Count()>1)
            {
                elseExpression =  Visit(new DbCaseExpression()
                         {
                             Else = expression.Else,
                             ExpressionKind = ((DbExpression) expression).ExpressionKind,
                             ResultType = ((DbExpression) expression).ResultType,
                             Then = expression.Then.Skip(1).ToList(),
                             When = expression.When.Skip(1).ToList()
                         });
            }
            else
            {
                // At the last WHEN the Else is visited and converted to the CASE's result type
                // when needed, so both branches of Condition share one type.
                var convertableExpressione = Visit(expression.Else);
                elseExpression = convertableExpressione.Type.Equals(convertionType)?convertableExpressione : Expression.Convert(convertableExpressione, convertionType);
            }

            // The THEN value is converted to the result type as well. Expression.Condition
            // requires then and else of the same type, which the recursive else already has.
            return Expression.Condition(when, then.Type.Equals(convertionType)?then: Expression.Convert(then, convertionType),elseExpression);
        }

        public override Expression Visit(DbArithmeticExpression expression)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Translates CROSS or OUTER APPLY into SelectMany. For each input element the apply
        /// expression is evaluated as a correlated sequence, and each pair is turned into a result
        /// row.
        /// </summary>
        public override Expression Visit(DbApplyExpression expression)
        {
            var analyzedInputExpression = Visit(expression.Input.Expression);
            var inputParameterExpression = Expression.Parameter(
                _assemblyTypesAware.GetTypeFromObjectContextAssembly(expression.Input.VariableType).Type,
                expression.Input.VariableName);
            _variableReference.Add(inputParameterExpression);
            // The apply side is visited after the input variable is registered, so it may refer to
            // the input element.
            var analyzedApplyExpression = Visit(expression.Apply.Expression);
            var applyParameterExpression = Expression.Parameter(
                _assemblyTypesAware.GetTypeFromObjectContextAssembly(expression.Apply.VariableType).Type,
                expression.Apply.VariableName);
            _variableReference.Add(applyParameterExpression);
            var keySelectorExpression = new DbNewInstanceExpression();
            var edmPropertyList = new List<EdmProperty>();
            // Every property of the result row is copied into a row description that serves as the
            // new-instance target.
            for (int i = 0;
                 i < ((RowType) ((CollectionType) expression.ResultType.EdmType).TypeUsage.EdmType).EdmProperties.Count;
                 i++)
            {
                edmPropertyList.Add(new EdmProperty
                                        {
                                            Name =
                                                ((RowType)
                                                 ((CollectionType)expression.ResultType.EdmType).
                                                     TypeUsage.EdmType).EdmProperties[i].Name,
                                            DefaultValue =
                                                ((RowType)
                                                 ((CollectionType)expression.ResultType.EdmType).
                                                     TypeUsage.EdmType).EdmProperties[i].DefaultValue,
                                            TypeUsage =
                                                ((RowType)
                                                 ((CollectionType)expression.ResultType.EdmType).
                                                     TypeUsage.EdmType).EdmProperties[i].TypeUsage,
                                            Nullable =
                                                ((RowType)
                                                 ((CollectionType)expression.ResultType.EdmType).
                                                     TypeUsage.EdmType).EdmProperties[i].Nullable
                                        });
            }
            keySelectorExpression.ResultType = new TypeUsage
                                                   {
                                                       EdmType =
                                                           new CollectionType
                                                               {
                                                                   TypeUsage = new TypeUsage
                                                                                   {
                                                                                       EdmType =
                                                                                           new RowType
                                                                                               {
                                                                                                   EdmProperties =
                                                                                                       edmPropertyList
                                                                                               },
                                                                                       Nullable = false
                                                                                   }
                                                               }
                                                   };

            // Each result row property is filled from the variable of the same name. This requires
            // the row property names to equal the input and apply variable names; otherwise the
            // variable lookup throws.
            keySelectorExpression.Arguments =
                edmPropertyList.Select(o => new DbVariableReferenceExpression() { VariableName = o.Name })
                               .ToArray();
            var keySelectorAnalyzer = Visit(keySelectorExpression);

            // The result selector takes (input element, apply element) and builds the result row
            // from them.
            var lamndaExpression = Expression.Lambda(keySelectorAnalyzer, inputParameterExpression, applyParameterExpression);


            // The apply query is converted with AsEnumerable because SelectMany's collection
            // selector returns an IEnumerable.
            var enumerableMethodCallExpression = Expression.Call(typeof (Enumerable), "AsEnumerable"
                                                                 ,analyzedApplyExpression.Type.GetGenericArguments().ToArray(),analyzedApplyExpression);
            // An outer apply keeps input rows with no inner match by pairing them with a null
            // inner row.
            if (((DbExpression)expression).ExpressionKind == DbExpressionKind.OuterApply)
            {
                enumerableMethodCallExpression = Expression.Call(typeof (Enumerable), "DefaultIfEmpty",
                                                                 analyzedApplyExpression.Type.GetGenericArguments().ToArray(),
                                                                 enumerableMethodCallExpression);
            }
            // SelectMany<TSource, TCollection, TResult> with collection selector input => apply
            // and the result selector above. Each input element yields one row per apply element.
            var queryable = Expression.Call(typeof (Queryable), "SelectMany",
                                            new[]
                                                {
                                                    analyzedInputExpression.Type.GetGenericArguments().Single(),
                                                    analyzedApplyExpression.Type.GetGenericArguments().Single(),
                                                    keySelectorAnalyzer.Type
                                                }, analyzedInputExpression,
                                            Expression.Lambda(enumerableMethodCallExpression, inputParameterExpression),
                                            lamndaExpression);
            // Both variables leave scope, innermost first, after the apply expression and the
            // result row have been built.
            _variableReference.Remove(applyParameterExpression);
            _variableReference.Remove(inputParameterExpression);
            return queryable;
        }
        /// <summary>
        /// The right operand is visited before the left, but Expression.And still takes left as its
        /// first operand. On bool operands this is a logical AND that does not short-circuit.
        /// </summary>
        public override Expression Visit(DbAndExpression expression)
        {
            var right = Visit(expression.Right);
            var left = Visit(expression.Left);
            var andExpression = Expression.And(left, right);
            return andExpression;
        }
        /// <summary>
        /// Central dispatch: Accept calls back into the Visit overload for the node's concrete
        /// kind, which is how each method above reaches its children.
        /// </summary>
        public override Expression Visit(DbExpression expression)
        {
            return expression.Accept(this);
        }
        #endregion

        /// <summary>
        /// Expression-tree walker used by the join translation to check whether a key expression
        /// uses a given parameter.
        /// </summary>
        private class ExpressioonHelper : ExpressionVisitor
        {
            /// <summary>
            /// Visits the whole container, collecting every node, and then checks for the
            /// candidate. Expression nodes do not override Equals, so the check is by reference: it
            /// must be the same ParameterExpression instance, not one with an equal name.
            /// </summary>
            public static bool Contains(Expression container, Expression containing)
            {
                ExpressioonHelper helper = new ExpressioonHelper();
                helper.Visit(container);
                return helper._expressions.Contains(containing);
            }
            private List<Expression> _expressions = new List<Expression>();

            /// <summary>
            /// Each node is recorded after its children have been visited, so the list holds the
            /// tree in post-order, ending with the root.
            /// </summary>
            public override Expression Visit(Expression node)
            {
                var result = base.Visit(node);
                _expressions.Add(node);
                return result;
            }
        }
    }
}
