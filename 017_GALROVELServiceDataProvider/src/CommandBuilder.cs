/*
 * Translates Entity Framework command trees into parallel objects of the same names under
 * DataServiceInterface.CommandHolders. BuildCommand is the entry point. It picks the command kind,
 * converts each parameter's type through CreateTypeUsage, and passes the tree's expressions to the
 * visitor overloads. Those overloads recurse through Visit(DbExpression) and Accept until every
 * node is rebuilt. Bindings, sort clauses, aggregates and type metadata have helper builders that
 * the overloads share. The class declares no fields, so each call depends only on its argument.
 * Node kinds without a mapping throw NotSupportedException, which ends the whole translation.
 */
using System.Collections.Generic;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Linq;

namespace GALROVEL.ServiceDataProvider
{
    /// <summary>
    /// Every overload returns a holder-side DbExpression. DbExpressionVisitor&lt;T&gt; requires an
    /// override for each framework expression type, so kinds that are not translated still appear
    /// here as methods that throw.
    /// </summary>
    public class CommandBuilder : DbExpressionVisitor<DataServiceInterface.CommandHolders.DbExpression>
    {
        /// <summary>
        /// Dispatches on the runtime type of the tree with as-casts tried in a fixed order: query,
        /// insert, delete, update, function. The first cast that succeeds chooses the branch. Each
        /// branch creates the matching holder tree, fills its Parameters with converted type
        /// usages, and then converts its expression parts. Any other tree type reaches the final
        /// else and throws NotSupportedException.
        /// </summary>
        public DataServiceInterface.CommandHolders.DbCommandTree BuildCommand(System.Data.Entity.Core.Common.CommandTrees.DbCommandTree commandTree)
        {
            // A null tree throws NullReferenceException here, before any conversion starts.
            if (commandTree == null)
            {
                throw new System.NullReferenceException();
            }

            if ((commandTree as DbQueryCommandTree) != null)
            {
                DataServiceInterface.CommandHolders.DbQueryCommandTree tree = new DataServiceInterface.CommandHolders.DbQueryCommandTree();

                // A new dictionary keyed by parameter name; Add throws ArgumentException if the
                // same name is added twice, which would end the translation.
                tree.Parameters = new Dictionary<string, DataServiceInterface.CommandHolders.TypeUsage>();
                foreach (KeyValuePair<string, System.Data.Entity.Core.Metadata.Edm.TypeUsage> keyValuePair in (commandTree as DbQueryCommandTree).Parameters)
                {
                    tree.Parameters.Add(keyValuePair.Key, CreateTypeUsage(keyValuePair.Value));
                }
                
                // Visit returns null for a null Query; otherwise it recurses through Accept, so
                // every nested node is converted before this assignment completes.
                tree.Query = this.Visit((commandTree as DbQueryCommandTree).Query);
                
                return tree;
            }
            if ((commandTree as DbInsertCommandTree) != null)
            {
                DataServiceInterface.CommandHolders.DbInsertCommandTree tree = new DataServiceInterface.CommandHolders.DbInsertCommandTree();

                // The insert target is rebuilt as a full binding, so its expression, variable name
                // and variable type are all carried over.
                tree.Target = BuildExpressionBinding((commandTree as DbInsertCommandTree).Target);
                
                tree.Parameters = new Dictionary<string, DataServiceInterface.CommandHolders.TypeUsage>();
                foreach (KeyValuePair<string, System.Data.Entity.Core.Metadata.Edm.TypeUsage> keyValuePair in (commandTree as DbInsertCommandTree).Parameters)
                {
                    tree.Parameters.Add(keyValuePair.Key, CreateTypeUsage(keyValuePair.Value));
                }


                // Returning can be absent; the null guard in Visit(DbExpression) turns a missing
                // Returning into a null holder value instead of an exception.
                tree.Returning = this.Visit((commandTree as DbInsertCommandTree).Returning);
                // SetClauses is typed as modification clauses, so each one is cast to DbSetClause
                // before its Property and Value are visited, and a clause of another kind would
                // throw InvalidCastException. ToList runs the projection immediately and keeps
                // clause order, so clauses for Name then Age stay Name then Age.
                tree.SetClauses = (commandTree as DbInsertCommandTree).SetClauses.Select(o => new DataServiceInterface.CommandHolders.DbSetClause() { Property = Visit(((DbSetClause)o).Property), Value = Visit(((DbSetClause)o).Value) }).ToList();
                return tree;
            }
            else if ((commandTree as DbDeleteCommandTree) != null)
            {
                // The delete branch keeps the cast tree in a local instead of repeating the
                // as-cast on each use.
                DbDeleteCommandTree tree = (commandTree as DbDeleteCommandTree);

                DataServiceInterface.CommandHolders.DbDeleteCommandTree returnTree = new DataServiceInterface.CommandHolders.DbDeleteCommandTree();

                returnTree.Parameters = new Dictionary<string, DataServiceInterface.CommandHolders.TypeUsage>();
                foreach (KeyValuePair<string, System.Data.Entity.Core.Metadata.Edm.TypeUsage> keyValuePair in tree.Parameters)
                {
                    returnTree.Parameters.Add(keyValuePair.Key, CreateTypeUsage(keyValuePair.Value));
                }

                // The predicate that selects rows goes through the same overloads used for
                // queries, so an untranslated node inside it, such as arithmetic, makes the whole
                // delete fail.
                returnTree.Predicate = Visit(tree.Predicate);
                returnTree.Target = BuildExpressionBinding(tree.Target);
                return returnTree;
            }
            else if ((commandTree as DbUpdateCommandTree) != null)
            {
                DbUpdateCommandTree tree = (commandTree as DbUpdateCommandTree);

                DataServiceInterface.CommandHolders.DbUpdateCommandTree returnTree = new DataServiceInterface.CommandHolders.DbUpdateCommandTree();

                returnTree.Parameters = new Dictionary<string, DataServiceInterface.CommandHolders.TypeUsage>();
                foreach (KeyValuePair<string, System.Data.Entity.Core.Metadata.Edm.TypeUsage> keyValuePair in (commandTree as DbUpdateCommandTree).Parameters)
                {
                    returnTree.Parameters.Add(keyValuePair.Key, CreateTypeUsage(keyValuePair.Value));
                }

                // Same set-clause conversion as in the insert branch: each clause must be a
                // DbSetClause, and the order is kept.
                returnTree.SetClauses = (commandTree as DbUpdateCommandTree).SetClauses.Select(o => new DataServiceInterface.CommandHolders.DbSetClause() { Property = Visit(((DbSetClause)o).Property), Value = Visit(((DbSetClause)o).Value) }).ToList();
                returnTree.Target = BuildExpressionBinding(tree.Target);
                // Returning may be null for an update that reads nothing back; Visit passes a null
                // through as null.
                returnTree.Returning = Visit(tree.Returning);
                returnTree.Predicate = Visit(tree.Predicate);
                return returnTree;
            }
            else if ((commandTree as DbFunctionCommandTree) != null)
            {
                DataServiceInterface.CommandHolders.DbFunctionCommandTree functionCommand = new DataServiceInterface.CommandHolders.DbFunctionCommandTree();

                return functionCommand;
            }
            else
            {
                // Any command tree type not matched above is rejected here.
                throw new System.NotSupportedException();
            }
        }

