/*
 * Checks attribute-driven validation of entities and the merging of validation rulesets from
 * several configuration sources. Order carries an ExpressionValidator on Quantity and a
 * UniqueValidator on Lines keyed by Code, and Tagged has a UniqueValidator on plain strings; the
 * tests compare the messages that Validate returns. The last test builds ValidationSettings trees
 * with Settings, wraps each tree in a Source and feeds the sources to
 * ValidationConfigurationSourceCombiner.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Galrovel.Common.BindableEntity;
using Galrovel.Common.Validation;
using Galrovel.Common.Validation.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Validation.Configuration;
using Xunit;

namespace Galrovel.Common.Tests
{
    [Serializable]
    public class Line
    {
        public string Code { get; set; }
        /// <summary>
        /// Shows a line as its code when the line is turned into text.
        /// </summary>
        public override string ToString() { return Code; }
    }

    [Serializable]
    public class Order : BaseEntity<Order>
    {
        /// <summary>
        /// The tests expect a Quantity of 0 to break this rule and 2 to keep it.
        /// </summary>
        [ExpressionValidator(Expression = "$p > 0")]
        public int Quantity { get; set; }

        /// <summary>
        /// Lines are compared by their Code, so two separate Line objects that both have Code A
        /// clash.
        /// </summary>
        [UniqueValidator(Properties = "Code")]
        public List<Line> Lines { get; set; }
    }

    [Serializable]
    public class Tagged : BaseEntity<Tagged>
    {
        /// <summary>
        /// With no Properties set, the strings themselves are compared; "x" twice gives a single
        /// message.
        /// </summary>
        [UniqueValidator]
        public List<string> Tags { get; set; }
    }

    public class ValidationTests
    {
        [Fact]
        public void AUniqueValidatorWithoutPropertiesComparesTheItemsThemselves()
        {
            var tagged = Tagged.Create();
            tagged.Tags = new List<string> { "x", "y", "x" };

            Assert.Equal("Value (x) is not unique.", tagged.Validate().Single().Message);
        }

        [Fact]
        public void AttributeValidatorsReportEachBrokenRule()
        {
            var order = Order.Create();
            order.Quantity = 0;
            order.Lines = new List<Line> { new Line { Code = "A" }, new Line { Code = "B" }, new Line { Code = "A" } };

            var results = order.Validate();

            // Results are sorted by their text, so the check does not depend on the order Validate
            // reports them; Key holds the property name.
            Assert.Equal(new[] { "Lines: Value (A) for [Code] is not unique.", "Quantity: Expression returned false on object." },
                results.Select(r => r.Key + ": " + r.Message).OrderBy(m => m));
            // ValidateProperty checks Quantity alone, so the Lines rule adds nothing here.
            Assert.Single(order.ValidateProperty("Quantity"));

            order.Quantity = 2;
            // Removing the second A, after raising Quantity to 2, leaves every rule kept.
            order.Lines.RemoveAt(2);
            Assert.True(order.Validate().IsValid);
        }

        [Fact]
        public void RulesetsOfSeveralSourcesMergeAndClashingValidatorsThrow()
        {
            // Both sources configure Ruleset1 of type Order, one for Quantity and one for Lines;
            // the second source also adds an empty Ruleset2.
            var first = Settings("Ruleset1", "Quantity", new ExpressionValidatorData("positive") { Expression = "$p > 0" });
            var second = Settings("Ruleset1", "Lines", new UniqueValidatorData("unique") { Properties = "Code" });
            second.Types.Get("Order").Rulesets.Add(new ValidationRulesetData("Ruleset2"));

            // The combined section is expected to hold both rulesets, with Ruleset1 holding the
            // properties from both sources.
            var merged = (ValidationSettings)new ValidationConfigurationSourceCombiner(new Source(first), new Source(second))
                .GetSection(ValidationSettings.SectionName);

            var type = merged.Types.Get("Order");
            Assert.Equal(new[] { "Ruleset1", "Ruleset2" }, type.Rulesets.Select(r => r.Name).OrderBy(n => n));
            Assert.Equal(new[] { "Lines", "Quantity" }, type.Rulesets.Get("Ruleset1").Properties.Select(p => p.Name).OrderBy(n => n));

            // Same ruleset, property and validator name but a different expression, so
            // constructing the combiner is expected to throw ConfigurationErrorsException.
            var clash = Settings("Ruleset1", "Quantity", new ExpressionValidatorData("positive") { Expression = "$p < 9" });
            Assert.Throws<ConfigurationErrorsException>(() => new ValidationConfigurationSourceCombiner(new Source(first), new Source(clash)));
        }

        /// <summary>
        /// Builds the chain type Order, then ruleset, property and validator, with exactly one
        /// entry at each level.
        /// </summary>
        private static ValidationSettings Settings(string ruleset, string property, ValidatorData validator)
        {
            var member = new ValidatedPropertyReference { Name = property };
            member.Validators.Add(validator);
            var rules = new ValidationRulesetData(ruleset);
            rules.Properties.Add(member);
            var type = new ValidatedTypeReference { Name = "Order" };
            type.Rulesets.Add(rules);
            var settings = new ValidationSettings();
            settings.Types.Add(type);
            return settings;
        }

        /// <summary>A configuration source holding one validation section.</summary>
        private class Source : IConfigurationSource
        {
            private readonly ValidationSettings settings;

            public Source(ValidationSettings settings) { this.settings = settings; }

            public ConfigurationSection GetSection(string sectionName)
            {
                // Answers only for the validation section name; any other name gets null.
                return sectionName == ValidationSettings.SectionName ? settings : null;
            }

            /// <summary>
            /// The remaining members do nothing and SourceChanged is never raised; the tests only
            /// read sections.
            /// </summary>
            public void Add(string sectionName, ConfigurationSection configurationSection) { }
            public void Remove(string sectionName) { }
            public void AddSectionChangeHandler(string sectionName, ConfigurationChangedEventHandler handler) { }
            public void RemoveSectionChangeHandler(string sectionName, ConfigurationChangedEventHandler handler) { }
            public event EventHandler<ConfigurationSourceChangedEventArgs> SourceChanged;
            public void Dispose() { }
        }
    }
}
