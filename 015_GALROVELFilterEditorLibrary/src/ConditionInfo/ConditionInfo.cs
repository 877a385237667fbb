/*
 * Holds one filter condition (an operand column, its data type, the operators allowed for that
 * type, the chosen operator and its values) and renders it as display text, as a SQL predicate, or
 * as an XML element. The constructors set the data type first, then either build the default
 * operator list for it or check a caller's list against it. Callers then set SelectedOperator and
 * SelectedValues. IsValid checks the value count for the chosen operator, and both generators
 * return null until it passes. In SQL output, values are quoted or left bare by data type, numeric
 * strings are rewritten as invariant decimals, and single quotes in text are doubled.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace GALROVEL.FilterEditor.Library.ConditionInfo
{
    /// <summary>
    /// The IXmlSerializable members throw NotSupportedException whenever they are called. The XML
    /// form of a condition comes from GenerateXmlCondition.
    /// </summary>
    [Serializable]
    public class ConditionInfo : ICloneable, IXmlSerializable
    {
        /// <summary>
        /// Message for the NotSupportedException thrown by ValidateOperators. {0} is the rejected
        /// operator and {1} the data type, for example Contains on SimpleNumeric.
        /// </summary>
        private const string OperatorCollectionError = "This operator [{0}] is not supported for data type [{1}].";
        /// <summary>
        /// Message of the ArgumentNullException that ValidateOperators throws for a null list and
        /// also for an empty one.
        /// </summary>
        private const string OperatorCollectionNullOrEmpty = "Operators collection cannot be null or empty.";
        /// <summary>
        /// Wraps SQL literals. EscapeSqlValue doubles any single quote inside a text value, so the
        /// quote stays inside the literal.
        /// </summary>
        private const string QuotationSymbol = "'";



        /// <summary>
        /// Backing field of Operand. Its Value becomes the bracketed SQL column and the XML Operand
        /// attribute, and its Text is used in simple previews and in ToString.
        /// </summary>
        private ListItem _listItemOperand;
        private DataType _dataType;
        private OperatorType _operator;
        /// <summary>
        /// Either the caller's list as passed to the constructor (the same reference, not a copy)
        /// or a new default list for the data type.
        /// </summary>
        private IList<OperatorType> _operators;
        /// <summary>
        /// A ListItem element contributes its Value to SQL and XML output and its Text to simple
        /// previews. Any other object is formatted as it is. Null means no values.
        /// </summary>
        private IList<object> _selectedValues;
        /// <summary>
        /// The condition builders here never read this list. Clone hands the same list reference to
        /// the copy.
        /// </summary>
        private IList<ListItem> _conditionValues;

        /// <summary>
        /// Lets Clone fill the fields directly, without building default operators or validating
        /// them again.
        /// </summary>
        private ConditionInfo() { }

        /// <summary>
        /// Operators become the full default set for the data type, so nothing needs validating.
        /// </summary>
        public ConditionInfo(ListItem operand, DataType dataType)
        {
            Operand = operand;
            this.DataType = dataType;
            Operators = GetDefaultOperators(dataType);
        }

        public ConditionInfo(ListItem operand, DataType dataType, IList<OperatorType> operators)
        {
            Operand = operand;
            // DataType must be assigned before ValidateOperators, because that method switches on
            // it to decide which operators are allowed.
            this.DataType = dataType;
            ValidateOperators(operators);
            // Stored only after validation has passed. If any operator is rejected, the
            // constructor throws and no object is produced.
            Operators = operators;
        }

        public ListItem Operand
        {
            get { return _listItemOperand; }
            private set { _listItemOperand = value; }
        }

        public DataType DataType
        {
            get { return _dataType; }
            private set { _dataType = value; }
        }

        /// <summary>
        /// Nothing here checks that the value is one of Operators. IsValid only checks the value
        /// count that this operator needs.
        /// </summary>
        public OperatorType SelectedOperator
        {
            get { return _operator; }
            set { _operator = value; }
        }


        /// <summary>
        /// The read-only setter means the list can change only through the constructors or Clone.
        /// </summary>
        public IList<OperatorType> Operators
        {
            get { return _operators; }
            private set { _operators = value; }
        }




        /// <summary>
        /// Can be replaced freely. IsValid is what ties its length to SelectedOperator.
        /// </summary>
        public IList<object> SelectedValues
        {
            get { return _selectedValues; }
            set { _selectedValues = value; }
        }

        public IList<ListItem> ConditionValues
        {
            get { return _conditionValues; }
            set { _conditionValues = value; }
        }


        /// <summary>
        /// Builds the operand and operator symbol, then appends the values in the shape the
        /// operator needs. Simple mode gives localized display text. Sql mode gives "[column] OP
        /// value", with literals formatted by FormatSqlValue or EscapeSqlValue.
        /// </summary>
        public string GenerateCondition(PreviewMode mode)
        {
            // The indexing below relies on this check: one value for comparisons, two for between,
            // at least one for lists.
            if (!IsValid) return null;

            StringBuilder condition = new StringBuilder();

            switch (mode)
            {

                case PreviewMode.Simple:
                    // The header always ends with a space. For IsBlank, for example, the result is
                    // just the operand text, the localized symbol and that trailing space.
                    condition.AppendFormat("{0} {1} ", Operand.Text, GetOperatorNormalSymbol(SelectedOperator));

                    switch (SelectedOperator)
                    {
                        case OperatorType.Equal:
                        case OperatorType.DoseNotEqual:
                        case OperatorType.IsGreaterThan:
                        case OperatorType.IsGreaterThanOrEqual:
                        case OperatorType.IsLessThan:
                        case OperatorType.IsLessThanOrEqual:
                        case OperatorType.Contains:
                        case OperatorType.DoseNotContains:
                        case OperatorType.BeginsWith:
                        case OperatorType.EndsWith:
                        case OperatorType.IsLike:
                        case OperatorType.IsNotLike:
                            // A value is shown by its display Text when it is a ListItem,
                            // otherwise by AppendFormat's own formatting of the object.
                            if (SelectedValues[0] is ListItem)
                            {
                                condition.AppendFormat("{0}", ((ListItem)SelectedValues[0]).Text);
                            }
                            else
                            {
                                condition.AppendFormat("{0}", SelectedValues[0]);
                            }
                            break;

                        case OperatorType.IsBetween:
                        case OperatorType.IsNotBetween:
                            if (SelectedValues[0] is ListItem && SelectedValues[1] is ListItem)
                            {
                                // The Text of each ListItem is used only when both bounds are
                                // ListItems. The result looks like "(10 X 20)", where X is the
                                // localized BetweenAnd text.
                                condition.AppendFormat("({0} {2} {1})", ((ListItem)SelectedValues[0]).Text, ((ListItem)SelectedValues[1]).Text, LocalizationRes.BetweenAnd);
                            }
                            else
                            {
                                condition.AppendFormat("({0} {2} {1})", SelectedValues[0], SelectedValues[1], LocalizationRes.BetweenAnd);
                            }
                            break;

                        case OperatorType.IsAnyOf:
                        case OperatorType.IsNoneOf:
                            condition.Append("(");

                            // Values are joined by a bare comma, so 1, 2 and 3 give "(1,2,3)". The
                            // loop has no separator after the last value.
                            for (int i = 0; i < SelectedValues.Count; i++)
                            {
                                if (SelectedValues[i] is ListItem)
                                {
                                    condition.AppendFormat("{0}", ((ListItem)SelectedValues[i]).Text);
                                }
                                else
                                {
                                    condition.AppendFormat("{0}", SelectedValues[i]);
                                }
                                if (i + 1 < SelectedValues.Count)
                                {
                                    condition.Append(",");
                                }
                            }

                            condition.Append(")");
                            break;

                        case OperatorType.IsBlank:
                        case OperatorType.IsNotBlank:
                            // Blank operators need no value, so nothing follows the symbol.
                            condition.Append(string.Empty);
                            break;

                        default:
                            // Reached for any operator value not listed above, for example an
                            // out-of-range enum value.
                            throw new ArgumentOutOfRangeException();
                    }

                    break;



                case PreviewMode.Sql:
                    // Closing brackets in the column name are doubled before it is wrapped in
                    // brackets. An operand value a]b becomes [a]]b].
                    condition.AppendFormat("[{0}] {1} ", Convert.ToString(Operand.Value).Replace("]", "]]"), GetOperatorSqlSymbol(SelectedOperator));

                    switch (SelectedOperator)
                    {
                        case OperatorType.Equal:
                        case OperatorType.DoseNotEqual:
                        case OperatorType.IsGreaterThan:
                        case OperatorType.IsGreaterThanOrEqual:
                        case OperatorType.IsLessThan:
                        case OperatorType.IsLessThanOrEqual:
                        case OperatorType.IsLike:
                        case OperatorType.IsNotLike:
                            if (SelectedValues[0] is ListItem)
                            {
                                // Text and date types get quotes and numeric types do not. So Name
                                // = O'Neil gives [Name] = 'O''Neil', and Age = "42" on a numeric
                                // type gives [Age] = 42.
                                condition.AppendFormat("{0}{1}{0}", GenerateQuotation ? QuotationSymbol : string.Empty, FormatSqlValue(((ListItem)SelectedValues[0]).Value));
                            }
                            else
                            {
                                condition.AppendFormat("{0}{1}{0}", GenerateQuotation ? QuotationSymbol : string.Empty, FormatSqlValue(SelectedValues[0]));
                            }
                            break;

                        case OperatorType.BeginsWith:
                            // The pattern operators always quote, whatever the data type, and use
                            // EscapeSqlValue, so no numeric check applies. A value abc gives LIKE
                            // 'abc%'.
                            if (SelectedValues[0] is ListItem)
                            {
                                condition.AppendFormat("{0}{1}%{0}", QuotationSymbol, EscapeSqlValue(((ListItem)SelectedValues[0]).Value));
                            }
                            else
                            {
                                condition.AppendFormat("{0}{1}%{0}", QuotationSymbol, EscapeSqlValue(SelectedValues[0]));
                            }
                            break;

                        case OperatorType.EndsWith:
                            if (SelectedValues[0] is ListItem)
                            {
                                condition.AppendFormat("{0}%{1}{0}", QuotationSymbol, EscapeSqlValue(((ListItem)SelectedValues[0]).Value));
                            }
                            else
                            {
                                condition.AppendFormat("{0}%{1}{0}", QuotationSymbol, EscapeSqlValue(SelectedValues[0]));
                            }
                            break;

                        // The value is wrapped in % on both sides. ab gives [Name] LIKE '%ab%',
                        // and DoseNotContains gives NOT LIKE with the same pattern.
                        case OperatorType.Contains:
                        case OperatorType.DoseNotContains:
                            if (SelectedValues[0] is ListItem)
                            {
                                condition.AppendFormat("{0}%{1}%{0}", QuotationSymbol, EscapeSqlValue(((ListItem)SelectedValues[0]).Value));
                            }
                            else
                            {
                                condition.AppendFormat("{0}%{1}%{0}", QuotationSymbol, EscapeSqlValue(SelectedValues[0]));
                            }
                            break;

                        case OperatorType.IsBetween:
                        case OperatorType.IsNotBetween:
                            if (SelectedValues[0] is ListItem && SelectedValues[1] is ListItem)
                            {
                                // Both bounds share the same quoting. Numeric 10 and 20 give [Age]
                                // BETWEEN 10 AND 20, and text a and m give BETWEEN 'a' AND 'm'.
                                condition.AppendFormat("{0}{1}{0} AND {0}{2}{0}", GenerateQuotation ? QuotationSymbol : string.Empty,
                                                       FormatSqlValue(((ListItem)SelectedValues[0]).Value), FormatSqlValue(((ListItem)SelectedValues[1]).Value));
                            }
                            else
                            {
                                condition.AppendFormat("{0}{1}{0} AND {0}{2}{0}", GenerateQuotation ? QuotationSymbol : string.Empty,
                                                       FormatSqlValue(SelectedValues[0]), FormatSqlValue(SelectedValues[1]));
                            }
                            break;

                        case OperatorType.IsAnyOf:
                        case OperatorType.IsNoneOf:
                            condition.Append("(");

                            // Each element is quoted and formatted on its own. Numeric 1 and 2
                            // give IN (1,2), and text x and y give IN ('x','y').
                            for (int i = 0; i < SelectedValues.Count; i++)
                            {
                                if (SelectedValues[i] is ListItem)
                                {
                                    condition.AppendFormat("{0}{1}{0}", GenerateQuotation ? QuotationSymbol : string.Empty, FormatSqlValue(((ListItem)SelectedValues[i]).Value));
                                }
                                else
                                {
                                    condition.AppendFormat("{0}{1}{0}", GenerateQuotation ? QuotationSymbol : string.Empty, FormatSqlValue(SelectedValues[i]));
                                }

                                if (i + 1 < SelectedValues.Count)
                                {
                                    condition.Append(",");
                                }
                            }

                            condition.Append(")");
                            break;

                        case OperatorType.IsBlank:
                        case OperatorType.IsNotBlank:
                            // IS NULL and IS NOT NULL take no value, so the fragment ends with the
                            // symbol and its trailing space.
                            condition.Append(string.Empty);
                            break;

                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                    break;

                default:
                    // Any PreviewMode other than Simple or Sql is rejected.
                    throw new ArgumentOutOfRangeException();
            }

            return condition.ToString();
        }

        /// <summary>
        /// Writes a Condition element. Its attributes come from the operand and operator, and it
        /// has one child per selected value. All text goes through EscapeXml.
        /// </summary>
        public string GenerateXmlCondition()
        {
            if (!IsValid) return null;

            StringBuilder condition = new StringBuilder();
            // The Operator attribute is the enum member name. PropertyName is written only when it
            // is non-empty. When MappingMethodName is non-empty, it is written together with
            // MappingMethodParameter, even if the parameter is empty.
            condition.AppendFormat("<Condition Operand=\"{0}\" Operator=\"{1}\"{2}{3}>", EscapeXml(Operand.Value),
                SelectedOperator,
                (string.IsNullOrEmpty(Operand.PropertyName)) ? string.Empty : string.Format(" PropertyName=\"{0}\"", EscapeXml(Operand.PropertyName)),
                (string.IsNullOrEmpty(Operand.MappingMethodName)) ? string.Empty : string.Format(" MappingMethodName=\"{0}\" MappingMethodParameter=\"{1}\"", EscapeXml(Operand.MappingMethodName), EscapeXml(Operand.MappingMethodParameter)));

            // For blank operators IsValid passes with null values, so the element is written with
            // no children, as in <Condition ...></Condition>.
            if (SelectedValues != null)
            {
                foreach (Object obj in SelectedValues)
                {
                    if (obj is ListItem)
                    {
                        ListItem listItem = obj as ListItem;
                        condition.AppendFormat("<ListItem><Value>{0}</Value><Text>{1}</Text></ListItem>", EscapeXml(listItem.Value), EscapeXml(listItem.Text));
                    }
                    else
                        condition.AppendFormat("<Simple><Value>{0}</Value></Simple>", EscapeXml(obj));
                }

            }

            condition.Append("</Condition>");

            return condition.ToString();
        }



        /// <summary>
        /// Only the value count is checked. Comparisons and pattern operators need exactly one
        /// value, between needs exactly two, and list operators need one or more. IsBlank,
        /// IsNotBlank and any unlisted operator are valid whatever SelectedValues holds.
        /// </summary>
        public bool IsValid
        {
            get
            {
                bool valid = true;

                switch (SelectedOperator)
                {
                    case OperatorType.Equal:
                    case OperatorType.DoseNotEqual:
                    case OperatorType.IsGreaterThan:
                    case OperatorType.IsGreaterThanOrEqual:
                    case OperatorType.IsLessThan:
                    case OperatorType.IsLessThanOrEqual:
                    case OperatorType.Contains:
                    case OperatorType.DoseNotContains:
                    case OperatorType.BeginsWith:
                    case OperatorType.EndsWith:
                    case OperatorType.IsLike:
                    case OperatorType.IsNotLike:
                        // A null list and a list of two values both fail here, so
                        // GenerateCondition never indexes past the first value or reads from null.
                        valid = (!(SelectedValues == null || SelectedValues.Count != 1));
                        break;

                    case OperatorType.IsBetween:
                    case OperatorType.IsNotBetween:
                        valid = (!(SelectedValues == null || SelectedValues.Count != 2));
                        break;

                    case OperatorType.IsAnyOf:
                    case OperatorType.IsNoneOf:
                        // An empty list fails, so IN () is never produced.
                        valid = (!(SelectedValues == null || SelectedValues.Count < 1));
                        break;
                }

                return valid;
            }
        }

        #region Parts

        public override string ToString()
        {
            // Shows the display text and the operator's enum name, for example Name:[Age],
            // Operator:[IsBetween].
            return string.Format("Name:[{0}], Operator:[{1}]", Operand.Text, SelectedOperator);
        }

        public void ClearSelectedValues()
        {
            // After this, value operators fail IsValid until new values are set, while blank
            // operators still pass.
            SelectedValues = null;
        }

        /// <summary>
        /// Decides whether Sql output wraps literals in quotes. Text and date types are quoted and
        /// numeric types are not. Any other DataType throws, but only on a path that reads this
        /// property.
        /// </summary>
        private bool GenerateQuotation
        {
            get
            {
                switch (DataType)
                {
                    case DataType.SimpleString:
                    case DataType.FlatListString:
                    case DataType.TreeListString:
                    case DataType.SimpleDate:
                    case DataType.SimpleTime:
                    case DataType.CalendarDate:
                        return true;

                    case DataType.SimpleNumeric:
                    case DataType.FlatListNumeric:
                    case DataType.TreeListNumeric:
                        return false;

                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Strings have their quotes doubled: O'Neil becomes O''Neil. Numbers and dates are written in
        /// invariant form, so 1.5 stays 1.5 under a decimal-comma culture. Other objects are returned
        /// as they are and formatted by AppendFormat.
        /// </summary>
        private static object EscapeSqlValue(object value)
        {
            string text = value as string;
            // Strings are not IFormattable, so they go on to quote doubling. Numbers and DateTime
            // values are written with the invariant culture's general format. A null value is
            // returned as null, which AppendFormat writes as nothing.
            if (value is IFormattable)
                return ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
            return text == null ? value : text.Replace("'", "''");
        }

        /// <summary>
        /// Values are written into XML text and attributes with &amp;, &lt;, &gt; and quotes escaped.
        /// </summary>
        private static string EscapeXml(object value)
        {
            return System.Security.SecurityElement.Escape(Convert.ToString(value));
        }

        /// <summary>
        /// For numeric types, a string must parse as a decimal in either the invariant or the
        /// current culture, or FormatException is thrown. The number is then written in invariant
        /// form, so " 42 " becomes 42, and 1,5 under a decimal-comma culture becomes 1.5.
        /// Non-string values and quoted types go through EscapeSqlValue.
        /// </summary>
        private object FormatSqlValue(object value)
        {
            string text = value as string;
            // Only string values for unquoted (numeric) data types are parsed. A boxed number
            // skips the parse and is formatted by EscapeSqlValue.
            if (text != null && !GenerateQuotation)
            {
                decimal number;
                // The invariant culture is tried first, so "1.5" reads as one and a half even
                // under a culture that uses a comma as its decimal separator. NumberStyles.Float
                // allows signs, spaces and exponents but not group separators.
                if (!decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number) &&
                    !decimal.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out number))
                {
                    throw new FormatException(string.Format("Value [{0}] is not a number.", text));
                }
                // The decimal keeps its scale and loses any plus sign. "-7.50" stays -7.50, "+3"
                // becomes 3, and "1e3" becomes 1000.
                return number.ToString(CultureInfo.InvariantCulture);
            }
            // Quoted types get their single quotes doubled. Their text is never checked as a
            // number.
            return EscapeSqlValue(value);
        }

        /// <summary>
        /// Checks every operator against the set allowed for the current DataType and throws at the
        /// first one outside it. The allowed sets are exactly the lists GetDefaultOperators builds.
        /// </summary>
        private void ValidateOperators(ICollection<OperatorType> operators)
        {
            // Both a null list and an empty list raise ArgumentNullException with the same
            // message.
            if (operators == null || operators.Count == 0)
            {
                throw new ArgumentNullException("operators", OperatorCollectionNullOrEmpty);
            }

            // Duplicates are accepted, because each entry is checked on its own.
            foreach (OperatorType @operator in operators)
            {
                switch (DataType)
                {
                    case DataType.SimpleString:
                    case DataType.FlatListString:
                    case DataType.TreeListString:
                        switch (@operator)
                        {
                            case OperatorType.Equal:
                            case OperatorType.DoseNotEqual:
                            case OperatorType.Contains:
                            case OperatorType.DoseNotContains:
                            case OperatorType.BeginsWith:
                            case OperatorType.EndsWith:
                            case OperatorType.IsLike:
                            case OperatorType.IsNotLike:
                            case OperatorType.IsBlank:
                            case OperatorType.IsNotBlank:
                            case OperatorType.IsBetween:
                            case OperatorType.IsNotBetween:
                            case OperatorType.IsAnyOf:
                            case OperatorType.IsNoneOf:
                                // Continue moves to the next operator of the foreach. The inner
                                // switch has no break, so each path ends in continue or throw.
                                continue;

                            case OperatorType.IsGreaterThan:
                            case OperatorType.IsLessThan:
                            case OperatorType.IsLessThanOrEqual:
                            // Text types reject every ordering comparison. IsGreaterThanOrEqual is
                            // not listed, but it reaches the default and is rejected as well.
                            default:
                                throw new NotSupportedException(string.Format(OperatorCollectionError, @operator, DataType));
                        }

                    case DataType.SimpleNumeric:
                    case DataType.FlatListNumeric:
                    case DataType.TreeListNumeric:
                        switch (@operator)
                        {
                            case OperatorType.Equal:
                            case OperatorType.DoseNotEqual:
                            case OperatorType.IsGreaterThan:
                            case OperatorType.IsGreaterThanOrEqual:
                            case OperatorType.IsLessThan:
                            case OperatorType.IsLessThanOrEqual:
                            case OperatorType.IsBlank:
                            case OperatorType.IsNotBlank:
                            case OperatorType.IsBetween:
                            case OperatorType.IsNotBetween:
                            case OperatorType.IsAnyOf:
                            case OperatorType.IsNoneOf:
                                continue;

                            case OperatorType.Contains:
                            case OperatorType.BeginsWith:
                            case OperatorType.EndsWith:
                            case OperatorType.IsLike:
                            case OperatorType.IsNotLike:
                            default:
                                // Numeric types reject the pattern operators, because those always
                                // produce quoted LIKE patterns.
                                throw new NotSupportedException(string.Format(OperatorCollectionError, @operator, DataType));
                        }

                    case DataType.SimpleDate:
                    case DataType.SimpleTime:
                    case DataType.CalendarDate:
                        // Date and time types allow only ordering, blank and between operators.
                        // Equal, DoseNotEqual, IsAnyOf and IsNoneOf fall to the default and throw.
                        switch (@operator)
                        {
                            case OperatorType.IsGreaterThan:
                            case OperatorType.IsGreaterThanOrEqual:
                            case OperatorType.IsLessThan:
                            case OperatorType.IsLessThanOrEqual:
                            case OperatorType.IsBlank:
                            case OperatorType.IsNotBlank:
                            case OperatorType.IsBetween:
                            case OperatorType.IsNotBetween:
                                continue;

                            case OperatorType.Contains:
                            case OperatorType.BeginsWith:
                            case OperatorType.EndsWith:
                            case OperatorType.IsLike:
                            case OperatorType.IsNotLike:
                            default:
                                throw new NotSupportedException(string.Format(OperatorCollectionError, @operator, DataType));
                        }

                    default:
                        // A DataType outside the three groups fails even before any operator is
                        // examined.
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Builds a new list on every call, in a fixed order: 14 operators for text types, 12 for
        /// numeric types and 8 for date and time types. Each list matches the set ValidateOperators
        /// accepts for that type.
        /// </summary>
        private static IList<OperatorType> GetDefaultOperators(DataType dataType)
        {
            List<OperatorType> operators = new List<OperatorType>();

            switch (dataType)
            {
                case DataType.SimpleString:
                case DataType.FlatListString:
                case DataType.TreeListString:
                    operators.Add(OperatorType.Equal);
                    operators.Add(OperatorType.DoseNotEqual);
                    operators.Add(OperatorType.Contains);
                    operators.Add(OperatorType.DoseNotContains);
                    operators.Add(OperatorType.BeginsWith);
                    operators.Add(OperatorType.EndsWith);
                    operators.Add(OperatorType.IsLike);
                    operators.Add(OperatorType.IsNotLike);
                    operators.Add(OperatorType.IsBlank);
                    operators.Add(OperatorType.IsNotBlank);
                    operators.Add(OperatorType.IsBetween);
                    operators.Add(OperatorType.IsNotBetween);
                    operators.Add(OperatorType.IsAnyOf);
                    operators.Add(OperatorType.IsNoneOf);
                    break;

                case DataType.SimpleNumeric:
                case DataType.FlatListNumeric:
                case DataType.TreeListNumeric:
                    operators.Add(OperatorType.Equal);
                    operators.Add(OperatorType.DoseNotEqual);
                    operators.Add(OperatorType.IsGreaterThan);
                    operators.Add(OperatorType.IsGreaterThanOrEqual);
                    operators.Add(OperatorType.IsLessThan);
                    operators.Add(OperatorType.IsLessThanOrEqual);
                    operators.Add(OperatorType.IsBlank);
                    operators.Add(OperatorType.IsNotBlank);
                    operators.Add(OperatorType.IsBetween);
                    operators.Add(OperatorType.IsNotBetween);
                    operators.Add(OperatorType.IsAnyOf);
                    operators.Add(OperatorType.IsNoneOf);
                    break;

                case DataType.SimpleDate:
                case DataType.SimpleTime:
                case DataType.CalendarDate:
                    operators.Add(OperatorType.IsGreaterThan);
                    operators.Add(OperatorType.IsGreaterThanOrEqual);
                    operators.Add(OperatorType.IsLessThan);
                    operators.Add(OperatorType.IsLessThanOrEqual);
                    operators.Add(OperatorType.IsBlank);
                    operators.Add(OperatorType.IsNotBlank);
                    operators.Add(OperatorType.IsBetween);
                    operators.Add(OperatorType.IsNotBetween);
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }

            return operators;
        }

        /// <summary>
        /// Contains, BeginsWith and EndsWith share LIKE with IsLike. GenerateCondition adds their %
        /// wildcards, while an IsLike value is used as given, with no wildcards added.
        /// </summary>
        private static string GetOperatorSqlSymbol(OperatorType operatorType)
        {
            switch (operatorType)
            {
                case OperatorType.Equal:
                    return "=";

                case OperatorType.DoseNotEqual:
                    return "<>";

                case OperatorType.IsGreaterThan:
                    return ">";

                case OperatorType.IsGreaterThanOrEqual:
                    return ">=";

                case OperatorType.IsLessThan:
                    return "<";

                case OperatorType.IsLessThanOrEqual:
                    return "<=";

                case OperatorType.IsBlank:
                    return "IS NULL";

                case OperatorType.IsNotBlank:
                    return "IS NOT NULL";

                case OperatorType.Contains:
                case OperatorType.BeginsWith:
                case OperatorType.EndsWith:
                case OperatorType.IsLike:
                    return "LIKE";

                case OperatorType.DoseNotContains:
                case OperatorType.IsNotLike:
                    return "NOT LIKE";

                case OperatorType.IsBetween:
                    return "BETWEEN";

                case OperatorType.IsNotBetween:
                    return "NOT BETWEEN";

                case OperatorType.IsAnyOf:
                    return "IN";

                case OperatorType.IsNoneOf:
                    return "NOT IN";

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Returns the localized phrase that the Simple preview places between the operand and its
        /// values. Any operator not listed throws.
        /// </summary>
        private static string GetOperatorNormalSymbol(OperatorType operatorType)
        {
            switch (operatorType)
            {
                case OperatorType.Equal:
                    return LocalizationRes.FilterClauseEquals;

                case OperatorType.DoseNotEqual:
                    return LocalizationRes.FilterClauseDoseNotEqual;

                case OperatorType.IsGreaterThan:
                    return LocalizationRes.FilterClauseIsGreaterThan;

                case OperatorType.IsGreaterThanOrEqual:
                    return LocalizationRes.FilterClauseIsGreaterThanOrEqual;

                case OperatorType.IsLessThan:
                    return LocalizationRes.FilterClauseIsLessThan;

                case OperatorType.IsLessThanOrEqual:
                    return LocalizationRes.FilterClauseIsLessThanOrEqual;

                case OperatorType.IsBlank:
                    return LocalizationRes.FilterClauseIsBlank;

                case OperatorType.IsNotBlank:
                    return LocalizationRes.FilterClauseIsNotBlank;

                case OperatorType.BeginsWith:
                    return LocalizationRes.FilterClauseBeginsWith;

                case OperatorType.EndsWith:
                    return LocalizationRes.FilterClauseEndsWith;

                case OperatorType.Contains:
                    return LocalizationRes.FilterClauseContains;

                case OperatorType.IsLike:
                    return LocalizationRes.FilterClauseIsLike;

                case OperatorType.DoseNotContains:
                    return LocalizationRes.FilterClauseDoseNotContain;

                case OperatorType.IsNotLike:
                    return LocalizationRes.FilterClauseIsNotLike;

                case OperatorType.IsBetween:
                    return LocalizationRes.FilterClauseIsBetween;

                case OperatorType.IsNotBetween:
                    return LocalizationRes.FilterClauseIsNotBetween;

                case OperatorType.IsAnyOf:
                    return LocalizationRes.FilterClauseIsAnyOf;

                case OperatorType.IsNoneOf:
                    return LocalizationRes.FilterClauseIsNoneOf;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }



        #endregion

        /// <summary>
        /// The operand is rebuilt from its Value, Text and three mapping properties, and Operators
        /// is copied into a new list. SelectedValues is not copied, so the clone starts with null
        /// values and fails IsValid for value operators. ConditionValues is the same list reference
        /// in both objects.
        /// </summary>
        public object Clone()
        {
            ConditionInfo result = new ConditionInfo();
            result.Operand = new ListItem(Operand.Value, Operand.Text)
                                 {
                                     PropertyName = Operand.PropertyName,
                                     MappingMethodName = Operand.MappingMethodName,
                                     MappingMethodParameter = Operand.MappingMethodParameter
                                 };
            result.DataType = DataType;
            // A new list, so adding to or removing from the clone's operators leaves the source's
            // list unchanged.
            result.Operators = new List<OperatorType>(Operators);
            result.SelectedOperator = SelectedOperator;
            result.ConditionValues = ConditionValues;
            return result;
        }

        #region Implementation of IXmlSerializable

        /// <summary>
        /// Always throws, as do ReadXml and WriteXml below.
        /// </summary>
        public XmlSchema GetSchema()
        {
            throw new NotSupportedException();
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            throw new NotSupportedException();
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            throw new NotSupportedException();
        }



        #endregion
    }
}