         /// <summary>
         /// Identifies an entity set by its Name alone; the entity container is not part of the
         /// key.
         /// </summary>
         string GetEntitySetKey(System.Data.Entity.Core.Metadata.Edm.EntitySetBase entitySetBase)
        {   
            return entitySetBase.Name; 
        }

        /// <summary>
        /// Converts a binding, meaning an input expression plus the variable that later expressions
        /// use to refer to each of its elements. Expression is visited recursively. Variable is
        /// visited and then cast to the holder DbVariableReferenceExpression, and the cast holds
        /// because Visit(DbVariableReferenceExpression) returns that type. VariableName and
        /// VariableType are copied alongside the variable.
        /// </summary>
        DataServiceInterface.CommandHolders.DbExpressionBinding BuildExpressionBinding (System.Data.Entity.Core.Common.CommandTrees.DbExpressionBinding dbExpressionBinding)
        {
            DataServiceInterface.CommandHolders.DbExpressionBinding dbExpressionBindingReturn = new DataServiceInterface.CommandHolders.DbExpressionBinding()
            {
                Expression = Visit(dbExpressionBinding.Expression),
                VariableName = dbExpressionBinding.VariableName,
                VariableType = CreateTypeUsage(dbExpressionBinding.VariableType),
                Variable = (DataServiceInterface.CommandHolders.DbVariableReferenceExpression)this.Visit(dbExpressionBinding.Variable)
            };

            return dbExpressionBindingReturn;
        }


        /// <summary>
        /// Leaf node: only the kind, the result type and the name are kept. The name matches the
        /// VariableName of an enclosing binding built by BuildExpressionBinding or
        /// BuildGroupExpressionBinding.
        /// </summary>
        public override DataServiceInterface.CommandHolders.DbExpression Visit(DbVariableReferenceExpression expression)
        {
            DataServiceInterface.CommandHolders.DbVariableReferenceExpression variableReferenceExpression = new DataServiceInterface.CommandHolders.DbVariableReferenceExpression();

            // Enum.ToObject maps by underlying number, not by name: a framework kind whose value
            // is n becomes the holder kind whose value is n. The holder enum must therefore keep
            // the framework's numbering, and a number with no holder member still converts without
            // error. Every overload below sets ExpressionKind the same way.
            variableReferenceExpression.ExpressionKind = (DataServiceInterface.CommandHolders.DbExpressionKind)System.Enum.ToObject(typeof(DataServiceInterface.CommandHolders.DbExpressionKind), expression.ExpressionKind);
            variableReferenceExpression.ResultType = CreateTypeUsage(expression.ResultType);
            variableReferenceExpression.VariableName = expression.VariableName;

            return variableReferenceExpression;
        }

        /// <summary>
        /// UNION ALL keeps duplicate rows; Left is converted before Right.
        /// </summary>
        public override DataServiceInterface.CommandHolders.DbExpression Visit(DbUnionAllExpression expression)
        {
            DataServiceInterface.CommandHolders.DbUnionAllExpression unionAllExpression = new DataServiceInterface.CommandHolders.DbUnionAllExpression();

            unionAllExpression.ExpressionKind = (DataServiceInterface.CommandHolders.DbExpressionKind)System.Enum.ToObject(typeof(DataServiceInterface.CommandHolders.DbExpressionKind), expression.ExpressionKind);
            unionAllExpression.ResultType = CreateTypeUsage(expression.ResultType);
            unionAllExpression.Left = Visit(expression.Left);
            unionAllExpression.Right = Visit(expression.Right);

            return unionAllExpression;
        }

        /// <summary>
        /// Treat-as is not translated, so any tree containing it makes BuildCommand throw.
        /// </summary>
        public override DataServiceInterface.CommandHolders.DbExpression Visit(DbTreatExpression expression)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// A skip carries its own sort order, because skipping rows is only defined over an ordered
        /// input. Count is itself an expression, often a constant or a parameter reference, and is
        /// converted like any other.
        /// </summary>
        public override DataServiceInterface.CommandHolders.DbExpression Visit(DbSkipExpression expression)
        {
            DataServiceInterface.CommandHolders.DbSkipExpression dbSkipExpression = new DataServiceInterface.CommandHolders.DbSkipExpression()
            {
                Count = this.Visit(expression.Count)
            };

            dbSkipExpression.ExpressionKind = (DataServiceInterface.CommandHolders.DbExpressionKind)System.Enum.ToObject(typeof(DataServiceInterface.CommandHolders.DbExpressionKind), expression.ExpressionKind);
            dbSkipExpression.ResultType = CreateTypeUsage(expression.ResultType);
            dbSkipExpression.Input = BuildExpressionBinding(expression.Input);
            dbSkipExpression.SortOrder = DbSortClauseBuilder(expression.SortOrder);
            return dbSkipExpression;
        }

