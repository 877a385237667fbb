/*
 * Checks how one condition turns its operator and values into a SQL fragment, a readable preview
 * and an XML element, and how XmlHelper reads values back out of saved filters. Each test builds a
 * ConditionInfo through the Condition helper on a column named COL with display text Col. It then
 * calls GenerateCondition with a PreviewMode, or GenerateXmlCondition. The tests pin quoting and
 * escaping, wildcard placement, culture-independent numbers, checks on the number of values and on
 * operators against data types, and value collection across nested groups.
 */
namespace SearchLib.Tests {
    using System;
    using System.Xml;
    using GALROVEL.FilterEditor.Library;
    using GALROVEL.FilterEditor.Library.ConditionInfo;
    using Xunit;

    public class ConditionInfoTests {
        /// <summary>
        /// The list item's first argument, COL, is what SQL shows in brackets, and its second, Col,
        /// is what the Simple preview shows.
        /// </summary>
        static ConditionInfo Condition(DataType type, OperatorType op, params object[] values) {
            return new ConditionInfo(new ListItem("COL", "Col"), type) { SelectedOperator = op, SelectedValues = values };
        }

        /// <summary>
        /// Text is quoted with inner quotes doubled, as O'Neil becomes 'O''Neil'. Numbers are
        /// trimmed and left unquoted, as " 42 " becomes 42. BeginsWith puts % after the value,
        /// EndsWith before it, and the contains forms on both sides. IsNotBlank takes no values,
        /// and its expected text keeps a trailing space.
        /// </summary>
        [Theory]
        [InlineData(DataType.SimpleString, OperatorType.Equal, new object[] { "O'Neil" }, "[COL] = 'O''Neil'")]
        [InlineData(DataType.SimpleNumeric, OperatorType.DoseNotEqual, new object[] { " 42 " }, "[COL] <> 42")]
        [InlineData(DataType.SimpleString, OperatorType.BeginsWith, new object[] { "ab" }, "[COL] LIKE 'ab%'")]
        [InlineData(DataType.SimpleString, OperatorType.EndsWith, new object[] { "ab" }, "[COL] LIKE '%ab'")]
        [InlineData(DataType.SimpleString, OperatorType.DoseNotContains, new object[] { "a'b" }, "[COL] NOT LIKE '%a''b%'")]
        [InlineData(DataType.SimpleNumeric, OperatorType.IsNotBetween, new object[] { "1", "5" }, "[COL] NOT BETWEEN 1 AND 5")]
        [InlineData(DataType.SimpleString, OperatorType.IsAnyOf, new object[] { "a", "b" }, "[COL] IN ('a','b')")]
        [InlineData(DataType.SimpleDate, OperatorType.IsNotBlank, new object[0], "[COL] IS NOT NULL ")]
        public void Sql_QuotesTextAndDates_EscapesQuotes_AndPlacesWildcards(DataType type, OperatorType op, object[] values, string sql) {
            Assert.Equal(sql, Condition(type, op, values).GenerateCondition(PreviewMode.Sql));
        }

        [Fact]
        public void Sql_UsesTheValueOfAListItem_AndTheTextInThePreview() {
            // For a ListItem value, SQL uses its value v1 while the preview uses its text First,
            // with the operator spelled out as Equals.
            var condition = Condition(DataType.FlatListString, OperatorType.Equal, new ListItem("v1", "First"));
            Assert.Equal("[COL] = 'v1'", condition.GenerateCondition(PreviewMode.Sql));
            Assert.Equal("Col Equals First", condition.GenerateCondition(PreviewMode.Simple));
        }

        [Fact]
        public void Sql_RejectsANumberFieldHoldingText() {
            // A numeric field handed non-numeric text must throw FormatException instead of
            // copying the text into the SQL.
            Assert.Throws<FormatException>(() => Condition(DataType.SimpleNumeric, OperatorType.Equal, "1; DROP TABLE x").GenerateCondition(PreviewMode.Sql));
        }

