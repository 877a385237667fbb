/*
 * Merges a source ruleset into a target ruleset of the same name. Fields, methods and properties
 * are matched by name: a member found in both is merged by a MemberMerger, and one missing from
 * the target is added as returned by Copier.MakeCopy. Ruleset-level validators go to a
 * ValidatorMerger. Each child merger gets this object as its parent, so a duplicate-validator
 * error can name the ruleset and its type.
 */
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Validation.Configuration;

namespace Galrovel.Common.Validation
{
    internal class RulesetMerger : ValidationMerger<ValidationRulesetData>
    {
        public RulesetMerger(ValidationSettings settings,
                             ValidationRulesetData sourceRuleset,
                             IMerger parent)
            : base(settings, sourceRuleset, parent)
        {
        }

        #region Implementation of IMerger

        public override string TypeName
        {
            get { return "ruleset"; }
        }

        #endregion

        public void MergeInto(ValidationRulesetData target)
        {
            var sourceRuleset = Source;
            // The steps run in a fixed order: fields, methods, properties, then the ruleset's own
            // validators. A duplicate validator stops the merge, and whatever was added before it
            // stays in the target.
            MergeCollection(sourceRuleset.Fields, target.Fields);
            MergeCollection(sourceRuleset.Methods, target.Methods);
            MergeCollection(sourceRuleset.Properties, target.Properties);
            MergeValidators(sourceRuleset.Validators, target.Validators);
        }

        private void MergeCollection<TMember>(NamedElementCollection<TMember> sourceCollection,
                                              NamedElementCollection<TMember> targetCollection)
            where TMember : ValidatedMemberReference, new()
        {
            foreach (TMember sourceMember in sourceCollection)
            {
                // Lookup is by Name only; a member whose name is absent from the target comes back
                // null and is added instead of merged.
                var targetMember = targetCollection.Get(sourceMember.Name);
                if (targetMember != null)
                {
                    var merger = CreateMemberMerger(sourceMember);
                    merger.MergeInto(targetMember);
                }
                else
                {
                    targetMember = Copier.MakeCopy(sourceMember);
                    targetCollection.Add(targetMember);
                }
            }
        }

        private void MergeValidators(ValidatorDataCollection sourceValidators,
                                     ValidatorDataCollection targetValidators)
        {
            var merger = CreateValidatorMerger();
            merger.MergeValidatorsInto(sourceValidators, targetValidators);
        }

        private MemberMerger<TMemberReference> CreateMemberMerger<TMemberReference>(TMemberReference sourceElement)
            where TMemberReference : ValidatedMemberReference, new()
        {
            return new MemberMerger<TMemberReference>(SourceSettings, sourceElement, this);
        }

        private ValidatorMerger CreateValidatorMerger()
        {
            return new ValidatorMerger(SourceSettings, this);
        }
    }
}