        /// <summary>
        /// Converts the sort keys one by one into an array in the same order, which keeps their
        /// precedence: for keys (LastName ascending, FirstName descending), index 0 is still
        /// LastName. Ascending and Collation are copied unchanged, and each key's Expression goes
        /// through the visitor. An empty list yields an empty array.
        /// </summary>
        private DataServiceInterface.CommandHolders.DbSortClause[] DbSortClauseBuilder(IList<System.Data.Entity.Core.Common.CommandTrees.DbSortClause> iList)
        {
            List<DataServiceInterface.CommandHolders.DbSortClause> returnList = new List<DataServiceInterface.CommandHolders.DbSortClause>();

            foreach (var item in iList)
            {
                DataServiceInterface.CommandHolders.DbSortClause dbSortClause = new DataServiceInterface.CommandHolders.DbSortClause();
                dbSortClause.Ascending = item.Ascending;
                dbSortClause.Collation = item.Collation;
                dbSortClause.Expression = Visit(item.Expression);
                returnList.Add(dbSortClause);
            }

            return returnList.ToArray();
        }

        /// <summary>
        /// Sorting uses the same sort-clause builder as Skip; the keys refer to rows through the
        /// Input binding's variable.
        /// </summary>
        public override DataServiceInterface.CommandHolders.DbExpression Visit(DbSortExpression expression)
        {
            DataServiceInterface.CommandHolders.DbSortExpression sortExpression = new DataServiceInterface.CommandHolders.DbSortExpression();

            sortExpression.ExpressionKind = (DataServiceInterface.CommandHolders.DbExpressionKind)System.Enum.ToObject(typeof(DataServiceInterface.CommandHolders.DbExpressionKind), expression.ExpressionKind);
            sortExpression.ResultType = CreateTypeUsage(expression.ResultType);
            sortExpression.Input = BuildExpressionBinding(expression.Input);
            sortExpression.SortOrder = DbSortClauseBuilder(expression.SortOrder);

            return sortExpression;
        }

        /// <summary>
        /// A scan reads a whole entity set; only the set's name is sent, as TargetKey, through
        /// GetEntitySetKey.
        /// </summary>
        public override DataServiceInterface.CommandHolders.DbExpression Visit(DbScanExpression expression)
        {
            DataServiceInterface.CommandHolders.DbScanExpression scanExpression = new DataServiceInterface.CommandHolders.DbScanExpression();

            scanExpression.ExpressionKind = (DataServiceInterface.CommandHolders.DbExpressionKind)System.Enum.ToObject(typeof(DataServiceInterface.CommandHolders.DbExpressionKind), expression.ExpressionKind);
            scanExpression.ResultType = CreateTypeUsage(expression.ResultType);
            scanExpression.TargetKey = GetEntitySetKey(expression.Target);

            return scanExpression;
        }

        /// <summary>
        /// Relationship navigation is not translated, so queries that follow navigation properties
        /// this way fail.
        /// </summary>
        public override DataServiceInterface.CommandHolders.DbExpression Visit(DbRelationshipNavigationExpression expression)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Reference construction is not translated.
        /// </summary>
        public override DataServiceInterface.CommandHolders.DbExpression Visit(DbRefExpression expression)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Quantifier expressions, which cover Any and All, are not translated.
        /// </summary>
        public override DataServiceInterface.CommandHolders.DbExpression Visit(DbQuantifierExpression expression)
        {
            throw new System.NotSupportedException();
        }
        
        /// <summary>
        /// Instance is the expression the property is read from, often a variable reference, and
        /// only the member's Name is sent. For example, reading Age from variable x gives Instance
        /// = x and EdmMemberName = "Age".
        /// </summary>
        public override DataServiceInterface.CommandHolders.DbExpression Visit(DbPropertyExpression expression)
        {
            DataServiceInterface.CommandHolders.DbPropertyExpression propertyExpression = new DataServiceInterface.CommandHolders.DbPropertyExpression();

            propertyExpression.ExpressionKind = (DataServiceInterface.CommandHolders.DbExpressionKind)System.Enum.ToObject(typeof(DataServiceInterface.CommandHolders.DbExpressionKind), expression.ExpressionKind);
            propertyExpression.ResultType = CreateTypeUsage(expression.ResultType);
            propertyExpression.Instance = Visit(expression.Instance);
            propertyExpression.EdmMemberName = expression.Property.Name;

            return propertyExpression;
        }

        /// <summary>
        /// Projection is evaluated against the Input binding's variable and is commonly a
        /// new-instance expression that shapes each output row.
        /// </summary>
        public override DataServiceInterface.CommandHolders.DbExpression Visit(DbProjectExpression expression)
        {
            DataServiceInterface.CommandHolders.DbProjectExpression projectExpression = new DataServiceInterface.CommandHolders.DbProjectExpression();

            projectExpression.ExpressionKind = (DataServiceInterface.CommandHolders.DbExpressionKind)System.Enum.ToObject(typeof(DataServiceInterface.CommandHolders.DbExpressionKind), expression.ExpressionKind);
            projectExpression.ResultType = CreateTypeUsage(expression.ResultType);
            projectExpression.Input = BuildExpressionBinding(expression.Input);
            projectExpression.Projection = Visit(expression.Projection);
            return projectExpression;
        }

