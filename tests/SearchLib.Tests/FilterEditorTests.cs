/*
 * Drives a FilterControl on a shown form to check that a condition tree built through the UI is
 * written as XML, as readable text and as a SQL WHERE fragment, and can be read back from XML.
 * Trees grow from the single root FilterGroup through AddNewGroup2 and AddNewCondition2. Values
 * come either from typing into a row's EditableLink or from ChangeState. The tests also check that
 * conditions without values and groups holding nothing are dropped, and that restoring replaces
 * the tree. Collection("ui") keeps xUnit from running these tests in parallel with the other
 * classes in that collection.
 */
namespace SearchLib.Tests {
    using System.Linq;
    using System.Windows.Forms;
    using GALROVEL.FilterEditor;
    using GALROVEL.FilterEditor.Library.ConditionInfo;
    using Xunit;

    [Collection("ui")]
    public class FilterEditorTests {
        /// <summary>
        /// This is the XML that BuildFilter must produce. The root And group wraps the NotOr group,
        /// and each condition carries a PropertyName attribute.
        /// </summary>
        const string Saved = "<Conditions><Group Operator=\"And\"><Group Operator=\"NotOr\">" +
            "<Condition Operand=\"NAME\" Operator=\"Equal\" PropertyName=\"Name\"><Simple><Value>ab</Value></Simple></Condition>" +
            "<Condition Operand=\"SIZE\" Operator=\"IsGreaterThan\" PropertyName=\"Size\"><Simple><Value>5</Value></Simple></Condition>" +
            "</Group></Group></Conditions>";

        /// <summary>A Not Or group holding Name = ab (typed by the user) and Size &gt; 5.</summary>
        static FilterControl BuildFilter(Form form) {
            // MetaConditions is set before the control joins the form. DoEvents then handles
            // pending window messages before the root group is searched for.
            var filter = new FilterControl { MetaConditions = Ui.Fields() };
            form.Controls.Add(filter);
            Application.DoEvents();
            // The only FilterGroup found is the root, and the new group is nested under it.
            var group = Ui.Find<FilterGroup>(filter).Single().AddNewGroup2();
            group.Operator = "NotOr";
            // No field is chosen for this row, yet the typed "ab" is saved under NAME, as Saved
            // shows.
            var name = group.AddNewCondition2();
            Ui.Type(Ui.Find<EditableLink>(name).Single(), "ab", Keys.Return);
            // ChangeState sets the field, operator and values in one call, with no typing.
            group.AddNewCondition2().ChangeState("SIZE", "IsGreaterThan", new object[] { "5" });
            return filter;
        }

        [Fact]
        public void FilterBuiltByTheUser_IsSavedAsXml_AndLoadsBackTheSame() {
            using (var form = Ui.Show(new Panel())) {
                // An exact string match pins the element nesting and the attribute order.
                var xml = BuildFilter(form).BuildXmlConditions();
                Assert.Equal(Saved, xml);

                var restored = new FilterControl { MetaConditions = Ui.Fields() };
                form.Controls.Add(restored);
                restored.RestoreXmlConditions(xml);
                // The restored tree must write the same XML, so restoring loses nothing that
                // saving keeps.
                Assert.Equal(xml, restored.BuildXmlConditions());
            }
        }

        [Fact]
        public void Filter_HasTextAndWhereForms() {
            using (var form = Ui.Show(new Panel())) {
                var filter = BuildFilter(form);
                // NotOr comes out as Not (... Or ...) in text and NOT (... OR ...) in SQL. The
                // outermost parentheses come from the root And group.
                Assert.Equal("(Not (Name Equals ab Or Size Is Greater Than 5))", filter.BuildSimpleConditions());
                Assert.Equal("(NOT ([NAME] = 'ab' OR [SIZE] > 5))", filter.BuildSqlConditions());
            }
        }

        [Fact]
        public void ValueEditor_EscapeDiscardsTheTypedText_ReturnKeepsIt() {
            var editor = new EditableLink { VisualType = DataType.SimpleString };
            using (Ui.Show(editor)) {
                // Escape leaves the text empty, and Return keeps what was typed.
                Ui.Type(editor, "ab", Keys.Escape);
                Assert.Equal("", editor.Text);
                Ui.Type(editor, "ab", Keys.Return);
                Assert.Equal("ab", editor.Text);
            }
        }

        [Fact]
        public void NewRowsOnTheSameField_KeepTheirOwnValues() {
            var filter = new FilterControl { MetaConditions = Ui.Fields() };
            using (Ui.Show(filter)) {
                var root = Ui.Find<FilterGroup>(filter).Single();
                // Two rows on the same field each keep their own typed value and are joined by the
                // root's AND.
                Ui.Type(Ui.Find<EditableLink>(root.AddNewCondition2()).Single(), "a", Keys.Return);
                Ui.Type(Ui.Find<EditableLink>(root.AddNewCondition2()).Single(), "b", Keys.Return);
                Assert.Equal("([NAME] = 'a' AND [NAME] = 'b')", filter.BuildSqlConditions());
            }
        }

        [Fact]
        public void AGroupWithoutValues_BetweenTwoConditions_AddsNoOperator() {
            var filter = new FilterControl { MetaConditions = Ui.Fields() };
            using (Ui.Show(filter)) {
                var root = Ui.Find<FilterGroup>(filter).Single();
                Ui.Type(Ui.Find<EditableLink>(root.AddNewCondition2()).Single(), "a", Keys.Return);
                // This inner group holds only a condition without a value, so no extra AND is
                // written around it.
                root.AddNewGroup2().AddNewCondition2();
                Ui.Type(Ui.Find<EditableLink>(root.AddNewCondition2()).Single(), "b", Keys.Return);
                Assert.Equal("([NAME] = 'a' AND [NAME] = 'b')", filter.BuildSqlConditions());
            }
        }

        [Fact]
        public void ConditionsWithoutValue_AndEmptyGroups_AreLeftOut() {
            var filter = new FilterControl { MetaConditions = Ui.Fields() };
            using (Ui.Show(filter)) {
                var root = Ui.Find<FilterGroup>(filter).Single();
                root.AddNewCondition2();
                root.AddNewGroup2().AddNewGroup2();
                // With nothing to write, the XML still has its Conditions element, while the SQL
                // is an empty string.
                Assert.Equal("<Conditions></Conditions>", filter.BuildXmlConditions());
                Assert.Equal("", filter.BuildSqlConditions());
            }
        }

        [Fact]
        public void Restore_ReplacesTheWholeTree() {
            using (var form = Ui.Show(new Panel())) {
                var filter = BuildFilter(form);
                // Nothing from the earlier tree remains. IsBlank needs no value, and its output
                // keeps a trailing space.
                filter.RestoreXmlConditions("<Conditions><Group Operator=\"Or\"><Condition Operand=\"SIZE\" Operator=\"IsBlank\"></Condition></Group></Conditions>");
                Assert.Equal("([SIZE] IS NULL )", filter.BuildSqlConditions());
            }
        }
    }
}
