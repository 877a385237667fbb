/*
 * Merges one validated field, method or property from a source settings object into the target
 * member of the same name. It hands both validator collections to a ValidatorMerger, which adds
 * validators the target lacks and rejects duplicates.
 */
using System;
using Microsoft.Practices.EnterpriseLibrary.Validation.Configuration;

namespace Galrovel.Common.Validation
{
    internal class MemberMerger<TMember> : ValidationMerger<ValidatedMemberReference>
        where TMember : ValidatedMemberReference, new()
    {
        public MemberMerger(ValidationSettings sourceSettings,
            TMember sourceMember, IMerger parent)
            : base(sourceSettings, sourceMember, parent)
        {
        }

        public override string TypeName
        {
            get
            {
                // Strips "Validated" and "Reference" from the generic type name, so
                // ValidatedPropertyReference yields "property", the member kind that
                // duplicate-validator errors show.
                return typeof (TMember).Name.Replace("Validated", String.Empty).Replace(
                    "Reference", String.Empty).ToLowerInvariant();
            }
        }

        public void MergeInto(TMember target)
        {
            var merger = CreateValidatorMerger();
            merger.MergeValidatorsInto(Source.Validators, target.Validators);
        }

        private ValidatorMerger CreateValidatorMerger()
        {
            return new ValidatorMerger(SourceSettings, this);
        }
    }
}