        /// <summary>
        /// Only the name is kept; the type of the same parameter is also listed under that name in
        /// the command's Parameters dictionary built by BuildCommand.
        /// </summary>
        public override DataServiceInterface.CommandHolders.DbExpression Visit(DbParameterReferenceExpression expression)
        {
            DataServiceInterface.CommandHolders.DbParameterReferenceExpression parameterReferenceExpression = new DataServiceInterface.CommandHolders.DbParameterReferenceExpression();

            parameterReferenceExpression.ExpressionKind = (DataServiceInterface.CommandHolders.DbExpressionKind)System.Enum.ToObject(typeof(DataServiceInterface.CommandHolders.DbExpressionKind), expression.ExpressionKind);
            parameterReferenceExpression.ResultType = CreateTypeUsage(expression.ResultType);
            parameterReferenceExpression.ParameterName = expression.ParameterName;

            return parameterReferenceExpression;
        }

        /// <summary>
        /// Both operands are converted, Left before Right.
        /// </summary>
        public override DataServiceInterface.CommandHolders.DbExpression Visit(DbOrExpression expression)
        {
            DataServiceInterface.CommandHolders.DbOrExpression orExpression = new DataServiceInterface.CommandHolders.DbOrExpression();

            orExpression.ExpressionKind = (DataServiceInterface.CommandHolders.DbExpressionKind)System.Enum.ToObject(typeof(DataServiceInterface.CommandHolders.DbExpressionKind), expression.ExpressionKind);
            orExpression.ResultType = CreateTypeUsage(expression.ResultType);
            orExpression.Left = Visit(expression.Left);
            orExpression.Right = Visit(expression.Right);

            return orExpression;
        }

        /// <summary>
        /// OfType filtering is not translated.
        /// </summary>
        public override DataServiceInterface.CommandHolders.DbExpression Visit(DbOfTypeExpression expression)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// A typed null: no operands, but ResultType is kept because the null still has a declared
        /// type.
        /// </summary>
        public override DataServiceInterface.CommandHolders.DbExpression Visit(DbNullExpression expression)
        {
            DataServiceInterface.CommandHolders.DbNullExpression nullExpression = new DataServiceInterface.CommandHolders.DbNullExpression();

            nullExpression.ExpressionKind = (DataServiceInterface.CommandHolders.DbExpressionKind)System.Enum.ToObject(typeof(DataServiceInterface.CommandHolders.DbExpressionKind), expression.ExpressionKind);
            nullExpression.ResultType = CreateTypeUsage(expression.ResultType);
            
            return nullExpression;
        }

        /// <summary>
        /// Argument is the single operand being negated.
        /// </summary>
        public override DataServiceInterface.CommandHolders.DbExpression Visit(DbNotExpression expression)
        {
            DataServiceInterface.CommandHolders.DbNotExpression notExpression = new DataServiceInterface.CommandHolders.DbNotExpression();

            notExpression.ExpressionKind = (DataServiceInterface.CommandHolders.DbExpressionKind)System.Enum.ToObject(typeof(DataServiceInterface.CommandHolders.DbExpressionKind), expression.ExpressionKind);
            notExpression.ResultType = CreateTypeUsage(expression.ResultType);
            notExpression.Argument = Visit(expression.Argument);

            return notExpression;
        }

        /// <summary>
        /// Arguments is created before the loop, so an instance with no arguments gets an empty
        /// list rather than null. Arguments are added in source order, which keeps their positional
        /// match with the properties of a row result type.
        /// </summary>
        public override DataServiceInterface.CommandHolders.DbExpression Visit(DbNewInstanceExpression expression)
        {
            DataServiceInterface.CommandHolders.DbNewInstanceExpression newInstanceExpression = new DataServiceInterface.CommandHolders.DbNewInstanceExpression();

            newInstanceExpression.Arguments = new System.Collections.Generic.List<DataServiceInterface.CommandHolders.DbExpression>();
            newInstanceExpression.ExpressionKind = (DataServiceInterface.CommandHolders.DbExpressionKind)System.Enum.ToObject(typeof(DataServiceInterface.CommandHolders.DbExpressionKind), expression.ExpressionKind);
            newInstanceExpression.ResultType = CreateTypeUsage(expression.ResultType);
            foreach (System.Data.Entity.Core.Common.CommandTrees.DbExpression item in expression.Arguments)
            {
                newInstanceExpression.Arguments.Add(Visit(item));
            }
            return newInstanceExpression;
        }

        /// <summary>
        /// Limit, like Skip's Count, is an expression rather than a number. WithTies is copied so
        /// that TOP n WITH TIES stays distinct from a plain TOP n.
        /// </summary>
        public override DataServiceInterface.CommandHolders.DbExpression Visit(DbLimitExpression expression)
        {
            DataServiceInterface.CommandHolders.DbLimitExpression limitExpression = new DataServiceInterface.CommandHolders.DbLimitExpression();

            limitExpression.ExpressionKind = (DataServiceInterface.CommandHolders.DbExpressionKind)System.Enum.ToObject(typeof(DataServiceInterface.CommandHolders.DbExpressionKind), expression.ExpressionKind);
            limitExpression.ResultType = CreateTypeUsage(expression.ResultType);
            limitExpression.Argument = Visit(expression.Argument);
            limitExpression.Limit = Visit(expression.Limit);
            limitExpression.WithTies = expression.WithTies;

            return limitExpression;
        }

        /// <summary>
        /// Escape is visited before Argument and Pattern; if Escape is a null reference, Visit
        /// returns null for it.
        /// </summary>
        public override DataServiceInterface.CommandHolders.DbExpression Visit(DbLikeExpression expression)
        {
            DataServiceInterface.CommandHolders.DbLikeExpression likeExpression = new DataServiceInterface.CommandHolders.DbLikeExpression();

            likeExpression.ExpressionKind = (DataServiceInterface.CommandHolders.DbExpressionKind)System.Enum.ToObject(typeof(DataServiceInterface.CommandHolders.DbExpressionKind), expression.ExpressionKind);
            likeExpression.ResultType = CreateTypeUsage(expression.ResultType);
            likeExpression.Escape = Visit(expression.Escape);
            likeExpression.Argument = Visit(expression.Argument);
            likeExpression.Pattern = Visit(expression.Pattern);

            return likeExpression;
        }

