/*
 * Compiles saved XML filters into predicates over Item with ExpressionTreeHelper<Item>. It runs
 * them against the fixed Items array and compares the names of the matches, in array order, joined
 * by commas. The Condition and Filter helpers build XML with one group of Simple values.
 * Select(string) calls Applies(), and Select(Expression) casts the result to Expression<Func<Item,
 * bool>> and compiles it. The tests cover plain and negated group operators, empty groups, a
 * nullable number, a path through a collection, a mapping method and SearchControl.
 */
namespace SearchLib.Tests {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Windows.Forms;
    using WindowsFormsApplication1;
    using Xunit;

    /// <summary>
    /// Size is nullable so blank checks and null comparisons can be tested.
    /// </summary>
    public class Item {
        public string Name { get; set; }
        public long? Size { get; set; }
        public List<Tag> Tags { get; set; } = new List<Tag>();
        /// <summary>
        /// This is the mapping method that filters can name. It gives the upper-cased Name for key
        /// Owner and null for any other key.
        /// </summary>
        public string Meta(string key) { return key == "Owner" ? Name.ToUpper() : null; }
    }

    public class Tag {
        public string Label { get; set; }
    }

    [Collection("ui")]
    public class SearchTests {
        /// <summary>
        /// zzz is the only item with a null Size. xyz has two tags, the second being x.
        /// </summary>
        static readonly Item[] Items = {
            new Item { Name = "abc", Size = 10, Tags = { new Tag { Label = "x" } } },
            new Item { Name = "bcd", Size = 3 },
            new Item { Name = "xyz", Size = 7, Tags = { new Tag { Label = "y" }, new Tag { Label = "x" } } },
            new Item { Name = "bab", Size = 8 },
            new Item { Name = "zzz", Size = null }
        };

        static string Condition(string property, string op, params string[] values) {
            // The property name serves as both Operand and PropertyName.
            return "<Condition Operand=\"" + property + "\" Operator=\"" + op + "\" PropertyName=\"" + property + "\">" +
                   string.Concat(values.Select(v => "<Simple><Value>" + v + "</Value></Simple>")) + "</Condition>";
        }

        static string Filter(string op, params string[] conditions) {
            return "<Conditions><Group Operator=\"" + op + "\">" + string.Concat(conditions) + "</Group></Conditions>";
        }

        static string Select(Expression predicate) {
            // The cast throws if the expression is not a lambda over Item returning bool.
            var test = ((Expression<Func<Item, bool>>)predicate).Compile();
            return string.Join(",", Items.Where(test).Select(o => o.Name));
        }

        static string Select(string xml) {
            return Select(new ExpressionTreeHelper<Item>(xml).Applies());
        }

        [Theory]
        [InlineData("And", "bab")]
        [InlineData("Or", "abc,bcd,xyz,bab")]
        [InlineData("NotAnd", "abc,bcd,xyz,zzz")]
        [InlineData("NotOr", "zzz")]
        public void SavedFilter_SelectsTheItemsItDescribes(string op, string expected) {
            // Contains a matches abc and bab, Size > 5 matches abc, xyz and bab, and BeginsWith b
            // matches bcd and bab. And leaves bab, and Or gives their union. NotAnd gives
            // everything but bab. NotOr leaves zzz, whose null Size is not greater than 5.
            var xml = Filter(op, Condition("Name", "Contains", "a"), Condition("Size", "IsGreaterThan", "5"), Condition("Name", "BeginsWith", "b"));
            Assert.Equal(expected, Select(xml));
        }

        [Fact]
        public void SavedFiltersJoinedByNotAnd_NegateTheirWholeJoin() {
            var xmls = new[] { Filter("And", Condition("Name", "Contains", "a")), Filter("And", Condition("Size", "IsGreaterThan", "5")), Filter("And", Condition("Name", "BeginsWith", "b")) };
            // Each filter is And-ed, then the three are joined and negated, which excludes only
            // bab.
            Assert.Equal("abc,bcd,xyz,zzz", Select(new ExpressionTreeHelper<Item>(xmls).Applies(GALROVEL.FilterEditor.Library.GroupOperator.NotAnd)));
        }

        [Fact]
        public void NotGroup_WithOneCondition_IsNegated() {
            // The only condition is negated, dropping abc and bab.
            Assert.Equal("bcd,xyz,zzz", Select(Filter("NotAnd", Condition("Name", "Contains", "a"))));
        }

        [Fact]
        public void EmptyGroup_AfterACondition_IsSkipped() {
            // The empty NotOr group changes nothing, so the result equals Contains a alone.
            Assert.Equal("abc,bab", Select(Filter("And", Condition("Name", "Contains", "a"), "<Group Operator=\"NotOr\"/>")));
        }

        [Theory]
        [InlineData("IsBetween", new[] { "7", "10" }, "abc,xyz,bab")]
        [InlineData("IsNotBetween", new[] { "7", "10" }, "bcd,zzz")]
        [InlineData("IsAnyOf", new[] { "3", "8" }, "bcd,bab")]
        [InlineData("IsNoneOf", new[] { "3", "8" }, "abc,xyz,zzz")]
        [InlineData("IsBlank", new string[0], "zzz")]
        public void NumberConditions_OnANullableField(string op, string[] values, string expected) {
            Assert.Equal(expected, Select(Filter("And", Condition("Size", op, values))));
        }

        [Fact]
        public void PathThroughACollection_MatchesItemsWithAnyMatchingElement() {
            // xyz matches through its second tag, so one matching element is enough.
            Assert.Equal("abc,xyz", Select(Filter("And", Condition("Tags.Label", "Equal", "x"))));
        }

        [Fact]
        public void MappingMethod_IsCalledWithItsParameter() {
            // Meta("Owner") returns BAB for the item bab only.
            var xml = Filter("And", "<Condition Operand=\"OWNER\" Operator=\"Equal\" MappingMethodName=\"Meta\" MappingMethodParameter=\"Owner\"><Simple><Value>BAB</Value></Simple></Condition>");
            Assert.Equal("bab", Select(xml));
        }

        /// <summary>
        /// Its GetFilter ignores T and returns Size &lt; 5. The lifted comparison is false for
        /// null, so zzz does not match.
        /// </summary>
        class SimpleSearch : Label, ISearchControl {
            public Expression GetFilter<T>() { Expression<Func<Item, bool>> small = o => o.Size < 5; return small; }
            public void GetFocus() { }
        }

        [Fact]
        public void SearchControl_TurnsItsFilterIntoAPredicate_OrUsesTheSimpleControlShown() {
            var search = new SearchControl {
                FilterConditionInfos = new List<FilterConditionInfo> {
                    new FilterConditionInfo { Name = "Name", Text = "Name", Type = typeof(string) },
                    new FilterConditionInfo { Name = "Size", Text = "Size", Type = typeof(long?) }
                }
            };
            // With nothing loaded, there is no predicate.
            Assert.Null(search.GetFilter<Item>());

            // EndsWith z matches xyz and zzz, and Size <= 3 matches bcd.
            search.LoadFilter(Filter("Or", Condition("Name", "EndsWith", "z"), Condition("Size", "IsLessThanOrEqual", "3")));
            Assert.Equal("bcd,xyz,zzz", Select(search.GetFilter<Item>()));

            // Once FilterControl is replaced, GetFilter returns that control's expression instead
            // of the loaded filter.
            search.FilterControl = new SimpleSearch();
            Assert.Equal("bcd", Select(search.GetFilter<Item>()));
        }
    }
}
