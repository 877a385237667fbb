/*
 * Turns one or more XML filter definitions into a LINQ predicate of type Func<TEntiry, bool> built
 * from expression trees. The constructors parse the XML into Conditions and create the single
 * lambda parameter. Applies folds each filter's top Group through JoinAll, which walks Group and
 * GroupCondition nodes via GetExpression, recursing into nested groups. Each leaf goes through
 * CreateExpression, which reaches a value through a mapping method or a dotted property path and
 * hands it to vvvv to apply the comparison operator. A void Expression.Empty marks "no condition"
 * throughout, and JoinExpression drops it wherever it meets it.
 */
using GALROVEL.FilterEditor.Library;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using GALROVEL.SearchEngine.Library;


namespace WindowsFormsApplication1
{
    /// <summary>
    /// TEntiry is the type of the object the predicate is tested against. All member lookups and
    /// method calls are resolved on it by reflection.
    /// </summary>
    public class ExpressionTreeHelper<TEntiry>
    {
        /// <summary>
        /// One parameter instance is shared by every member access in the tree. The lambda built in
        /// Applies must use this same instance, or the body would refer to an unbound parameter.
        /// </summary>
        private readonly ParameterExpression _entity;
        private readonly Conditions[] _conditions;
        /// <summary>
        /// Stays null until the first Applies call and is then cached, so a later Applies with a
        /// different operator returns the body built the first time.
        /// </summary>
        private Expression _predicateBody;

        public ExpressionTreeHelper(string xml)
        {
            _entity = Expression.Parameter(typeof(TEntiry), "o");
            // The single parsed result is wrapped in a one-element array, so both constructors
            // feed Applies the same shape.
            _conditions = new Conditions[] { ConditionXmlHelper.ConvertToObject(xml) }; ;
        }

        public ExpressionTreeHelper(string[] xmls)
        {
            _entity = Expression.Parameter(typeof(TEntiry), "o");
            _conditions = ConditionXmlHelper.ConvertToObject(xmls);
        }

        public Expression Applies()
        {
            return Applies(GroupOperator.And);
        }

        public Expression Applies(GroupOperator joinOperator)
        {
            if (_predicateBody == null)
            {
                // The saved filters' groups are joined as the items of one group are.
                _predicateBody = JoinAll(joinOperator, _conditions.Select(n => (object)n.Group));
            }

            // If every group was empty, the body is still the void seed. A Func<TEntiry, bool>
            // lambda cannot take a void body, so callers get null and must treat it as "no
            // filter".
            if (_predicateBody.NodeType == ExpressionType.Default && _predicateBody.Type == typeof(void))
            {
                return null;
            }

            return Expression.Lambda<Func<TEntiry, bool>>(_predicateBody, _entity);
        }

        private Expression GetExpression(object node)
        {
            // Uses as-casts, so a node of any other type falls through to Expression.Empty, which
            // the join then drops.
            var group = node as Group;
            var gc = node as GroupCondition;

            if (gc != null)
            {
                return CreateExpression(gc);
            }
            
            if (group != null)
            {
                // Nested groups recurse, so any depth of and/or nesting is allowed. An empty group
                // (Items null, as XmlSerializer leaves it) stays the void seed.
                return JoinAll(group.Operator, (object[])group.Items ?? new object[0]);
            }
            
            return Expression.Empty();
        }

        /// <summary>
        /// Folds the nodes with And or Or; NotAnd and NotOr negate the whole fold, as the text reads
        /// NOT (a AND b AND c). An empty void expression seeds the fold so the first real node
        /// replaces it; with no real node the void seed is returned, and it is not negated.
        /// </summary>
        private Expression JoinAll(GroupOperator groupOperator, IEnumerable<object> nodes)
        {
            var negated = groupOperator == GroupOperator.NotAnd || groupOperator == GroupOperator.NotOr;
            var joinOperator = groupOperator == GroupOperator.NotAnd ? GroupOperator.And : groupOperator == GroupOperator.NotOr ? GroupOperator.Or : groupOperator;
            var body = nodes.AsQueryable().Aggregate(Expression.Empty() as Expression,
                (expression, n) => JoinExpression(joinOperator, expression, GetExpression(n)));
            return negated && body.Type != typeof(void) ? Expression.Not(body) : body;
        }