        /// <summary>
        /// Left and Right are bindings, so JoinCondition can name both sides by their variables.
        /// Inner, left outer and full outer joins share this overload and differ only in
        /// ExpressionKind.
        /// </summary>
        public override DataServiceInterface.CommandHolders.DbExpression Visit(DbJoinExpression expression)
        {
            DataServiceInterface.CommandHolders.DbJoinExpression joinExpression = new DataServiceInterface.CommandHolders.DbJoinExpression();
            
            joinExpression.ExpressionKind = (DataServiceInterface.CommandHolders.DbExpressionKind)System.Enum.ToObject(typeof(DataServiceInterface.CommandHolders.DbExpressionKind), expression.ExpressionKind);
            joinExpression.ResultType = CreateTypeUsage(expression.ResultType);
            joinExpression.JoinCondition = Visit(expression.JoinCondition);
            joinExpression.Left = BuildExpressionBinding(expression.Left);
            joinExpression.Right = BuildExpressionBinding(expression.Right);

            return joinExpression;
        }

        /// <summary>
        /// Type tests (IS OF) are not translated.
        /// </summary>
        public override DataServiceInterface.CommandHolders.DbExpression Visit(DbIsOfExpression expression)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Argument is the value tested for null.
        /// </summary>
        public override DataServiceInterface.CommandHolders.DbExpression Visit(DbIsNullExpression expression)
        {
            DataServiceInterface.CommandHolders.DbIsNullExpression isNullExpression = new DataServiceInterface.CommandHolders.DbIsNullExpression();

            isNullExpression.ExpressionKind = (DataServiceInterface.CommandHolders.DbExpressionKind)System.Enum.ToObject(typeof(DataServiceInterface.CommandHolders.DbExpressionKind), expression.ExpressionKind);
            isNullExpression.ResultType = CreateTypeUsage(expression.ResultType);
            isNullExpression.Argument = Visit(expression.Argument);

            return isNullExpression;
        }

        /// <summary>
        /// Argument is the collection tested for emptiness.
        /// </summary>
        public override DataServiceInterface.CommandHolders.DbExpression Visit(DbIsEmptyExpression expression)
        {
            DataServiceInterface.CommandHolders.DbIsEmptyExpression isEmptyExpression = new DataServiceInterface.CommandHolders.DbIsEmptyExpression();

            isEmptyExpression.ExpressionKind = (DataServiceInterface.CommandHolders.DbExpressionKind)System.Enum.ToObject(typeof(DataServiceInterface.CommandHolders.DbExpressionKind), expression.ExpressionKind);
            isEmptyExpression.ResultType = CreateTypeUsage(expression.ResultType);
            isEmptyExpression.Argument = Visit(expression.Argument);

            return isEmptyExpression;
        }

        /// <summary>
        /// INTERSECT is not translated.
        /// </summary>
        public override DataServiceInterface.CommandHolders.DbExpression Visit(DbIntersectExpression expression)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Aggregates go through DbAggregateBuilder and Keys go through the visitor. ToArray runs
        /// both projections at once and keeps their original order. Input uses the group-specific
        /// binding builder because grouping needs a second variable for the group itself.
        /// </summary>
        public override DataServiceInterface.CommandHolders.DbExpression Visit(DbGroupByExpression expression)
        {
            DataServiceInterface.CommandHolders.DbGroupByExpression groupByExpression = new DataServiceInterface.CommandHolders.DbGroupByExpression();

            groupByExpression.ExpressionKind = (DataServiceInterface.CommandHolders.DbExpressionKind)System.Enum.ToObject(typeof(DataServiceInterface.CommandHolders.DbExpressionKind), expression.ExpressionKind);
            groupByExpression.ResultType = CreateTypeUsage(expression.ResultType);
            groupByExpression.Aggregates = expression.Aggregates.Select(o => DbAggregateBuilder(o, this)).ToArray();
            groupByExpression.Input = BuildGroupExpressionBinding(expression.Input);
            groupByExpression.Keys = expression.Keys.Select(o => Visit(o)).ToArray();
            
            return groupByExpression;
        }