        [Fact]
        public void Sql_WritesANumberOfADecimalCommaCultureInInvariantForm() {
            // The thread culture is saved here and put back in finally, so later tests on this
            // thread do not run under de-DE.
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try {
                // Under de-DE, "1,5" parses as one and a half and is written 1.5, so in the output
                // a comma only separates IN items.
                Assert.Equal("[COL] IN (1.5,2)", Condition(DataType.SimpleNumeric, OperatorType.IsAnyOf, "1,5", "2").GenerateCondition(PreviewMode.Sql));
                // The numeric editor hands in a decimal, not text.
                Assert.Equal("[COL] IN (2.5)", Condition(DataType.SimpleNumeric, OperatorType.IsAnyOf, 2.5m).GenerateCondition(PreviewMode.Sql));
            } finally {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// Each row has the wrong number of values for its operator: two for Equal, one for
        /// IsBetween, none for IsAnyOf.
        /// </summary>
        [Theory]
        [InlineData(OperatorType.Equal, 2)]
        [InlineData(OperatorType.IsBetween, 1)]
        [InlineData(OperatorType.IsAnyOf, 0)]
        public void WrongNumberOfValues_MakesTheConditionInvalid_AndItWritesNothing(OperatorType op, int count) {
            var condition = Condition(DataType.SimpleNumeric, op, new object[count]);
            Assert.False(condition.IsValid);
            // An invalid condition makes both generators return null, not an empty string.
            Assert.Null(condition.GenerateCondition(PreviewMode.Sql));
            Assert.Null(condition.GenerateXmlCondition());
        }

        [Fact]
        public void OperatorsMustSuitTheDataType() {
            var name = new ListItem("COL", "Col");
            // One unsupported operator among valid ones rejects the whole list. An empty list
            // throws ArgumentNullException.
            Assert.Throws<NotSupportedException>(() => new ConditionInfo(name, DataType.SimpleString, new[] { OperatorType.Equal, OperatorType.IsGreaterThan }));
            Assert.Throws<NotSupportedException>(() => new ConditionInfo(name, DataType.CalendarDate, new[] { OperatorType.Contains }));
            Assert.Throws<ArgumentNullException>(() => new ConditionInfo(name, DataType.SimpleNumeric, new OperatorType[0]));
        }

        [Fact]
        public void Xml_EscapesMarkupInValues() {
            var condition = Condition(DataType.SimpleString, OperatorType.Equal, "R&D <\"x\">");
            var xml = new XmlDocument();
            // The value only survives this parse if &, <, > and the double quote were escaped, and
            // InnerText gives the raw text back.
            xml.LoadXml(condition.GenerateXmlCondition());
            Assert.Equal("R&D <\"x\">", xml.SelectSingleNode("Condition/Simple/Value").InnerText);
        }

        [Fact]
        public void AllValues_AreCollectedFromNestedGroupsOfEverySavedFilter() {
            // The first filter holds Simple values 1 and 2 in an IsAnyOf condition and, in a
            // nested group, a ListItem whose Value 3 is collected rather than its Text.
            var first = "<Conditions><Group Operator=\"And\"><Condition Operand=\"SIZE\" Operator=\"IsAnyOf\"><Simple><Value>1</Value></Simple><Simple><Value>2</Value></Simple></Condition>" +
                        "<Group Operator=\"Or\"><Condition Operand=\"SIZE\" Operator=\"Equal\"><ListItem><Value>3</Value><Text>Three</Text></ListItem></Condition></Group></Group></Conditions>";
            var second = "<Conditions><Group Operator=\"And\"><Condition Operand=\"SIZE\" Operator=\"Equal\"><Simple><Value>2</Value></Simple></Condition></Group></Conditions>";
            // The value 2 occurs in both filters but appears once, so repeated values are dropped
            // and order follows first appearance.
            Assert.Equal(new[] { 1, 2, 3 }, XmlHelper.GetAllValues<int>(new[] { first, second }));

            // An empty group next to a condition adds nothing and does not stop collection of the
            // value 4.
            var withEmptyGroup = "<Conditions><Group Operator=\"And\"><Condition Operand=\"SIZE\" Operator=\"Equal\"><Simple><Value>4</Value></Simple></Condition><Group Operator=\"Or\"/></Group></Conditions>";
            Assert.Equal(new[] { 4 }, XmlHelper.GetAllValues<int>(new[] { withEmptyGroup }));
        }
    }
}