        /// <summary>
        /// Walks a dotted path such as "Customer.Name" one segment at a time, descending from the
        /// entity parameter. Only the last segment is compared through vvvv, which returns the
        /// finished bool test. Each step overwrites condition.PropertyName with the current
        /// segment, so afterwards it holds only the last one.
        /// </summary>
        private Expression RecursiveMember(IEnumerable<string> listOfProperyNames, Expression expression, GroupCondition condition)
        {
            if (listOfProperyNames.Count() > 1)
            {
                var prop = expression.Type.GetProperty(listOfProperyNames.First());
                // A collection segment (anything implementing IEnumerable except string) switches
                // to "any element matches" instead of a plain member access.
                if (prop.PropertyType.GetInterfaces().Any(o => o == typeof(IEnumerable)) && prop.PropertyType != typeof(string))
                {
                    // The collection type must have exactly one generic argument, as List<Order>
                    // has. Otherwise Single throws.
                    var type = prop.PropertyType.GetGenericArguments().Single(); 
                    var localExp = Expression.Parameter(type);
                    var localProp = type.GetProperty(listOfProperyNames.First());

                    condition.PropertyName = listOfProperyNames.First();
                    // The rest of the path is resolved against a fresh parameter of the element
                    // type. For example, "Orders.Amount" yields o.Orders.AsQueryable().Where(x =>
                    // x.Amount op value).Count() > 0.
                    var lambda = Expression.Lambda(RecursiveMember(listOfProperyNames.Skip(1), localExp, condition), localExp);
                    var whereExp = Expression.Call(typeof(Queryable), "Where", prop.PropertyType.GetGenericArguments(), Expression.Call(typeof(Queryable), "AsQueryable", prop.PropertyType.GetGenericArguments(), Expression.Property(expression, prop)), lambda);
                    var countExp = Expression.Call(typeof(Queryable), "Count", whereExp.Type.GetGenericArguments(), whereExp);
                    return Expression.GreaterThan(countExp, Expression.Constant(0));
                }
                condition.PropertyName = listOfProperyNames.First();
                var member = Expression.MakeMemberAccess(expression, prop);
                return RecursiveMember(listOfProperyNames.Skip(1), member, condition);
            }
            else
            {
                var prop = expression.Type.GetProperty(listOfProperyNames.First());
                if (prop.PropertyType.GetInterfaces().Any(o => o == typeof(IEnumerable)) && prop.PropertyType != typeof(string))
                {
                    // The last segment has to be a scalar or string. A collection there has no
                    // single value to compare.
                    throw new NotSupportedException();
                }
                var type = prop.PropertyType;
                condition.PropertyName = listOfProperyNames.First();
                return vvvv(Expression.Property(expression, listOfProperyNames.First()), condition, type);
            }
        }

        private Expression CreateExpression(GroupCondition condition)
        {
            Expression left = null;
            Type dataType = null;
            // A mapping method name takes precedence over PropertyName when both are set.
            if (!string.IsNullOrEmpty(condition.MappingMethodName))
            {
                var entity = _entity;
                // Looks up a public instance method on TEntiry that is named by MappingMethodName
                // and takes one string. MappingMethodParameter is passed as a constant argument.
                var method = _entity.Type.GetMethod(condition.MappingMethodName, new Type[] { typeof(string) });
                var args = new ConstantExpression[] { Expression.Constant(condition.MappingMethodParameter, typeof(string)) };
                left = Expression.Invoke(Expression.Lambda<Func<string>>(Expression.Call(entity, method, args)));
                // The method result is treated as a string, so its condition values are converted
                // to string.
                dataType = typeof(string);
                return vvvv(left, condition, dataType);
            }
            else if (!string.IsNullOrEmpty(condition.PropertyName))
            {
                var namesOfProperty = condition.PropertyName.Split('.');
                // RecursiveMember already applies the operator, so left is the complete bool test
                // and is returned unchanged.
                left = RecursiveMember(namesOfProperty, _entity, condition);
                dataType = left.Type;
                return left;
            }
            else
            {
                // Thrown when a leaf names neither a mapping method nor a property.
                throw new ArgumentNullException("condition", "Cannot create expression for the given condition.");
            }
        }

        /// <summary>
        /// A void side (the fold seed, or an empty group) is dropped. And/Or are the non short-circuit
        /// forms, so both sides are always evaluated.
        /// </summary>
        private static Expression JoinExpression(GroupOperator groupOperator, Expression left, Expression right)
        {
            if (left.NodeType == ExpressionType.Default && left.Type == typeof(void))
            {
                return right;
            }

            if (right.NodeType == ExpressionType.Default && right.Type == typeof(void))
            {
                return left;
            }

            // Both operands are bool tests here, so Expression.And and Expression.Or build logical
            // & and | on them.
            switch (groupOperator)
            {
                case GroupOperator.And:
                case GroupOperator.NotAnd:
                    var andExpression = Expression.And(left, right);
                    // NotAnd and NotOr negate only the pair joined at this step, so JoinAll joins
                    // with And or Or and negates the whole result.
                    if (groupOperator == GroupOperator.NotAnd)
                        return Expression.Not(andExpression);
                    return andExpression;
                case GroupOperator.Or:
                case GroupOperator.NotOr:
                    var orExpression = Expression.Or(left, right);
                    if (groupOperator == GroupOperator.NotOr)
                        return Expression.Not(orExpression);
                    return orExpression;
                default:
                    throw new ArgumentOutOfRangeException("groupOperator");
            }
        }