        /// <summary>
        /// Handles two aggregate kinds. Function aggregates, such as Count or Sum, carry function
        /// metadata and a Distinct flag. Group aggregates carry only their arguments and result
        /// type. Any other DbAggregate subtype throws NotSupportedException.
        /// </summary>
        private DataServiceInterface.CommandHolders.DbAggregate DbAggregateBuilder(System.Data.Entity.Core.Common.CommandTrees.DbAggregate dbAggregate, CommandBuilder commandBuilder)
        {
            if (dbAggregate as DbFunctionAggregate != null)
            {
                DbFunctionAggregate dbFuncAggregate = (dbAggregate as DbFunctionAggregate);

                DataServiceInterface.CommandHolders.DbFunctionAggregate functionAggregate = new DataServiceInterface.CommandHolders.DbFunctionAggregate();

                // Arguments are converted in order through the visitor's method overloads.
                functionAggregate.Arguments = dbAggregate.Arguments.Select(o => Visit(o)).ToList();
                // Distinct marks aggregates of the form COUNT(DISTINCT x).
                functionAggregate.Distinct = dbFuncAggregate.Distinct;

                // Function metadata is copied member by member: kind, command text, full name,
                // return type, and each parameter's name and type. The types are converted
                // recursively through CreateTypeUsage.
                functionAggregate.EdmFunction = new DataServiceInterface.CommandHolders.EdmFunction()
                {
                    BuiltInTypeKind = (DataServiceInterface.CommandHolders.BuiltInTypeKind)System.Enum.ToObject(typeof(DataServiceInterface.CommandHolders.BuiltInTypeKind), dbFuncAggregate.Function.BuiltInTypeKind),
                    CommandTextAttribute = dbFuncAggregate.Function.CommandTextAttribute,
                    FullName = dbFuncAggregate.Function.FullName,
                    ReturnType = CreateTypeUsage(dbFuncAggregate.Function.ReturnParameter.TypeUsage),
                    Parameters = dbFuncAggregate.Function.Parameters.Select(o => new DataServiceInterface.CommandHolders.FunctionParameter(){Name = o.Name, TypeUsage = CreateTypeUsage(o.TypeUsage)}).ToList()
                };

                functionAggregate.ResultType = CreateTypeUsage(dbAggregate.ResultType);

                return functionAggregate;
            }
            else if (dbAggregate as DbGroupAggregate != null)
            {
                // A group aggregate has no function; only its arguments and result type are kept.
                DataServiceInterface.CommandHolders.DbGroupAggregate groupAggregate = new DataServiceInterface.CommandHolders.DbGroupAggregate();

                groupAggregate.Arguments = dbAggregate.Arguments.Select(o => Visit(o)).ToList();

                groupAggregate.ResultType = CreateTypeUsage(dbAggregate.ResultType);

                return groupAggregate;
            }
            else
            {
                throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// A group binding has two variables. Variable refers to each input element while keys and
        /// aggregate arguments are computed, and GroupVariable refers to a group as a whole. Both
        /// are cast to the holder variable type, as in BuildExpressionBinding. GroupAggregate is
        /// typed as DbGroupAggregate, so it always takes the group-aggregate branch of
        /// DbAggregateBuilder.
        /// </summary>
        DataServiceInterface.CommandHolders.DbGroupExpressionBinding BuildGroupExpressionBinding(System.Data.Entity.Core.Common.CommandTrees.DbGroupExpressionBinding dbGroupExpressionBinding)
        {
            DataServiceInterface.CommandHolders.DbGroupExpressionBinding returnDbGroupExpressionBinding = new DataServiceInterface.CommandHolders.DbGroupExpressionBinding()
            {
                Expression = Visit(dbGroupExpressionBinding.Expression),
                Variable = (DataServiceInterface.CommandHolders.DbVariableReferenceExpression)Visit(dbGroupExpressionBinding.Variable),
                VariableName = dbGroupExpressionBinding.VariableName,
                VariableType = CreateTypeUsage(dbGroupExpressionBinding.VariableType),
                GroupAggregate = DbAggregateBuilder(dbGroupExpressionBinding.GroupAggregate, this),
                GroupVariable = (DataServiceInterface.CommandHolders.DbVariableReferenceExpression)Visit(dbGroupExpressionBinding.GroupVariable),
                GroupVariableName = dbGroupExpressionBinding.GroupVariableName,
                GroupVariableType = CreateTypeUsage(dbGroupExpressionBinding.GroupVariableType)
            };

            return returnDbGroupExpressionBinding;
        }

        /// <summary>
        /// Converts framework type metadata into the holder form, recursing into nested types. Four
        /// EDM kinds are recognised. Row types become RowType with each property converted.
        /// Collections recurse into their element type. Primitives keep only the CLR type's full
        /// name, and entity types keep only their Name. Any other kind, such as complex, enum or
        /// reference types, throws NotSupportedException. Example: a collection of rows with an
        /// Int32 column becomes CollectionType, then RowType, then an EdmProperty whose TypeUsage
        /// holds PrimitiveType "System.Int32".
        /// </summary>
        private DataServiceInterface.CommandHolders.TypeUsage CreateTypeUsage(System.Data.Entity.Core.Metadata.Edm.TypeUsage typeUsage)
        {
            DataServiceInterface.CommandHolders.TypeUsage returnTypeUsage = new DataServiceInterface.CommandHolders.TypeUsage();

            if (typeUsage.EdmType as RowType != null)
            {
                // Each row property keeps its name, its Nullable flag and its default value, and
                // its type is converted by a recursive call.
                returnTypeUsage.EdmType = new DataServiceInterface.CommandHolders.RowType()
                {
                    EdmProperties = (typeUsage.EdmType as RowType).Properties.Select(o => new DataServiceInterface.CommandHolders.EdmProperty()
                    {
                        TypeUsage = CreateTypeUsage(o.TypeUsage),
                        Name = o.Name,
                        Nullable = o.Nullable,
                        DefaultValue = o.DefaultValue
                    }
                    ).ToList()
                };
            }
            else if (typeUsage.EdmType as System.Data.Entity.Core.Metadata.Edm.CollectionType != null)
            {
                returnTypeUsage.EdmType = new DataServiceInterface.CommandHolders.CollectionType()
                {
                    TypeUsage = CreateTypeUsage((typeUsage.EdmType as System.Data.Entity.Core.Metadata.Edm.CollectionType).TypeUsage)
                };
            }
            else if (typeUsage.EdmType as System.Data.Entity.Core.Metadata.Edm.PrimitiveType != null)
            {
                // ClrEquivalentType.FullName turns an EDM primitive into its .NET type name, for
                // example Edm.String into "System.String".
                returnTypeUsage.EdmType = new DataServiceInterface.CommandHolders.PrimitiveType()
                {
                    Type = (typeUsage.EdmType as System.Data.Entity.Core.Metadata.Edm.PrimitiveType).ClrEquivalentType.FullName
                };
            }
            else if (typeUsage.EdmType as System.Data.Entity.Core.Metadata.Edm.EntityType != null)
            {
                // Only the entity type's name is sent, without its properties or namespace.
                returnTypeUsage.EdmType = new DataServiceInterface.CommandHolders.EntityType()
                {
                    Name = (typeUsage.EdmType as System.Data.Entity.Core.Metadata.Edm.EntityType).Name
                };
            }
            else
            {
                throw new System.NotSupportedException();
            }

            // Nullable is read from the facet named Nullable and unboxed to bool. This runs after
            // the EdmType branches, so an unsupported type kind throws before reaching it.
            returnTypeUsage.Nullable = (bool)typeUsage.Facets.SingleOrDefault(o => o.Name == "Nullable").Value;
            return returnTypeUsage;
        }

        /// <summary>
        /// Reference-key extraction is not translated.
        /// </summary>
        public override DataServiceInterface.CommandHolders.DbExpression Visit(DbRefKeyExpression expression)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Entity reference expressions are not translated.
        /// </summary>
        public override DataServiceInterface.CommandHolders.DbExpression Visit(DbEntityRefExpression expression)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Function calls keep their arguments together with the function's metadata, so the
        /// receiver has the function's full name and parameter types alongside the converted
        /// arguments.
        /// </summary>
        public override DataServiceInterface.CommandHolders.DbExpression Visit(DbFunctionExpression expression)
        {
            DataServiceInterface.CommandHolders.DbFunctionExpression functionExpression = new DataServiceInterface.CommandHolders.DbFunctionExpression();
            
            functionExpression.ExpressionKind = (DataServiceInterface.CommandHolders.DbExpressionKind)System.Enum.ToObject(typeof(DataServiceInterface.CommandHolders.DbExpressionKind), expression.ExpressionKind);
            functionExpression.ResultType = CreateTypeUsage (expression.ResultType);
            // The method group Visit resolves to Visit(DbExpression), whose Accept call then
            // dispatches each argument to its concrete overload; ToList keeps argument order.
            functionExpression.Arguments = expression.Arguments.Select(Visit).ToList();
            // Same metadata copy as in DbAggregateBuilder: kind, command text, full name, return
            // type, and each parameter's name and converted type.
            functionExpression.EdmFunc = new DataServiceInterface.CommandHolders.EdmFunction(){
                BuiltInTypeKind = (DataServiceInterface.CommandHolders.BuiltInTypeKind)System.Enum.ToObject(typeof(DataServiceInterface.CommandHolders.BuiltInTypeKind), expression.Function.BuiltInTypeKind),
                CommandTextAttribute = expression.Function.CommandTextAttribute,
                FullName = expression.Function.FullName,
                ReturnType = CreateTypeUsage(expression.Function.ReturnParameter.TypeUsage),
                Parameters = expression.Function.Parameters.Select(o => new DataServiceInterface.CommandHolders.FunctionParameter()
                {
                    Name = o.Name,
                    TypeUsage =CreateTypeUsage(o.TypeUsage)
                }).ToList()
            };

            return functionExpression;
        }

        /// <summary>
        /// Predicate is evaluated per element of Input and refers to that element through the
        /// binding's variable name.
        /// </summary>
        public override DataServiceInterface.CommandHolders.DbExpression Visit(DbFilterExpression expression)
        {
            DataServiceInterface.CommandHolders.DbFilterExpression filterExpression = new DataServiceInterface.CommandHolders.DbFilterExpression();

            filterExpression.ExpressionKind = (DataServiceInterface.CommandHolders.DbExpressionKind)System.Enum.ToObject(typeof(DataServiceInterface.CommandHolders.DbExpressionKind), expression.ExpressionKind);
            filterExpression.ResultType = CreateTypeUsage(expression.ResultType);
            filterExpression.Input = BuildExpressionBinding(expression.Input);
            filterExpression.Predicate = this.Visit(expression.Predicate);
            
            return filterExpression;
        }

        /// <summary>
        /// EXCEPT is not translated.
        /// </summary>
        public override DataServiceInterface.CommandHolders.DbExpression Visit(DbExceptExpression expression)
        {
            throw new System.NotSupportedException();
        }

        public override DataServiceInterface.CommandHolders.DbExpression Visit(DbElementExpression expression)
        {
            // Element takes the single element of a collection-valued argument.
            DataServiceInterface.CommandHolders.DbElementExpression elementExpression = new DataServiceInterface.CommandHolders.DbElementExpression();
            elementExpression.ExpressionKind = (DataServiceInterface.CommandHolders.DbExpressionKind)System.Enum.ToObject(typeof(DataServiceInterface.CommandHolders.DbExpressionKind), expression.ExpressionKind);
            elementExpression.ResultType = CreateTypeUsage(expression.ResultType);
            elementExpression.Argument = Visit(expression.Argument);
            return elementExpression;
        }

        public override DataServiceInterface.CommandHolders.DbExpression Visit(DbDistinctExpression expression)
        {
            // Distinct removes duplicate rows from its argument collection.
            DataServiceInterface.CommandHolders.DbDistinctExpression distinctExpression = new DataServiceInterface.CommandHolders.DbDistinctExpression();

            distinctExpression.ExpressionKind = (DataServiceInterface.CommandHolders.DbExpressionKind)System.Enum.ToObject(typeof(DataServiceInterface.CommandHolders.DbExpressionKind), expression.ExpressionKind);
            distinctExpression.ResultType = CreateTypeUsage(expression.ResultType);
            distinctExpression.Argument = Visit(expression.Argument);

            return distinctExpression;
        }

        public override DataServiceInterface.CommandHolders.DbExpression Visit(DbDerefExpression expression)
        {
            // Dereferencing a reference is not translated.
            throw new System.NotSupportedException();
        }

        public override DataServiceInterface.CommandHolders.DbExpression Visit(DbCrossJoinExpression expression)
        {
            // Cross joins are not translated, even though ordinary joins are.
            throw new System.NotSupportedException();
        }

        public override DataServiceInterface.CommandHolders.DbExpression Visit(DbConstantExpression expression)
        {
            // The constant's Value object is handed on as it is, together with its kind and result
            // type.
            DataServiceInterface.CommandHolders.DbConstantExpression constantExpression = new DataServiceInterface.CommandHolders.DbConstantExpression();
            constantExpression.Value = expression.Value;

            constantExpression.ExpressionKind = (DataServiceInterface.CommandHolders.DbExpressionKind)System.Enum.ToObject(typeof(DataServiceInterface.CommandHolders.DbExpressionKind), expression.ExpressionKind);
            constantExpression.ResultType = CreateTypeUsage (expression.ResultType);

            return constantExpression;
        }

        public override DataServiceInterface.CommandHolders.DbExpression Visit(DbComparisonExpression expression)
        {
            // One overload serves every comparison. Equals, NotEquals, LessThan and the others
            // differ only in ExpressionKind, so this node is not limited to equality despite the
            // local's name.
            DataServiceInterface.CommandHolders.DbComparisonExpression equalsExpression = new DataServiceInterface.CommandHolders.DbComparisonExpression();
            equalsExpression.ExpressionKind = (DataServiceInterface.CommandHolders.DbExpressionKind)System.Enum.ToObject(typeof(DataServiceInterface.CommandHolders.DbExpressionKind), expression.ExpressionKind);
            equalsExpression.ResultType = CreateTypeUsage(expression.ResultType);
            equalsExpression.Left = Visit(expression.Left);
            equalsExpression.Right = Visit(expression.Right);
            return equalsExpression;
        }

        public override DataServiceInterface.CommandHolders.DbExpression Visit(DbCastExpression expression)
        {
            DataServiceInterface.CommandHolders.DbCastExpression castExpression = new DataServiceInterface.CommandHolders.DbCastExpression();

            castExpression.ExpressionKind = (DataServiceInterface.CommandHolders.DbExpressionKind)System.Enum.ToObject(typeof(DataServiceInterface.CommandHolders.DbExpressionKind), expression.ExpressionKind);
            castExpression.ResultType = CreateTypeUsage(expression.ResultType);
            castExpression.Argument = Visit(expression.Argument);

            return castExpression;
        }

        /// <summary>
        /// When and Then are parallel lists: When[i] is the condition whose result is Then[i], and
        /// Else applies when no condition holds.
        /// </summary>
        public override DataServiceInterface.CommandHolders.DbExpression Visit(DbCaseExpression expression)
        {
            DataServiceInterface.CommandHolders.DbCaseExpression caseExpression = new DataServiceInterface.CommandHolders.DbCaseExpression();
            caseExpression.ExpressionKind = (DataServiceInterface.CommandHolders.DbExpressionKind)System.Enum.ToObject(typeof(DataServiceInterface.CommandHolders.DbExpressionKind), expression.ExpressionKind);
            caseExpression.ResultType = CreateTypeUsage(expression.ResultType);
            // Else is converted first, then Then, then When; the conversion order does not affect
            // the result, because each part is stored in its own property.
            caseExpression.Else = Visit(expression.Else);
            List<DataServiceInterface.CommandHolders.DbExpression> thenList = new List<DataServiceInterface.CommandHolders.DbExpression>();

            // The loops keep the original order, so with When = [a, b] and Then = [x, y], a still
            // pairs with x after conversion.
            foreach (var item in expression.Then)
            {
                thenList.Add(Visit(item));
            }

            caseExpression.Then = thenList;

            // thenList gets a fresh list before the When loop, so Then and When never share one
            // list object.
            thenList = new List<DataServiceInterface.CommandHolders.DbExpression>();
            foreach (var item in expression.When)
            {
                thenList.Add(Visit(item));
            }

            caseExpression.When = thenList;
            return caseExpression;
        }

        public override DataServiceInterface.CommandHolders.DbExpression Visit(DbArithmeticExpression expression)
        {
            // Arithmetic is not translated, so a query that computes something like a + b or -a
            // fails.
            throw new System.NotSupportedException();
        }

        public override DataServiceInterface.CommandHolders.DbExpression Visit(DbApplyExpression expression)
        {
            // CrossApply and OuterApply share this overload and differ only in ExpressionKind.
            // Apply is evaluated once per element of Input, through Input's variable.
            DataServiceInterface.CommandHolders.DbApplyExpression applyExpression = new DataServiceInterface.CommandHolders.DbApplyExpression();
            applyExpression.ExpressionKind = (DataServiceInterface.CommandHolders.DbExpressionKind)System.Enum.ToObject(typeof(DataServiceInterface.CommandHolders.DbExpressionKind), expression.ExpressionKind);
            applyExpression.ResultType = CreateTypeUsage(expression.ResultType);
            applyExpression.Apply = BuildExpressionBinding(expression.Apply);
            applyExpression.Input = BuildExpressionBinding(expression.Input);
            
            return applyExpression;
        }

        public override DataServiceInterface.CommandHolders.DbExpression Visit(DbAndExpression expression)
        {
            DataServiceInterface.CommandHolders.DbAndExpression andExpression = new DataServiceInterface.CommandHolders.DbAndExpression();
            andExpression.ExpressionKind = (DataServiceInterface.CommandHolders.DbExpressionKind)System.Enum.ToObject(typeof(DataServiceInterface.CommandHolders.DbExpressionKind), expression.ExpressionKind);
            andExpression.ResultType = CreateTypeUsage(expression.ResultType);
            // Both operands are converted, Left before Right.
            andExpression.Left = Visit(expression.Left);
            andExpression.Right = Visit(expression.Right);
            return andExpression;
        }

        /// <summary>
        /// The central entry for every child expression. A null child becomes null, which lets
        /// optional parts such as Returning or Predicate pass through. Otherwise Accept calls back
        /// the overload for the node's concrete type.
        /// </summary>
        public override DataServiceInterface.CommandHolders.DbExpression Visit(DbExpression expression)
        {
            if (expression == null)
            {
                return null;
            }

            return expression.Accept(this);
        }
    }
}
