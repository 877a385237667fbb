/*
 * Merges a source validated type into the target type of the same name. It first reconciles
 * DefaultRuleset, then matches rulesets by name. Rulesets present in both go through a
 * RulesetMerger, and the rest are added as returned by Copier.MakeCopy. It is the root of the
 * parent chain that ValidatorMerger walks for error messages, so it passes null as its own parent.
 */
using System;
using System.Configuration;
using System.Globalization;
using Microsoft.Practices.EnterpriseLibrary.Validation.Configuration;

namespace Galrovel.Common.Validation
{
    internal class TypeMerger : ValidationMerger<ValidatedTypeReference>
    {
        public TypeMerger(ValidationSettings sourceSettings, ValidatedTypeReference sourceType)
            : base(sourceSettings, sourceType, null)
        {
        }

        #region Implementation of IMerger

        public override string TypeName
        {
            get { return "type"; }
        }

        #endregion

        public void MergeInto(ValidatedTypeReference target)
        {
            // This is settled before any ruleset is touched, so a conflicting default aborts the
            // merge with the target's rulesets unchanged.
            SetDefaultRuleset(target);

            foreach (var sourceRuleset in Source.Rulesets)
            {
                var targetRuleset = target.Rulesets.Get(sourceRuleset.Name);
                if (targetRuleset != null)
                {
                    var merger = CreateRulesetMerger(sourceRuleset);
                    merger.MergeInto(targetRuleset);
                }
                else
                {
                    targetRuleset = Copier.MakeCopy(sourceRuleset);
                    target.Rulesets.Add(targetRuleset);
                }
            }
        }

        private void SetDefaultRuleset(ValidatedTypeReference target)
        {
            var sourceDefaultRuleset = Source.DefaultRuleset;
            var targetDefaultRuleset = target.DefaultRuleset;

            // An empty target default takes the source value, which may itself be empty. A set
            // target with an empty source keeps its own value. Two set values must match exactly,
            // by ordinal comparison. Example: target "Default" with source "Strict" throws; target
            // "" with source "Strict" leaves the target at "Strict".
            if (String.IsNullOrEmpty(targetDefaultRuleset))
            {
                target.DefaultRuleset = sourceDefaultRuleset;
            }
            else
            {
                if (String.IsNullOrEmpty(sourceDefaultRuleset))
                {
                    return;
                }

                if (sourceDefaultRuleset != targetDefaultRuleset)
                {
                    ThrowDefaultRulesetsDifferException(target);
                }
            }
        }

        private void ThrowDefaultRulesetsDifferException(ValidatedTypeReference target)
        {
            // {0} is the source file path from ElementInformation.Source, {2} is the source
            // default and {3} is the target default.
            throw new ConfigurationErrorsException(String.Format(CultureInfo.InvariantCulture,
                                                                 "The configuration file {0} contains a type '{1}' " +
                                                                 "that has a DefaultRuleset that differs from the " +
                                                                 "DefaultRuleset in the type of the other configuration files. " +
                                                                 "DefaultRuleset '{2}' was expected but '{3}' was found.",
                                                                 Source.ElementInformation.Source,
                                                                 target.Name,
                                                                 Source.DefaultRuleset,
                                                                 target.DefaultRuleset));
        }

        private RulesetMerger CreateRulesetMerger(ValidationRulesetData sourceRuleset)
        {
            return new RulesetMerger(SourceSettings, sourceRuleset, this);
        }
    }
}