        private Expression vvvv(Expression left, GroupCondition condition, Type dataType)
        {
            // Only IsBetween and IsAnyOf/IsNoneOf read this projection. Every other operator uses
            // just condition.Values[0].
            var values = condition.Values.AsQueryable().Select(x => x.Value);
            Expression expression;

            switch (condition.Operator)
            {
                case GroupConditionOperator.Equal:
                    // Each value string is converted to dataType by TypeHelper.GetObject. The
                    // constant is typed with dataType so that both sides of the comparison have
                    // the same type.
                    expression = Expression.Equal(left, Expression.Constant(TypeHelper.GetObject(condition.Values[0].Value, dataType), dataType));
                    break;
                case GroupConditionOperator.DoseNotEqual:
                    expression = Expression.NotEqual(left, Expression.Constant(TypeHelper.GetObject(condition.Values[0].Value, dataType), dataType));
                    break;
                case GroupConditionOperator.IsGreaterThan:
                    expression = Expression.GreaterThan(left, Expression.Constant(TypeHelper.GetObject(condition.Values[0].Value, dataType), dataType));
                    break;
                case GroupConditionOperator.IsGreaterThanOrEqual:
                    expression = Expression.GreaterThanOrEqual(left, Expression.Constant(TypeHelper.GetObject(condition.Values[0].Value, dataType), dataType));
                    break;
                case GroupConditionOperator.IsLessThan:
                    expression = Expression.LessThan(left, Expression.Constant(TypeHelper.GetObject(condition.Values[0].Value, dataType), dataType));
                    break;
                case GroupConditionOperator.IsLessThanOrEqual:
                    expression = Expression.LessThanOrEqual(left, Expression.Constant(TypeHelper.GetObject(condition.Values[0].Value, dataType), dataType));
                    break;
                case GroupConditionOperator.Contains:
                case GroupConditionOperator.DoseNotContains:
                case GroupConditionOperator.IsLike:
                case GroupConditionOperator.IsNotLike:
                    // IsLike and IsNotLike build the same Contains call as Contains and
                    // DoseNotContains.
                    expression = Expression.Call(left, "Contains", null, Expression.Constant(TypeHelper.GetObject(condition.Values[0].Value, dataType), dataType));
                    if (condition.Operator == GroupConditionOperator.DoseNotContains || condition.Operator == GroupConditionOperator.IsNotLike)
                    {
                        expression = Expression.Not(expression);
                    }

                    break;
                case GroupConditionOperator.BeginsWith:
                    // StartsWith and EndsWith are found the same way as Contains, so they need a
                    // left type with a matching one-argument method.
                    expression = Expression.Call(left, "StartsWith", null, Expression.Constant(TypeHelper.GetObject(condition.Values[0].Value, dataType), dataType));
                    break;
                case GroupConditionOperator.EndsWith:
                    expression = Expression.Call(left, "EndsWith", null, Expression.Constant(TypeHelper.GetObject(condition.Values[0].Value, dataType), dataType));
                    break;
                case GroupConditionOperator.IsBlank:
                case GroupConditionOperator.IsNotBlank:
                    // IsBlank compares with the type's default from GetDefaultType, so for a
                    // non-nullable int it matches 0, not null.
                    expression = Expression.Equal(left, Expression.Constant(TypeHelper.GetDefaultType(dataType), dataType));
                    if (condition.Operator == GroupConditionOperator.IsNotBlank)
                    {
                        expression = Expression.Not(expression);
                    }
                    break;
                case GroupConditionOperator.IsBetween:
                case GroupConditionOperator.IsNotBetween:
                    // Both bounds are inclusive and come from the first two values. For example,
                    // values ["10", "20"] give left >= 10 & left <= 20, and IsNotBetween negates
                    // that whole pair.
                    expression = Expression.And(
                        Expression.GreaterThanOrEqual(left, Expression.Constant(TypeHelper.GetObject(values.First(), dataType), dataType)),
                        Expression.LessThanOrEqual(left, Expression.Constant(TypeHelper.GetObject(values.Skip(1).First(), dataType), dataType)));
                    if (condition.Operator == GroupConditionOperator.IsNotBetween)
                    {
                        expression = Expression.Not(expression);
                    }
                    break;
                case GroupConditionOperator.IsAnyOf:
                case GroupConditionOperator.IsNoneOf:
                    // IsAnyOf becomes left == v1 | left == v2 | ...; an empty value list leaves the
                    // void seed, which Not cannot negate.
                    var t = values.Aggregate(Expression.Empty() as Expression,
                     (s, n) => JoinExpression(GroupOperator.Or, s, Expression.Equal(left, Expression.Constant(TypeHelper.GetObject(n, dataType), dataType))));
                    expression = t;
                    if (condition.Operator == GroupConditionOperator.IsNoneOf)
                    {
                        expression = Expression.Not(expression);
                    }
                    break;
                default:
                    // Thrown for any operator value not listed in the cases above.
                    throw new ArgumentOutOfRangeException();
            }

            return expression;
        }
    }
}
